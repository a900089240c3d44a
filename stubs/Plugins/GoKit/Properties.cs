// Stand-in for GoKit's tween properties: what a tween changes on its target (position, scale, rotation, colour, numbers by name, shake, path).
using System;
using UnityEngine;

public interface IGenericProperty
{
	string propertyName { get; }
}

public abstract class AbstractTweenProperty
{
	protected bool _isRelative;
	protected internal GoTween _ownerTween;

	protected AbstractTweenProperty() { }

	protected AbstractTweenProperty(bool isRelative) { _isRelative = isRelative; }

	public virtual bool validateTarget(object target) { return true; }

	// Called when the owner tween begins: reads the start values.
	public abstract void prepareForUse();

	public abstract void tick(float totalElapsedTime);

	// The owner's ease applied to the elapsed share of its duration.
	protected float easedTime(float elapsed)
	{
		float d = _ownerTween.duration;
		return GoTweenUtils.ease(_ownerTween.easeType, d <= 0 ? 1 : Mathf.Clamp01(elapsed / d));
	}
}

public abstract class AbstractVector3TweenProperty : AbstractTweenProperty
{
	protected Transform _target;
	protected Vector3 _originalEndValue;
	protected Vector3 _startValue;
	protected Vector3 _endValue;
	protected Vector3 _diffValue;
	readonly bool _lookupOnStart;

	protected AbstractVector3TweenProperty(Vector3 endValue, bool isRelative, bool lookupOnStart) : base(isRelative)
	{
		_originalEndValue = endValue;
		_lookupOnStart = lookupOnStart;
	}

	protected abstract Vector3 value { get; set; }

	// Without lookup on start, the start value is the one the target has when the tween is made.
	public override bool validateTarget(object target)
	{
		_target = target as Transform;
		if (_target != null && !_lookupOnStart)
			_startValue = value;
		return _target != null;
	}

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		Vector3 current = _lookupOnStart ? value : _startValue;
		Vector3 other = _isRelative ? current + _originalEndValue : _originalEndValue;
		_startValue = _ownerTween.isFrom ? other : current;
		_endValue = _ownerTween.isFrom ? current : other;
		_diffValue = _endValue - _startValue;
	}

	public override void tick(float totalElapsedTime)
	{
		value = _startValue + _diffValue * easedTime(totalElapsedTime);
	}
}

public class PositionTweenProperty : AbstractVector3TweenProperty
{
	readonly bool _useLocalPosition;

	public PositionTweenProperty(Vector3 endValue, bool relativeToExistingValue = false, bool useLocalPosition = false, bool shouldLookupCurrentValueWhenStarts = true)
		: base(endValue, relativeToExistingValue, shouldLookupCurrentValueWhenStarts)
	{
		_useLocalPosition = useLocalPosition;
	}

	protected override Vector3 value
	{
		get { return _useLocalPosition ? _target.localPosition : _target.position; }
		set
		{
			if (_useLocalPosition)
				_target.localPosition = value;
			else
				_target.position = value;
		}
	}
}

public class ScaleTweenProperty : AbstractVector3TweenProperty
{
	public ScaleTweenProperty(Vector3 endValue, bool relativeToExistingValue = false, bool shouldLookupCurrentValueWhenStarts = true)
		: base(endValue, relativeToExistingValue, shouldLookupCurrentValueWhenStarts) { }

	protected override Vector3 value
	{
		get { return _target.localScale; }
		set { _target.localScale = value; }
	}
}

// Tweens euler angles; start angles are read in (-180, 180] so small swings stay small.
public class RotationTweenProperty : AbstractVector3TweenProperty
{
	readonly bool _useLocalRotation;

	public RotationTweenProperty(Vector3 endValue, bool relativeToExistingValue = false, bool useLocalRotation = false)
		: base(endValue, relativeToExistingValue, true)
	{
		_useLocalRotation = useLocalRotation;
	}

	protected override Vector3 value
	{
		get
		{
			Vector3 e = _useLocalRotation ? _target.localEulerAngles : _target.eulerAngles;
			return new Vector3(wrap(e.x), wrap(e.y), wrap(e.z));
		}
		set
		{
			if (_useLocalRotation)
				_target.localEulerAngles = value;
			else
				_target.eulerAngles = value;
		}
	}

	static float wrap(float angle) { return angle > 180 ? angle - 360 : angle; }
}

// Tweens a field or property by name: a Color ("color" of sprites, texts, materials), a float, or an int rounded each step.
public abstract class NamedTweenProperty<T> : AbstractTweenProperty, IGenericProperty
{
	readonly T _originalEndValue;
	Action<T> _setter;
	T _startValue;
	T _endValue;

	public string propertyName { get; private set; }

	protected NamedTweenProperty(string propertyName, T endValue, bool isRelative) : base(isRelative)
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}

	protected abstract T add(T a, T b);
	protected abstract T lerp(T from, T to, float t);

	public override bool validateTarget(object target)
	{
		_setter = GoTweenUtils.setterForProperty<Action<T>>(target, propertyName);
		return _setter != null;
	}

	public override void prepareForUse()
	{
		_setter = GoTweenUtils.setterForProperty<Action<T>>(_ownerTween.target, propertyName);
		T current = GoTweenUtils.getterForProperty<Func<T>>(_ownerTween.target, propertyName)();
		T other = _isRelative ? add(current, _originalEndValue) : _originalEndValue;
		_startValue = _ownerTween.isFrom ? other : current;
		_endValue = _ownerTween.isFrom ? current : other;
	}

	public override void tick(float totalElapsedTime)
	{
		_setter(lerp(_startValue, _endValue, easedTime(totalElapsedTime)));
	}
}

public class ColorTweenProperty : NamedTweenProperty<Color>
{
	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override Color add(Color a, Color b) { return a + b; }
	protected override Color lerp(Color from, Color to, float t) { return from + (to - from) * t; }
}

public class FloatTweenProperty : NamedTweenProperty<float>
{
	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override float add(float a, float b) { return a + b; }
	protected override float lerp(float from, float to, float t) { return from + (to - from) * t; }
}

public class IntTweenProperty : NamedTweenProperty<int>
{
	public IntTweenProperty(string propertyName, int endValue, bool isRelative = false) : base(propertyName, endValue, isRelative) { }
	protected override int add(int a, int b) { return a + b; }
	protected override int lerp(int from, int to, float t) { return (int)Math.Round(from + (to - from) * (double)t); }
}

// Shakes a transform around its start value, dying down to it by the end.
public class ShakeTweenProperty : AbstractTweenProperty
{
	readonly Vector3 _shakeMagnitude;
	readonly GoShakeType _shakeType;
	readonly int _frameMod;
	readonly bool _useLocalProperties;
	Transform _target;
	Vector3 _startPosition;
	int _frameCounter;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType, int frameMod = 1, bool useLocalProperties = false)
	{
		_shakeMagnitude = shakeMagnitude;
		_shakeType = shakeType;
		_frameMod = frameMod;
		_useLocalProperties = useLocalProperties;
	}

	public override bool validateTarget(object target) { return target is Transform; }

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		_startPosition = _useLocalProperties ? _target.localPosition : _target.position;
	}

	public override void tick(float totalElapsedTime)
	{
		bool last = totalElapsedTime >= _ownerTween.duration;
		if (_frameMod > 1 && ++_frameCounter % _frameMod != 0 && !last)
			return;
		float f = 1 - easedTime(totalElapsedTime);
		Vector3 m = _shakeMagnitude;
		Vector3 p = _startPosition;
		if ((_shakeType & GoShakeType.Position) != 0)
			p += new Vector3(UnityEngine.Random.Range(-m.x, m.x) * f, UnityEngine.Random.Range(-m.y, m.y) * f, UnityEngine.Random.Range(-m.z, m.z) * f);
		if (_useLocalProperties)
			_target.localPosition = p;
		else
			_target.position = p;
	}
}

// Moves a transform along a GoSpline (relative: the path starts where the transform is).
public class PositionPathTweenProperty : AbstractTweenProperty
{
	readonly GoSpline _path;
	readonly bool _useLocalPosition;
	Transform _target;
	Vector3 _offset;

	public PositionPathTweenProperty(GoSpline path, bool isRelative = false, bool useLocalPosition = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null) : base(isRelative)
	{
		_path = path;
		_useLocalPosition = useLocalPosition;
	}

	public override bool validateTarget(object target) { return target is Transform; }

	public override void prepareForUse()
	{
		_target = (Transform)_ownerTween.target;
		_path.buildPath();
		Vector3 current = _useLocalPosition ? _target.localPosition : _target.position;
		_offset = _isRelative ? current - _path.getPointOnPath(0) : Vector3.zero;
	}

	public override void tick(float totalElapsedTime)
	{
		Vector3 p = _path.getPointOnPath(easedTime(totalElapsedTime)) + _offset;
		if (_useLocalPosition)
			_target.localPosition = p;
		else
			_target.position = p;
	}
}
