/*
 * Drives the symbol side bar: a progress bar, a collected-symbols label, a reward label and a
 * sample symbol sprite. A win first goes through prepareForWinAnimtion, which stores the new
 * values and flies one particle from each winning symbol to the sample symbol. The first particle
 * to land starts a one-time tween of reward and progress. When the bar is full,
 * completeExperinceAnimation shows a win screen whose button drains the bar back to zero and swaps
 * in the next symbol. The instructions screen opens only while isEnabled is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolSideBarComponent : MonoBehaviour
	{
		public SymbolSideBarWinScreen endScreenPrefab;
		public GameObject particleToShootPrefab;
		public GameObject effectOnSymbolPrefab;
		public GameObject instructionsScreenPrefab;
		public ParticleSystem particlesOnSwitch;
		public bool isVertical = false;

		public ProgressBar progressBar;
		public GameObject symbolExample;
		public GameObject progressInTextObj;
		private ITextComponent progressInText;
		public int numberOfSymbolsToCollect = 0;
		/// <summary>
		/// Pending values copied from the win by prepareForWinAnimtion. The collected count is
		/// applied when the growing animation starts, and the next goal when draining ends.
		/// </summary>
		private int nextNumberOfSymbolsToCollect = 0;
		private int _numberOfSymbolsCollected = 0;
		private int newNumberOfSymbolsCollected = 0;
		/// <summary>
		/// The setter redraws the label as collected over goal, using the current
		/// numberOfSymbolsToCollect, so set the goal first. Tweens reach this property by its name.
		/// </summary>
		public int numberOfSymbolsCollected
		{
			set{
				_numberOfSymbolsCollected = value;
				progressInText.text = string.Format("{0} / <color=yellow>{1}</color>",Tools.getNumericFormatString(value), Tools.getNumericFormatString(numberOfSymbolsToCollect));
			}
			get{
				return _numberOfSymbolsCollected;
			}
		}
		public GameObject currentRewardTextObj;
		private ITextComponent currentRewardText;
		private float newProgress = 0;
		private long newReward = 0;
		private System.Action onCompleteAction;
		public tk2dSprite symbolSprite{get;private set;}
		public float completeExperienceDelay = 0.75f;
		public float shootToBarDuration = 0.5f;
		public float barGrowingAnimationDuration = 1.5f;
		private bool isEnabled  = true;
		/// <summary>
		/// Set when the growing animation starts, so later particle arrivals from the same win
		/// cannot start it again. prepareForWinAnimtion clears it.
		/// </summary>
		private bool didAnimationStart = false;
		private long _currentReward = 0;
		/// <summary>
		/// Tweened by name during growing and draining. Each set redraws the reward label.
		/// </summary>
		public long currentReward
		{
			set{
				_currentReward = value;
				currentRewardText.text = Tools.convetToThreeDigitWithEnding(value);
			}
			get{
				return _currentReward;
			}
		}
		private float _progress = 0;
		public float progress
		{
			set{
				_progress = value;
				progressBar.progress = _progress;
			}
			get{
				return _progress;
			}
		}
		public void setIsEnabled(bool isEnabled)
		{
			this.isEnabled = isEnabled;
		}
		/// <summary>
		/// Must run before any particle lands, because tryStartingGrowingAnimtion reads the values
		/// stored here.
		/// </summary>
		public void prepareForWinAnimtion(List<Symbol> symbolsList, SymbolSideBarSideExperienceWin sideExperienceWin, string resourceRequestTag,System.Action OnComplete)
		{
			newProgress = sideExperienceWin.data.progress;
			newReward = sideExperienceWin.data.currentReward;
			onCompleteAction = OnComplete;
			numberOfSymbolsToCollect = sideExperienceWin.data.numberOfSymbolsToCollect;
			newNumberOfSymbolsCollected 	= sideExperienceWin.data.numberOfSymbolsCollected ;
			nextNumberOfSymbolsToCollect = sideExperienceWin.data.nextNumberOfSymbolsToCollect;
			nextSymbolToCollect = sideExperienceWin.data.nextSymbolToCollect;
			didAnimationStart = false;
			
			Vector3 target = getObjectsTarget();
			
			// Every symbol shows the same added reward, taken from the first data entry.
			long addedReward = sideExperienceWin.getSymbolsSideExperienceData()[0].addedReward;
			
			foreach(Symbol s in symbolsList)
			{
				GameObject particleToActivate =  Instantiate(particleToShootPrefab);
				shootItem(s.transform,particleToActivate,target,this.shootToBarDuration);
				GameObject effect = Instantiate(effectOnSymbolPrefab);

				ITextComponent text = (ITextComponent) effect.GetComponentInChildren(typeof(ITextComponent));
				text.text = string.Format("+{0}",Tools.convetToThreeDigitWithEnding(addedReward));

				// Half a unit toward the camera in z, and parented so the effect follows its
				// symbol.
				effect.transform.position = s.transform.position + new Vector3(0,0,-0.5f);
				effect.transform.parent = s.transform;
			}

		}

		public void tryStartingGrowingAnimtion()
		{
			if(didAnimationStart)
			{
				return;
			}
			didAnimationStart = true;
			// With the default 1.5 s duration and two pulses, the sample scales to 1.25 at 0 s and
			// 0.75 s and back to 1 at 0.375 s and 1.125 s, each step lasting 0.375 s. Progress
			// fills over 0.75 s and reward over 1.5 s.
			int numOfHands = 2;
			numberOfSymbolsCollected = newNumberOfSymbolsCollected;
			GoTweenFlow sequence = new GoTweenFlow();
				GoTween currentRewardTween = new GoTween(this,barGrowingAnimationDuration,new GoTweenConfig().addTweenProperty(new LongTweenProperty("currentReward",newReward)));
				GoTween progressTween = new GoTween(this,barGrowingAnimationDuration * 0.5f,new GoTweenConfig().addTweenProperty(new FloatTweenProperty("progress",newProgress)),(tween) => {
				});
				
				sequence.insert(0,progressTween);
				sequence.insert(0,currentRewardTween);
				

				float scaleSize = 1.25f;
				for(int i = 0;i < numOfHands;i++)
				{
					sequence.insert(barGrowingAnimationDuration * i / numOfHands, symbolExample.transform.scaleTo(barGrowingAnimationDuration * 0.5f / numOfHands,new Vector3(scaleSize,scaleSize,1)));
					sequence.insert(barGrowingAnimationDuration * (i + 0.5f) / numOfHands, symbolExample.transform.scaleTo(barGrowingAnimationDuration * 0.5f / numOfHands,1));
				}

				// The completion callback runs when the sequence begins, not when it ends, so the
				// caller goes on while the bar is still growing.
				sequence.setOnBeginHandler((tween) => {
					onCompleteAction();
				});
				
			sequence.play();
		}

		protected void Awake()
		{
			currentRewardText = (ITextComponent)currentRewardTextObj.GetComponent(typeof(ITextComponent));
			progressInText = (ITextComponent)progressInTextObj.GetComponent(typeof(ITextComponent));
			instructionsButton.OnClick += openInstructions;
			symbolSprite = symbolExample.gameObject.GetComponent<tk2dSprite>();
			tk2dCameraAnchor anchor = GetComponent<tk2dCameraAnchor>();
			anchor.AnchorCamera = Camera.main;
			if(isVertical)
			{
				progressBar.orientation = Orientation.VERTICAL;
			}
			else
			{
				progressBar.orientation = Orientation.HORIZONTAL;
			}
		}

		public void completeExperinceAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete)
		{
				StartCoroutine(completeExperinceAnimationRoutine(targetToShootAtOnBarComplete, resourceRequestTag,onComplete));
		}

		/// <summary>
		/// Waits completeExperienceDelay, then opens the win screen showing the new reward. Nothing
		/// more happens until its button is clicked.
		/// </summary>
		private IEnumerator completeExperinceAnimationRoutine(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete)
		{
			yield return new WaitForSeconds(completeExperienceDelay);

			SymbolSideBarWinScreen endScreenInstance = Instantiate(endScreenPrefab);

			endScreenInstance.scoreText.text = Tools.getNumericFormatString(newReward);
			endScreenInstance.button.OnClick += () =>
			{
				endScreenInstance.Close();
				playDrainingAnimation(targetToShootAtOnBarComplete,resourceRequestTag,onComplete);
			};
			
		}
		/// <summary>
		/// Drains reward, progress and collected count to zero together. With the default 1.5 s
		/// growing duration, each drain lasts 0.5 s.
		/// </summary>
		public void playDrainingAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete )
		{
			int numOfHands = 1;
			float duration = barGrowingAnimationDuration / 3;
			GoTweenFlow sequence = new GoTweenFlow();
				GoTween currentRewardTween = new GoTween(this,duration * numOfHands,new GoTweenConfig().addTweenProperty(new LongTweenProperty("currentReward",0)));
				GoTween progressTween = new GoTween(this,duration * numOfHands,new GoTweenConfig().addTweenProperty(new FloatTweenProperty("progress",0)));
				// When the count reaches zero, the goal switches to the one stored by
				// prepareForWinAnimtion. The goal is set before the count so the label shows the
				// new goal.
				GoTween symbolsCollectedTween = new GoTween(this,duration * numOfHands,new GoTweenConfig().addTweenProperty(new IntTweenProperty("numberOfSymbolsCollected",0)),(tween) => {
					numberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
					numberOfSymbolsCollected = 0;
				});
				
				sequence.insert(0,progressTween);
				sequence.insert(0,currentRewardTween);
				sequence.insert(0,symbolsCollectedTween);
				

				// After every drain finishes, the sample shows the next symbol, the switch
				// particles play and the caller's onComplete runs.
				sequence.setOnCompleteHandler((tween) => {
						symbolSprite.SetSprite(nextSymbolToCollect);
						particlesOnSwitch.Play(true);
						onComplete();
				});

			sequence.play();
		}
		
		public Vector3 getObjectsTarget()
		{
			// One unit toward the camera, so flying particles land in front of the sample symbol.
			return  symbolExample.transform.position + new Vector3(0,0,-1);
		}

		/// <summary>
		/// The item starts hidden under the symbol. On init it jumps four units forward of the
		/// symbol and becomes visible, then moves to target while shrinking to 0.4 scale over the
		/// same duration.
		/// </summary>
		private void shootItem(Transform parent, GameObject itemToShoot, Vector3 target, float duration,bool isParticleSystem = true)
			{
				itemToShoot.transform.parent = parent;
				itemToShoot.SetActive(false);
				GoTween t = itemToShoot.transform.positionTo(duration, target);
				t.setOnInitHandler((tween) => {
					Transform item = (Transform)((GoTween)tween).target;
					item.position = item.parent.position + new Vector3(0, 0, -4f);
					item.gameObject.SetActive(true);
				});
		
				t.setOnCompleteHandler((tween) =>
				{
					// Each arrival calls this, but the didAnimationStart guard lets only the first
					// start the growing animation.
					tryStartingGrowingAnimtion();
					Transform receivingItem = (Transform)((GoTween)tween).target;
					GameObject item = receivingItem.gameObject;
					// Particle items are only stopped and stay parented to the symbol. Other items
					// are destroyed.
					if (isParticleSystem)
					{
						ParticleSystem[] particles = item.GetComponentsInChildren<ParticleSystem>();
						foreach (ParticleSystem p in particles)
						{
							p.Stop();
						}
					}
					else
					{
						DestroyImmediate(item);
					}

				});
		
				Go.addTween(t);
				Go.addTween(itemToShoot.transform.scaleTo(duration, 0.4f));
			 }
		 
		 public tk2dUIItem instructionsButton;
		 string nextSymbolToCollect;
		 /// <summary>
		 /// Does nothing while disabled. Otherwise it disables itself until the screen's OnClose
		 /// fires, so repeated clicks cannot stack instruction screens.
		 /// </summary>
		 public void openInstructions()
		 {
			 if(isEnabled == false)
			 {
				return;
			 }

			 isEnabled = false;
			 
			GameObject instance = Instantiate(instructionsScreenPrefab);
			SymbolSideBarInstructionScreen screenInstance = instance.GetComponent<SymbolSideBarInstructionScreen>();

			screenInstance.setSprite(symbolSprite.spriteId);
			screenInstance.OnClose += () => {
				setIsEnabled(true);
			};

		 }
	}
}
