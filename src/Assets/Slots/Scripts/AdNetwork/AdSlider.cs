/*
 * Slides an ad image in from the right edge of the main camera view and opens the ad's URL when it
 * is tapped. loadAd must run first: it builds the sprite, records the screen edge and the sprite
 * bounds, parks the object just off-screen and hooks up the button. ShowSlider and hideSlider then
 * tween between the parked and visible positions, and isShown stops either one from running twice
 * in a row.
 */
using UnityEngine;
using System;

public class AdSlider : MonoBehaviour
{
	public tk2dUIItem btn_icon;
	public GameObject s_icon;
	public GameObject o_particle;

	Bounds mBounds;

	Vector3 mMapping;

	AdData adData;

	bool isShown = false;

	Action onIconPressedAction;

	void Start()
	{

	}

	public void loadAd(Texture2D texture, AdData adData, Action onImageClicked)
	{
		onIconPressedAction += onImageClicked;
		BoxCollider collider = s_icon.GetComponent<BoxCollider>();
		collider.size = new Vector2(texture.width, texture.height);

		SpriteRenderer renderer = s_icon.GetComponent<SpriteRenderer>();
		// A pixels-per-unit value of 1 makes the sprite's world size equal to its pixel size,
		// which matches the collider size set above.
		renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);

		this.adData = adData;

		mMapping = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
		mBounds = renderer.bounds;

		// Centres the sprite just past the right edge. For a 200-pixel-wide texture extents.x is
		// 100, so with the edge at x = 5 it sits at x = 105, and ShowSlider moves it to x = -95.
		transform.position = new
			Vector3(mMapping.x + mBounds.extents.x,
			        Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, 0)).y,
			        transform.position.z);

		btn_icon.OnClick += onIconPressed;

	}

	private void onIconPressed()
	{
		Application.OpenURL(adData.AdURL);
		hideSlider(1.0f);

		if(onIconPressedAction != null) {
			onIconPressedAction();
		}
	}

	public void hideSlider(float duration)
	{
		if (isShown)
		{
			isShown = false;

			Vector3 target = new Vector3(mMapping.x + mBounds.extents.x, gameObject.transform.position.y, gameObject.transform.position.z);
			var config = new GoTweenConfig();
			config.addTweenProperty(new PositionTweenProperty(target, false, false));
			config.setEaseType(GoEaseType.ExpoOut);

			var tween = new GoTween(transform, duration, config, onComplete: (AbstractGoTween completedTween) => 
            {
                this.btn_icon.gameObject.SetActive(false);
            });

			Go.addTween(tween);
		}
	}

	public void ShowSlider(float duration)
	{
		if (!isShown)
		{
			isShown = true;
			this.btn_icon.gameObject.SetActive(true);
			Vector3 target = new Vector3(mMapping.x - mBounds.extents.x, transform.position.y, transform.position.z);
			var config = new GoTweenConfig();
			config.addTweenProperty(new PositionTweenProperty(target, false, false));
			config.setEaseType(GoEaseType.ExpoOut);

			var tween = new GoTween(transform, duration, config, onComplete: (AbstractGoTween completedTween) =>
            {
            });

			Go.addTween(tween);
		}
	}
	

}
