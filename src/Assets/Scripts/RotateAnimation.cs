/*
 * Rocks this object about z between minRotation and maxRotation. A first tween turns it to
 * maxRotation, and its completion starts an endless chain that swings to minRotation and back,
 * with each half taking duration / 2.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour {	
    public float maxRotation = 1.25f;
    public float minRotation = 1f;

    Vector3 initialZRotation;

    public float duration = .5f;
    float prepareDuration = 0;

    public GoEaseType rotateEaseType;


    GoTweenChain tween;

	// Use this for initialization
	void Start() {
        //get initial z rotation for calculating duration
        initialZRotation = transform.eulerAngles;

        // The lead-in time scales with the distance to maxRotation: with the defaults and a
        // starting z of 0, it is 0.5 * 0.5 * 1.25 / 0.25 = 1.25 seconds.
        prepareDuration = 0.5f * duration * (maxRotation - initialZRotation.z) / (maxRotation - minRotation);

        GoTween t = transform.localRotationTo(prepareDuration, new Vector3(0, 0, maxRotation));
        t.setOnCompleteHandler((tween) => {
            runRotateAnimation();
        });
        Go.addTween(t);
	}	

    void runRotateAnimation() {
        tween = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));        
        
        GoTween tmpTween = transform.localRotationTo(duration / 2, new Vector3(0, 0, minRotation));
        tmpTween.easeType = rotateEaseType;
        
        tween.append(tmpTween);
        
        tmpTween = transform.localRotationTo(duration / 2, new Vector3(0, 0, maxRotation));
        tmpTween.easeType = rotateEaseType;
        
        tween.append(tmpTween);
        
        tween.play();        
    }

    void OnDestroy() {
        // Killing by target also ends the lead-in tween, which is not kept in a field.
        Go.killAllTweensWithTarget(transform);
        if (tween != null) {
            tween.destroy();
        }
    }
}
