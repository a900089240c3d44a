/*
 * Shows a jackpot amount with a sound. The close button is only wired after 5 s, and the screen
 * closes itself at 10 s unless already closed. Both paths close the Screen, then restart the spin
 * sound and call OnScreenClose.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class JackpotWinScreen : AbstractJackpotWinScreen {
		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh m_WinAmountLayer;
		Screen closingScreen;
		bool hasBeenClosed;
	
		void Start () {
			closingScreen = GetComponent<Screen> ();
			
			m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);

			SoundManager.sharedManager ().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound",resourceRequestTag));
			StartCoroutine (registerCloseButton());
			StartCoroutine(scheduleAutomaticClose());
		}
		public long WinAmount{
			get{ 
				return winAmount;
			}
			set{
				winAmount = value;
				m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);
			}
		}

		void onCloseButtonClick (){
			hasBeenClosed = true;
			// Unsubscribing makes later clicks do nothing, while hasBeenClosed stops the timer
			// from closing a second time.
			m_CloseButton.OnClick -= onCloseButtonClick;

			closingScreen.Close (() => {
				SoundManager.sharedManager ().playSpinSound();
				OnScreenClose();
			});

		}
		IEnumerator registerCloseButton(){
			yield return new WaitForSeconds (5);
			m_CloseButton.OnClick += onCloseButtonClick;
		}
		IEnumerator scheduleAutomaticClose(){
			yield return new WaitForSeconds(10f);
			if(!hasBeenClosed){
				onCloseButtonClick();
			}
		}
		void Update () {
		
		}
	}
}
