/*
 * Shows a downloaded interstitial image on a Screen and handles its two buttons. loadInterstitial
 * must run before the ad button is pressed, because onAdPressed reads the stored data and player.
 * Pressing the ad reports a MelriRia click with placement and target app id, opens the ad URL,
 * then closes exactly as the close button does.
 */
using System;
using System.IO;

using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class InterstitialScreen : MonoBehaviour {
		

		public tk2dUIItem closeButton;
		public tk2dUIItem openAdButton;
		public Action OnClose;
		
		private Screen screen;
		public GameObject backgroundSprite;


		private InterstitialData data;
		private IPlayer player;
		
		void Start () {

			screen = GetComponent<Screen>();

			openAdButton.OnClick += onAdPressed;
			closeButton.OnClick += onClose;
		}
		

		
		public void loadInterstitial(Texture2D texture, InterstitialData interstitialData, IPlayer player) {
			
			SpriteRenderer rend = backgroundSprite.GetComponent<SpriteRenderer>();
			// The sprite covers the whole texture, is pivoted at its centre, and uses 1 pixel per
			// unit, so a 1024x768 texture spans 1024x768 world units.
			rend.sprite = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0.5f,0.5f),1);

			data = interstitialData;
			this.player = player;
		}
		
		private void onAdPressed () {

			InterstitialManager.sharedManager().reportInterstitialClicked(player,
				data.placement,
				InterstitialManager.InterstitialSource.MELRIRIA,
				data.to_app_id);
			Application.OpenURL (data.AdURL);
			onClose ();
		}
		
		private void onClose () {
			// The screen closes before OnClose runs, and OnClose is skipped when nothing is
			// subscribed.
			screen.Close ();
			
			if (OnClose != null)
				OnClose ();
		}
	}
}
