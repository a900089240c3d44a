/*
 * Shows AppLovin interstitials and turns the SDK's string events into status updates and base
 * AdNetwork callbacks. Awake sets the SDK key, initializes the SDK and registers this game
 * object's name as the ad listener, all before any ShowInterstitial call.
 */
using UnityEngine;


using MelriRia;

public class AppLovinAdNetwork : AdNetwork
{
	void Awake() {
		adNetworkId = AdManager.AdNetworkId.AppLovin;
		
		AppLovin.SetSdkKey(GameConfig.data.APPLOVIN_SDK_KEY);
		AppLovin.InitializeSdk();
		
		AppLovin.SetUnityAdListener(gameObject.name);
	}

	void Start() {
		
	}
	
	void Update() {
		
	}

	public void Init() {
	}

	public override void ShowInterstitial(string placement) {

		base.ShowInterstitial(placement);

		AppLovin.ShowInterstitial();

		InterstitialManager.sharedManager().reportInterstitialCalled(player, placement, InterstitialManager.InterstitialSource.APPLOVIN);
	}

	/// <summary>
	/// Events are matched by exact string and apply to lastInterstitialPlacement. While that is
	/// null every event is dropped, and the placement must already have a status entry, otherwise
	/// the indexer throws.
	/// </summary>
	private void onAppLovinEventReceived(string ev) {
		if(lastInterstitialPlacement == null) {
			return;
		}
		InterstitialDisplayStatus status = interstitialsStatusDictionary[lastInterstitialPlacement];
		if(string.Equals(ev, "LOADFAILED")) {
			status.interstitialLoadFailed = true;
			onInterstitialLoadFailed(adNetworkId, lastInterstitialPlacement);
		}
		if(string.Equals(ev, "DISPLAYEDINTER")) {

			status.interstitialDisplayed = true;
			onInterstitialShow(adNetworkId, lastInterstitialPlacement);

			InterstitialManager.sharedManager().reportInterstitialShown(player, lastInterstitialPlacement, InterstitialManager.InterstitialSource.APPLOVIN);
		}

		if(string.Equals(ev, "CLICKED")) {

			InterstitialManager.sharedManager().reportInterstitialClicked(player, string.Empty, InterstitialManager.InterstitialSource.APPLOVIN);
		}

		if(string.Equals(ev, "HIDDENINTER")) {

			onInterstitialClosed(adNetworkId, lastInterstitialPlacement);
		}
	}


}
