/*
 * On Start, resets the scale to minScale and plays an endless chain: up to maxScale, then back
 * down, each with its own duration and ease. The chain is destroyed together with the object.
 */
using UnityEngine;

public class PulseAnimation : MonoBehaviour {	
    public float maxScale = 1.25f;
    public float minScale = 1f;

    public float scaleUpDuration = .5f; 
    public GoEaseType scaleUpEaseType;

    public float ScaleDownDuration = .5f;
    public GoEaseType scaleDownEaseType;

    GoTweenChain tween;

	// Use this for initialization
	void Start() {
        //Let the object big and small
        transform.localScale = new Vector3(minScale, minScale, 1.0f);
        runPulseAnimation();
	}	

    void runPulseAnimation() {
        // In GoKit, -1 iterations repeat the chain without end, so it runs until it is destroyed.
        tween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));        
        
        GoTween tmpTween = transform.scaleTo(scaleUpDuration, new Vector3(maxScale, maxScale, 1.0f));
        tmpTween.easeType = scaleUpEaseType;
        
        tween.append(tmpTween);

        tmpTween = transform.scaleTo(ScaleDownDuration, new Vector3(minScale, minScale, 1.0f));
        tmpTween.easeType = scaleDownEaseType;

        tween.append(tmpTween);

        tween.play();        
    }

    void OnDestroy() {
        // tween stays null if Start never ran before destruction.
        if (tween != null)
        {
            tween.destroy();
        }
    }
}
