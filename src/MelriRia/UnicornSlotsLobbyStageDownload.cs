/*
 * Drives a stage-download overlay. StartDownloadSequence shows the group, zeroes the progress bar,
 * starts an endless pulse on the downloading text and dims a fade layer. SetProgress then moves
 * the bar, and FinishDownloadSequence hides the group and stops the text pulse.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class UnicornSlotsLobbyStageDownload : MonoBehaviour 
	{
		public GameObject _stageDownloadGroup;
		public tk2dSprite _downloadingTextSprite;
		public tk2dClippedSprite _downloadProgressSprite;
		
		public UnityEngine.SpriteRenderer fadeLayer;

		void Awake () 
		{
			SetVisibility(false);
		}
		
		void Start () 
		{
       
    	}
    
		void Update () 
		{
        
		}
		
		void Fade(SpriteRenderer target, float duration, float newAlpha, Action onCompletion)
		{
			// Only alpha changes; the target's current RGB is carried into the end color.
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.SineIn)
				.addTweenProperty(new ColorTweenProperty("color", new Color(target.color.r, target.color.g, target.color.b, newAlpha)));
			var tween = new GoTween(target, duration, config, t =>
			                        {
				if(onCompletion!=null)
					onCompletion();
			});
			Go.addTween(tween);
		}
		

		private enum FadeDirection
		{
			FadeIn = 0,
			FadeOut = 1
		}

		private enum ScaleDirection
		{
		  ScaleUp,
		  ScaleDown,
		}

		private void RunTextFadeAnimation(FadeDirection direction)
		{
			var endColor = direction == FadeDirection.FadeIn ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
			var config = new GoTweenConfig();
			var tweenProperty = new ColorTweenProperty("color", endColor);
			config.addTweenProperty(tweenProperty);
			config.setEaseType(GoEaseType.SineInOut);
			// Each finished one-second tween starts the opposite direction, so the text pulses
			// between white and mid grey until FinishDownloadSequence kills its tweens.
			var tween = new GoTween(_downloadingTextSprite, 1f, config, t =>
			                        {
				FadeDirection newFadeDirection = direction == FadeDirection.FadeIn ? FadeDirection.FadeOut : FadeDirection.FadeIn;
				RunTextFadeAnimation(newFadeDirection);
			});
			Go.addTween(tween);
		}

		private void SetVisibility(bool show)
		{
			_stageDownloadGroup.SetActive(show);
		}
		public void StartDownloadSequence()
		{
			SetVisibility(true);
			SetProgress(0);
			RunTextFadeAnimation(FadeDirection.FadeOut);
			// The fade layer reaches alpha 0.5 over half a second, and nothing here fades it back.
			Fade(fadeLayer, 0.5f, 0.5f, null);
		}
    
		public void FinishDownloadSequence()
		{
			SetVisibility(false);
			// Only tweens on the text sprite are killed; the fade layer tween is left running.
			Go.killAllTweensWithTarget(_downloadingTextSprite);
		}
    
	    public void SetProgress(float progress)
		{
			// Progress is clamped before becoming the clip height, so 1.4 shows a full bar and
			// -0.2 an empty one.
			float clampedProgress = Mathf.Clamp(progress, 0, 1);
			Rect clipRect =  _downloadProgressSprite.ClipRect;
			clipRect.height = clampedProgress;
			_downloadProgressSprite.ClipRect = clipRect;
		}
	}
}
