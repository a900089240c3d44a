/*
 * Runs a pyramid bonus in which the player taps brick layers one at a time, and each tap reveals
 * the next preset win amount. StartBonus asks the results generator to split the bonus score into
 * entries and queues the decimal ones. Start wires every BrickLayer's select event, flashes each
 * layer in turn, then enables the first. Each tap takes the front amount, counts the score up,
 * sinks the pyramid and advances a layer. On the last layer, or once the amounts run out,
 * EndRoutine fades the music, closes the screen and invokes the stored end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace  MelriRia.Bonuses
{
	[RequireComponent (typeof (Screen))]
	public class PyramidBonus : AbstractPresetScoreBonus
	{

		private Screen _screen;

		private BrickLayer[] _bricks;


		private int _currentBricksIndex;
		private Action _onEnd;
		/// <summary>
		/// Consumed front-first by onBrickLayerSelect and filled only in StartBonus; if it is still
		/// empty at the first tap, that tap takes the cash-out branch and ends the game.
		/// </summary>
		private List<int> _winAmounts = new List<int>();

		public AudioClip backgroundMusic;
		public AudioClip cashOut;
		public AudioClip brickCrack;
		public AudioClip pyramidSink;
		public AudioClip[] brickWin;

		public GameObject pyramid;
		private int _accumulatedScore;
		private int _displayedScore;

		public tk2dTextMesh scoreText;
		public int displayedScoreProp
		{
			get
			{
				return this._displayedScore;
			}
			set
			{
				this._displayedScore = value;
				this.scoreText.text = Tools.getNumericFormatString(value);
			}
		}
		private void Start ()
		{
			_screen = GetComponent<Screen> ();
			SoundManager.sharedManager ().crossInBackgroundMusic (backgroundMusic);

			_bricks = GetComponentsInChildren<BrickLayer>();

			foreach (var _brickLayer in _bricks) {
				_brickLayer.onBrickSelect += onBrickLayerSelect;
			}

			StartCoroutine (showLights ());
		}

		private void MovePyramidDown(Action OnEnd)
		{
			StartCoroutine(MovePyramidDownAfterDelay(OnEnd,2));
		}

		IEnumerator MovePyramidDownAfterDelay(Action OnEnd, float delay)
		{
			yield return new WaitForSeconds(delay);
			SoundManager.sharedManager().playEffect(pyramidSink);
			var tweenConfig = new GoTweenConfig ();
			tweenConfig.setEaseType (GoEaseType.ExpoInOut);

			// Sinks the pyramid by 93 units on y over 1 second with ExpoInOut easing; because of
			// the delay, this starts 2 seconds after the tap.
			tweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0,-93,0),true , true));

			// OnEnd runs only when the tween completes, so the next layer is not enabled until the
			// pyramid has finished moving.
			var downTween = new GoTween(pyramid.transform, 1,tweenConfig,tween2=>{OnEnd();});
			Go.addTween(downTween);
		}

		private void StartGame()
		{
			var _brickLayer = _bricks [_currentBricksIndex];
			_brickLayer.ShowEnabled (true);
			_brickLayer.Enable ();
		}


		IEnumerator showLights()
		{
			// Lights each layer for half a second in turn, so with 5 layers the intro lasts 2.5
			// seconds before StartGame enables layer 0.
			foreach (var _brickLayer in this._bricks) {
				_brickLayer.ShowEnabled (true);
				yield return new WaitForSeconds(.5f);
				_brickLayer.ShowEnabled (false);
			}
			StartGame ();
			yield return null;
		}

		/// <summary>
		/// Move to next brick layer and disable current one
		/// </summary>
		private void MoveToNextBrickLayer()
		{

			// Every layer is disabled first, so at most the newly reached layer accepts taps.
			foreach (var _brickLayer in _bricks) {
				_brickLayer.Disable ();
			}


			// Moving onto the last layer enables it without the lit look, unlike earlier layers;
			// with 5 layers this is the step from index 3 to 4. At the last index neither branch
			// runs and nothing is enabled.
			if (_currentBricksIndex == _bricks.Length - 2) {
				_currentBricksIndex++;
				_bricks [_currentBricksIndex].ShowEnabled (false);
				_bricks [_currentBricksIndex].Enable ();
			}

			else if (_currentBricksIndex < _bricks.Length - 1) {
				_currentBricksIndex++;
				var _brickLayer = _bricks [_currentBricksIndex];
				_brickLayer.ShowEnabled (true);
				_brickLayer.Enable ();
			} 
		}

		/// <summary>
		/// Called when user selected a brick layer
		/// </summary>
		/// <param name="brickLayer">Brick layer.</param>
		private void onBrickLayerSelect(BrickLayer brickLayer)
		{

			// On the last layer with exactly one amount left, the amount is paid and the game ends
			// without sinking the pyramid.
			if (_winAmounts.Count == 1 && _currentBricksIndex == (_bricks.Length - 1)) 
			{
				var amount = _winAmounts[0];

				brickLayer.Display(amount, false);
				addToScore(amount);
				_winAmounts.RemoveAt(0);
				brickLayer.ShowEnabled(true);
				brickLayer.Disable();

				SoundManager.sharedManager().playEffect(brickWin[0]);

				EndGame();
			}

			else if (_winAmounts.Count > 0) 
			{

				// Any other tap while amounts remain pays the front amount and then sinks the
				// pyramid; the layer advances only in the tween's completion callback.
				var amount = _winAmounts[0];

				brickLayer.Display(amount, false);
				addToScore(amount);
				_winAmounts.RemoveAt(0);
				brickLayer.Disable();


				MovePyramidDown(() =>
				{
					MoveToNextBrickLayer();
				});

				SoundManager.sharedManager().playEffect(brickCrack);
				SoundManager.sharedManager().playEffect(brickWin[UnityEngine.Random.Range(0, brickWin.Length)]);
			} 
			else 
			{
				// With no amounts left the brick vanishes, the cash-out sound plays and the game
				// ends with nothing added.
				brickLayer.Disappear();
				brickLayer.Disable();
				SoundManager.sharedManager().playEffect(cashOut);
				EndGame();

			}
		}

		private void addToScore(int score)
		{
			_accumulatedScore += score;
			// Killing the running count-up makes the new tween start from the currently shown
			// value, e.g. shown 40 plus an amount of 25 counts from 40 up to 65 over 1 second.
			Go.killAllTweensWithTarget(this);
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
			IntTweenProperty intTweenProperty = new IntTweenProperty("displayedScoreProp", _accumulatedScore, false);
			goTweenConfig.addTweenProperty(intTweenProperty);
			GoTween tween = new GoTween(this, 1f, goTweenConfig,delegate(AbstractGoTween
				completedTween)
			{
				// Sets the field directly, so the text keeps the last value the tween wrote.
				this._displayedScore = this._accumulatedScore;
			});
			Go.addTween(tween);
		}

		/// <summary>
		/// End the games
		/// </summary>
		private void EndGame()
		{
			StartCoroutine(EndRoutine());
		}

		IEnumerator EndRoutine()
		{
			// The 3-second pause outlasts the 1-second score count-up before the music fades and
			// the screen closes.
			yield return new WaitForSeconds(3);


			SoundManager.sharedManager ().crossOutBackgroundMusic ();
			_screen.Close (()=>{
				_onEnd.Invoke();

			});
		}

		public override void StartBonus (int scoreAmount, Action onBonusEnd)
		{
			LimitedLengthBonusResultsGeneratorWithCompletionReward resultsGenerator = 
				(LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward);

			// Only DecimalValue entries become win amounts, cast to int; entries of any other type
			// are dropped.
			List<BonusResultEntry> results = resultsGenerator.GenerateBonusResults(scoreAmount, 4, 25);

			for (int i=0;i<results.Count;i++) 
			{
				if (results[i].EntryType == BonusEntryType.DecimalValue)
				{
					_winAmounts.Add((int)results[i].EntryValue);
				}
			}

			// Uses += and so adds to any callback already stored; all stored callbacks run when
			// the screen closes.
			_onEnd += onBonusEnd;

		}


         void Update()
        {
        }
	}
}
