// Stand-in for GoKit's AbstractGoTween, GoTween and GoTweenConfig: tweens with delay, iterations and handlers on the simulated clock.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween
{
	public int id;
	public bool autoRemoveOnComplete = true;
	internal int _iterations = 1;
	internal float _delay;
	internal float _time;
	float _elapsed;
	int _completedIterations;
	bool _didInit;
	bool _didBegin;
	Action<AbstractGoTween> _onInit;
	Action<AbstractGoTween> _onBegin;
	protected Action<AbstractGoTween> _onComplete;

	public GoTweenState state { get; protected set; }

	// Duration of one iteration.
	public float duration { get; protected set; }

	// Delay plus all iterations; infinite for -1 iterations.
	internal float fullDuration
	{
		get { return _iterations < 0 ? float.PositiveInfinity : _delay + duration * _iterations; }
	}

	public void setOnInitHandler(Action<AbstractGoTween> onInit) { _onInit = onInit; }
	public void setOnBeginHandler(Action<AbstractGoTween> onBegin) { _onBegin = onBegin; }
	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; }

	// Runs (or resumes) the tween: Go drives it from the next frame.
	public void play()
	{
		state = GoTweenState.Running;
		Go.addTween(this);
	}

	public void pause() { state = GoTweenState.Paused; }

	public virtual void destroy() { state = GoTweenState.Destroyed; }

	// Jumps to the end, firing the handlers not fired yet (a destroyed tween too); nothing for an endless tween.
	public void complete()
	{
		if (_iterations < 0 || state == GoTweenState.Complete)
			return;
		if (state == GoTweenState.Destroyed)
			state = GoTweenState.Paused;
		update(0, true);
	}

	protected virtual bool targetAlive { get { return true; } }
	protected virtual void onBegin() { }
	protected abstract void advance(float elapsed, bool iterationEnd);
	protected virtual void restartIteration() { }

	// Makes the tween run again from its start (a collection's next iteration).
	internal virtual void reset()
	{
		if (state != GoTweenState.Destroyed)
			state = GoTweenState.Running;
		_time = _elapsed = 0;
		_completedIterations = 0;
		_didBegin = false;
	}

	// Advances by dt seconds, or to the end; true once the tween is complete or destroyed.
	internal bool update(float dt, bool toEnd)
	{
		if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
			return true;
		if (!targetAlive)
		{
			state = GoTweenState.Destroyed;
			return true;
		}
		if (!_didInit)
		{
			_didInit = true;
			if (_onInit != null)
				_onInit(this);
		}
		if (_time < _delay)
		{
			float d = toEnd || dt >= _delay - _time ? _delay - _time : dt;
			_time += d;
			dt -= d;
			if (_time < _delay)
				return false;
		}
		if (!_didBegin)
		{
			_didBegin = true;
			onBegin();
			if (_onBegin != null)
				_onBegin(this);
		}
		while (true)
		{
			bool end = toEnd || dt >= duration - _elapsed;
			float step = end ? Math.Max(0, duration - _elapsed) : dt;
			_elapsed = end ? duration : _elapsed + dt;
			_time += step;
			dt -= step;
			advance(_elapsed, end);
			if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
				return true;
			if (!end)
				return false;
			if (_iterations >= 0 && ++_completedIterations >= _iterations)
			{
				state = GoTweenState.Complete;
				if (_onComplete != null)
					_onComplete(this);
				return true;
			}
			_elapsed = 0;
			restartIteration();
			if (duration <= 0 || !toEnd && dt <= 0)
				return false;
		}
	}
}

public class GoTween : AbstractGoTween
{
	readonly List<AbstractTweenProperty> _properties = new List<AbstractTweenProperty>();
	public GoEaseType easeType;

	public object target { get; private set; }
	public bool isFrom { get; private set; }

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		id = config.id;
		_delay = config.delay;
		_iterations = config.iterations;
		easeType = config.easeType;
		isFrom = config.isFrom;
		_onComplete = onComplete;
		state = GoTweenState.Running;
		foreach (AbstractTweenProperty p in config.tweenProperties)
		{
			if (p.validateTarget(target))
				_properties.Add(p);
			else
				Debug.LogWarning(p.GetType().Name + " cannot tween " + target);
		}
	}

	public void clearTweenProperties() { _properties.Clear(); }

	// A tween of a destroyed object is destroyed, as GoKit validates targets each tick.
	protected override bool targetAlive
	{
		get
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return ReferenceEquals(o, null) || o;
		}
	}

	// Start values are read when the tween begins (after its delay).
	protected override void onBegin()
	{
		foreach (AbstractTweenProperty p in _properties.ToArray())
		{
			p._ownerTween = this;
			p.prepareForUse();
		}
	}

	protected override void advance(float elapsed, bool iterationEnd)
	{
		foreach (AbstractTweenProperty p in _properties.ToArray())
		{
			p._ownerTween = this;
			p.tick(elapsed);
		}
	}
}

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	internal int iterations = 1;
	internal GoEaseType easeType;
	internal bool isFrom;
	public float delay;
	public int id;
	public GoLoopType loopType;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProperty)
	{
		tweenProperties.Add(tweenProperty);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	// -1 repeats for ever.
	public GoTweenConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}
}
