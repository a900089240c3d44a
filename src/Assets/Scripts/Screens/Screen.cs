/*
 * Drives a modal screen. On Start it fades an optional dim layer in, optionally slides or scales
 * the content in with Go tweens, and registers with the shared ScreenManager. Close acts once,
 * guarded by isClosing. With slide-out enabled it fades the dim layer and tweens the content away,
 * then calls the caller's callback, raises onClose, destroys the object and raises
 * onFinishSlideOut. Otherwise it does the first three steps at once.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(BoxCollider))]
	public class Screen : MonoBehaviour
	{
		public bool slidesIn = false;
		public Vector3 slideInMovement;
		
		public bool slidesOut = false;
		public Vector3 slideOutMovement;
		public GoEaseType slideOutEase;
		
		public delegate void CloseDelegate();
		
		public bool scalesIn = false;
		
		public SpriteRenderer fadeLayer;
		public float fadeAmount = 0.5f;
		public float fadeDuration = 0.5f;
		
		/// <summary>
		/// Set to this object in Start when left empty, and every position and scale tween acts on
		/// it.
		/// </summary>
		public GameObject objectToAnimate;

		public event CloseDelegate onClose;
		
		public delegate void FinishSlideIn();
		public event FinishSlideIn onFinishSlideIn;
		
		public delegate void FinishSlideOut();
		public event FinishSlideOut onFinishSlideOut;

		private bool _isClosing;
		
		public bool isClosing
		{
			get
			{
				return _isClosing;
			}
			private set
			{
				_isClosing = value;
			}
		}
		
		public void Start()
		{
			isClosing = false;
			
			if (objectToAnimate == null)
			{
				objectToAnimate = this.gameObject;
			}
			
			if (fadeLayer != null)
			{
				// Alpha is zeroed first so the fade runs from clear to fadeAmount, which with the
				// defaults is 0 to 0.5 over 0.5 seconds.
				fadeLayer.color = new Color(fadeLayer.color.r, fadeLayer.color.g, fadeLayer.color.b, 0.0f);
				Fade(fadeLayer, fadeDuration, fadeAmount, ()=>{});
			}
			
			if (slidesIn)
			{
				// The content is pushed back by the slide vector and then tweened forward by the
				// same relative amount, so it ends where it was placed in the scene.
				objectToAnimate.transform.position += -slideInMovement;
				GoTweenConfig config = new GoTweenConfig().addTweenProperty(new PositionTweenProperty(slideInMovement,relativeToExistingValue: true,shouldLookupCurrentValueWhenStarts: true)).setEaseType(GoEaseType.ExpoOut);
				Go.addTween(new GoTween(objectToAnimate.transform, 0.5f, config, (tween) => { if(onFinishSlideIn != null){onFinishSlideIn();} }));
			}
			
			if (scalesIn)
			{
				// The target scale is read from this object's own transform before it is shrunk to
				// 0.2 below, so the content grows back to that scale.
				GoTweenConfig config = new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(transform.localScale, shouldLookupCurrentValueWhenStarts:false)).setEaseType(GoEaseType.ExpoIn);
				Go.addTween(new GoTween(objectToAnimate.transform, 0.5f, config, (tween)=>{}));
				objectToAnimate.transform.localScale = new Vector3(0.2f, 0.2f, 0.0f);
			}
			
			ScreenManager.sharedManager().pushScreen(this);
		}

		// A helper function to close the screen.
		public void Close(System.Action onAnimationComplete)
		{
			// Early out pattern if we've already been closed
			if (isClosing) return;
			// Set before any tween starts so a second call during the slide-out returns at once.
			isClosing = true;
			
			if (slidesOut)
			{
				if (fadeLayer != null)
				{
					Fade (fadeLayer, fadeDuration, 0.0f, ()=>{});
				}
				
				GoTweenConfig config = new GoTweenConfig().addTweenProperty(new PositionTweenProperty(slideOutMovement,relativeToExistingValue: true,shouldLookupCurrentValueWhenStarts: true)).setEaseType(slideOutEase);
				// Unity defers the destroy to the end of the frame, so the onFinishSlideOut raised
				// after it still runs.
				Go.addTween(new GoTween(objectToAnimate.transform, 0.5f, config, (tween) => {onAnimationComplete(); onClose(); GameObject.Destroy(gameObject); if(onFinishSlideOut != null){onFinishSlideOut();}}));
				
			}
			else
			{
				// Without a slide-out the dim layer is not faded and all three steps run in this
				// call.
				onAnimationComplete();
				onClose();
				GameObject.Destroy(gameObject);
			}
		}

		private void Fade(SpriteRenderer target, float duration, float newAlpha, System.Action onCompletion)
		{
			var easeConfig = new GoTweenConfig ().setEaseType (GoEaseType.SineIn);
			// Only alpha changes; red, green and blue are kept as they are at call time.
			var colorTweenProperty = new ColorTweenProperty ("color", new Color(target.color.r, target.color.g, target.color.b, newAlpha));
			var colorConfig = easeConfig.addTweenProperty (colorTweenProperty);
			var tween = new GoTween (target, duration, colorConfig, (t) => {
				onCompletion ();
			});
			Go.addTween (tween);
		}

		public void Close()
		{
			// Closes with no extra completion work.
			Close(() => { });
		}
	}
}
