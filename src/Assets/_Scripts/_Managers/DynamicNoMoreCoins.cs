/*
 * Fetches a server-defined set of coin packs and an image for a no-more-coins offer, and reports
 * whether both are available. pollServer sends a standard request and checks the JSON reply pack
 * by pack against BillingManager's store items. Only when every pack passes does it replace
 * coinPacks, record the image URL and start loading the image through CachingManager into texture.
 * isReadyToDisplay and loadDynamicNoMoreCoinsTexture then read that state, and both report not
 * ready until a poll has supplied at least one pack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace MelriRia
{
    public class DynamicNoMoreCoins
    {
        /// <summary>
        /// Replaced only by a reply that passes every check.
        /// </summary>
        private string imageURL = string.Empty;
        /// <summary>
        /// Filled by the image load that pollServer starts, and may stay null while the image
        /// exists only in the cache.
        /// </summary>
        private Texture2D texture = null;
        private List<CoinPackData> coinPacks = new List<CoinPackData>();

        /// <summary>
        /// True only when there is at least one pack and the image is either cached under imageURL
        /// or already loaded into texture.
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                bool hasTexture = (CachingManager.instance.hasImageInCache(imageURL) || texture != null);
                bool hasCoinPacks = 0 < coinPacks.Count;
                return hasTexture && hasCoinPacks;
            }
        }

        /// <summary>
        /// When not ready, only an error is logged and neither callback runs. A texture already in
        /// memory is handed back at once; otherwise it is loaded via CachingManager and passed to
        /// onLoad without being stored in the field.
        /// </summary>
        public void loadDynamicNoMoreCoinsTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            if (isReadyToDisplay)
            {
                if (texture != null)
                    onLoad(texture);
                else
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (texture, sender) =>
                        {
                            onLoad(texture);
                        }, (sender) =>
                        {
                            onLoadFailed();
                        });
            }
            else
                LogManager.sharedManager.LogError("DynamicNoMoreCoins is not ready to display!!");
        }

        /// <summary>
        /// Returns the live list; a later successful poll swaps in a new list rather than changing
        /// this one.
        /// </summary>
        public List<CoinPackData> getCoinPacks()
        {
            return coinPacks;
        }

        public void pollServer(IPlayer player)
        {

            ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
            serverRequest.sendRequest("getdynamicnomorecoins.php", (www) =>
            {
                LogManager.instance.Log(www.text);
                JSONObject json = new JSONObject(www.text);
                bool kosherResponse = false;
                if (json)
                {
                    // A missing or non-bool success field counts as failure.
                    bool success = false;
                    if (json.hasFieldOfType("success", JSONObject.Type.BOOL))
                    {
                        JSONObject successField = json.GetField("success");
                        success = successField.b;
                    }
                    if (success &&
                        json.hasFieldOfType("packs", JSONObject.Type.ARRAY) &&
                        json.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject packsField = json.GetField("packs");
                        bool goodPacks = false;
                        List<CoinPackData> tempCoinPacks = new List<CoinPackData>();
                        // Each pack needs a known store tag and numeric dollars, coins and
                        // freeCoins; any pack that lacks one is skipped with continue.
                        for (int i = 0; i < packsField.Count; i++)
                        {
                            JSONObject packObject = packsField[i];
                            string coinPackTag = string.Empty;


                            if (packObject.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                            {
                                coinPackTag = packObject.GetField("coinPackTag").str;
                                // Unknown tags are skipped without a log entry, unlike missing
                                // fields, which are logged.
                                if (!BillingManager.sharedManager().hasItem(coinPackTag))
                                    continue;

                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:coinPackTag does not exist");
                                continue;

                            }


                            double dollars = 0;
                            if (packObject.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                            {
                                dollars = packObject.GetField("dollars").f;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:dollars does not exist");
                                continue;

                            }


                            int coins = 0;
                            if (packObject.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                            {
                                // The cast truncates, so 99.9 becomes 99.
                                coins = (int)packObject.GetField("coins").n;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:coins does not exist");
                                continue;

                            }

                            int freeCoins = 0;
                            if (packObject.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                            {
                                freeCoins = (int)packObject.GetField("freeCoins").n;
                            }
                            else
                            {
                                LogManager.instance.LogError("DynamicNoMoreCoins:freeCoins does not exist");
                                continue;

                            }

                            CoinPackData coinPackData = new CoinPackData(coinPackTag, dollars, coins, freeCoins);
                            tempCoinPacks.Add(coinPackData);
                        }



                        // All or nothing: one skipped pack makes the counts differ, so 3 packs
                        // with one unknown tag give 2 against 3, and the whole reply is rejected
                        // with coinPacks left as before. An empty packs array passes but leaves no
                        // packs, so isReadyToDisplay turns false.
                        if (tempCoinPacks.Count == packsField.Count)
                            goodPacks = true;
                        if (goodPacks)
                        {
                            coinPacks = tempCoinPacks;
                            JSONObject imageField = json.GetField("image");
                            imageURL = imageField.str;
                            // Success is recorded before the image arrives, so the success log
                            // does not mean the image loaded.
                            kosherResponse = true;
                            CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (texturef, sender) =>
                            {
                                if (sender == this)
                                    this.texture = texturef;

                            }, (sender) =>
                            {
                                if (sender == this)
                                    LogManager.sharedManager.LogError("Could not load dynamic no more coins image");
                            });

                        }
                    }

                }

                if (!kosherResponse)
                    LogManager.instance.LogError("Dynamic no more coins failed to pass validation");
                else LogManager.instance.Log("Succesfully got dynamic no more coins");
            }, (www) =>
            {
                // A failed request changes nothing, so any earlier packs and image stay in use.
                LogManager.instance.LogWarnning("Dynamic no more coins couldn't get response from server");

            });

        }

    }

}
