// Stand-in for GoKit's GoTweenChain and GoTweenFlow: collections that drive their tweens on one timeline.
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	class Item
	{
		public float start;
		public AbstractGoTween tween;
	}

	readonly List<Item> _items = new List<Item>();

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		_iterations = config.iterations;
		state = GoTweenState.Paused;
	}

	internal IEnumerable<AbstractGoTween> tweens { get { return _items.Select(i => i.tween).ToList(); } }

	// The collection drives the tween from now on, not Go.
	protected void add(float start, AbstractGoTween tween)
	{
		Go.removeTween(tween);
		_items.Add(new Item { start = start, tween = tween });
		duration = Math.Max(duration, start + tween.fullDuration);
	}

	protected override void advance(float elapsed, bool iterationEnd)
	{
		for (int i = 0; i < _items.Count; i++)
		{
			Item item = _items[i];
			float local = elapsed - item.start;
			if (iterationEnd || local >= item.tween.fullDuration - 1e-4f)
				item.tween.update(0, true);
			else if (local >= 0)
				item.tween.update(local - item.tween._time, false);
			if (state == GoTweenState.Complete || state == GoTweenState.Destroyed)
				return;
		}
	}

	protected override void restartIteration()
	{
		foreach (Item item in _items)
			item.tween.reset();
	}

	internal override void reset()
	{
		base.reset();
		restartIteration();
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : this(new GoTweenCollectionConfig()) { }

	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += delay;
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : base(new GoTweenCollectionConfig()) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		add(startTime, tween);
		return this;
	}
}

public class GoTweenCollectionConfig
{
	internal int iterations = 1;

	// -1 repeats for ever.
	public GoTweenCollectionConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}
}
