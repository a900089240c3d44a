// Stand-in for the AppsFlyer SDK: records what the game tracks (AppsFlyer.Tracked) instead of sending it.
using System.Collections.Generic;
using UnityEngine.StandIn;

public static class AppsFlyer
{
	// Every trackEvent call, with the currency code set at the time.
	public static readonly List<(string eventName, string eventValue, string currencyCode)> Tracked = new List<(string, string, string)>();

	public static string CurrencyCode { get; private set; }

	static AppsFlyer()
	{
		Engine.OnReset += () =>
		{
			Tracked.Clear();
			CurrencyCode = null;
		};
	}

	public static void setAppsFlyerKey(string key)
	{
	}

	public static void setCustomerUserID(string id)
	{
	}

	public static void setCurrencyCode(string currencyCode)
	{
		CurrencyCode = currencyCode;
	}

	public static void trackAppLaunch()
	{
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Tracked.Add((eventName, eventValue, CurrencyCode));
	}
}
