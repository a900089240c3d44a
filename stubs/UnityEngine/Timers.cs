// Stand-in helper of the player loop: callbacks due after simulated seconds, for engine components that animate on the clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
	public static class Timers
	{
		class Timer
		{
			public Object Owner;
			public float Due;
			public Action Action;
		}

		static readonly List<Timer> _timers = new List<Timer>();

		internal static void Clear() { _timers.Clear(); }

		// Calls the action once the scaled clock has run the given seconds, unless its owner is destroyed by then.
		public static void Add(Object owner, float seconds, Action action)
		{
			_timers.Add(new Timer { Owner = owner, Due = Time.time + seconds, Action = action });
		}

		internal static void Run()
		{
			foreach (Timer t in _timers.Where(t => t.Due <= Time.time).ToList())
			{
				_timers.Remove(t);
				if (t.Owner)
					t.Action();
			}
		}
	}
}
