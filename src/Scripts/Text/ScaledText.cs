/*
 * Shrinks a tk2dTextMesh so its text fits a box set in the inspector. Awake records the original
 * scale and text and centres the box on the object. ScaleText runs every frame and from SetText
 * callers, and acts only when the text has changed: it restores the original scale, then shrinks
 * uniformly if the estimated bounds leave the box.
 */
using System;
using UnityEngine;

public class ScaledText : MonoBehaviour, IScaledText
{
	//The managed text mesh
	public tk2dTextMesh textToScale;
	
	public Bounds originalBounds;
	
	//The original text mesh size
	private Vector3 originalScale = Vector3.one;
	
	//used to check if the text has changed, and consequently needs rescaling 
	private string lastText = string.Empty;
	
	private void Awake()
	{
		originalScale = textToScale.scale;
		
		lastText = textToScale.text;	

		originalBounds = new Bounds(transform.position, originalBounds.size);
	}
	
	//Display the original bounds
	private void OnDrawGizmosSelected()
	{
		originalBounds = new Bounds(transform.position, originalBounds.size);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(originalBounds.center, originalBounds.size);
	}
	
	public void ScaleText()
	{
		if(lastText != textToScale.text)
		{			
			textToScale.scale = originalScale;
			
			Bounds textBounds = new Bounds(transform.position, textToScale.GetEstimatedMeshBoundsForString(textToScale.text).size);
			
			lastText = textToScale.text;
			
			if(BoundsIsEncapsulated(originalBounds, textBounds) == false)
			{
				// Only width sets the factor. A box 200 wide with text 400 wide gives 0.5, halving
				// both axes; a factor above 1 never enlarges the text.
				float factor = originalBounds.size.x / textBounds.size.x;

				if(factor <= 1)
				{
					Vector3 scale = new Vector3(originalScale.x*factor,originalScale.y*factor);
	
					textToScale.scale = scale;
				}
			}
			
		}
	}
	
	private void Update()
	{
		ScaleText ();
	}
	
	private bool BoundsIsEncapsulated(Bounds Encapsulator, Bounds Encapsulating)
	{
		return (Encapsulator.Contains(Encapsulating.min) && Encapsulator.Contains(Encapsulating.max));
	}
}
