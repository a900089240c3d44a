// Stand-in for GoKit's transform and material extensions: each makes a tween, hands it to Go (it runs from the next frame) and returns it.
using UnityEngine;

public static class GoKitTweenExtensions
{
	static GoTween to(object target, float duration, AbstractTweenProperty property, bool isFrom = false)
	{
		GoTweenConfig config = new GoTweenConfig().addTweenProperty(property);
		config.isFrom = isFrom;
		GoTween tween = new GoTween(target, duration, config);
		Go.addTween(tween);
		return tween;
	}

	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new PositionTweenProperty(endValue, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new PositionTweenProperty(endValue, isRelative, true));
	}

	// From the given (or, relative, offset) local position back to the current one.
	public static GoTween localPositionFrom(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new PositionTweenProperty(endValue, isRelative, true), true);
	}

	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		return scaleTo(self, duration, new Vector3(endValue, endValue, endValue), isRelative);
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new ScaleTweenProperty(endValue, isRelative));
	}

	public static GoTween localRotationTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationTweenProperty(endValue, isRelative, true));
	}

	public static GoTween localEulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return to(self, duration, new RotationTweenProperty(endValue, isRelative, true));
	}

	public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return to(self, duration, new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	// The material stand-in has one colour, its main one ("_Color").
	public static GoTween colorTo(this Material self, float duration, Color endValue, string colorName = "_Color")
	{
		return to(self, duration, new ColorTweenProperty("color", endValue));
	}

	public static GoTween colorFrom(this Material self, float duration, Color endValue, string colorName = "_Color")
	{
		return to(self, duration, new ColorTweenProperty("color", endValue), true);
	}
}
