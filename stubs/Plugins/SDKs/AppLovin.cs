// Stand-in for the AppLovin SDK: no ad is ever loaded, so a show request sends LOADFAILED to the listener object on the simulated clock.
using UnityEngine;
using UnityEngine.StandIn;

public static class AppLovin
{
	static readonly Object _clock = new Object();
	static string _listener;

	public static void SetSdkKey(string sdkKey)
	{
	}

	public static void InitializeSdk()
	{
	}

	// The plug-in reports to this object by the message onAppLovinEventReceived(string event).
	public static void SetUnityAdListener(string gameObjectName)
	{
		_listener = gameObjectName;
	}

	public static void ShowInterstitial()
	{
		string listener = _listener;
		Timers.Add(_clock, 0, () =>
		{
			GameObject target = listener == null ? null : GameObject.Find(listener);
			if (target != null)
				target.SendMessage("onAppLovinEventReceived", "LOADFAILED");
		});
	}
}
