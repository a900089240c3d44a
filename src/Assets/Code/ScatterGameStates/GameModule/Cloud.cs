/*
 * A clickable cloud that, when clicked while not disabled, switches to its "_selected" sprite and
 * passes itself to onCloudPress. Display locks the cloud and floats a "+amount" label upward for
 * two seconds before hiding it.
 */
using UnityEngine;


public class Cloud : MonoBehaviour
{
	// events
	public System.Action<Cloud> onCloudPress; //when cloud is pressed

	//cloud item handle click
	public tk2dUIItem cloudItem;
	//cloud in-game sprite
	public tk2dSprite cloudSprite;

	// score text component
	public tk2dTextMesh scoreText;

	// Use this for initialization
	void Start ()
	{
		scoreText.gameObject.SetActive (false);

		cloudItem.OnClick += HandleOnClick;

		// The base sprite name is stored once, so adding or dropping the "_selected" suffix never
		// stacks.
		cloudStandardSpriteName = cloudSprite.CurrentSprite.name;
	}

	void HandleOnClick ()
	{

		if (!isDisabled) {
			ShowSelected (true);
			onCloudPress.Invoke (this);
		}
	}

	private bool isDisabled = false;
	private string cloudStandardSpriteName;

	public void Disable ()
	{
		isDisabled = true;
	}

	public void Enable ()
	{
		isDisabled = false;
	}

	public void Display(int winAmount)	{
		// Clicks are ignored while the win is shown.
		isDisabled = true;
		ShowWin(winAmount);
	}

	public void ShowSelected(bool isSelected)
	{
		tk2dSprite splitSprite = cloudSprite.GetComponent<tk2dSprite>();

		if (isSelected) {
			//choose as selected sprite if needed
			splitSprite.SetSprite(cloudStandardSpriteName + "_selected");
		}	else
		{
			splitSprite.SetSprite(cloudStandardSpriteName);
		}
	}

	void ShowWin(int amount)
	{
		scoreText.gameObject.SetActive (true);
		scoreText.text = "+" + amount;

		//hide text in 2 seconds
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.setEaseType(GoEaseType.ExpoInOut);

		// The label moves 100 units up from where it currently is.
		PositionTweenProperty positionProp = new PositionTweenProperty (new Vector3 (0, 100, 0), true, true);
		tweenConfig.addTweenProperty (positionProp);
		// This setting replaces ExpoInOut, so the label rises linearly.
		tweenConfig.setEaseType (GoEaseType.Linear);

		// When the tween completes, the label is hidden again.
		GoTween tween = new GoTween (scoreText.transform, 2.0f, tweenConfig, tw => scoreText.gameObject.SetActive (false));

		Go.addTween (tween);
	}
}
