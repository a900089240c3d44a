/// <summary>
/// Holds one coin pack's tag, price, paid coins and bonus coins; totalCoins adds the two coin
/// counts, so 100 coins plus 20 free gives 120.
/// </summary>
public class CoinPackData
{
    private string _coinPackTag;
    private double _dollars;
    private int _coins;
    private int _freeCoins;

    public CoinPackData(string coinPackTag, double dollars, int coins, int freeCoins)
    {
        this.coinPackTag = coinPackTag;
        this.dollars = dollars;
        this.coins = coins;
        this.freeCoins = freeCoins;
    }

    public string coinPackTag
    {
        get { return _coinPackTag; }
        set { _coinPackTag = value; }
    }
    public double dollars
    {
        get { return _dollars; }
        set { _dollars = value; }
    }
    public int coins
    {
        get { return _coins; }
        set { _coins = value; }
    }
    public int freeCoins
    {
        get { return _freeCoins; }
        set { _freeCoins = value; }
    }
    public int totalCoins
    {
        get
        {
            return freeCoins + coins;
        }
    }

    public override string ToString()
    {
        // Formats the price to two decimals, so 4.5 shows as 4.50, and leaves freeCoins out.
        return coinPackTag + " -- " + dollars.ToString("F2") + "$ -- " + coins + " coins";
    }
}
