/*
 * Serves this network's full-screen interstitials and a recurring sliding icon ad.
 * ShowInterstitial asks fetchInterstitial for the first ad the server returns, marks the
 * placement's status and hands the downloaded image to onShowNetworkInterstitial listeners.
 * Separately, a coroutine started in Start wakes every 120 seconds and, while showSlidingOffer is
 * set, fetches a sliding ad, loads its image, instantiates the IconSlider prefab, shows it and
 * later hides it. lastSlidingData carries the ad from the image request to the display coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
public class MelriRiaAdNetwork : AdNetwork
{
    /// <summary>
    /// Seconds between sliding ad attempts, counted with WaitForSeconds, so the wait runs on scaled
    /// game time and stalls while Time.timeScale is zero.
    /// </summary>
    private const int TIMER_TO_SHOW_SLIDING_AD = 120;
    /// <summary>
    /// Checked at each timer tick. Clearing it skips ticks but leaves the coroutine running, so
    /// resuming shows the next ad at the following 120-second tick rather than at once.
    /// </summary>
    private bool showSlidingOffer;
    /// <summary>
    /// Set by displaySliderAd before its image loads and read when displaySliderAdRutine starts, so
    /// the routine shows whichever ad was stored last.
    /// </summary>
    private AdData lastSlidingData;
    public event System.Action<Texture2D, InterstitialData> onShowNetworkInterstitial;
    // Use this for initialization

    void Awake()
    {
        adNetworkId = AdManager.AdNetworkId.MelriRia;
    }

    void Start() {
        StartShowingSlidingOffers();
    }

    void Update () {
	}

    public override void ShowInterstitial(string placement)
    {
        base.ShowInterstitial(placement);
        // Only an ad with an image URL is displayed and marked as shown; an empty URL leaves the
        // status untouched.
        fetchInterstitial(player, placement, delegate(InterstitialData successData) {
            if (!string.IsNullOrEmpty(successData.ImageURL))
            {
                displayAd(successData);
                AdNetwork.InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
                status.interstitialDisplayed = true;
            }
        }, delegate(InterstitialData failureData)
        {
            AdNetwork.InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
            status.interstitialLoadFailed = true;
            onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
        });
        // Reported as soon as the request is sent, before either callback has run.
        InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.MELRIRIA);
    }

    /// <summary>
    /// Posts the placement with the standard player fields to getinterstitial.php and builds an
    /// InterstitialData from the first entry of the response's interstitials array. A missing or
    /// empty array, or a failed request, gives onFailure an ad that holds only the placement.
    /// </summary>
    public void fetchInterstitial(IPlayer player,string placement, System.Action<InterstitialData> onSuccess, System.Action<InterstitialData> onFailure)
    {
        InterstitialData ad = new InterstitialData();
        Dictionary<string, string> reportDic = new Dictionary<string, string>
        {
            {"placement", placement}
        };

        ServerRequest r = Reporter.getStandardServerRequestWithParameters(player, reportDic);
        r.sendRequest("getinterstitial.php", delegate(WWW successResult)
        {
            LogManager.sharedManager.Log("getinterstitial:" + successResult.text);
            //Create the appropriate JSONObject
            JSONObject dataObject = new JSONObject(successResult.text);
            if (dataObject != null)
            {
                JSONObject interstitialList = dataObject.GetField("interstitials");
                // Only entry zero is used; if the server returns two interstitials, the second is
                // ignored.
                if (interstitialList && interstitialList.Count > 0)
                {
                    JSONObject interstitial = interstitialList[0];
                    JSONObject imageURL = interstitial.GetField("interstitial_image_url");
                    JSONObject adURL = interstitial.GetField("ad_url");
                    JSONObject toAppID = interstitial.GetField("to_app_id");
                    ad.ImageURL = imageURL.str;
                    ad.AdURL = adURL.str;
                    ad.placement = placement;
                    ad.to_app_id = toAppID.str;
                }
                else if (onFailure != null)
                {
                    ad.placement = placement;
                    onFailure(ad);
                    return;
                }
            }
            // Reached after an ad was parsed, or when the list was empty and no onFailure was
            // given, in which case the ad has no image URL.
            if (onSuccess != null)
                onSuccess(ad);
        }, delegate(WWW failureResult)
        {

            if (onFailure != null)
            {
                ad.placement = placement;
                onFailure(ad);
            }
        });
    }

    private void displayAd(InterstitialData ad)
    {
        Debug.Log("loading image: " + ad.ImageURL);
        CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, this, delegate(Texture2D texture, object sender) {
            // A Time.timeScale of zero, as when the game is paused, drops the loaded interstitial
            // instead of showing it.
            if (Time.timeScale > 0)
            {
                onShowNetworkInterstitial(texture, ad);
            }
        }, delegate(object sender)
        {
            Debug.LogError("Could not load Interstitial Image, Not Displaying");
        });
    }

    private void StartShowingSlidingOffers()
    {
        showSlidingOffer = true;
        StartCoroutine(SlidingAdAppearanceTimer());
    }

    public void PauseShowingSlidingOffers()
    {
        showSlidingOffer = false; 
    }

    public void ContinueShowingSlidingOffers()
    {
        showSlidingOffer = true;
    }

    /// <summary>
    /// Loops for the object's lifetime, and the first attempt comes 120 seconds after Start.
    /// </summary>
    private IEnumerator SlidingAdAppearanceTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(TIMER_TO_SHOW_SLIDING_AD);
            if (showSlidingOffer)
            {
                ShowSlidingAd();
            }
        }
    }

    private void ShowSlidingAd()
    {
        Debug.Log("Sliding ad called");
        AdManager.instance.fetchSlidingAd(player, delegate(AdData slidingData)
        {
            onSlidingIconReceived(slidingData);
        });
        InterstitialManager.sharedManager().reportSlidingAdCalled(player);
    }

    private void onSlidingIconReceived(AdData slidingData)
    {
        // A fetch that returns no image URL is ignored, which leaves the previous lastSlidingData
        // in place.
        if (!string.IsNullOrEmpty(slidingData.ImageURL))
        {
            displaySliderAd(slidingData);
        }
    }

    private void displaySliderAd(AdData ad)
    {
        Debug.Log("loading image for slider: " + ad.ImageURL);
        lastSlidingData = ad;
        CachingManager.instance.LoadImageFromCacheOrWeb(ad.ImageURL, this, delegate(Texture2D texture, object sender)
        {
            StartCoroutine(displaySliderAdRutine(texture, sender));
        }, delegate(object sender)
        {
            Debug.LogError("Could not load Sliding Ad Image, Not Displaying");
        });
    }

    private IEnumerator displaySliderAdRutine(Texture2D texture, object sender)
    {
        AdData ad = lastSlidingData;
        //*************  IMPORTANT  ************** THIS GAMEOBJECT 	 -  	 IconSlider, IS LOADED AND INSTATIATED AND THEN ANIMATED
        //TO SEE ON UNITY CLICK ON RESOURCES TAB AND SEARCH FOR IconSlider. 
        GameObject preFabIcon = ResourceManager.sharedManager.LoadPrefab("IconSlider");
        GameObject slidingIcon = GameObject.Instantiate(preFabIcon);
        AdSlider slidingIconClass = slidingIcon.GetComponent<AdSlider>();
        slidingIconClass.loadAd(texture, ad, onSlidingAdClicked);
        slidingIconClass.ShowSlider(2);
        InterstitialManager.sharedManager().reportSlidingAdShown(player, ad.Duration_Sec);
        // Keeps the slider up for the ad's Duration_Sec but never less than 2.5 seconds: a value
        // of 1 gives 2.5 and a value of 10 gives 10.
        yield return new WaitForSeconds(Mathf.Max(2.5f, ad.Duration_Sec));
        slidingIconClass.hideSlider(2);
    }
        
    private void onSlidingAdClicked()
    {
        InterstitialManager.sharedManager().reportSlidingAdClicked(player);
    }
}
}
