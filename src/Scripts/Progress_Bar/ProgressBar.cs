/*
 * Shows progress by clipping a sprite. Setting progress resizes the clip rect along the chosen
 * axis and raises onProgressChange, also in edit mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSprite;
	public Orientation orientation;
	
	private float _progress = 0;
	
	public float progress
	{
		get
		{ 
			return _progress;
		}
			
		set
		{
			_progress = value;
			
			Rect newClipRect;
			
			// Progress acts as a fraction of the sprite; for example, 0.25 horizontally sets
			// Rect(0,0,0.25,1).
			if(orientation == Orientation.HORIZONTAL)
			{
				newClipRect = new Rect(0, 0, _progress, 1);
			}
			else
			{
				newClipRect = new Rect(0, 0, 1, _progress);		
			}
			
			clippedSprite.ClipRect = newClipRect;
			
			if(onProgressChange!=null)
			{
				onProgressChange();	
			}
		}
	}
	
	public event Action onProgressChange;
}
