/*
 * Internal contract for an interstitial client: create one by ad unit id, load a request, query
 * its loaded state, show it, or destroy it.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsInterstitialClient
	{
        void CreateInterstitialAd(string adUnitId);

		void LoadAd(AdRequest request);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
