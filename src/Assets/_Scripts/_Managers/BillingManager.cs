/*
 * Wraps Unibiller in a lazily created singleton: construction subscribes to its ready, restore,
 * cancel, fail and complete events and then starts initialisation. When onBillerReady reports a
 * usable state, the item list is cached and isReady is set. Buy then shows a DialogManager alert
 * while Unibiller has errors or the biller is not ready, and otherwise stores the caller's
 * callback and starts the purchase, which onPurchaseComplete later answers with the item and
 * receipt. shouldCallSetup marks a pending setup or refresh so that Wake does not request another
 * one.
 */
using UnityEngine;

using MelriRia;

public class BillingManager
{

    private static BillingManager instance;

    public delegate void OnPurchaseComplete(PurchasableItem purchasedItem, string receipt);

    /// <summary>
    /// True from construction or a Wake refresh until onBillerReady fires; while it is true, Wake
    /// issues no further refresh.
    /// </summary>
    private bool shouldCallSetup;

    private PurchasableItem[] purchasableItems;

    /// <summary>
    /// Set true on the first usable ready state; nothing here sets it back to false, even if a
    /// later ready reports failure.
    /// </summary>
    private bool isReady;

    private static readonly string ITEM_UNAVAILABLE_HINT = "Store is not ready please wait";
    private static readonly string MAYBE_INTERNET_CONNECTION_HINT = "Please check your \ninternet connection";
    private static readonly string PLEASE_CHECK_STORE_SETTINGS_HINT = "Please check store settings";

    /// <summary>
    /// One slot shared by every purchase: each Buy that reaches initiatePurchase overwrites it, so
    /// a completion always goes to the most recently stored callback.
    /// </summary>
    private OnPurchaseComplete purchaseCompleteCallback;

    public BillingManager()
        : base()
    {
        // Handlers are attached before Initialise runs, so any event it raises already reaches
        // this instance.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCancelled += onPurchaseCancelled;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchaseComplete;
        // Marked pending before Initialise so that a Wake arriving ahead of onBillerReady does not
        // request a refresh on top of it.
        shouldCallSetup = true;
        Unibiller.Initialise();

    }


    public static BillingManager sharedManager()
    {
        if (instance == null)
        {
            instance = new BillingManager();
        }
        return instance;
    }

    /// <summary>
    /// Raises shouldCallSetup before calling Refreash, so repeated Wake calls before the next
    /// onBillerReady skip the NeedsRefresh check entirely.
    /// </summary>
    public void Wake()
    {
        if (!shouldCallSetup)
        {
            if (Unibiller.NeedsRefresh())
            {
                shouldCallSetup = true;
                Unibiller.Refreash();
            }
        }
    }

    
    /// <summary>
    /// Errors are checked before readiness, and only the first error is turned into a message;
    /// either refusal shows an alert and leaves the stored callback unchanged.
    /// </summary>
    public void Buy(PurchasableItem item, OnPurchaseComplete onPurchaseComplete)
    {


        // no problems detected, but check the store isn't busy
        if (Unibiller.Errors.Length > 0)
        {
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessage(Unibiller.Errors[0]), "OK", GameConfig.data.FIRST_STAGE);
        }
        else if (!isReady)
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, ITEM_UNAVAILABLE_HINT, "OK", GameConfig.data.FIRST_STAGE);
        else
        {
            // setup the purchase callback
            this.purchaseCompleteCallback = onPurchaseComplete;
            Unibiller.initiatePurchase(item);
        }
    }

    /// <summary>
    /// Maps an error to one of the three hints: most platform, key and verification errors point to
    /// store settings, UNITY_PURCHASING_UNEXPECTED_FAIL and any unlisted value point to the
    /// internet connection, and NONE gives the not-ready hint.
    /// </summary>
    private string getErrorMessage(UnibillError error)
    {
        string toReturn = string.Empty;
        switch (error)
        {
            case UnibillError.PERMISSION_DENIED:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.CANT_CONNECT_TO_PLATFORM:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.UNABLE_TO_LOAD_STORE:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.PURCHASE_CANCELLD_MALICIOUS_PLAYER:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.UNITY_PURCHASING_UNEXPECTED_FAIL:
                toReturn = MAYBE_INTERNET_CONNECTION_HINT;
                break;
            case UnibillError.PURCHASING_NOT_SUPPORTED:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.NO_RESPONSE_FROM_IAB_SERVER:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.UNABLE_TO_VERIFY_KEYS:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.ERROR_VERIFYING_TRANSACTION:
                toReturn = PLEASE_CHECK_STORE_SETTINGS_HINT;
                break;
            case UnibillError.NONE:
                toReturn = ITEM_UNAVAILABLE_HINT;
                break;
            default:
                toReturn = MAYBE_INTERNET_CONNECTION_HINT;
                break;
        }

        return toReturn;
    }

    public PurchasableItem[] getItems()
    {
        return purchasableItems;
    }

    public bool isBillerReady()
    {
        return isReady;
    }

    public bool hasItem(string itemTag)
    {
        if (Unibiller.GetPurchasableItemById(itemTag) != null)
            return true;
        return false;
    }

    public PurchasableItem getItemByTag(string itemTag)
    {
        return Unibiller.GetPurchasableItemById(itemTag);
    }

    private void onBillerReady(UnibillState state)
    {
        // Cleared for failed and usable states alike, so a later Wake can request a refresh either
        // way.
        shouldCallSetup = false;
        Debug.Log("onBillerReady:" + state);
        if (state == UnibillState.FAILED_INIITIALISE || state == UnibillState.UNINITIALISED)
        {
            foreach (UnibillError error in Unibiller.Errors)
            {
                Debug.Log("Biller Error:" + error.ToString());
            }
            Debug.Log("Biller Error");
        }
        else
        {
            purchasableItems = Unibiller.AllPurchasableItems;
            // An empty list is only logged; the biller is still marked ready.
            if (purchasableItems.Length == 0)
                Debug.LogError("no purchaseable items!");
            isReady = true;
        }
    }

    /// <summary>
    /// Adapts a System.Action callback to OnPurchaseComplete and passes the looked-up item on to
    /// the other Buy, after logging when the tag matched nothing.
    /// </summary>
    public void Buy(string packID, System.Action<PurchasableItem, string> onBuyComplete)
    {

        PurchasableItem item = getItemByTag(packID);
        if (item == null)
            LogManager.sharedManager.LogError("Could not find pack id:" + packID);
        Buy(item, (purchasedItem, reciept) =>
        {
            onBuyComplete(purchasedItem, reciept);
        });
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    private void onPurchaseComplete(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);

        Debug.Log(string.Format("{0} has now been purchased {1} times.",
            e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        // we are now safe to call the function that gives our reward
        purchaseCompleteCallback(e.PurchasedItem, e.Receipt);
    }

    private void onPurchaseCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase cancelled: " + item.Id);
    }

    /// <summary>
    /// Reports the first Unibiller error if there is one, and otherwise falls back to the internet
    /// connection hint.
    /// </summary>
    private void onPurchaseFailed(PurchasableItem item)
    {
        Debug.Log("Purchase failed: " + item.Id);

        // we check to see if there were any errors which might have caused this failure
        if (Unibiller.Errors.Length > 0)
        {
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, getErrorMessage(Unibiller.Errors[0]), "OK", GameConfig.data.FIRST_STAGE);
        }
        else
            DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, MAYBE_INTERNET_CONNECTION_HINT, "OK", GameConfig.data.FIRST_STAGE);
    }

}
