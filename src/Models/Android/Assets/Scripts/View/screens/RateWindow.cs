/*
 * Turns the rate and close buttons of a rating prompt into UniRate messages and closes the Screen
 * after either choice.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class RateWindow : MonoBehaviour {
		Screen windowScreen;
		public tk2dUIItem closeBtn;
		public tk2dUIItem rateBtn;
		protected void Start () {
			windowScreen = GetComponent<Screen> ();
			closeBtn.OnClick += onClose;
			rateBtn.OnUp += onRate;
		}

		void onRate (){
			UniRate.Instance.SendMessage("UniRateUserWantToRate");
			windowScreen.Close ();
		}

		protected void onClose (){
			UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
			windowScreen.Close ();
		}


	}
	public class RateWindowWithTwoCloseButtons : RateWindow
	{
		public tk2dUIItem secondCloseBtn;
		void Start () {
			// Runs the base Start first so its buttons stay wired before the second close button
			// is added.
			base.Start();
			secondCloseBtn.OnClick += onClose;
		}


	}
}
