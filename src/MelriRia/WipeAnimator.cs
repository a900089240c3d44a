using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(Renderer))]
	public class WipeAnimator : MonoBehaviour
	{
		private const string ProgressProperty = "_progress";
		private const string Tex0Property = "_tex0";
		private const string Tex1Property = "_tex1";

		private const float progress1 = 0.2f;
		private const float wipeStartProgress = 0.7f;
		private const float wipeEndProgress = 0.2f;

		public GameObject textureSpot1;
 
		public RenderTexture themeRenderTexture1;
		
		public GameObject textureSpot2;
		
		public RenderTexture themeRenderTexture2;

		private Renderer myRenderer;

		private Queue<GameObject> displayedMachines = new Queue<GameObject>();

		public AudioClip wipeSound;

		private float progress = 0f;
		public float progressProp
		{
			get
			{ 
				return progress;
			}
			set
			{
				progress = value;
				myRenderer.material.SetFloat(ProgressProperty, progress);
			}
		}

		GoTween currentTween;
		bool isAnimating = false;
		UnicornSlotsLobbyMachineButton bufferedButton;
		UnicornSlotsLobbyMachineButton displayedButton;
		private bool newThemeOnSecondSpot = false;

		private float lastPlayTimeSecond;

		void Start()
		{
			myRenderer = GetComponent<Renderer>();
		}

		public void animate(UnicornSlotsLobbyMachineButton wipeTo, Action<UnicornSlotsLobbyMachineButton> onAnimationStart)
		{
			if (wipeTo == displayedButton)
			{
				return;
			}
			
			if (isAnimating)
			{
				bufferedButton = wipeTo;
				currentTween.destroy();
				currentTween.complete();
				return;
			}
			
			displayedButton = wipeTo;

			GameObject newPrefab = displayedButton.createBigThemePrefab();
			
			displayedMachines.Enqueue(newPrefab);
			if (displayedMachines.Count > 2)
			{
				var outOfRange = displayedMachines.Dequeue();
				Destroy(outOfRange);
			}
			
			newThemeOnSecondSpot = !newThemeOnSecondSpot;
			if (newThemeOnSecondSpot)
			{
				newPrefab.transform.parent = textureSpot2.transform;
				myRenderer.material.SetTexture(Tex0Property, themeRenderTexture1);
				myRenderer.material.SetTexture(Tex1Property, themeRenderTexture2);
			}
			else
			{
				newPrefab.transform.parent = textureSpot1.transform;
				myRenderer.material.SetTexture(Tex0Property, themeRenderTexture2);
				myRenderer.material.SetTexture(Tex1Property, themeRenderTexture1);
			}

			newPrefab.transform.position = Vector3.zero;
			newPrefab.transform.localPosition = Vector3.zero;
			progressProp = wipeStartProgress;

			if (displayedMachines.Count > 1)
			{
				if (wipeSound != null)
				{
					float sinceLast = Time.time - lastPlayTimeSecond;
					if (sinceLast > 0.2f)
					{
						lastPlayTimeSecond = Time.time;
						SoundManager.sharedManager().playEffect(wipeSound);
					}
				}
				
				var config = new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.addTweenProperty(new FloatTweenProperty("progressProp", wipeEndProgress));
				isAnimating = true;
				currentTween = new GoTween(this, 0.5f, config, tween =>
				                           {
					isAnimating = false;
					if (bufferedButton != null)
					{
						animate(bufferedButton, onAnimationStart);
						bufferedButton = null;
					}
				});
				Go.addTween(currentTween);

			}
			else
			{
				progressProp = wipeEndProgress;
			}
			onAnimationStart(wipeTo);
		}
	}
}
