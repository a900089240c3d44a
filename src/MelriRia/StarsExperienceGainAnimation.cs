/*
 * Plays an experience-gain effect as a stream of stars flying along a curved path. The constructor
 * builds the spline and loads the star prefab once. Each show call clones the prefab, queues every
 * clone's tweens into one GoTweenFlow at staggered times, and on completion tears the clones down
 * and calls onEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{	
	public class StarsExperienceGainAnimation : IExperienceGainAnimation
	{
		private GameObject m_Star;
		private GoSpline m_GoSpline;

		private string m_ResourceRequestTag;
		
		public StarsExperienceGainAnimation(Vector3 startPosition, Vector3 endPosition, string resourceRequestTag)
		{
			List<Vector3> points = new List<Vector3>();
			
			points.Add(startPosition);
			
			// The middle point is the midpoint shifted 300 right and 200 up, which bows the path
			// into an arc.
			var middlePoint = startPosition + (endPosition - startPosition) / 2.0f;
			points.Add(middlePoint + new Vector3(300, 200, 0));
			
			points.Add(endPosition);
			
			m_GoSpline = new GoSpline(points);
			
			m_GoSpline.buildPath();

			m_Star = ResourceManager.sharedManager.LoadPrefab("ExperienceGainStar", resourceRequestTag);
		}
		
		public void ShowExperienceGainAnimation(float percent, Action onEnd)
		{
			var tweenFlow = new GoTweenFlow();
			float behindDelay = 0.2f;
			
			var starObjects = new List<ExperienceGainStar>();
			
			// 0.005 gives 0, which is clamped to 1; 0.025 gives 2; 0.5 gives 50, which is clamped
			// to 4.
			var starsLength = (int)(percent * 100);
			
			starsLength = Mathf.Clamp(starsLength, 1, 4);
			
			for (int i = 0; i < starsLength; i++)
			{
				var starObject = GameObject.Instantiate(m_Star);
				var starComp = starObject.GetComponent<ExperienceGainStar>();
				
				var prevColor = starComp.starSprite.color;
				
				starComp.starSprite.color = new Color(prevColor.r, prevColor.g, prevColor.b, 0);
				
				var fadeInTween = starComp.starSprite.Fade(behindDelay, 1);

				starComp.starSprite.transform.localScale = Vector3.one;
				
				var scaleFadeIn = starComp.starSprite.transform.scaleTo(1.6f, Vector3.one * 0.2f);
				var scaleFadeOut = starComp.starSprite.Fade(behindDelay, 0);
				
				var rotateTween = starComp.starSprite.transform.localEulerAnglesTo(1.6f, new Vector3(0, 0, 200 * 2.8f));
				
				var flyPath = starObject.transform.FollowPath(1.8f, m_GoSpline);
				
				// Stars start 0.2 s apart, and each fades out 1.6 s into its run, as its
				// scale-down ends, so four stars finish at 0.6 + 1.8 = 2.4 s.
				tweenFlow.insert(behindDelay * i, rotateTween);
				tweenFlow.insert(behindDelay * i, flyPath);
				tweenFlow.insert(behindDelay * i, fadeInTween);
				tweenFlow.insert(behindDelay * i, scaleFadeIn);
				
				tweenFlow.insert(behindDelay * i + 1.6f, scaleFadeOut);
				
				starObjects.Add(starComp);
			}
			
			tweenFlow.setOnCompleteHandler(tween =>
			{
				foreach (ExperienceGainStar star in starObjects)
				{
					// Once unparented, the particle system is not removed along with the star by
					// the Destroy below.
					star.particleSystem.transform.parent = null;

					star.particleSystem.Stop();

					star.particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();

					GameObject.Destroy(star.gameObject);
				}

				starObjects.Clear();

				if (onEnd != null)
					onEnd();
			});
			
			tweenFlow.play();
		}
	}	
}
