/*
 * Runs the mega-win popup on a fixed schedule. Construct and Show store the amount, resource tag
 * and close callback, and Start, which needs them, writes the amount and then staggers the title
 * pulse at 1.5 s and the collect button and random sparks at 3 s. Pressing collect stops the
 * looping title chain and both coin sprays, then closes the screen, restarts the spin sound that
 * Start stopped and invokes the callback.
 */
using MelriRia;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace MelriRia 
{
    public class PandaMegaWinScreen : MonoBehaviour, IBigWinScreen 
    {
        public GameObject _megaWinTitle;

        public GameObject _winAmountCoin;

        public TextMeshPro _winAmountText;

        public tk2dUIItem _collectButton;

        public GameObject _innerCoinSprayParticles;

        public GameObject _outerCoinSprayParticles;

        public AfterEffectAnimation _sparkAnimation;

        public List<Transform> _sparkPlaceholders;

        private GoTweenChain _tweenChain;

        private string _resourceRequestTag;
        private float _winAmount;

        private Screen _screen;

        /// <summary>
        /// Assigned, not added to, by Show, so only the latest callback is kept; it stays null if
        /// Show is never called.
        /// </summary>
        private event Action CloseCallback;


        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag) 
        {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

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
	        // The button appears at 3 s, after the title chain is created at 1.5 s, so _tweenChain
	        // is already set by the time the button can be pressed.
	        Invoke("RunCollectButtonScaleAnimation", 3);
			Invoke("RunMegaWinTitleScaleAnimation", 1.5f);
	        Invoke("RunSparksAnimation", 3);
	        SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("megawin_sound", _resourceRequestTag));
		}

	    /// <summary>
	    /// Places the coin to the left by half the first line's length plus 35 units; for example,
	    /// a 300-unit line puts the coin at x = -185.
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
	    /// Unsubscribes before closing so that later clicks during the close animation don't run
	    /// this again.
	    /// </summary>
	    private void onCollectButtonPressed()
	    {
	        _tweenChain.destroy();
			_innerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
			_innerCoinSprayParticles.transform.parent = null;
			_outerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
			_outerCoinSprayParticles.transform.parent = null;
	        _collectButton.OnClick -= onCollectButtonPressed;
	        _screen.Close(closeScreen);
	    }

	    private void closeScreen()
		{
			SoundManager.sharedManager().playSpinSound();
			if (CloseCallback != null) {
				CloseCallback();
			}
		}

        private void RunSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);
	        StartCoroutine(SparksCoroutine());
        }

        /// <summary>
        /// Loops for as long as the coroutine lives. Each pass moves the spark to a random
        /// placeholder (index 0 to Count - 1), replays it from frame 0 and waits 1 to 2 s, so the
        /// list needs at least one entry.
        /// </summary>
        IEnumerator SparksCoroutine()
        {
	        while (true)
	        {
	            int placeholderIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
	            _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[placeholderIndex].position;
	            _sparkAnimation.GoToAndPlay(0);

	            yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2f));
	        }
        }


	    /// <summary>
	    /// Captures the current scale so each loop returns to it. Iterations -1 repeats the 1 s
	    /// grow to 1.1 and the 1 s return with sine easing until collect destroys the chain.
	    /// </summary>
	    private void RunMegaWinTitleScaleAnimation()
	    {
			Vector3 currentMegaWinTitleLocalScale = _megaWinTitle.transform.localScale;
			_tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
	        GoTween expandEaseTween = _megaWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
	        expandEaseTween.easeType = GoEaseType.SineInOut;
	        _tweenChain.append(expandEaseTween);
	        GoTween shrinkEaseTween = _megaWinTitle.transform.scaleTo(1f, currentMegaWinTitleLocalScale);
	        shrinkEaseTween.easeType = GoEaseType.SineInOut;
	        _tweenChain.append(shrinkEaseTween);
	        _tweenChain.play();
	    }
		
		/// <summary>
		/// Pops the button in from zero: 1.1 in 0.1 s, 0.9 in 0.15 s, then 1 in 0.15 s, 0.4 s in
		/// all.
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
    }
}
