/*
 * Extension helpers that build GoKit tweens. Two fade a SpriteRenderer or tk2dSprite to a target
 * alpha while keeping its current RGB, and one moves a Transform along a spline.
 */
using UnityEngine;


namespace MelriRia
{
	public static class GoKitExtensions
	{
		public static GoTween Fade( this SpriteRenderer target, float duration, float alpha)
		{
			// Only the SpriteRenderer fade sets a sine-in ease; the tk2dSprite version keeps the
			// config's default.
			GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.SineIn);

			// The false flag makes the colour an absolute target rather than an offset from the
			// current colour.
			config.addTweenProperty( new ColorTweenProperty( "color", new Color(target.color.r, target.color.g, target.color.b, alpha),false ) );

			return new GoTween( target, duration, config);
		}
		
		public static GoTween Fade( this tk2dSprite target, float duration, float alpha)
		{
			var color1 = new ColorTweenProperty( "color", new Color (target.color.r, target.color.g, target.color.b, alpha), false);

			var config = new GoTweenConfig().addTweenProperty(color1);
			return new GoTween( target, duration, config);
		}
		
		public static GoTween FollowPath(this Transform target, float duration, GoSpline path)
		{
			var itemToAdd = new PositionPathTweenProperty(path, false, false, GoLookAtType.None, null);

			var config = new GoTweenConfig();
			config.addTweenProperty(itemToAdd);
			return new GoTween(target, duration, config);
		}
		
	}
}
