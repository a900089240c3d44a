// Stand-in for the AppsFlyer SDK: records what the game tracks (AppsFlyer.Tracked, Launches) instead of sending it.
using System.Collections.Generic;
using UnityEngine.StandIn;

public static class AppsFlyer
{
	// Every trackEvent call, with the currency code set at the time.
	public static readonly List<(string eventName, string eventValue, string currencyCode)> Tracked = new List<(string, string, string)>();

	public static string DevKey { get; private set; }
	public static string CustomerUserID { get; private set; }
	public static string CurrencyCode { get; private set; }
	public static int Launches { get; private set; }

	static AppsFlyer()
	{
		Engine.OnReset += () =>
		{
			Tracked.Clear();
			DevKey = CustomerUserID = CurrencyCode = null;
			Launches = 0;
		};
	}

	public static void setAppsFlyerKey(string key)
	{
		DevKey = key;
	}

	public static void setCustomerUserID(string id)
	{
		CustomerUserID = id;
	}

	public static void setCurrencyCode(string currencyCode)
	{
		CurrencyCode = currencyCode;
	}

	public static void trackAppLaunch()
	{
		Launches++;
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Tracked.Add((eventName, eventValue, CurrencyCode));
	}
}
