/*
 * Runs the ultra-win popup, driven partly by fixed delays and partly by animation frames reported
 * through _aeAnimationEventNotifier. Start writes the amount, schedules random fireworks from 5 s
 * and the collect button at 7 s, and registers three frame actions. Each action plays a hit sound,
 * shakes the background harder, fires fireworks and bursts coins at one text placeholder. The
 * third also starts the coin sprays, a looped shower sound, sparks, the looping title pulse and
 * the panda fade-in. Collect tears these down and closes the screen, then restarts the spin sound
 * and calls the callback stored by Show.
 */
using MelriRia;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace MelriRia 
{
	public class PandaUltraWinScreen : MonoBehaviour, IBigWinScreen 
	{
		public GameObject _ultraWinTitle;

        public GameObject _winAmountCoin;

        public TextMeshPro _winAmountText;

        public tk2dUIItem _collectButton;

		public AfterEffectAnimation _pandaAnimation;

        public ParticleSystem _outerCoinSprayParticles;

        public ParticleSystem _leftCoinsSprinklerParticles;

        public ParticleSystem _rightCoinsSprinklerParticles;

        public ParticleSystem _topLeftFireworksParticles;

        public ParticleSystem _topRightFireworksParticles;

        public ParticleSystem _bottomLeftFireworksParticles;

        public ParticleSystem _bottomRightFireworksParticles;

		public AfterEffectAnimation _sparkAnimation;

		public List<Transform> _sparkPlaceholders;

        private int _numOfBigHits = 4;

        public GameObject _backgroundPopup;

        public AudioClip _fireworksSound;

        public AudioClip _coinsShowerSound;

        public AudioClip _bigHitSound;

        public AEAnimationEventNotifier _aeAnimationEventNotifier;
        /// <summary>
        /// Frame numbers at which the three hit actions in Start fire. The hits use entries 0, 1
        /// and 2 of _textHitPlaceholders in that order, so that list needs at least three entries.
        /// </summary>
        public int _giantTextHitFrameIndex;
        public int _pandaTextHitFrameIndex;
        public int _winTextHitFrameIndex;

        /// <summary>
        /// One shared system that is moved to each hit's placeholder and replayed, so a later hit
        /// restarts it at the new spot.
        /// </summary>
        public ParticleSystem _textHitCoinsParticles;

        public List<Transform> _textHitPlaceholders;
        
        private GoTweenChain _tweenChain;

        private string _resourceRequestTag;
        private float _winAmount;

        private Screen _screen;

        /// <summary>
        /// The looped coin-shower source returned by the third hit, kept so collect can stop it.
        /// </summary>
        private AudioSource _audioSource;

        private event Action CloseCallback;

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag) 
        {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        /// <summary>
        /// Keeps only the latest callback; it is invoked after the close animation finishes.
        /// </summary>
        public void Show(Action onClose)
	    {
            CloseCallback = onClose;
	    }

	    void Start() 
		{
			_screen = GetComponent<Screen>();
	        _collectButton.OnClick += onCollectButtonPressed;

	        SetAmountText();

	        _collectButton.gameObject.SetActive(false);
			_sparkAnimation.gameObject.SetActive (false);
	        _pandaAnimation.gameObject.SetActive(false);

            // onCollectButtonPressed destroys _tweenChain and stops _audioSource, and both are
            // only set by the win-text hit, so that frame should be reached before the button,
            // shown at 7 s, is pressed.
            Invoke("RunCollectButtonScaleAnimation", 7);

	        Invoke("ShootFireworks", 5);


            // Shake strength and length grow across the three hits: 25 for 0.2 s, then 50 for 0.3
            // s, then 75 for 0.5 s. The diagonal firework pairs alternate between the first two
            // hits, and the third fires all four.
            _aeAnimationEventNotifier.RegisterActionWithFrame(
                _giantTextHitFrameIndex, () => {
			        SoundManager.sharedManager().playEffect(_bigHitSound);
                    RunBackgroundPopupShake(25, 0.2f);
			        _topLeftFireworksParticles.Play();
					_bottomRightFireworksParticles.Play();

                    _textHitCoinsParticles.transform.position = _textHitPlaceholders[0].position;
                    _textHitCoinsParticles.Play();
                }
            );

            _aeAnimationEventNotifier.RegisterActionWithFrame(
                _pandaTextHitFrameIndex, () => {
			        SoundManager.sharedManager().playEffect(_bigHitSound);
                    RunBackgroundPopupShake(50, 0.3f);
			        _topRightFireworksParticles.Play();
					_bottomLeftFireworksParticles.Play();
                    _textHitCoinsParticles.transform.position = _textHitPlaceholders[1].position;
                    _textHitCoinsParticles.Play();
                }
            );

            _aeAnimationEventNotifier.RegisterActionWithFrame(
                _winTextHitFrameIndex, () => {
			        SoundManager.sharedManager().playEffect(_bigHitSound);
                    RunBackgroundPopupShake(75, 0.5f);
                    _outerCoinSprayParticles.Play();
                    _leftCoinsSprinklerParticles.Play();
                    _rightCoinsSprinklerParticles.Play();
                    _audioSource = SoundManager.sharedManager().PlayEffectLooped(_coinsShowerSound);

			        _topLeftFireworksParticles.Play();
					_bottomRightFireworksParticles.Play();
					_topRightFireworksParticles.Play();
					_bottomLeftFireworksParticles.Play();
                    
                    _textHitCoinsParticles.transform.position = _textHitPlaceholders[2].position;
                    _textHitCoinsParticles.Play();

                    RunSparksAnimation();
                    RunUltraWinTitleScaleAnimation();
                    RunPandaFadeInTween();
                }
            );

	        SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("ultrawin_sound", _resourceRequestTag));

		}

	    /// <summary>
	    /// Puts the coin at minus half the first line's length minus 35 units; for example, a
	    /// 200-unit line gives x = -135.
	    /// </summary>
	    private void SetAmountText()
	    {
	        _winAmountText.text = Tools.getNumericFormatString(_winAmount);
	        TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);
	        float width = textInfo.lineInfo[0].lineLength / 2;
	        Vector3 localPosition = _winAmountCoin.transform.localPosition;
	        localPosition.x = -width - 35;
	        _winAmountCoin.transform.localPosition = localPosition;
	    }

	    // Update is called once per frame
		void Update () 
		{
	    }

        /// <summary>
        /// Attaches CFX_AutoDestructShuriken, stops emission and unparents the system, so it no
        /// longer belongs to this screen's hierarchy once the screen closes.
        /// </summary>
        private void StopParticleSystem(ParticleSystem particleSystem)
        {
            particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
            particleSystem.Stop();
            particleSystem.gameObject.transform.parent = null;
        }

	    /// <summary>
	    /// Only the three coin sprays go through StopParticleSystem. The fireworks, text-hit coins,
	    /// sparks, shakes and panda fade are not stopped here.
	    /// </summary>
	    private void onCollectButtonPressed()
	    {
	        _tweenChain.destroy();
            StopParticleSystem(_outerCoinSprayParticles);
            StopParticleSystem(_leftCoinsSprinklerParticles);
            StopParticleSystem(_rightCoinsSprinklerParticles);
            SoundManager.sharedManager().StopEffectLooped(_audioSource);
	        _collectButton.OnClick -= onCollectButtonPressed;
	        _screen.Close(() => {
			    SoundManager.sharedManager().playSpinSound();
                if (CloseCallback != null) {
                    CloseCallback();
                }
            });
	    }

	    /// <summary>
	    /// Called from the third hit, so _tweenChain exists only after that frame. Repeats a 1 s
	    /// grow to 1.1 and a 1 s return to the captured scale with sine easing, without end.
	    /// </summary>
	    private void RunUltraWinTitleScaleAnimation()
	    {           
	        Vector3 currentUltraWinTitleLocalScale = _ultraWinTitle.transform.localScale;
	        _tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
	        GoTween expandEaseTween = _ultraWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
	        expandEaseTween.easeType = GoEaseType.SineInOut;
	        _tweenChain.append(expandEaseTween);
	        GoTween shrinkEaseTween = _ultraWinTitle.transform.scaleTo(1f, currentUltraWinTitleLocalScale);
	        shrinkEaseTween.easeType = GoEaseType.SineInOut;
	        _tweenChain.append(shrinkEaseTween);
	        _tweenChain.play();
	    }

	    /// <summary>
	    /// Pops the button in from zero over 0.4 s: to 1.1, then 0.9, then 1.
	    /// </summary>
	    private void RunCollectButtonScaleAnimation () {
	        _collectButton.gameObject.SetActive(true);
	        _collectButton.transform.localScale = new Vector3(0f, 0f, 1f);
	        GoTweenChain chain = new GoTweenChain();
	        chain.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f)));
	        chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f)));
	        chain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
	        chain.play();
	    }
		
		/// <summary>
		/// The fade tween writes this property by name, so the string in RunPandaFadeInTween must
		/// change along with any rename.
		/// </summary>
		public float PandaOpacityProperty {
			get {
				return _pandaAnimation.opacity;
			}

			set {
				_pandaAnimation.opacity = value;
			}
		} 

		
		private void RunPandaFadeInTween()
		{
			_pandaAnimation.gameObject.SetActive(true);
	        PandaOpacityProperty = 0;
	        // Opacity starts at 0 and rises to 1 over 1 s; the tween's target is this component,
	        // which forwards the value to the animation.
	        FloatTweenProperty tweenProperty = new FloatTweenProperty("PandaOpacityProperty", 1f);
	        var tweenProps = new GoTweenConfig().addTweenProperty(tweenProperty);
	        GoTween pandaFadeInTween = new GoTween(this, 1f, tweenProps);
	        Go.addTween(pandaFadeInTween);
		}

		/// <summary>
		/// Shakes the popup's position on x and y by shakeAmount for duration. These tweens are
		/// handed to Go directly and are not tracked, so collect does not cancel them.
		/// </summary>
		private void RunBackgroundPopupShake(float shakeAmount, float duration)
		{
            ShakeTweenProperty tweenProperty = new ShakeTweenProperty(new Vector3(shakeAmount, shakeAmount, 0), GoShakeType.Position);
            var tweenProps = new GoTweenConfig().addTweenProperty(tweenProperty);
	        GoTween tween = new GoTween(_backgroundPopup.transform, duration, tweenProps);
	        Go.addTween(tween);
		}

        private void RunSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);

            StartCoroutine(SparksCoroutine());
        }

        /// <summary>
        /// Loops while the coroutine lives, moving the spark to a random placeholder and replaying
        /// it every 1 to 1.5 s; _sparkPlaceholders needs at least one entry.
        /// </summary>
        IEnumerator SparksCoroutine()
        {
	        while (true)
	        {
	            int placeholderIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
	            _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[placeholderIndex].position;
	            _sparkAnimation.GoToAndPlay(0);

	            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
	        }
        }

	    private void ShootFireworks()
	    {
	        StartCoroutine(ShootFireworksCoroutine());
	    }

	    /// <summary>
	    /// Repeats forever: waits 0.5 to 2 s, plays the fireworks sound and fires one of the four
	    /// corner systems at random. This runs independently of the hits, which play the same
	    /// systems.
	    /// </summary>
	    IEnumerator ShootFireworksCoroutine()
	    {
	        ParticleSystem[] fireworksParticles = new ParticleSystem[]{_topLeftFireworksParticles, _topRightFireworksParticles, _bottomLeftFireworksParticles, _bottomRightFireworksParticles};
	        
	        while (true)
	        {
	            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
	            SoundManager.sharedManager().playEffect(_fireworksSound);
	            int randomIndex = UnityEngine.Random.Range(0, fireworksParticles.Length);
	            fireworksParticles[randomIndex].Play();
	        }
	    }
	}
}
