/*
 * Builds and runs the regular coin store screen. Create loads the prefab, fills coinPacks and
 * defaultCoinPack from AppEnvironment, parents the object and keeps the resource tag; Start then
 * reads those fields. Start binds one button per pack and preselects a pack. Tapping a pack button
 * moves the highlight and stores that pack's tag in selectedCoinPackID, which the buy button
 * passes to BillingManager. On purchase, the pack matched by tag and the receipt go to
 * onStorePurchase; closing calls Screen.Close and then onCoinStoreClosed.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CoinStoreScreen : MonoBehaviour, ICoinStoreScreen 
    {
        public tk2dUIItem closeButton;
        public tk2dUIItem buyButton;
        /// <summary>
        /// Start pairs these with coinPacks by index, so there must be at least coinPacks.Count
        /// buttons; any extra buttons get no pack and no select handler.
        /// </summary>
        public tk2dUIItem[] coinPackButtons;
        public List<CoinPackData> coinPacks;
        
        private Screen screen;
        /// <summary>
        /// Tag of the pack the buy button purchases; Start sets it first and onSelect replaces it.
        /// </summary>
        private string selectedCoinPackID;
        /// <summary>
        /// Suffix naming the pack to preselect; Start uses it only when isValidCoinPack accepts it.
        /// </summary>
        private string defaultCoinPack = string.Empty;
        private CoinStoreManager.OnStorePurchase _onStorePurchase;
        private CoinStoreManager.OnCoinStoreClosed _onCoinStoreClosed;
        private CoinStoreType _type;
        /// <summary>
        /// Kept so that onBuy loads its sound under the same tag that Create used for the prefab.
        /// </summary>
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

        public CoinStoreType type 
        {
            get { return _type; }
            private set { _type = value; }
        }
        
        /// <summary>
        /// Logs the open event, loads and instantiates the prefab under resourceRequestTag, copies
        /// the pack list and default pack from AppEnvironment, and parents the new object under
        /// parent.
        /// </summary>
        public static CoinStoreScreen Create(
            string resourceRequestTag,
            GameObject parent 
        ){
            AnalyticsManager.sharedManager ().logEvent ("Opened Regular Coin Store");
            
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("CoinStoreScreen", resourceRequestTag);;
            GameObject obj = Instantiate(prefab);
            
            CoinStoreScreen coinStoreScreen = obj.GetComponent<CoinStoreScreen>();
            
            coinStoreScreen.coinPacks = AppEnvironment.instance.getCoinPacks();
            coinStoreScreen.defaultCoinPack = AppEnvironment.instance.getDefaultCoinPack();

            obj.transform.parent = parent.transform;
            coinStoreScreen.resourceRequestTag = resourceRequestTag;
            
            return coinStoreScreen;
        }

        /// <summary>
        /// When the default pack is valid, every pack whose tag ends with it is highlighted, and
        /// the last such pack ends up in selectedCoinPackID. Otherwise only the first pack is
        /// selected.
        /// </summary>
        private void Start () 
        {
            type = CoinStoreType.REGULAR_COIN_STORE;
            buyButton.OnClickUIItem += onBuy;
            screen = GetComponent<Screen> ();
            
            closeButton.OnClick += onClose;
            
            bool isValidCoinPack = this.isValidCoinPack (defaultCoinPack);
            for (int i = 0; i < coinPacks.Count; i++) {
                tk2dUIItem button = coinPackButtons [i];
                CoinPackButton coinPackButton = button.GetComponent<CoinPackButton> ();
                CoinPackData pack = coinPacks[i];
                
                coinPackButton.setCoinPackID (pack.coinPackTag);
                if (isValidCoinPack) {
                    if (pack.coinPackTag.EndsWith(defaultCoinPack)) {
                        selectedCoinPackID = pack.coinPackTag;
                        coinPackButton.setIsSelected (true);
                    }
                } else if (i == 0) {
                    selectedCoinPackID = pack.coinPackTag;
                    coinPackButton.setIsSelected (true);
                }
                
                string totalCoinsAmountText = Tools.getNumericFormatString(pack.totalCoins);
                string priceText = "$" + pack.dollars.ToString();
                
                
                // Convert coin percentile text
                int spinsCoinTotal = pack.coins;
                // Gives the bonus percent over the base coins. For coins 1000 and totalCoins 1500:
                // (1500 - 1000) / 1000 * 100 = 50, shown as "50%". The float cast keeps the
                // division from truncating to zero.
                int coinPercentText = Mathf.RoundToInt((pack.totalCoins - spinsCoinTotal) / (float) spinsCoinTotal * 100);
                string coinAmountText = Tools.getNumericFormatString(spinsCoinTotal);
                coinPackButton.setDisplay(coinAmountText, coinPercentText + "%", totalCoinsAmountText, priceText);
                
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
        /// Matches the bought item's Id against each pack tag. If no tag matches, Find's default
        /// value is logged and passed to onStorePurchase as is.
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
        /// Clears the highlight on every entry in coinPackButtons, including any beyond coinPacks.
        /// It then highlights the sender and takes its pack ID as the selection.
        /// </summary>
        private void onSelect (tk2dUIItem sender)
        {
            foreach (tk2dUIItem item in coinPackButtons) {
                CoinPackButton button = item.GetComponent<CoinPackButton> ();
                button.setIsSelected (false);
            }
            
            CoinPackButton coinPackButton = sender.GetComponent<CoinPackButton> ();
            coinPackButton.setIsSelected (true);
            selectedCoinPackID = coinPackButton.coinPackID;
        }
        
        /// <summary>
        /// The Buy callback plays the collect sound and reports the pack. The analytics event is
        /// logged once Buy returns, whether or not the callback has already run.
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
            AnalyticsManager.sharedManager().logEvent ("Buy Pressed From Regular Store", parameters);
        }
        
        /// <summary>
        /// Accepts only non-null names that start with "coinpack" and end some pack tag. For
        /// example, "coinpack3" matches a tag ending in "coinpack3". An empty pack list yields
        /// false.
        /// </summary>
        private bool isValidCoinPack (string coinPack)
        {
            if (coinPack == null || !coinPack.StartsWith("coinpack")) {
                return false;
            }
            
            foreach(CoinPackData data in coinPacks) {
                if (data.coinPackTag.EndsWith(coinPack)) {
                    return true;    
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// The screen is closed before the listener is notified.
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
