/*
 * Runs a horizontal coin offers store with the same flow as the regular store. Create loads and
 * parents the prefab, copies packs and the default pack from AppEnvironment, optionally swaps in
 * background and selector sprites, and hides the selector. Start binds the buy, close and pack
 * buttons, fills each button's base, free and total coins and price, and preselects a pack. One
 * shared selector sprite moves onto the chosen button, and the buy button purchases
 * selectedCoinPackID, passing the matched pack and receipt to onStorePurchase.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class HorizontalOffersCoinStoreScreen : MonoBehaviour, ICoinStoreScreen 
	{
		public tk2dUIItem closeButton;
		public tk2dUIItem buyButton;
		/// <summary>
		/// Start pairs these with coinPacks by index, so there must be at least coinPacks.Count
		/// entries.
		/// </summary>
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;
		public SpriteRenderer background;
		/// <summary>
		/// The single highlight shared by all pack buttons; setSelected moves it and shows it.
		/// </summary>
		public SpriteRenderer selector;
		
		private Screen screen;
		private string selectedCoinPackID;
		private string defaultCoinPack = string.Empty;
		private CoinStoreManager.OnStorePurchase _onStorePurchase;
		private CoinStoreManager.OnCoinStoreClosed _onCoinStoreClosed;
		private CoinStoreType _type;
		
		private string resourceRequestTag = string.Empty;
		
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
				return _onCoinStoreClosed;
			}
			set {
				_onCoinStoreClosed = value;
			}
		}

		public CoinStoreType type {
			get { return _type; }
			private set { _type = value; }
		}
		
		public static HorizontalOffersCoinStoreScreen Create(
            string resourceRequestTag,
            GameObject parent, 
            Texture2D backgroundTexture,
            Texture2D selectorTexture
        ){
			
			AnalyticsManager.sharedManager().logEvent ("Opened Horizontal Offers Coin Store");
			
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("HorizontalOffersCoinStoreScreen", resourceRequestTag);;
			GameObject obj = Instantiate(prefab);
			
			HorizontalOffersCoinStoreScreen horizontalOffersCoinStoreScreen = obj.GetComponent<HorizontalOffersCoinStoreScreen>();
			
			horizontalOffersCoinStoreScreen.coinPacks = AppEnvironment.instance.getCoinPacks();
			horizontalOffersCoinStoreScreen.defaultCoinPack = AppEnvironment.instance.getDefaultCoinPack();
			
			obj.transform.parent = parent.transform;
			
			horizontalOffersCoinStoreScreen.resourceRequestTag = resourceRequestTag;
			
			// Both textures must be non-null to replace either sprite; if one is null, the
			// prefab's sprites stay.
			if (backgroundTexture != null && selectorTexture != null) {
				horizontalOffersCoinStoreScreen.background.sprite = Sprite.Create (backgroundTexture, 
				                                                                   new Rect (0, 0, backgroundTexture.width, backgroundTexture.height), 
				                                                                   new Vector2 (.5f, .5f),
				                                                                   1.0f);

				horizontalOffersCoinStoreScreen.selector.sprite = Sprite.Create (selectorTexture, 
				                                                 new Rect (0, 0, selectorTexture.width, selectorTexture.height), 
				                                                 new Vector2 (.5f, .5f),
				                                                 1.0f);  
			}
			
			// Stays hidden until Start or a tap selects a pack.
			horizontalOffersCoinStoreScreen.selector.gameObject.SetActive(false);
			
			return horizontalOffersCoinStoreScreen;
		}
		
		/// <summary>
		/// When the default pack is valid, the selector moves to each pack whose tag ends with it,
		/// so the last match wins. Otherwise it goes to the first pack.
		/// </summary>
		private void Start () 
		{
			
			type = CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE;
			
			buyButton.OnClickUIItem += onBuy;
			screen = GetComponent<Screen> ();
			
			closeButton.OnClick += onClose;
			
			bool isValidCoinPack = this.isValidCoinPack (defaultCoinPack);
			for (int i = 0; i < coinPacks.Count; i++) {
				tk2dUIItem button = coinPackButtons [i];
				HorizontalCoinPackButton coinPackButton = button.GetComponent<HorizontalCoinPackButton> ();
				
				CoinPackData pack = coinPacks [i];
				
				coinPackButton.setCoinPackID (pack.coinPackTag);
				if (isValidCoinPack) {
					if (pack.coinPackTag.EndsWith(defaultCoinPack)) {
						selectedCoinPackID = pack.coinPackTag;
						setSelected(coinPackButton); 
					}
				} else if (i == 0) {
					selectedCoinPackID = pack.coinPackTag;
					setSelected(coinPackButton);  
				}
				string totalCoinsText = Tools.getNumericFormatString(pack.totalCoins);
				string freeCoinsText = Tools.getNumericFormatString(pack.freeCoins);
				string priceText = "$" + pack.dollars.ToString();
				
				int regularCoinTotal = pack.coins;
				string coinAmountText = Tools.getNumericFormatString(regularCoinTotal);
				// The second display field shows freeCoins directly instead of a computed bonus
				// percent.
				coinPackButton.setDisplay (coinAmountText, freeCoinsText, totalCoinsText, priceText);
				
				button.OnClickUIItem += onSelect;
			}		
		}
		
		private void onItemPurchased(string purchasedItemID, string reciept)
		{
			CoinPackData data = coinPacks.Find(pack => {
				return pack.coinPackTag == purchasedItemID;	
			} );
			LogManager.sharedManager.Log(data);
			onStorePurchase(data,  reciept);
		}
		
		/// <summary>
		/// Matches the bought item's Id against pack tags. If none matches, Find's default value is
		/// passed on to onStorePurchase.
		/// </summary>
		private void onItemPurchased(PurchasableItem purchasedItem, string reciept)
		{
			CoinPackData data = coinPacks.Find(pack => {
				return pack.coinPackTag == purchasedItem.Id;	
			} );
			LogManager.sharedManager.Log(data);
			onStorePurchase(data,  reciept);
		}
		
		/// <summary>
		/// Only the shared selector moves, so no other button needs clearing.
		/// </summary>
		private void onSelect (tk2dUIItem sender)
		{		
			HorizontalCoinPackButton coinPackButton = sender.GetComponent<HorizontalCoinPackButton> ();
			setSelected(coinPackButton);
			selectedCoinPackID = coinPackButton.coinPackID;
		}
		
		/// <summary>
		/// The Buy callback plays the collect sound and reports the pack. The analytics event is
		/// logged once Buy returns.
		/// </summary>
		private void onBuy (tk2dUIItem sender)
		{	
			BillingManager.sharedManager().Buy(selectedCoinPackID, delegate (PurchasableItem purchasedItem, string reciept) 
			{
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag));
				onItemPurchased(purchasedItem, reciept);
				return;	
			});
			
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("packID", selectedCoinPackID);	
			AnalyticsManager.sharedManager().logEvent ("Buy Pressed From Horizontal Offers Store", parameters);
		}
		
		
		
		/// <summary>
		/// Accepts only non-null names that start with "coinpack" and end at least one pack tag.
		/// </summary>
		private bool isValidCoinPack (string coinPack)
		{
			if (coinPack != null && coinPack.StartsWith("coinpack")) {
				foreach(CoinPackData data in coinPacks) {
					if (data.coinPackTag.EndsWith(coinPack)) {
						return true;	
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Moves the selector to the position the button supplies and makes it visible.
		/// </summary>
		private void setSelected (HorizontalCoinPackButton button)
		{
			selector.transform.position = button.getPositionForSelectionBar();
			selector.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Closes the screen before notifying the listener.
		/// </summary>
		private void onClose ()
		{
			screen.Close ();
			onCoinStoreClosed();
		}
		
		/// <summary>
		/// Drops the close callback so the destroyed screen keeps no reference to its listener.
		/// </summary>
		private void OnDestroy()
		{
			onCoinStoreClosed = null;
		}
	}
}
