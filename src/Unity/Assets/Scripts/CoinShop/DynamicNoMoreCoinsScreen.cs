/*
 * Shows a no-more-coins offer laid out at runtime over a supplied background image. Create loads
 * the prefab, parents it and stores the pack list; the caller then passes the texture to
 * Construct. Construct sets the background sprite and adds clickable colliders from UIItemPrefab:
 * one covering the image that closes the screen, a cross near the top right corner, a bottom strip
 * that closes and then opens the coin store, and one column per pack that starts a purchase. The
 * Screen component used by these handlers is fetched in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System;

namespace MelriRia
{
    [RequireComponent (typeof(Screen))]
    public class DynamicNoMoreCoinsScreen : MonoBehaviour
    {
        private Screen screen;
        
        public GameObject      backgroundObject;
        public GameObject      UIItemPrefab;
        public GameObject      closeButtonObject;
        
        /// <summary>
        /// Invoked through openCoinStore, which skips the call when it is null.
        /// </summary>
        public System.Action       onOpenCoinStore;
        /// <summary>
        /// Receives the pack matched to the purchased item and the receipt.
        /// </summary>
        public System.Action<CoinPackData, string> onPurchase;
        
        private List<CoinPackData> coinPacks;
        
        public static DynamicNoMoreCoinsScreen Create(
            List<CoinPackData> coinPacks, 
            Transform parent, 
            string resourceRequestTag
        ){
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("DynamicNoMoreCoins", resourceRequestTag);
            GameObject obj = GameObject.Instantiate (prefab);
            obj.transform.parent = parent;
            
            DynamicNoMoreCoinsScreen screen = obj.GetComponent<DynamicNoMoreCoinsScreen> ();
            
            screen.setCoinPacks(coinPacks);
            
            return screen;
        }
        
        private void setCoinPacks (List<CoinPackData> coinPacks)
        {
            this.coinPacks = coinPacks;
        }

        /// <summary>
        /// Needs coinPacks from Create. The sprite is made at one pixel per unit, so the image's
        /// pixel width and height are its world size, and they drive every button size and position
        /// below.
        /// </summary>
        public void Construct (Texture2D backgroundImage)
        {
            SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer> ();
            backgroundSpriteRenderer.sprite = Sprite.Create (backgroundImage, 
                                                             new Rect (0, 0, backgroundImage.width, backgroundImage.height), 
                                                             new Vector2 (.5f, .5f),
                                                             1.0f);
            
            // Close Button Handling
            
            // add close button over main portion
            addButtonAt (backgroundSpriteRenderer.transform.position, 
                         new Vector2 (backgroundImage.width, backgroundImage.height),
                         null,
                         1.0f, id => screen.Close ()
            );
            
            // add .cross to main portion
            Vector3 startCornerPosition = backgroundSpriteRenderer.transform.localPosition + 
                                          new Vector3 (backgroundImage.width / 2, 
                                                       backgroundImage.height / 2);
            // Places the cross 40 units in from the top right corner at z -5. For an 800x600 image
            // at the origin that is (360, 260); width / 2 and height / 2 use integer division.
            closeButtonObject.transform.localPosition = new Vector3 (startCornerPosition.x - 40, startCornerPosition.y - 40, -5);
            tk2dUIItem buttonItem = closeButtonObject.GetComponent<tk2dUIItem> ();
            buttonItem.OnClick += () => screen.Close ();
            
            
            // Coin Store Button Handling
            
            int rightTab = 2;
            int upperTab = 6;
            
            Vector3 bottomCenter = backgroundSpriteRenderer.transform.position - new Vector3 (0, backgroundImage.height * .5f);
            // The strip is one sixth of the image high and centred half its height above the
            // bottom edge. For a 600-high image it is 100 high and centred 50 above the bottom.
            Vector3 coinStoreButtonPosition = bottomCenter + new Vector3 (0, backgroundImage.height / upperTab * .5f);
            addButtonAt (coinStoreButtonPosition,
                         new Vector2 (backgroundImage.width, backgroundImage.height / upperTab),
                         null,
                         2f, id => screen.Close(openCoinStore)
            );
            
            // Purchase Button Handling
            int UIItemCount = coinPacks.Count;
            for (int i = 0; i < UIItemCount; i++)
            {
                // Columns split the width evenly, each centred at (2i+1)/(2n) of the width from
                // the left edge. For width 800 and 4 packs the centres fall 100, 300, 500 and 700
                // from the left. The integer division floors any fractional step.
                Vector3 buttonItemPlacement = backgroundSpriteRenderer.transform.position - new Vector3 (backgroundImage.width * .5f, 0) + new Vector3 (backgroundImage.width / (UIItemCount * rightTab) * ((i * rightTab) + 1), 0);
                
                // Each column spans the height minus two one-sixth bands and sits at the image's
                // vertical centre.
                this.addButtonAt (buttonItemPlacement, 
                                  new Vector2 (backgroundImage.width / UIItemCount,
                                               backgroundImage.height - (backgroundImage.height / upperTab * 2)),
                                  coinPacks[i].coinPackTag, 
                                  2f, id => {
                    // Taps that arrive while the screen is closing start no purchase.
                    if (!screen.isClosing) {
                        BillingManager.sharedManager ().Buy (id, delegate (PurchasableItem purchasedItem, string reciept) {
                            // The pack is looked up by the purchased item's Id rather than by the
                            // tapped tag.
                            CoinPackData data = getCoinPackByTag (purchasedItem);
                            onPurchase (data, reciept);
                        });
                    }
                });
            }
        }

        private CoinPackData getCoinPackByTag (string coinPackTag)
        {
            return coinPacks.Find(pack => {
                return pack.coinPackTag == coinPackTag;
            });
        }
        
        private CoinPackData getCoinPackByTag (PurchasableItem item)
        {
            return coinPacks.Find(pack => {
                return pack.coinPackTag == item.Id;
            });
        }
        
        public void Close ()
        {
            screen.Close ();
        }
        
        /// <summary>
        /// Copies UIItemPrefab, sets its collider to size by z, places it at the world position and
        /// then parents it here. Every click calls onPress with identifier, which is null for the
        /// close and store buttons.
        /// </summary>
        private void addButtonAt (Vector3 position, Vector2 size, string identifier, float z, System.Action<string> onPress)
        {
            GameObject itemObject = GameObject.Instantiate (UIItemPrefab);
            BoxCollider col = itemObject.GetComponent <BoxCollider>();
            col.size = new Vector3 (size.x, size.y, z);
            itemObject.transform.position = position;
            itemObject.transform.parent = transform;
            
            tk2dUIItem buttonItem = itemObject.GetComponent <tk2dUIItem>();
            buttonItem.OnClick += delegate() {
                onPress(identifier);
            };
        }
        
        /// <summary>
        /// Screen is assigned only here, so the Construct handlers need Start to have run before
        /// any tap.
        /// </summary>
        private void Start() {
            screen = GetComponent<Screen> ();
        }
        
        private void openCoinStore() {
            if (onOpenCoinStore != null) {
                onOpenCoinStore();
            }
        }
    }
}
