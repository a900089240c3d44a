// Stand-in for GoKit's Go: the driver that advances every running tween on the simulated clock, and GoKit's enums.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class Go : MonoBehaviour
{
	static Go _instance;
	static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	static Go()
	{
		Engine.OnReset += () =>
		{
			_tweens.Clear();
			_instance = null;
		};
	}

	// The driver lives on its own GameObject, made when first needed (again after it was destroyed).
	static void ensureInstance()
	{
		if (!_instance)
			_instance = new GameObject("GoKit").AddComponent<Go>();
	}

	/// <summary>
	/// Every tween advances here by scaled Time.deltaTime. GoKit also drives tweens in LateUpdate,
	/// FixedUpdate or unscaled time by their update type, which this stub lacks.
	/// </summary>
	void Update()
	{
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.state == GoTweenState.Running && _tweens.Contains(tween))
				tween.update(Time.deltaTime, false);
			if (tween.state == GoTweenState.Destroyed || tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete)
				_tweens.Remove(tween);
		}
	}

	// Unity keeps Go across scene loads; here a scene load destroys it, so running tweens get a new driver.
	void OnDestroy()
	{
		if (ReferenceEquals(_instance, this))
		{
			_instance = null;
			if (_tweens.Count > 0)
				ensureInstance();
		}
	}

	// Adds a tween to be driven from the next frame on; adding it again does nothing.
	public static void addTween(AbstractGoTween tween)
	{
		ensureInstance();
		if (_tweens.Contains(tween))
			return;
		_tweens.Add(tween);
		GoTween t = tween as GoTween;
		if (t != null && t.isFrom && t.state == GoTweenState.Running)
			t.update(0, false);
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		_tweens.Remove(tween);
	}

	// Destroys every tween of the target, also those inside chains and flows.
	public static void killAllTweensWithTarget(object target)
	{
		foreach (AbstractGoTween tween in _tweens.ToArray())
			kill(tween, target);
	}

	static void kill(AbstractGoTween tween, object target)
	{
		GoTween t = tween as GoTween;
		if (t != null && ReferenceEquals(t.target, target))
			t.destroy();
		AbstractGoTweenCollection c = tween as AbstractGoTweenCollection;
		if (c != null)
			foreach (AbstractGoTween child in c.tweens)
				kill(child, target);
	}
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadOut,
	QuadInOut,
	CubicInOut,
	ExpoIn,
	ExpoOut,
	ExpoInOut,
	CircOut,
	BackIn,
	BackOut,
	BackInOut,
	BounceIn
}

public enum GoLoopType
{
	RestartFromBeginning
}

public enum GoShakeType
{
	Position = 1
}

public enum GoLookAtType
{
	None
}
