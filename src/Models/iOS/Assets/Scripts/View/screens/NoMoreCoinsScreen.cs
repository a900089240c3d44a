/*
 * Closes the Screen when the buy button is clicked, then raises onBuyPressed, so listeners run
 * after the window has closed.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class NoMoreCoinsScreen : MonoBehaviour
	{
		public delegate void buyPressed();
		public tk2dUIItem buyButton;
		Screen windowScreen;
		public event buyPressed onBuyPressed;	
		void Start () {
			windowScreen = GetComponent<Screen> ();
			buyButton.OnClick += onBuy;
		}

		void onBuy (){
			windowScreen.Close ();
			onBuyPressed ();
		}
		void Update () {
		
		}
	}
}
