// Stand-in for the Flurry analytics SDK: records the events and sessions it is given (FlurryAgent.Logged, SessionApiKey).
using System.Collections.Generic;
using UnityEngine.StandIn;

public class FlurryAgent
{
	// Every logged event of every agent, with its parameters (null when none were given).
	public static readonly List<(string eventName, Dictionary<string, string> parameters)> Logged = new List<(string, Dictionary<string, string>)>();

	// The API key of the running session; null when no session runs.
	public static string SessionApiKey { get; private set; }

	static FlurryAgent()
	{
		Engine.OnReset += () =>
		{
			Logged.Clear();
			SessionApiKey = null;
		};
	}

	public void onStartSession(string apiKey)
	{
		SessionApiKey = apiKey;
	}

	public void onEndSession()
	{
		SessionApiKey = null;
	}

	public void logEvent(string eventName)
	{
		Logged.Add((eventName, null));
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Logged.Add((eventName, parameters == null ? null : new Dictionary<string, string>(parameters)));
	}
}
