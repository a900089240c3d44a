/*
 * Asks the server through specialgift.php whether the player has a special gift and stores the
 * answer for later reads through HasSpecialGift and GetSpecialGift. Callers start
 * checkForSpecialGift and read the getters once onResponseFromServer fires. That callback runs
 * only when the reply parses as truthy JSON. Otherwise the stored state and the callback are both
 * left untouched. Until a reply arrives, the service reports no gift and holds a zero gift with
 * empty text.
 */
using System;
using UnityEngine;
namespace MelriRia
{
    public class SpecialGiftService
    {
        private bool hasSpecialGift = false;
        private SpecialGift specialGift;

        public SpecialGiftService()
        {
            hasSpecialGift = false;
            specialGift = new SpecialGift(0, 0, String.Empty);
        }

        public void checkForSpecialGift(MelriRia.Player player, Action onResponseFromServer)
        {
            ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
            serverRequest.sendRequest("specialgift.php", (www) =>
            {
                LogManager.sharedManager.Log("specialgift:" + www.text);
                JSONObject json = new JSONObject(www.text);

                if (json)
                {
                    JSONObject coinsgiftField = json.GetField("coinsgift"),
                           levelsgiftField = json.GetField("levelsgift"),
                           gifttextField = json.GetField("gifttext"),
                           isgiftField = json.GetField("isgift");
                    // A gift counts only when isgift is present and holds boolean true.
                    if (isgiftField && isgiftField.b)
                    {
                        int coins = 0;
                        int levels = 0;
                        if (coinsgiftField)
                        {
                            // coinsgift is read as a string and parsed with int.Parse. For
                            // example, "50" gives 50, while non-integer text throws
                            // FormatException. RoundToInt on an int returns the same value.
                            coins = Mathf.RoundToInt(int.Parse(coinsgiftField.str));
                            Debug.Log(string.Format("coins : {0}", coins));
                        }

                        if (levelsgiftField)
                        {
                            levels = Mathf.RoundToInt(int.Parse(levelsgiftField.str));
                            Debug.Log(string.Format("levels : {0}", levels));
                        }

                        // When isgift is true, gifttext must be present, because its field is read
                        // without a check.
                        string text = gifttextField.str;
                        specialGift = new SpecialGift(coins, levels, text);
                        // When isgift is false, the flag is cleared but the previous specialGift
                        // object is kept.
                        hasSpecialGift = true;
                    }
                    else
                        hasSpecialGift = false;

                    // Invoked in both the gift and the no-gift branch, once the JSON has parsed.
                    if (onResponseFromServer != null)
                        onResponseFromServer();
                }
            });
        }

        public bool HasSpecialGift()
        {
            return hasSpecialGift;
        }
        public SpecialGift GetSpecialGift()
        {
            return specialGift;
        }
    }
}
