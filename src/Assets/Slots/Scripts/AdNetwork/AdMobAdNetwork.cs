/*
 * Shows AdMob interstitials for a placement by loading a fresh ad on each request and displaying
 * it as soon as it loads. ShowInterstitial reports the call, stores the placement in a field that
 * the event handlers share, subscribes them and starts the load. The handlers then mark that
 * placement's entry in interstitialsStatusDictionary as displayed or failed and forward show,
 * failure and close to the base AdNetwork callbacks. Only one ad and one placement are held at a
 * time, so a second request made before the first resolves replaces both.
 */
using UnityEngine;

using System;

using GoogleMobileAds.Api;

namespace MelriRia
{
	public class AdMobAdNetwork : AdNetwork
	{
		private string adUnitId;
		private InterstitialAd interstitial; 
		private string placement;

		void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.AdMob;
		}

		void Start() {
			
		}
		
		void Update() {
			
		}

		public override void ShowInterstitial(string placement) {

			InterstitialManager.sharedManager().reportInterstitialCalled(player,
				placement,
				InterstitialManager.InterstitialSource.ADMOB);

			base.ShowInterstitial(placement);
			// Each request builds a new InterstitialAd for the unit id mapped to this placement
			// and overwrites the field. Destroy is only called in the failure or close handlers.
			this.interstitial = new InterstitialAd(GameConfig.data.getAdMobAdUnitId(placement));
			
			// Stored before LoadAd because the handlers receive no placement and read this field
			// to find the status entry.
			this.placement = placement;

			// Called when an ad request has successfully loaded.
			this.interstitial.AdLoaded += this.HandleInterstitialLoaded;
			// Called when an ad request failed to load.
			this.interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
			// Called when an ad is shown.
			this.interstitial.AdOpened += this.HandleInterstitialOpened;
			// Called when the ad is closing.
			this.interstitial.AdClosing += this.HandleInterstitialClosing;
			// Called when the ad is closed.
			this.interstitial.AdClosed += this.HandleInterstitialClosed;
			// Called when the ad click caused the user to leave the application.
			this.interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;
			
			// Load the interstitial with the request.
			AdRequest request = new AdRequest.Builder().Build();
			this.interstitial.LoadAd(request);
		}
		
		private void HandleInterstitialLoaded(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialLoaded");
			// Shows the ad right away rather than waiting for a later call. The placement must
			// already have an entry in the dictionary, otherwise the indexer throws.
			if(this.interstitial.IsLoaded()) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialDisplayed = true;
				InterstitialManager.sharedManager().reportInterstitialShown(player,
					placement,
					InterstitialManager.InterstitialSource.ADMOB);

				onInterstitialShow(adNetworkId, placement);
				
				this.interstitial.Show();
			}
		}
		
		private void HandleInterstitialFailedToLoad(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialFailedToLoad");
			
			InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
			status.interstitialLoadFailed = true;
			this.interstitial.Destroy();
			
			onInterstitialLoadFailed(adNetworkId, placement);
		}
		
		private void HandleInterstitialOpened(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialOpened");
		}
		
		private void HandleInterstitialClosing(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialClosing");
		}
		
		private void HandleInterstitialClosed(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialClosed");

			if(this.interstitial != null) {
				this.interstitial.Destroy();
			}

			onInterstitialClosed(adNetworkId, placement);
		}
		
		private void HandleInterstitialLeftApplication(object sender, EventArgs args) {
			Debug.Log("AdMob:HandleInterstitialLeftApplication");
		}
	}
}
