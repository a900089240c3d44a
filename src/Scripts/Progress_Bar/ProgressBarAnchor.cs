/*
 * Keeps this object at an offset from the progress bar's clipped sprite. It subscribes to
 * onProgressChange in Awake, unsubscribes in OnDestroy, and recomputes the world position on each
 * change.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBarAnchor : MonoBehaviour
{
	public Vector2 offset;

	public ProgressBar progressBar;
	
	// Use this for initialization
	void Awake ()
	{
		if (progressBar)
		{	
			progressBar.onProgressChange +=  onProgressBarChanged;
		}
	}

	void OnDestroy ()
	{
		if (progressBar)
		{
			progressBar.onProgressChange -= onProgressBarChanged;
		}
	}

	public void onProgressBarChanged()
	{
		if(progressBar!=null)
		{		
			// Adds to the bar's position the clip rectangle's width and height, each multiplied by
			// twice the sprite bounds' max x or y. For example, width 0.5 with max x 2 shifts x by
			// 2.
			Vector3 progressBarPos = progressBar.transform.position +  new Vector3(progressBar.clippedSprite.ClipRect.width * progressBar.clippedSprite.GetBounds().max.x * 2, progressBar.clippedSprite.ClipRect.height * progressBar.clippedSprite.GetBounds().max.y* 2, 0);

			// Z is taken from this object's current position, so only x and y follow the bar.
			transform.position = new Vector3(progressBarPos.x + offset.x, progressBarPos.y + offset.y, transform.position.z);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
