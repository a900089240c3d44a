/*
 * Shows one coin pack over a supplied background image and lets the player buy it. Create
 * instantiates the prefab and stores the pack, and Construct sizes the background and places the
 * close button and buy button from the image's pixel size. A finished purchase closes the screen
 * and reports the pack and receipt through onPurchase.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class SinglePackScreen : MonoBehaviour {

		private Screen screen;
		public GameObject backgroundObject;
		public tk2dUIItem button;
		public GameObject closeButtonObject;

		public Action<CoinPackData, string> onPurchase;

		private CoinPackData coinPack;

		void Start() {
			screen = GetComponent<Screen>();
			button.OnClick += OnBuy;
		}

		public static SinglePackScreen Create(CoinPackData coinPack, string resourceRequestTag) {
			
			GameObject theResource = ResourceManager.sharedManager.LoadPrefab("SinglePackScreen", resourceRequestTag);
			GameObject dialogObject = Instantiate(theResource);
			SinglePackScreen requestedScreen = dialogObject.GetComponent<SinglePackScreen>();
			requestedScreen.coinPack = coinPack;
			
			return requestedScreen;
		}

		/// <summary>
		/// Must run before a purchase, since it wires the close button and places the buy area.
		/// </summary>
		public void Construct(Texture2D backgroundImage, CoinPackData coinPack) {
			this.coinPack = coinPack;
			var spriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height),
			                                      new Vector2(0.5f, 0.5f), 1.0f);

			// Integer halves of the size: a 600 by 900 image offsets the corner by 300 and 450.
			var backgroundPosition = spriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);   //because the spriteRenderer considers its pivot at 0.5, 0.5
	
			// Set 40 units in from that corner on both axes and at z -5, in front of the
			// background.
			closeButtonObject.transform.localPosition = new Vector3(backgroundPosition.x - 40.0f, backgroundPosition.y - 40.0f, -5.0f);

			var closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButton.OnClick += delegate {
				Close();
			};

			var bottomLeftPosition = spriteRenderer.transform.position - new Vector3(0.0f, backgroundImage.height * 0.5f);
			// For a 900 pixel tall image the bottom edge is 450 below centre and the 150 unit
			// strip is centred 75 above it.
			var middleOfBuyButton = bottomLeftPosition + new Vector3(0.0f, (backgroundImage.height / 6) * 0.5f); //button is 1/6 the height of the screen
			button.gameObject.transform.position = middleOfBuyButton; //We want the button to have the same pivot as the screen, i.e 0.5, 0.5

			// The collider covers the full width and that bottom sixth, so only the strip takes
			// taps.
			button.gameObject.GetComponent<BoxCollider>().size = new Vector3(backgroundImage.width, 
			                                                                 backgroundImage.height / 6,
			                                                                 0.01f);
		}

		void OnBuy() {

			BillingManager.sharedManager().Buy(coinPack.coinPackTag, 
			                                   delegate(PurchasableItem purchasedItem, string reciept){
				// Closes first, then passes the pack stored by Create or Construct and the receipt
				// to onPurchase.
				Close();
				onPurchase(coinPack, reciept);
			});
		}

		public void Close() {
			screen.Close();
		}
	}
}
