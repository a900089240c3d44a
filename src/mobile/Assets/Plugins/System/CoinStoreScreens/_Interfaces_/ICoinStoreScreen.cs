/*
 * Coin store layout kinds, plus a screen contract that exposes its kind and settable purchase and
 * close callbacks typed by CoinStoreManager delegates.
 */
namespace MelriRia
{
    public enum CoinStoreType
    {
        REGULAR_COIN_STORE,
        HORIZONTAL_OFFERS_COIN_STORE,
        ONE_CLICK_COIN_STORE,
    }

    public interface ICoinStoreScreen
    {
        CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
        CoinStoreType type { get; }
    }
}
