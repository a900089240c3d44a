// Stand-in for GoKit's GoTweenUtils: property accessors by name (reflection) and the easing functions.
using System;
using System.Reflection;
using UnityEngine;

public static class GoTweenUtils
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// An Action<V> that sets the named property or field of the target; null when it has none.
	public static T setterForProperty<T>(object targetObject, string propertyName)
	{
		return accessor<T>(targetObject, propertyName, true);
	}

	// A Func<V> that reads the named property or field of the target; null when it has none.
	public static T getterForProperty<T>(object targetObject, string propertyName)
	{
		return accessor<T>(targetObject, propertyName, false);
	}

	static T accessor<T>(object target, string name, bool setter)
	{
		for (Type t = target == null ? null : target.GetType(); t != null; t = t.BaseType)
		{
			PropertyInfo p = t.GetProperty(name, Members);
			FieldInfo f = p == null ? t.GetField(name, Members) : null;
			if ((p == null || (setter ? p.GetSetMethod(true) : p.GetGetMethod(true)) == null) && f == null)
				continue;
			Type type = p != null ? p.PropertyType : f.FieldType;
			Action<object> set = v => { v = convert(v, type); if (p != null) p.SetValue(target, v); else f.SetValue(target, v); };
			Func<object> get = () => p != null ? p.GetValue(target) : f.GetValue(target);
			Type valueType = typeof(T).GetGenericArguments()[0];
			MethodInfo wrap = typeof(GoTweenUtils).GetMethod(setter ? "wrapSetter" : "wrapGetter", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(valueType);
			return (T)wrap.Invoke(null, new object[] { setter ? (object)set : get });
		}
		Debug.Log("couldnt find property with name: " + name);
		return default(T);
	}

	static Action<V> wrapSetter<V>(Action<object> set) { return v => set(v); }
	static Func<V> wrapGetter<V>(Func<object> get) { return () => (V)convert(get(), typeof(V)); }

	static object convert(object v, Type type) { return v == null || v.GetType() == type ? v : Convert.ChangeType(v, type); }

	const float Back = 1.70158f;

	// Eased share of the way (0..1, Back may overshoot) for the elapsed share p.
	internal static float ease(GoEaseType type, float p)
	{
		switch (type)
		{
			case GoEaseType.SineIn:
				return 1 - Mathf.Cos(p * Mathf.PI / 2);
			case GoEaseType.SineOut:
				return Mathf.Sin(p * Mathf.PI / 2);
			case GoEaseType.SineInOut:
				return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1);
			case GoEaseType.QuadOut:
				return (float)GoEaseQuadraticDouble.EaseOut(p, 0, 1, 1);
			case GoEaseType.QuadInOut:
				return (float)GoEaseQuadraticDouble.EaseInOut(p, 0, 1, 1);
			case GoEaseType.CubicInOut:
				return p < 0.5f ? 4 * p * p * p : 4 * (p - 1) * (p - 1) * (p - 1) + 1;
			case GoEaseType.ExpoIn:
				return p <= 0 ? 0 : Mathf.Pow(2, 10 * (p - 1));
			case GoEaseType.ExpoOut:
				return p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
			case GoEaseType.ExpoInOut:
				if (p <= 0 || p >= 1)
					return p <= 0 ? 0 : 1;
				return p < 0.5f ? 0.5f * Mathf.Pow(2, 10 * (2 * p - 1)) : 0.5f * (2 - Mathf.Pow(2, -10 * (2 * p - 1)));
			case GoEaseType.CircOut:
				return Mathf.Sqrt(1 - (p - 1) * (p - 1));
			case GoEaseType.BackIn:
				return p * p * ((Back + 1) * p - Back);
			case GoEaseType.BackOut:
				p -= 1;
				return p * p * ((Back + 1) * p + Back) + 1;
			case GoEaseType.BackInOut:
				const float s = Back * 1.525f;
				p *= 2;
				if (p < 1)
					return 0.5f * p * p * ((s + 1) * p - s);
				p -= 2;
				return 0.5f * (p * p * ((s + 1) * p + s) + 2);
			case GoEaseType.BounceIn:
				return 1 - bounceOut(1 - p);
			default:
				return p;
		}
	}

	static float bounceOut(float p)
	{
		if (p < 1 / 2.75f)
			return 7.5625f * p * p;
		if (p < 2 / 2.75f)
			return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
		if (p < 2.5f / 2.75f)
			return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
		return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
	}
}
