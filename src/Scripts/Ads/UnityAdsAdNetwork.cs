/*
 * Shows a Unity Ads interstitial for a named placement and reports each stage to the shared
 * InterstitialManager and to the AdNetwork callbacks. Awake sets the network id that every later
 * report and callback carries. ShowInterstitial reports the call and runs the base step. If an ad
 * is ready, it marks the placement's status as displayed and starts the ad. Otherwise it marks the
 * status as failed to load.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace MelriRia {
public class UnityAdsAdNetwork : AdNetwork
{
    // Use this for initialization
    void Awake()
    {
        adNetworkId = AdManager.AdNetworkId.UnityAds;
    }

    void Start () {
	}
		
	void Update () {
	}

    public override void ShowInterstitial(string placement)
    {
        InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.UNITYADS);
        base.ShowInterstitial(placement);
        // The indexer throws if this placement has no status entry, so the entry must already
        // exist here.
        InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
        if (Advertisement.isReady())
        {
            status.interstitialDisplayed = true;
            InterstitialManager.sharedManager().reportInterstitialShown(player, placement, InterstitialManager.InterstitialSource.UNITYADS);
            onInterstitialShow(adNetworkId, placement);
            var options = new ShowOptions();
            options.pause = true;
            
            options.resultCallback = result => {
                Debug.Log("UnityAdsAdNetwork:" + result.ToString());

                switch (result)
                {
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
                // Only a finished view is reported, through reportInterstitialClicked; skipped and
                // failed results are only logged.
                case ShowResult.Finished:
                    InterstitialManager.sharedManager().reportInterstitialClicked(player, placement, InterstitialManager.InterstitialSource.UNITYADS);
                    break;
                }
            };
            Advertisement.Show(null, options);
        }
        else
        {
            status.interstitialLoadFailed = true;
            onInterstitialLoadFailed(adNetworkId, placement);
        }
    }
}
}
