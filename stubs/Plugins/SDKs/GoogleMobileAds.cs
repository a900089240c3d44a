// Stand-in for the Google Mobile Ads (AdMob) SDK: no ad is ever loaded, so every load fails on the simulated clock.
using System;
using UnityEngine.StandIn;

namespace GoogleMobileAds.Api
{
	// Named by IGoogleMobileAdsBannerClient in src/Plugins/AdvertisingPlugin; no script makes one.
	public class AdSize
	{
	}

	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class InterstitialAd
	{
		static readonly UnityEngine.Object _clock = new UnityEngine.Object();
		bool _destroyed;

		public InterstitialAd(string adUnitId)
		{
		}

		public event EventHandler<EventArgs> AdLoaded;
		/// <summary>
		/// Here this is raised with plain EventArgs; the SDK passes AdFailedToLoadEventArgs
		/// carrying a message.
		/// </summary>
		public event EventHandler<EventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		public void LoadAd(AdRequest request)
		{
			Timers.Add(_clock, 0, () =>
			{
				if (!_destroyed && AdFailedToLoad != null)
					AdFailedToLoad(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return false;
		}

		// Nothing is loaded, so nothing shows.
		public void Show()
		{
		}

		public void Destroy()
		{
			_destroyed = true;
		}
	}
}
