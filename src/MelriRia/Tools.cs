/*
 * Static helpers for number display, tk2d button styling, opening URLs and a coin-flight effect.
 * Numbers get group separators or are shortened with a K/M/B suffix. The public ShootCoinsAt
 * derives per-coin timings, packs them into ShootingCoinsData, and private overloads clone a
 * prefab coin and tween each clone from one point to another.
 */
namespace MelriRia
{
using UnityEngine;
using MelriRia;
public static class Tools
{	
   public const string k_coinToShootAtBalanceName = "Prefabs/coin_to_shoot_at_balance_object";
   /// <summary>
   /// N0 adds the current culture's group separators and no decimals, so 1234567 becomes
   /// "1,234,567" under an English culture.
   /// </summary>
   public static string getNumericFormatString(long value)
   {
       return value.ToString("N0");
   }
   
   public static string getNumericFormatString(int value)
   {
       return value.ToString("N0");
   }
   
    public static string getNumericFormatString(float value)
   {
       return value.ToString("N0");
   }
   
   /// <summary>
   /// Picks a suffix by digit count (4–6 K, 7–9 M, more B), then integer-divides so the remainder
   /// is dropped. Example: 1234567 has 7 digits, is divided by 10^6 and gives "1M"; 12345 gives
   /// "12K"; 999 stays "999". Values of 10^12 and up keep B, giving for example "1,000B".
   /// </summary>
   public static string convetToThreeDigitWithEnding(long value)
   {
      int digitCount = value.ToString().Length;
      
      string endingString = string.Empty;
      
      int powerOf10 = 0;
      
      if (digitCount > 3 && digitCount <= 6)
      {
         endingString = "K";
         powerOf10 = 3;
      }
      else if (digitCount > 6 && digitCount <= 9)
      {
         endingString = "M";
         powerOf10 = 6;
      }
      
      else if (digitCount > 9)
      {
         endingString = "B";
         powerOf10 = 9;
      }
      
      long newValue = value / (long)Mathf.Pow( 10, powerOf10);
      return getNumericFormatString(newValue)+endingString;
      
   }
   
    /// <summary>
    /// A null button is ignored. A child LocalisedText takes precedence; only when there is none is
    /// the first child tk2dTextMesh set directly.
    /// </summary>
    public static void changeText(tk2dUIItem button, string newEnglishText)
   {
       if (button == null)
       {
           return;
       }
       LocalisedText localisedText = button.GetComponentInChildren<LocalisedText>();
       
     
       if (localisedText != null)
       {
           localisedText.SetText(newEnglishText);
          
       }
       else
       {
           tk2dTextMesh buttonText = button .GetComponentInChildren<tk2dTextMesh>();
           if (buttonText != null)
           {
               buttonText .text = newEnglishText;
           }
       }
       
      
   }
	 
	 
	   /// <summary>
	   /// Logs the URL even when it is null or empty, but opens it only when it is non-empty.
	   /// </summary>
	   public static void openUrl(string url)
   {
	   Debug.Log("Opened url: "+url);
	   
	   if (!string.IsNullOrEmpty(url))
	   {
		   Application.OpenURL(url);			
	   }
   }
   
   /// <summary>
   /// Styles the button without turning it off: it optionally swaps the sprite and sets alpha to
   /// 0.5 on every child text mesh, keeping the RGB.
   /// </summary>
   public static void showAsDisabled(tk2dUIItem targetButton, string disabledSpriteName)
   {
       if (targetButton == null)
       {
           return;
       }
       tk2dTextMesh[] textElements = targetButton.GetComponentsInChildren<tk2dTextMesh>();
       
       if (disabledSpriteName != null)
       {
           replaceSprite(targetButton, disabledSpriteName);
       }
       
       foreach (tk2dTextMesh currentTextElement in textElements)
       {
           Color color = currentTextElement.color;
           color.a = .5f;
           currentTextElement.color = color;
       }
   }
   
   /// <summary>
   /// Turns the tk2dUIItem component off so it stops responding, then applies the disabled look.
   /// </summary>
   public static void disableButton(tk2dUIItem targetButton, string disabledSpriteName = null)
   {
       if (targetButton == null)
       {
           return;
       }
       targetButton.enabled = false;
       showAsDisabled(targetButton, disabledSpriteName);
   }
   
   public static bool IS_IPad()
   {
       return false;
   }
   
   public static string getPlatformName()
   {
      string result = Application.platform.ToString();
      result = "Android";
      return result;
   }
   
   /// <summary>
   /// Reverses disableButton: it re-enables the component, optionally swaps the sprite and restores
   /// full alpha on child text.
   /// </summary>
   public static void enableButton(tk2dUIItem targetButton, string enabledSpriteName = null)
   {
        if (targetButton == null)
       {
           return;
       }
       
       targetButton.enabled = true;
       tk2dTextMesh[] textElements = targetButton.GetComponentsInChildren<tk2dTextMesh>();
       if (enabledSpriteName != null)
           replaceSprite(targetButton, enabledSpriteName);
       
       foreach (tk2dTextMesh currentTextElement in textElements)
       {
           Color color = currentTextElement.color;
           
           color.a = 1f;
           currentTextElement.color = color;
       }
   }
   
   /// <summary>
   /// Looks up the sprite id by name in the first child tk2dSprite's collection; if there is no
   /// sprite, nothing changes.
   /// </summary>
   public static void replaceSprite(tk2dUIItem target, string spriteName)
   {
       if (target == null)
       {
           return;
       }
       
       tk2dSprite targetSprite = target.GetComponentInChildren<tk2dSprite>();
       if (targetSprite)
       {
          targetSprite.spriteId = targetSprite.GetSpriteIdByName(spriteName);
       }
       
   }
   
   /// <summary>
   /// Takes 10% of duration as each coin's flight time and spreads the other 90% over launch
   /// delays, so the last coin lands as duration ends. Example: duration 2 with 5 coins gives
   /// flight 0.2 and step 0.36; launches are at 0.36 … 1.8, and the last coin lands at 2.0.
   /// </summary>
   public static void ShootCoinsAt(Vector3 from, Vector3 to, float duration, int numberOfCoins, MonoBehaviour target)
   {
       float speed = 0.1f * duration;
       float durationLeft = duration - speed;
       
       float delayBetweenCoins = durationLeft / numberOfCoins;
       
       
       ShootingCoinsData currentShotInformation = new ShootingCoinsData
       {
           delayBetweenCoins = delayBetweenCoins,
           duration = durationLeft,
           numberOfCoins = numberOfCoins,
           shootFrom = from,
           shootTo = to,
           speed = speed
       };
       
       ShootCoinsAt(currentShotInformation);       
   }
   
   private class ShootingCoinsData
   {
       public int numberOfCoins { get; set; }
       public float delayBetweenCoins { get; set; }
       public float duration { get; set; }
       public Vector3 shootFrom { get; set; }
       public Vector3 shootTo { get; set; }
       public float speed { get; set; }
   }
   
   /// <summary>
   /// The delay grows before each use, so even the first coin waits one step.
   /// </summary>
   private static void ShootCoinsAt(ShootingCoinsData data)
   {
       float currentDelay  =0;
       
       GameObject coinObject = Resources.Load<GameObject>(k_coinToShootAtBalanceName);

       for(int i=0; i<data.numberOfCoins ; i++)
       {
            
           GameObject clone = GameObject.Instantiate(coinObject);
           
           ShootSingleCoinAt(data.shootFrom, data.shootTo, data.speed, currentDelay += data.delayBetweenCoins, clone);
       }
   }
   
   /// <summary>
   /// The coin stays inactive at its start until its tween begins after the delay. When the chain
   /// ends, the hit sound plays and the clone destroys itself.
   /// </summary>
   private static void ShootSingleCoinAt(Vector3 from, Vector3 to, float movementDuration, float delay, GameObject coinObject)
   {
       coinObject.SetActive(false);
       coinObject.transform.position = from;
       
       GoTweenConfig config = new GoTweenConfig();
       
       // add a position property using new Vector3
       PositionTweenProperty prop = new PositionTweenProperty( to, false, false );
       config.addTweenProperty( prop );
       config.setEaseType( GoEaseType.SineOut );
       GoTween tween = new GoTween( coinObject.transform, movementDuration, config );
       
       tween.setOnBeginHandler((beginTween) => coinObject.SetActive(true) );
       
       GoTweenChain tweenChain = new GoTweenChain();
       
       tweenChain.appendDelay(delay).append(tween);
       
       
       tweenChain.setOnCompleteHandler( (completedTween) =>
           {
               SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
               GameObject.DestroyImmediate(coinObject.gameObject);
           });
       
       tweenChain.play();
   }

}
}
