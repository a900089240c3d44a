using UnityEngine;

public class TMPScaledText : MonoBehaviour, IScaledText {
	//The managed text mesh
	public TMPro.TextMeshPro textToScale;
	public Bounds originalBounds;
	//The original text mesh size
	private float originalScale;
	//The original text container
	private TMPro.TextContainer textContainer;

	//used to check if the text has changed, and consequently needs rescaling 
	private string lastText = string.Empty;
	
	private void Awake () {
		originalScale = textToScale.fontSize;

		lastText = string.Empty;

		originalBounds = new Bounds (transform.position, originalBounds.size);

		//This is the main object which has resized sizes. The TMP_Info and TMP_Object are fixed
		textContainer = textToScale.GetComponent<TMPro.TextContainer> ();
	}
	
	//Display the original bounds
	private void OnDrawGizmosSelected() {
		originalBounds = new Bounds(transform.position, originalBounds.size);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(originalBounds.center, originalBounds.size);
	}
	
	public void ScaleText() {
		//We can get away with this because we're checking for changes in text https://forum.unity.com/threads/textmeshpro-resizing-a-container-crazy-problems.465647/
		if (lastText != textToScale.text) {
			if(textContainer != null) {
				//This is for swapping between languages. This enables the fitting of text
				textToScale.enableAutoSizing = true;
				//Just changes the width and height of the mesh to fit the containers... Note that it's still anchored to the centre of the object
				textContainer.width = originalBounds.size.x;
				textContainer.height = originalBounds.size.y;	
			}
		}
	}
	
	private void Update() {
		ScaleText ();
	}
}
