/*
 * Drives a download indicator made of a pulsing text sprite and a clipped progress sprite.
 * StartDownloadSequence shows both, resets progress to zero and starts a self-repeating scale
 * tween. SetProgress then updates the clip height, and FinishDownloadSequence hides both and kills
 * the text's tweens.
 */
using UnityEngine;

public class LegendSlotsLobbyStageDownloadProgress : MonoBehaviour {
	public tk2dSprite _downloadingTextSprite;
	public tk2dClippedSprite _downloadProgressSprite;

	// Use this for initialization
	void Start () {
		SetVisibility(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/** ... DOWNLOADING ..**/
	enum ScaleDirection
	{
		ScaleUp,
		ScaleDown
	}
	void RunTextScaleAnimation(ScaleDirection direction)
	{
		float scaleFactor = (direction == ScaleDirection.ScaleUp) ? (1.05f) : (1.0f);
		
		GoTweenConfig tweenConfig = new GoTweenConfig();
		ScaleTweenProperty tweenProperty = new ScaleTweenProperty(new Vector3(scaleFactor,scaleFactor,1), false);
		tweenConfig.addTweenProperty(tweenProperty);
		tweenConfig.setEaseType(GoEaseType.SineInOut);
		// The completion callback starts the opposite tween, so the scale alternates between 1.05
		// and 1.0 every second until FinishDownloadSequence kills the tweens on this transform.
		GoTween tween = new GoTween(_downloadingTextSprite.transform, 1.0f, tweenConfig, t => RunTextScaleAnimation((direction == ScaleDirection.ScaleUp)?(ScaleDirection.ScaleDown):(ScaleDirection.ScaleUp)));
		Go.addTween(tween);
	}

	void SetVisibility(bool show)
	{
		_downloadingTextSprite.gameObject.SetActive(show);
		_downloadProgressSprite.gameObject.SetActive(show);
	}

	public void StartDownloadSequence()
	{
		SetVisibility(true);
		SetProgress(0.0f);
		RunTextScaleAnimation(ScaleDirection.ScaleUp);
	}

	public void FinishDownloadSequence()
	{
		SetVisibility(false);
		Go.killAllTweensWithTarget(_downloadingTextSprite.transform);
	}

	public void SetProgress(float progress)
	{
		float clampedProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
		Rect clipRect = _downloadProgressSprite.ClipRect;
		// The clip height is the clamped fraction: progress 1.4 gives height 1.0, and -0.2 gives
		// 0.
		clipRect.height = clampedProgress;
		_downloadProgressSprite.ClipRect = clipRect;
	}
}
