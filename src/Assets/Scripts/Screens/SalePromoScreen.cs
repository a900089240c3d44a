/*
 * Runs a promotional screen with buy and close buttons. On start it hooks up the button handlers
 * and moves the close button near the top-right corner by converting its position through screen
 * space. Buying or closing disables both buttons before notifying the delegates, and closing also
 * closes the attached Screen. loadImage turns a texture into the background sprite and, for two
 * app ids, scales it to cover the camera view.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SalePromoScreen : MonoBehaviour
	{
		public tk2dUIItem closeButton;
		public tk2dUIItem buyButton;
		private Screen _screen;

		public delegate void OnSalePromoBuy(SalePromoScreen salePromoScreen);
		public delegate void OnSalePromoClosed();
		public OnSalePromoBuy onSalePromoBuy;
		public OnSalePromoClosed onSalePromoClosed;

		public GameObject backgroundSprite;

		// Use this for initialization
		void Start()
		{
			// The Screen is guaranteed by RequireComponent and is cached here, so onClose relies
			// on Start having already run.
			_screen = GetComponent<Screen>();

			buyButton.OnClickUIItem+=onBuy;
			closeButton.OnClick += onClose;

			//This is a bit hacky but it moves the close button to the edge of the screen
			var originalPos = Camera.main.WorldToScreenPoint(closeButton.transform.position);
			// Only x is replaced, in pixels, with the original y and depth kept. A 1920-wide
			// screen gives x ≈ 1828.6. The second pass then sets y to height/1.09 (1080 gives ≈
			// 990.8) and keeps that new x.
			var screenPos = new Vector3(UnityEngine.Screen.width/1.05f, originalPos.y, originalPos.z);
			closeButton.transform.position = Camera.main.ScreenToWorldPoint(screenPos);

			originalPos = Camera.main.WorldToScreenPoint(closeButton.transform.position);
			screenPos = new Vector3(originalPos.x, UnityEngine.Screen.height / 1.09f, originalPos.z);
			closeButton.transform.position = Camera.main.ScreenToWorldPoint(screenPos);
		}

		private void onBuy(tk2dUIItem sender)
		{
			// Disabling both buttons stops a later click on either one from starting another buy
			// or close while this one is handled.
			closeButton.enabled = false;
			buyButton.enabled = false;
			onSalePromoBuy(this);
		}
		
		public void onClose()
		{
			closeButton.enabled = false;
			buyButton.enabled = false;
			_screen.Close();
			onSalePromoClosed();
		}

		public void loadImage(Texture2D texture)
		{
			var renderer = backgroundSprite.GetComponent<SpriteRenderer>();
			// A pixelsPerUnit of 1 makes one texture pixel one world unit, and the pivot is at the
			// sprite's centre.
			renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
			// Only these two app ids resize the background; for any other app the sprite keeps its
			// created size.
			if(GameConfig.data.APP_ID == "casinoslots" || GameConfig.data.APP_ID == "egyptslots")
			{
				ResizeSpriteToFillScreen(backgroundSprite, Camera.main,1,1);
			}			
		}

		/// <summary>
		/// Fills instead of fitting: after each axis is stretched to the view, both take the larger
		/// factor, so the aspect ratio is kept and the view is covered. For example, x 2.0 and y
		/// 1.5 both become 2.0, which crops the height.
		/// </summary>
		private void ResizeSpriteToFillScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth,
			int fitToScreenHeight)
		{
			ResizeSpriteToFitScreen(theSprite, theCamera, fitToScreenWidth, fitToScreenHeight);
			var spriteScale = Mathf.Max(theSprite.transform.localScale.x,
				theSprite.transform.localScale.y);
			theSprite.transform.localScale = new Vector2(spriteScale, spriteScale);
		}
		
		private void ResizeSpriteToFitScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth,
			int fitToScreenHeight)
		{
			
			var theSpriteRenderer = theSprite.GetComponent<SpriteRenderer>();
			
			// Resetting to one means an axis whose fit argument is 0 ends at scale 1.
			theSprite.transform.localScale = new Vector3(1, 1, 1);
			var width = theSpriteRenderer.sprite.bounds.size.x;
			var height = theSpriteRenderer.sprite.bounds.size.y;
			
			tk2dCamera currentcam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
			float inputmresolution = 1.204f;
			
			// View height comes from the orthographic size, the fixed factor and tk2d's pixels per
			// meter. For example, size 5 and 1 pixel per meter give 10 / 1.204 ≈ 8.31, and the
			// width follows from the screen's aspect ratio.
			var worldScreenHeight = (float)(theCamera.orthographicSize * 2.0) / inputmresolution / currentcam.CameraSettings.orthographicPixelsPerMeter;
			var worldScreenWidth = (worldScreenHeight / UnityEngine.Screen.height) * UnityEngine.Screen.width;
			// A fit value n makes the sprite span 1/n of the view on that axis. For example, an
			// 8.3-wide view, a 4-wide sprite and n = 1 give a scale of ≈ 2.08.
			if (fitToScreenWidth != 0)
			{
				var  theSpriteX = new Vector2(worldScreenWidth / width / fitToScreenWidth,
					theSprite.transform.localScale.y);
				theSprite.transform.localScale = theSpriteX;
			}

			if (fitToScreenHeight != 0)
			{
				var theSpriteX = new Vector2(theSprite.transform.localScale.x,
					worldScreenHeight / height / fitToScreenHeight);
				theSprite.transform.localScale = theSpriteX;
			}
		}
	}
}
