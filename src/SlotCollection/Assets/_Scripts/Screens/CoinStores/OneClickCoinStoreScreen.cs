/*
 * Shows coin packs as one-click buttons that start a billing purchase when pressed. Create loads
 * and parents the prefab, fills the pack list from the app environment, and sets the background
 * and coin images. Start, which Unity runs later, labels and wires each button. A finished
 * purchase is matched back to its pack by tag and passed, with the receipt, to the onStorePurchase
 * callback. Closing calls onCoinStoreClosed, which OnDestroy clears.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class OneClickCoinStoreScreen : MonoBehaviour, ICoinStoreScreen {

		public tk2dUIItem closeButton;

		/// <summary>
		/// Paired by index with coinPacks, so there must be at least as many buttons as packs.
		/// </summary>
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;

		private string resouceTag = string.Empty;
		public SpriteRenderer background;
		private Texture2D coinTexture;
		
		private Screen screen;
		/// <summary>
		/// Both callbacks are set by the caller and invoked without a check, so they must be
		/// assigned before a purchase or close.
		/// </summary>
		private CoinStoreManager.OnStorePurchase _onStorePurchase;
		private CoinStoreManager.OnCoinStoreClosed _onStroeClosed;
		private CoinStoreType _type;
		public CoinStoreManager.OnStorePurchase onStorePurchase {
			get {
				return _onStorePurchase;
			}
			set {
				_onStorePurchase = value;
			}
		}
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed {
			get {
				return _onStroeClosed;
			}
			set {
				_onStroeClosed = value;
			}
		}
		public CoinStoreType type {
			get {
				return _type;
			}
			private set {
				_type = value;
			}
		}

		public static OneClickCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D coinTexture) {
			AnalyticsManager.sharedManager().logEvent("Opened One Click Coin Store");

			GameObject theResource = ResourceManager.sharedManager.LoadPrefab("OneClickCoinStoreScreen", resourceRequestTag);
			GameObject storeObject = Instantiate(theResource);
			OneClickCoinStoreScreen requestedScreen = storeObject.GetComponent<OneClickCoinStoreScreen>();

			requestedScreen.coinPacks = AppEnvironment.instance.getCoinPacks();

			storeObject.transform.parent = parent.transform;
			requestedScreen.resouceTag = resourceRequestTag;
		
			if (backgroundTexture != null) {
				// Centre pivot and one pixel per unit, so the sprite's size in units equals the
				// texture's size in pixels.
				requestedScreen.background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height),
			                                               new Vector2(0.5f, 0.5f), 1.0f);
			}

			requestedScreen.coinTexture = coinTexture;

			// Runs inside Create, before Start, so the images are in place when the screen first
			// draws.
			requestedScreen.setCoinImages();

			return requestedScreen;
		}


		void Start() {
			type = CoinStoreType.ONE_CLICK_COIN_STORE;

			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;

			// Buttons beyond the last pack get no label and no click handler.
			for (int i = 0; i < coinPacks.Count; i++) {
				tk2dUIItem coinOption = coinPackButtons[i];

				var packButton = coinOption.GetComponent<OneClickCoinPackButton>();
				var pack = coinPacks[i];
				packButton.setCoinPackID(pack.coinPackTag);
				string displayCoins = Tools.getNumericFormatString(pack.totalCoins);
				packButton.setDisplay(displayCoins);

				coinOption.OnClickUIItem += onBuy;
			}

		}

		void setCoinImages() {
			for (int i = 0; i < coinPacks.Count; i++) {
				tk2dUIItem coinOption = coinPackButtons[i];
				var packButton = coinOption.GetComponent<OneClickCoinPackButton>();
				packButton.setImage(coinTexture);
			}
		}


		void onItemPurchased(string purchasedItemID, string reciept) {
			// List.Find returns null when no pack has the tag, and that null goes to the callback.
			CoinPackData coinPackPurchased = coinPacks.Find(delegate (CoinPackData pack) {
				return pack.coinPackTag == purchasedItemID;
			});
			LogManager.sharedManager.Log(coinPackPurchased);
			onStorePurchase(coinPackPurchased, reciept);
		}

		void onItemPurchased(PurchasableItem purchasedItem, string reciept) {
			CoinPackData coinPackPurchased = coinPacks.Find(delegate (CoinPackData pack) {
				return pack.coinPackTag == purchasedItem.Id;
			});
			LogManager.sharedManager.Log(coinPackPurchased);
			onStorePurchase(coinPackPurchased, reciept);
		}

		void onBuy(tk2dUIItem sender) {

			OneClickCoinPackButton packButton = sender.GetComponent<OneClickCoinPackButton>();
			// Analytics are logged once Buy has been called, before the purchase result arrives.
			BillingManager.sharedManager().Buy(packButton.coinPackID, 
			                                   delegate(PurchasableItem purchasedItem, string reciept){
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resouceTag));
				onItemPurchased(purchasedItem, reciept);
			});

			var analyticsParams = new Dictionary<string, string>();
			analyticsParams.Add("packID", packButton.coinPackID);
			AnalyticsManager.sharedManager().logEvent("Buy Pressed From One Click Coin Store", analyticsParams);
		}

		void onClose() {
			screen.Close();
			// The screen closes before listeners are told, so they run with the close already
			// started.
			onCoinStoreClosed();
		}

		void OnDestroy() {
			onCoinStoreClosed = null;
		}
	}


}
