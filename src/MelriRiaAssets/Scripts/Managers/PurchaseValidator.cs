/*
 * Asks the game server to confirm a coin pack purchase and reports the verdict through one of two
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace MelriRia
{
    public class PurchaseValidator
    {

        public PurchaseValidator ()
        {

        }

        /// <summary>
        /// The request carries the player's standard report fields plus the pack tag, total coins,
        /// dollar price and receipt. The server's "validpurchase" bool then picks which callback
        /// runs.
        /// </summary>
        public static void validatePurchase(Player player, CoinPackData pack, string reciept, Action onValidPurchase, Action onInvalidPurchase)
        {
            Dictionary<string,string> reportDictionary;
            Dictionary<string,string> validatePurchaseDictionary;
            
            reportDictionary = Reporter.makeStandardReport(player);

            validatePurchaseDictionary = new Dictionary<string, string>();
            validatePurchaseDictionary.Add("packID",pack.coinPackTag);
            validatePurchaseDictionary.Add("coins",pack.totalCoins.ToString());
            validatePurchaseDictionary.Add("dollars",pack.dollars.ToString());
            validatePurchaseDictionary.Add("reciept",reciept);

            ServerRequest request = ServerRequest.createRequest();
            request.addFields(reportDictionary);
            request.addFields(validatePurchaseDictionary);
            
            // The reply is handled asynchronously. If its text is not valid JSON or lacks
            // "validpurchase", neither callback runs.
            request.sendRequest("validatepurchase.php",
            delegate(WWW www){
                
                Debug.Log("validatepurchase: " + www.text);
                
                JSONObject o = new JSONObject(www.text);
                if(o)
                {
                    JSONObject validField = o.GetField("validpurchase");
                    if(validField)
                    {
                        if(validField.b)
                        {
                            // A null callback is skipped, so a caller can pass null for an outcome
                            // it does not need.
                            if(onValidPurchase != null)
                            {
                                onValidPurchase();
                            }
                        }
                        else
                        {
                            if(onInvalidPurchase != null)
                            {
                                onInvalidPurchase();
                            }
                        }
                    }
                }
            }
            );
        }

    }
}
