/*
 * Plays the sprite animator's default clip four times, spaced long, long and short, then waits a
 * random multiple of longDelay and starts the sequence again in a new coroutine, looping until the
 * object is disabled or destroyed.
 */
using UnityEngine;
using System.Collections;

public class toadCrockAnimation : MonoBehaviour {

    tk2dSpriteAnimator animator;

	// Use this for initialization
	void Start ()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        StartCoroutine(animationRoutine());
	}

    public float longDelay = 1;
    public float shortDelay = 0.2f;

    IEnumerator animationRoutine()
    {
        animator.Play();
        yield return new WaitForSeconds(longDelay);
        animator.Play();
        yield return new WaitForSeconds(longDelay);
        animator.Play();
        yield return new WaitForSeconds(shortDelay);
        animator.Play();
        // With longDelay at 1 the pause falls between 2 and 3.5 seconds.
        yield return new WaitForSeconds(longDelay * Random.Range(2.0f, 3.5f));
        restartRoutine();
    }

    void restartRoutine()
    {
        StartCoroutine(animationRoutine());
    }
}
