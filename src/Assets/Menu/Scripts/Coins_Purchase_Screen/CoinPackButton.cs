/*
 * Presents one coin pack on the purchase screen: setDisplay writes four caller-formatted strings
 * into the text meshes, setIsSelected shows or hides the selector, and setCoinPackID stores an
 * identifier that other code can read but only set through that method.
 */
using UnityEngine;

public class CoinPackButton : MonoBehaviour
{
	public tk2dTextMesh coinAmountText;
	public tk2dTextMesh percentText;
	public tk2dTextMesh totalCoinsText;
	public tk2dTextMesh priceText;
	public GameObject selector;
    private string _coinPackID;
    
    public string coinPackID
	{
        
		get {
			return this._coinPackID;
		}

        private set {
            this._coinPackID = value;
        }
	}
    
    public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}
	
	public void setIsSelected(bool isSelected)
	{
		if(isSelected)
		{
			selector.gameObject.SetActive(true);
		}
		else
		{
			selector.gameObject.SetActive(false);
		}
	}
    
    /// <summary>
    /// Strings are shown exactly as given; no formatting happens here.
    /// </summary>
    public void setDisplay(string coinAmountText, string percentText, string totalCoinsText, string priceText)
	{
		this.coinAmountText.text = coinAmountText;
		this.percentText.text = percentText;
		this.totalCoinsText.text = totalCoinsText;
		this.priceText.text = priceText;
	}
    
}
