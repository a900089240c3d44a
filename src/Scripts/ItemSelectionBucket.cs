/*
 * Reveals a bucket's preset items one per call. Start hides them all. addItemToBucket activates
 * the next item, pops its scale to 1.15 and back over two 0.5-second steps, and restarts the
 * particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelectionBucket : MonoBehaviour {
	public List<GameObject> bucketItems;
	public ParticleSystem particleSystem;
	int currentItem = 0;
	float itemAppearAnimationTime = 0.5f;
	
	void Start () {
		foreach( GameObject item in bucketItems) {
			item.SetActive(false);					   
		}
	}
	
	public void addItemToBucket() {
		// From the second item on, the particles stop before replaying.
		if(currentItem > 0) {
			particleSystem.Stop();
		}
		
		bucketItems[currentItem].SetActive(true);
		
		GoTweenChain animationChain = new GoTweenChain();
		
		animationChain.append(bucketItems[currentItem].transform.scaleTo(itemAppearAnimationTime, 1.15f));
		animationChain.append(bucketItems[currentItem].transform.scaleTo(itemAppearAnimationTime, 1.0f));
		
		animationChain.play();
		particleSystem.Play();
		
		currentItem++;
	}
}
