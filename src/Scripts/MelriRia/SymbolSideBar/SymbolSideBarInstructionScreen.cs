/*
 * Shows an instruction sprite on a Screen and, when its button is clicked, closes that Screen and
 * then invokes the optional OnClose callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
	public class SymbolSideBarInstructionScreen : MonoBehaviour {

		public tk2dSprite sprite;
		Screen screen;
		public tk2dUIItem button;
		public System.Action OnClose;
		// Use this for initialization
		void Start () 
		{
			// The click handler is attached in Start, and the Screen is looked up right after it,
			// so clicks are only handled once Start has run.
			button.OnClick += onClose;
			screen = GetComponent<Screen>();
		}

		void onClose()
		{
			screen.Close();
			if(OnClose != null)
			{
				OnClose();
			}
		}

		public void setSprite(int spriteID)
		{
			sprite.SetSprite(spriteID);
		}
	}
}
