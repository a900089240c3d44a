/*
 * Clicking the close button closes the Screen component on the same object.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class Popup : MonoBehaviour
	{
		public tk2dUIItem closeButton;
		Screen windowScreen;
		void Start () {
			windowScreen = GetComponent<Screen> ();
			closeButton.OnClick += onClose;
		}

		void onClose (){
			windowScreen.Close ();
		}
		void Update () {
		
		}
	}
}
