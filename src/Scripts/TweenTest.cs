/*
 * Manual Go tween experiments; Start runs only ImpossibleValidTest. Each test builds a GoTweenFlow
 * of two relative local-position tweens that move this object up. Each tween is inserted at a
 * start time equal to its cumulative offset and logs when it completes. The variants differ in
 * step size and in how each tween's duration is derived.
 */
using UnityEngine;
using System;

using UnityEngine;

public class TweenTest : MonoBehaviour
{
    
    void Start () {
        ImpossibleValidTest();
    }
    
    /// <summary>
    /// Offsets 0.13 and 0.26 each move over 0.2 s, starting at 0.13 s and 0.26 s, so the two tweens
    /// overlap.
    /// </summary>
    void StangelyBroken()
    {
         

         GoTweenFlow flow = new GoTweenFlow();
        
        const float symbolHeight = 0.13f;
        float currentSymbolYMovement = 0;
        for (int rows=0; rows < 2; rows++)
        {
            
             currentSymbolYMovement += symbolHeight;
             
             GoTween tween1 = null;
             tween1 = this.transform.localPositionTo(0.2f, new Vector3(0,currentSymbolYMovement,0),true);
             tween1.setOnCompleteHandler( (tween2) => Debug.Log("StangelyBroken Success")  );
             
             flow.insert(currentSymbolYMovement, tween1);
             
        }
        flow.play();
    }
    
    /// <summary>
    /// Durations come from tweenSymbolDownBy: offsets 0.00013 and 0.00026 last 1.3e-7 s and 2.6e-7
    /// s.
    /// </summary>
    void BrokenTest1()
    {
        GoTweenFlow flow = new GoTweenFlow();
        
        const float symbolHeight = 0.00013f;
        float currentSymbolYMovement = 0;
        for (int rows=0; rows < 2; rows++)
        {
            
             
             currentSymbolYMovement += symbolHeight;
             
             GoTween tween1 = null;
             tween1 = tweenSymbolDownBy(gameObject, currentSymbolYMovement, () => Debug.Log("Broken Test Success"));
             
            flow.insert(currentSymbolYMovement, tween1);
        }
        flow.play();
    }
    
    /// <summary>
    /// The duration is the offset divided by 1, so offsets 0.00013 and 0.00026 last 0.00013 s and
    /// 0.00026 s and start at those same times.
    /// </summary>
    void ImpossibleValidTest()
    {
        GoTweenFlow flow = new GoTweenFlow();
        
        const float symbolHeight = 0.00013f;
        float currentSymbolYMovement = 0;
        for (int rows=0; rows < 2; rows++)
        {
            
            currentSymbolYMovement += symbolHeight;
             
             GoTween tween1 = null;
             
             float distanceInPixels = 1;
             
             float MovementTime = Mathf.Abs(currentSymbolYMovement)/distanceInPixels;
             
             Debug.Log("ImpossibleValidTest MovementTime:"+MovementTime);
             tween1 = transform.localPositionTo( MovementTime, new Vector3(0,currentSymbolYMovement,0),true);
             
             tween1.setOnCompleteHandler( tween2 => Debug.Log("Impossible Valid Success") );
             
             flow.insert(currentSymbolYMovement, tween1);
        }
        flow.play();
    }
    
     /// <summary>
     /// The duration is |yMovement| / 1 / 1000, and the move is relative because of the true
     /// argument. The completion handler forwards to onCompletion.
     /// </summary>
     private GoTween tweenSymbolDownBy(GameObject symbol, float yMovement, Action onCompletion)
    {
         float distanceInPixels = 1;
         float maxSpeedForTween = 1000.0f;

         float expectedDistance = Mathf.Abs(yMovement) / distanceInPixels;
         float movementTime = expectedDistance / maxSpeedForTween;
         
         var result = symbol.transform.localPositionTo(movementTime,
             new Vector3(0, yMovement, 0) , true);
        result.setOnCompleteHandler (tween => onCompletion() );
         return result;
    }

    void Update () 
    {
	   
	}
}
