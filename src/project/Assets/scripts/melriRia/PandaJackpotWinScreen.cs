/*
 * Plays the jackpot win presentation and closes it when the player collects. Start shows the
 * amount, plays the jackpot sound, hides the dragons, sparks and collect button, and schedules
 * each animation with its own inspector delay. The dragons slide in from the sides, then bob and
 * breathe fire in endless loops, while a dummy sprite fades in, the jackpot text pulses and sparks
 * pop at random placeholders. Collecting destroys the looping tweens, stops the coin sprays and
 * closes the Screen component, then resumes the spin sound and calls the base class's
 * OnScreenClose.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	
	public class PandaJackpotWinScreen : AbstractJackpotWinScreen
	{
		public TextMeshPro _winAmountText;

		public tk2dUIItem _collectButton;

		/// <summary>
		/// Delays are in seconds after Start. The collect press destroys the text and dragon tween
		/// chains, so the collect delay must stay later than the jackpot delay and later than the
		/// dragon delay plus the 0.75 s entrance; with the defaults, 5 s comes after both 3 s and
		/// 3.75 s.
		/// </summary>
		public float _jackpotAnimationDelayFromStart = 3;
		public float _dragonsAnimationDelayFromStart = 3;
		public float _collectButtonAnimationDelayFromStart = 5;
		public float _jackpotSparksAnimationDelayFromStart = 3;

		public AfterEffectAnimation _leftDragonAnimation;
		public AfterEffectAnimation _rightDragonAnimation;

		public AfterEffectAnimation _sparkAnimation;
		public List<Transform> _jackpotSparkPlaceholders;
		
		public GameObject _jackpotText;

		public GameObject _innerCoinSprayParticles;

		public GameObject _outerCoinSprayParticles;

		public ParticleSystem _leftDragonParticles;
		public ParticleSystem _rightDragonParticles;

		public SpriteRenderer _dummyJackpotSprite;

		public GameObject _leftDragonParent;
		public GameObject _rightDragonParent;

		private Screen _screen;
		private GoTweenChain _jackpotScaleAnimation;
		private GoTweenChain _leftDragonTween;
		private GoTweenChain _rightDragonTween;
		
		// Use this for initialization
		void Start ()
		{
			_screen = GetComponent<Screen>();
			// winAmount and resourceRequestTag come from the base class and are read here, so they
			// must be set before the first frame.
			_winAmountText.text = Tools.getNumericFormatString(winAmount);

			_collectButton.OnClick += onCollectButtonPressed;

			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));
			
			_leftDragonAnimation.gameObject.SetActive(false);
			_rightDragonAnimation.gameObject.SetActive(false);
			_sparkAnimation.gameObject.SetActive(false);
			_collectButton.gameObject.SetActive(false);

			Invoke("RunJackpotTextScaleAnimation", _jackpotAnimationDelayFromStart);
			Invoke("RunDragonsEnterAnimation", _dragonsAnimationDelayFromStart);
			Invoke("RunJackpotSparksAnimation", _jackpotSparksAnimationDelayFromStart);
			Invoke("RunCollectButtonScaleAnimation", _collectButtonAnimationDelayFromStart);

			// The sprite starts as fully transparent white, and the dragon entrance later raises
			// its alpha.
			_dummyJackpotSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}

		private void StopParticleSystem(GameObject obj)
		{
			// Stops emission and unparents the object so it no longer moves with this screen.
			obj.GetComponent<ParticleSystem>().Stop();
			obj.transform.parent = null;
		}

		private void onCollectButtonPressed()
		{
			_jackpotScaleAnimation.destroy();
			_leftDragonTween.destroy();
			_rightDragonTween.destroy();
			
			StopParticleSystem(_innerCoinSprayParticles);
			StopParticleSystem(_outerCoinSprayParticles);
			// Unsubscribing before closing means a second press during the close cannot start
			// another close.
			_collectButton.OnClick -= onCollectButtonPressed;

			_screen.Close(() =>
			              {
				SoundManager.sharedManager().playSpinSound();

				OnScreenClose();
			});
		}

		private void RunJackpotTextScaleAnimation()
		{
			_jackpotScaleAnimation = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

			// Relative steps of +0.05 and then -0.05, each over 1 s, cancel out, so the endless 2
			// s pulse never drifts from the starting scale.
			_jackpotScaleAnimation.append(_jackpotText.transform.scaleTo(1, new Vector3(0.05f, 0.05f, 0), true));
			_jackpotScaleAnimation.append(_jackpotText.transform.scaleTo(1, new Vector3(-0.05f, -0.05f, 0), true));

			_jackpotScaleAnimation.play();
		}

		private void RunDragonsEnterAnimation()
		{
			_leftDragonAnimation.gameObject.SetActive(true);
			_rightDragonAnimation.gameObject.SetActive(true);

			GoTweenFlow flow = new GoTweenFlow();

			// With relative offsets, localPositionFrom starts each dragon 800 units outside its
			// place and moves it back in 0.75 s. Both tweens sit at time 0 of the flow, so the
			// dragons enter together.
			flow.insert(0, _leftDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(-800, 0, 0), true));
			flow.insert(0, _rightDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(800, 0, 0), true));
			
			// Bobbing and fire start only once both dragons are in place, and this is also when
			// the dragon tween chains come to exist.
			flow.setOnCompleteHandler( (t) =>
			                          {
				RunDragonsUpDownAnimations();
				StartCoroutine(DragonsFireAnimationCoroutine());
			});

			flow.play();

			GoTweenConfig tintConfig = new GoTweenConfig();
			// As a relative color tween, this adds 1 to alpha over 1 s, fading the sprite that
			// Start made transparent up to opaque.
			tintConfig.addTweenProperty(new ColorTweenProperty("color", new Color(0, 0, 0, 1), true));
			GoTween tween = new GoTween(_dummyJackpotSprite, 1.0f, tintConfig, (t) =>
			                            {});
			Go.addTween (tween);
		}

		IEnumerator DragonsFireAnimationCoroutine()
		{
			while (true)
			{
				// Each 3.5 s cycle restarts both dragon animations from frame 0 and plays their
				// fire particles 0.5 s later.
				_leftDragonAnimation.GoToAndPlay(0);
				_rightDragonAnimation.GoToAndPlay(0);
				yield return new WaitForSeconds(0.5f);
				_leftDragonParticles.Play();
				_rightDragonParticles.Play();
				yield return new WaitForSeconds(3);
			}
		}

		private void RunDragonsUpDownAnimations()
		{
			_leftDragonTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			// Each dragon moves +30, -60 and +30 units over 2.5, 5 and 2.5 s, a 10 s loop that
			// returns to its start. The right dragon mirrors the left, so the two bob in opposite
			// directions.
			_leftDragonTween.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30, 0), true));
			_leftDragonTween.append(_leftDragonParent.transform.positionTo(5, new Vector3(0, -60, 0), true));
			_leftDragonTween.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30, 0), true));
			_leftDragonTween.play();

			_rightDragonTween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			_rightDragonTween.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30, 0), true));
			_rightDragonTween.append(_rightDragonParent.transform.positionTo(5, new Vector3(0, 60, 0), true));
			_rightDragonTween.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30, 0), true));
			_rightDragonTween.play();
		}

		private void RunJackpotSparksAnimation()
		{
			_sparkAnimation.gameObject.SetActive(true);
			StartCoroutine(JackpotSparksCoroutine());
		}

		IEnumerator JackpotSparksCoroutine()
		{
			while(true)
			{
				// The int form of Range excludes its upper bound, so the index is always valid,
				// but the list needs at least one placeholder.
				int spawnPointIndex = UnityEngine.Random.Range(0, _jackpotSparkPlaceholders.Count);
				_sparkAnimation.gameObject.transform.position = _jackpotSparkPlaceholders[spawnPointIndex].position;				
                
				_sparkAnimation.GoToAndPlay(0);
				
				// Sparks repeat every random 1 to 2 s, and the loop has no exit of its own.
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
			}
		}

		private void RunCollectButtonScaleAnimation()
		{
			_collectButton.gameObject.SetActive(true);

			// From zero scale the button overshoots to 1.1, dips to 0.9 and settles at 1, taking
			// 0.4 s in total.
			_collectButton.transform.localScale = new Vector3(0f, 0f, 1f);
			
			GoTweenChain buttonScaleAnimation = new GoTweenChain();
			
			GoTween step1Tween = _collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f), false);
			
			buttonScaleAnimation.append(step1Tween);
			
			GoTween step2Tween = _collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f), false);
			
			buttonScaleAnimation.append(step2Tween);
			
			GoTween step3Tween = _collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f), false);
			
			buttonScaleAnimation.append(step3Tween);
			
			buttonScaleAnimation.play();
		}

		void Update ()
		{
		}
	}
}
