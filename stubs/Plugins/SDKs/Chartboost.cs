// Stand-in for the Chartboost SDK: no ad is ever loaded, so a show request fails to load on the simulated clock.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace ChartboostSDK
{
	public class CBLocation
	{
		static readonly Dictionary<string, CBLocation> _named = new Dictionary<string, CBLocation>();
		readonly string _name;

		CBLocation(string name)
		{
			_name = name;
		}

		public static readonly CBLocation Default = locationFromName("Default");

		public static CBLocation locationFromName(string name)
		{
			CBLocation location;
			if (!_named.TryGetValue(name, out location))
				_named[name] = location = new CBLocation(name);
			return location;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public static class Chartboost
	{
		static readonly UnityEngine.Object _clock = new UnityEngine.Object();

		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<bool> onPause;

		public static void showInterstitial(CBLocation location)
		{
			Timers.Add(_clock, 0, () =>
			{
				if (didFailToLoadInterstitial != null)
					didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
			});
		}

		public static bool hasMoreApps(CBLocation location)
		{
			return false;
		}

		// Nothing is ever cached, so there is nothing to show.
		public static void cacheMoreApps(CBLocation location)
		{
		}

		public static void showMoreApps(CBLocation location)
		{
		}

		public static bool isImpressionVisible()
		{
			return false;
		}
	}
}
