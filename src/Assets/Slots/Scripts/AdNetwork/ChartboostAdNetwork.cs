/*
 * Shows Chartboost interstitials by location name and relays the SDK's static events to status
 * updates, reports and base AdNetwork callbacks. Awake subscribes all the handlers once, so they
 * are in place before ShowInterstitial asks the SDK to show the location built from the placement
 * name.
 */
using ChartboostSDK;


using UnityEngine;

using System;

namespace MelriRia
{
	public class ChartboostAdNetwork : AdNetwork
	{
		void Awake() {
			adNetworkId = AdManager.AdNetworkId.Chartboost;
			Chartboost.didClickInterstitial += (CBLocation interstitial) =>
			{
				InterstitialManager.sharedManager().reportInterstitialClicked(player,
					interstitial.ToString(),
					InterstitialManager.InterstitialSource.CHARTBOOST);
			};

			Chartboost.didDisplayInterstitial += (CBLocation interstitial) =>
			{
				// The status entry is looked up by the location's name, so each placement passed
				// to ShowInterstitial needs a dictionary entry under that same name.
				InterstitialDisplayStatus status = interstitialsStatusDictionary[interstitial.ToString()];
				status.interstitialDisplayed = true;

				InterstitialManager.sharedManager().reportInterstitialShown(player,
					interstitial.ToString(),
					InterstitialManager.InterstitialSource.CHARTBOOST);
				onInterstitialShow(adNetworkId, lastInterstitialPlacement);
			};

			Chartboost.didDismissInterstitial += (CBLocation interstitial) =>
			{
				AnalyticsManager.instance.logEvent("interstitial was dismissed");
				onInterstitialClosed(adNetworkId, lastInterstitialPlacement);
			};



			// Pauses the game while Chartboost reports a pause and resumes it when the pause ends,
			// using a caller key reserved for Chartboost.
			Action<bool> onChartboostPause = (paused) =>
			{
				if(paused) {
					PauseManager.sharedManager().Pause(PauseManager.PAUSE_CALLER_CB);
				} else {
					PauseManager.sharedManager().UnPause(PauseManager.PAUSE_CALLER_CB);
				}
			};

			Chartboost.onPause += onChartboostPause;		



			// Failed to get any interstitial
			Chartboost.didFailToLoadInterstitial += (CBLocation cbLocation, CBImpressionError error) => 
			{
				// Uses the same name-based lookup as the display handler, so the entry must exist
				// here too.
				InterstitialDisplayStatus status = interstitialsStatusDictionary[cbLocation.ToString()];
				status.interstitialLoadFailed = true;
				onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
			};

		}
		
		private void Start() {
			
		}

		void Update() {
			
		}

		public override void ShowInterstitial(string placement) {
			base.ShowInterstitial(placement);
			Chartboost.showInterstitial(CBLocation.locationFromName(placement));
			InterstitialManager.sharedManager().reportInterstitialCalled(player,
				placement,
				InterstitialManager.InterstitialSource.CHARTBOOST);
		}


	}
}
