/*
 * Drives one coin-pack button in a shop. Awake caches a text component from each of four assigned
 * child objects, and setDisplay later writes strings into those cached components, so setDisplay
 * must run after Awake. Coin amount and free coins show blank when they are exactly "0", while
 * total and price are shown as given. The button also stores a pack ID and gives a position for a
 * selection bar.
 */
using UnityEngine;

public class HorizontalCoinPackButton : MonoBehaviour 
{
	
	public GameObject coinAmountTextObj;
	private ITextComponent coinAmountText;
	
	public GameObject freeCoinsTextObj;
	private ITextComponent freeCoinsText;
	
	public GameObject totalCoinsTextObj;
	private ITextComponent totalCoinsText;
	
	public GameObject priceTextObj;
	private ITextComponent priceText;
	
	private string _coinPackID;
	public string coinPackID {
		get {
			return _coinPackID;
		}
		private set {
			_coinPackID = value;
		}
	}
	
	private void Awake ()
	{
		coinAmountText = getTextComponent (coinAmountTextObj);
		freeCoinsText = getTextComponent (freeCoinsTextObj);
		totalCoinsText = getTextComponent (totalCoinsTextObj);
		priceText = getTextComponent (priceTextObj);
	}
	
	public void setCoinPackID (string coinPackID)
	{
		this.coinPackID = coinPackID;
	}
	
	/// <summary>
	/// Keeps the button's x and y but shifts z by -1, so the bar sits at a different depth from the
	/// button.
	/// </summary>
	public Vector3 getPositionForSelectionBar() {
		return gameObject.transform.position + new Vector3(0.0f, 0.0f, -1.0f);
	}
	
	public void setDisplay (string coinAmountText, string freeCoinsText, string totalCoinsText, string priceText)
	{	
		// Only the exact string "0" is blanked: "0" gives "", but "00" or " 0" is shown unchanged.
		this.coinAmountText.text = returnEmptyIfZero(coinAmountText);
		this.freeCoinsText.text = returnEmptyIfZero(freeCoinsText);
		this.totalCoinsText.text = totalCoinsText;
		this.priceText.text = priceText;
	}
	
	private static ITextComponent getTextComponent (GameObject gameObject)
	{
		// The lookup is by interface type, so any component on that object that implements
		// ITextComponent is accepted.
		return (ITextComponent)gameObject.GetComponent (typeof(ITextComponent));
	}
	
	private string returnEmptyIfZero(string str) {
		if (string.Equals("0", str)) {
			return string.Empty;
		}
		else {
		 	return str;
		}
	}
}
