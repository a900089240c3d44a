/*
 * Drives a compact coin-pack button that shows one total-coins text and a coin image. Awake caches
 * the text component, which setDisplay needs, and setDisplay blanks an exact "0". setImage turns a
 * texture into the sprite, and a null texture leaves the current sprite in place.
 */
using UnityEngine;

public class OneClickCoinPackButton : MonoBehaviour 
{
    public GameObject totalCoinsAmountTextObj;
    public SpriteRenderer coinSprite;
    private ITextComponent totalCoinsAmountText;
    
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
        totalCoinsAmountText = getTextComponent (totalCoinsAmountTextObj);
    }
    
    public void setCoinPackID (string coinPackID)
    {
        this.coinPackID = coinPackID;
    }
    
    public void setDisplay (string totalCoinsAmountText)
    {   
        this.totalCoinsAmountText.text = returnEmptyIfZeroString(totalCoinsAmountText);
    }
    
    public void setImage (Texture2D coinTexture) {
        if (coinTexture != null) {
            // The rect covers the whole texture and the pivot is its centre. With 1 pixel per
            // unit, a 128-pixel-wide texture spans 128 world units.
            coinSprite.sprite = Sprite.Create (coinTexture, 
                                               new Rect (0, 0, coinTexture.width, coinTexture.height), 
                                               new Vector2 (.5f, .5f),
                                               1.0f); 
        }
    }
    
    private ITextComponent getTextComponent (GameObject gameObject)
    {
        return (ITextComponent)gameObject.GetComponent (typeof(ITextComponent));
    }
    
    private string returnEmptyIfZeroString(string str) {
        // Equals is called on str itself, so the argument must not be null or it throws; "0"
        // becomes empty and anything else passes through.
        if (str.Equals("0")) {
            return string.Empty;
        }
        else {
            return str;
        }
    }
}
