/*
 * Shows a big-win amount and animates the screen until the player collects. Construct stores the
 * amount and resource tag that Start reads, so it must run before the first frame. Show stores the
 * callback to run once the screen has closed. Start staggers its work with Invoke: the title pulse
 * begins at 1.5 s, and the collect button and spark loop begin at 3 s. Pressing collect stops the
 * pulse and coin spray, then closes the Screen component, resumes the spin sound and calls the
 * stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using Vectrosity;

namespace MelriRia
{
	public class PandaBigWinScreen : MonoBehaviour, IBigWinScreen
	{
		public GameObject _winAmountCoin;
		public TextMeshPro _winAmountText;
		
		public tk2dUIItem _collectButton;
		
		public GameObject _bigWinTitle;
		
		public GameObject _coinSprayParticles;

		public AfterEffectAnimation _sparkAnimation;

		public List<Transform> _sparkPlaceholders;
		
		private GoTweenChain _bigWinScaleAnimation;
		private string _resourceTag;
		private float _winAmount;

		private Screen _screen;
		private event Action _onClosed;

		public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag)
		{
			_resourceTag = resourceRequestTag;
			_winAmount = winAmount;
		}
		
		public void Show(Action onClose)
		{
			_onClosed = onClose;
		}

		// Use this for initialization
		void Start ()
		{
			_screen = GetComponent<Screen>();
			_collectButton.OnClick += onCollectButtonPressed;
			SetAmountText();

			_collectButton.gameObject.SetActive(false);
			_sparkAnimation.gameObject.SetActive(false);

			Invoke("RunCollectButtonScaleAnimation", 3);
			Invoke("RunBigWinScaleAnimation", 1.5f);
			Invoke("RunSparksAnimation", 3);

			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceTag));
		}

		private void SetAmountText()
		{
			_winAmountText.text = Tools.getNumericFormatString(_winAmount);
			TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);

			// The coin sits to the left of the amount: its x is minus half the first line's length
			// minus 35, so a 200-unit line puts it at -135.
			float halfWidth = textInfo.lineInfo[0].lineLength / 2;
			
			Vector3 coinPosition = _winAmountCoin.transform.localPosition;
			coinPosition.x = -halfWidth - 35;
			_winAmountCoin.transform.localPosition = coinPosition;
		}
		
		void Update ()
		{

		}
		
		void onCollectButtonPressed()
		{
			// The button only appears at 3 s, after this chain was built at 1.5 s, so the chain
			// exists by the time a press can arrive.
			_bigWinScaleAnimation.destroy();

			_coinSprayParticles.GetComponent<ParticleSystem>().Stop();
			_coinSprayParticles.transform.parent = null;

			// Unsubscribing before closing means a second press during the close cannot start
			// another close.
			_collectButton.OnClick -= onCollectButtonPressed;
			_screen.Close(() =>
			              {
				SoundManager.sharedManager().playSpinSound();

				if (_onClosed != null)
					_onClosed();
			});
		}

		private void RunSparksAnimation()
		{
			_sparkAnimation.gameObject.SetActive(true);
			StartCoroutine(SparksCoroutine());
		}

		IEnumerator SparksCoroutine()
		{
			while (true)
			{
				// The int form of Range excludes its upper bound, so the index is always valid,
				// but the list needs at least one placeholder.
				int spawnPointIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
				_sparkAnimation.gameObject.transform.position = _sparkPlaceholders[spawnPointIndex].position;

				_sparkAnimation.GoToAndPlay(0);
				
				// Each spark replays from frame 0 at a random placeholder and then waits a random
				// 1 to 2 s; the loop has no exit of its own.
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
			}
		}

		private void RunBigWinScaleAnimation()
		{
			Vector3 bigWinOriginalScale = _bigWinTitle.transform.localScale;
			
			// Iterations of -1 repeat the chain without end, so it runs until the collect press
			// destroys it.
			_bigWinScaleAnimation = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			
			// Each half of the pulse takes 1.2 s: the title grows to an absolute 1.05 scale, then
			// returns to the scale captured above, so one full cycle lasts 2.4 s.
			GoTween bigUpTween = _bigWinTitle.transform.scaleTo(1.2f, new Vector3(1.05f, 1.05f, 1), false);
			bigUpTween.easeType = GoEaseType.SineInOut;
			
			_bigWinScaleAnimation.append(bigUpTween);
			
			GoTween bigDowntween = _bigWinTitle.transform.scaleTo(1.2f, bigWinOriginalScale, false);
			bigDowntween.easeType = GoEaseType.SineInOut;
			
			_bigWinScaleAnimation.append(bigDowntween);
			
			_bigWinScaleAnimation.play();
		}

		private void RunCollectButtonScaleAnimation()
		{
			_collectButton.gameObject.SetActive(true);
			
			// From zero scale the button overshoots to 1.1 in 0.1 s, dips to 0.9 in 0.15 s and
			// settles at 1 in 0.15 s, a 0.4 s pop in total.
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
	}
}
