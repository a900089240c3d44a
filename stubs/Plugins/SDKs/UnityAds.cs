// Stand-in for the Unity Ads SDK: no ad is ever ready, so a show request ends as failed on the simulated clock.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static readonly Object _clock = new Object();

		public static bool allowPrecache;

		// Unity Ads runs on the mobile players only.
		public static bool isSupported
		{
			get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
		}

		public static void Initialize(string appId, bool testMode)
		{
		}

		public static bool isReady()
		{
			return false;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Timers.Add(_clock, 0, () =>
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Failed);
			});
		}
	}
}
