/*
 * A clickable brick that, once enabled and clicked, reports itself through onBrickSelect and later
 * reveals a win amount. Awake caches the starting sprite name and hooks the tk2d button, and
 * ShowEnabled switches between that name and its "-active" variant. Display either hides the
 * sprite or fades it out, then shows the amount and can float the text upward while fading it.
 */
using UnityEngine;

public class Brick : MonoBehaviour
{
	public GameObject brickSprite;
	string brickSpriteName;
	
	private tk2dUIItem button;
	
	private tk2dTextMesh text;
	
	public System.Action<Brick> onBrickSelect;
	
	public bool isEnabled = false;
	
	public bool removeSpriteOnSelection = false;
	
	public bool scoreShouldFloatUp = false;
	
	void Awake ()
	{
		tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite> ();
		
		// The name is cached before any SetSprite call so ShowEnabled can always return to the
		// base sprite; a base name X pairs with X-active.
		brickSpriteName = sprite.CurrentSprite.name;
		
		button = this.GetComponent<tk2dUIItem> ();
		button.OnClick += HandleOnClick;
		
		text = this.GetComponentInChildren<tk2dTextMesh> ();
	}
	
	void Start ()
	{
		
		// The amount text stays hidden until Display turns it on.
		text.gameObject.SetActive (false);
	}
	
	public void Enable ()
	{
		isEnabled = true;
	}
	
	public void Disable ()
	{
		isEnabled = false;
	}
	
	private void HandleOnClick () 
	{
		// Clicks on a disabled brick are ignored, which is how BrickLayer locks out the other
		// bricks after a selection.
		if (this.isEnabled) {
			onBrickSelect (this);
		}
	}
	
	public void Display (int win, bool end)
	{ 
		if (removeSpriteOnSelection) {
			brickSprite.SetActive (false);
		} else {
			tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite> ();
			
			GoTweenConfig brickSpriteTransitionConfig = new GoTweenConfig ();
			
			// This is a relative tween: adding the negated current alpha drives alpha to zero over
			// 3 seconds, so 0.8 plus -0.8 ends at 0.
			var fadeLeftBrickSpriteTo = new ColorTweenProperty ("color", new Color (0, 0, 0, -sprite.color.a), true);
			
			brickSpriteTransitionConfig.addTweenProperty (fadeLeftBrickSpriteTo);
			GoTween leftBrickSpriteTransitionTween = new GoTween (sprite, 3.0f, brickSpriteTransitionConfig);
			Go.addTween (leftBrickSpriteTransitionTween);
		}
		
		text.text = win.ToString ();
		
		text.gameObject.SetActive (true);
		
		if (scoreShouldFloatUp) {
			GoTweenConfig scoreTransitionConfig = new GoTweenConfig ();
			
			// Moves the text 250 units up from its current local position over 3 seconds, while
			// the colour tween below fades it out alongside.
			var scoreTransitionPositionTo = new PositionTweenProperty (new Vector3 (0, 250, 0), true, true);
			scoreTransitionConfig.addTweenProperty (scoreTransitionPositionTo);
			
			GoTween scoreTransitionTween = new GoTween (text.transform, 3.0f, scoreTransitionConfig);
			Go.addTween (scoreTransitionTween);
			
			GoTweenConfig scoreColorTransitionConfig = new GoTweenConfig ();
			
			var scoreTransitionColorTo = new ColorTweenProperty ("color", new Color (0, 0, 0, -text.color.a), true);
			scoreColorTransitionConfig.addTweenProperty (scoreTransitionColorTo);
			
			GoTween scoreColorTransitionTween = new GoTween (text, 3.0f, scoreColorTransitionConfig);
			Go.addTween (scoreColorTransitionTween);
		}
	}
	
	public void Disappear ()
	{
		brickSprite.SetActive (false);
	}
	
	public void ShowEnabled (bool isEnabled)
	{
		tk2dSprite sprite = brickSprite.GetComponent<tk2dSprite> ();
		
		if (isEnabled) {
			sprite.SetSprite (brickSpriteName + "-active");
		} else {
			sprite.SetSprite (brickSpriteName);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
