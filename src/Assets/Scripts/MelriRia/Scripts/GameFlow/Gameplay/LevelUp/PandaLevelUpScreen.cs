/*
 * Shows the level-up popup. Construct fills the texts with the previous level, the bonus, the
 * reward and, when the level unlocks one, the new max bet. It then plays one tween chain that
 * spins and shrinks the star, raises the level number once the star is smallest, and pulses each
 * reward row in turn. Construct must run before any click, because it builds the chain and the
 * text references that onClose and the property setters use. A click while the chain runs jumps it
 * to its end; the next click stops the atmosphere particles, closes the screen and then invokes
 * the stored close callback.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaLevelUpScreen : AbstarctLevelUpScreen
	{
	    public tk2dUIItem screenButton;
	    public tk2dUIItem closeButton;

	    /// <summary>
	    /// Filled by initTextAndUIMembers from the GameObject fields below. The two property
	    /// setters write through these, so they must be set before either property is assigned.
	    /// </summary>
	    private ITextComponent levelText;
	    private ITextComponent collectText;
	    private ITextComponent betText;
	    private ITextComponent rewardText;

		public GameObject levelTextObject;
		public GameObject rewardTextObject;
		public GameObject betUnlockedTextObject;
		public GameObject collectBonusTextObject;
		public GameObject star;
		public GameObject starGlow;
		public GameObject newCollectPlaceHolder;
		public GameObject rewardPlaceHolder;

	    /// <summary>
	    /// Parent objects of the text components, used to hide, move and pulse each row as a whole.
	    /// collectTextParent is the parent of the text on collectBonusTextObject, and
	    /// rewardTextParent is the parent of the text on rewardTextObject.
	    /// </summary>
	    private GameObject betTextParent;
	    private GameObject collectTextParent;
	    private GameObject rewardTextParent;

		public GameObject atmosphereParticleEffect;
		
		private int _displayedLevel;
		private long _displayedBonusAmount;

	    /// <summary>
	    /// Set either by the chain's completion handler or by the first click that skips the chain;
	    /// it decides whether a click skips the animation or closes the screen.
	    /// </summary>
	    private bool isAnimationComplete = false;

	    private GoTweenChain _tweenChain;

		/// <summary>
		/// Base duration in seconds that every animation timing is scaled from. At 0.75 a full run
		/// takes 0.75 delay + 1.5 star flow + 1.53 row pulses = 3.78 s with the bet row shown, and
		/// 3.27 s with it hidden.
		/// </summary>
		private float _timeUnit = 0.75f;

		/// <summary>
		/// Assigning the level also rewrites levelText; this is how the star tween's completion
		/// callback makes the new level appear.
		/// </summary>
		public int displayedLevelProp {
			get {
				return _displayedLevel;
			}
			set {
				_displayedLevel = value;
				levelText.text = Tools.getNumericFormatString (value);
			}
		}

		/// <summary>
		/// Set once in Construct; the setter writes collectText, which is the text found on
		/// rewardTextObject.
		/// </summary>
		public long displayedBonusAmountProp{
			get {
				return _displayedBonusAmount;
			}
			set {
				collectText.text = Tools.getNumericFormatString (value);
				_displayedBonusAmount = value;
			}
		}

		
		void Start() 
		{
			screen = GetComponent<Screen>();
            screenButton.OnClick += onClose;
            closeButton.OnClick += onClose;
		}

	    /// <summary>
	    /// complete is called before destroy so the chain is driven to its end rather than frozen
	    /// midway.
	    /// </summary>
	    void onClose()
	    {
	        if (!isAnimationComplete) {
	            _tweenChain.complete ();
	            _tweenChain.destroy ();
	            isAnimationComplete = true;
	        } else {
				// The particle effect is stopped and unparented before closing, so it is no longer
				// part of this screen's hierarchy while it winds down.
				if (atmosphereParticleEffect != null) {
					atmosphereParticleEffect.GetComponent<ParticleSystem>().Stop();
					atmosphereParticleEffect.transform.parent = null;
				}
	            screen.Close(() => {
					onCloseCallback();
	            });
	        }
	    }

		/// <summary>
		/// Order matters here. The text references must exist before the property setters run. The
		/// bet row must also be hidden before startLevelUpExperience, because the reward tween only
		/// pulses that row while it is active.
		/// </summary>
		public override void Construct (int newLevel, long bonusAmount, OnClose onCloseCallback)
		{
            initTextAndUIMembers();
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			this.onCloseCallback = onCloseCallback;
			displayedBonusAmountProp = bonusAmount;
			// Shows one below the new level so that the star callback's +1 lands on it. For
			// example, newLevel 12 shows 11, then 12 after the star has shrunk for 0.75 s.
			displayedLevelProp = newLevel - 1;
            // The reward amount for the new level goes into the text found on
            // collectBonusTextObject.
            rewardText.text = Tools.getNumericFormatString(AppEnvironment.instance.getCollectAmountForLevel(newLevel));
            if (!LevelComponent.hasBetUnlock(newLevel))
            {
                removeNewMaxBetUI();
            }
            else
            {
                betText.text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));
            }
			startLevelUpExperience ();
		}
        
        
        /// <summary>
        /// Hides the bet row and moves the other two rows onto the placeholder positions, in world
        /// space, to close the gap it leaves.
        /// </summary>
        private void removeNewMaxBetUI()
        {
            betTextParent.SetActive(false);
			collectTextParent.transform.position = newCollectPlaceHolder.transform.position;
			rewardTextParent.transform.position = rewardPlaceHolder.transform.position;
        }

		private void startLevelUpExperience ()
		{
			_tweenChain = new GoTweenChain();
			// Add delay so that the user see the changes
			_tweenChain.appendDelay(_timeUnit);
            
            // The level animation runs first, then the rows. The completion handler only marks the
            // state; closing still needs a click.
            _tweenChain.append(GetLevelAnimationTween());
            _tweenChain.append(GetRewardsAnimationTween());
			_tweenChain.setOnCompleteHandler((AbstractGoTween tween) => { isAnimationComplete = true; });

			_tweenChain.play();
		}

        /// <summary>
        /// Builds one sequential chain per row: a 0.01 s move to a fixed z (-2, -2.5 or -3), then
        /// growth to 1.4 or 1.5 and back to 1 in _timeUnit/3 each. That is 0.51 s per row at the
        /// default unit.
        /// </summary>
        private AbstractGoTween GetRewardsAnimationTween()
        {
			GoTweenChain tween = new GoTweenChain ();
            // The bet row is active only when Construct found a bet unlock for the level.
            if (betTextParent.activeSelf)
            {
				tween.append (betTextParent.transform.localPositionTo (0.01f , new Vector3(betTextParent.transform.localPosition.x, betTextParent.transform.localPosition.y , -2f)));
				tween.append (betTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1.4f, 1.4f , 1f)));
				tween.append (betTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1f , 1f , 1f)));
            }
			
			tween.append (collectTextParent.transform.localPositionTo (0.01f , new Vector3(collectTextParent.transform.localPosition.x, collectTextParent.transform.localPosition.y , -2.5f)));
			tween.append (collectTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1.5f, 1.5f , 1f)));
			tween.append (collectTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1f , 1f , 1f)));

			tween.append (rewardTextParent.transform.localPositionTo (0.01f , new Vector3(rewardTextParent.transform.localPosition.x, rewardTextParent.transform.localPosition.y , -3f)));
			tween.append (rewardTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1.4f, 1.4f , 1f)));
			tween.append (rewardTextParent.transform.scaleTo (_timeUnit/3 , new Vector3(1f , 1f , 1f)));

            return tween;
        }
        
	    /// <summary>
	    /// The star shrinks to 0.1 over _timeUnit, and on that tween's completion the displayed
	    /// level goes up by one; the star then grows back to 1. In parallel, the star turns through
	    /// 1080 degrees over two units, and the glow shrinks to 0.2 over three quarters of a unit,
	    /// then grows back to 1 starting at one unit. The whole flow lasts 1.5 s at the default
	    /// unit.
	    /// </summary>
	    AbstractGoTween GetLevelAnimationTween()
		{
			GoTweenConfig starResetTweenConfiguration = new GoTweenConfig();
			ScaleTweenProperty starResetTweenProperty = new ScaleTweenProperty (new Vector3(0.1f , 0.1f , 1f));
			starResetTweenConfiguration.addTweenProperty(starResetTweenProperty);
			
			GoTween starResetTween = new GoTween (star.transform , _timeUnit , starResetTweenConfiguration, 
				(AbstractGoTween tween) => {
					displayedLevelProp = displayedLevelProp + 1;
				}
			);
			
			GoTweenChain starResetScaleChain = new GoTweenChain();
			starResetScaleChain.append(starResetTween);
			starResetScaleChain.append(star.transform.scaleTo(_timeUnit , new Vector3(1f, 1f , 1f)));
			
			
			GoTweenFlow expandStarAndLocalIncrementFlow = new GoTweenFlow();
			expandStarAndLocalIncrementFlow.insert(0f, starResetScaleChain);
			expandStarAndLocalIncrementFlow.insert(0f, starGlow.transform.scaleTo(_timeUnit*3f/4f , new Vector3(0.2f, 0.2f , 1f)));
			expandStarAndLocalIncrementFlow.insert(0f, star.transform.localRotationTo ( _timeUnit*2f , new Vector3(0f , 0f, 1080f) , true));
			expandStarAndLocalIncrementFlow.insert(_timeUnit, starGlow.transform.scaleTo(_timeUnit , new Vector3(1f, 1f , 1f)));

			return expandStarAndLocalIncrementFlow;
		}

        /// <summary>
        /// Texts are looked up through the ITextComponent interface. The parents are taken from the
        /// text components, so each text must sit directly under the row object that gets moved and
        /// pulsed.
        /// </summary>
        private void initTextAndUIMembers()
        {
            betText = (ITextComponent)betUnlockedTextObject.GetComponent(typeof(ITextComponent));
            levelText = (ITextComponent)levelTextObject.GetComponent(typeof(ITextComponent));
            rewardText = (ITextComponent)collectBonusTextObject.GetComponent(typeof(ITextComponent));
            collectText = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));

            betTextParent = betText.gameObject.transform.parent.gameObject;
            collectTextParent = rewardText.gameObject.transform.parent.gameObject;
            rewardTextParent = collectText.gameObject.transform.parent.gameObject;
        }
	}
}
