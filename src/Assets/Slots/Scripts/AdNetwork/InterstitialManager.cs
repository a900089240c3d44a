/*
 * Turns sliding-offer and interstitial events into analytics calls through one lazily created
 * shared instance. Each report method first logs a readable event name to AnalyticsManager, then
 * asks Reporter for a standard report built from the player, merged with extra parameters where
 * there are any, and sends it under a fixed event name. Interstitial reports attach the placement
 * and the source; click reports also attach a target app id.
 */
using System.Collections.Generic;

using MelriRia;
public class InterstitialManager {

	/// <summary>
	/// Public field, so it can be read or replaced directly; sharedManager fills it on first use.
	/// </summary>
	public static InterstitialManager instance;

    /// <summary>
    /// ToString on a member gives its name, e.g. ADMOB becomes "ADMOB", which is what the "source"
    /// parameter carries.
    /// </summary>
    public enum InterstitialSource : int 
	{ 
		CHARTBOOST,
		MELRIRIA,
		APPLOVIN,
		UNITYADS,
		ADMOB
	};

	/// <summary>
	/// Public, so instances other than the shared one can also be created.
	/// </summary>
	public InterstitialManager(){}

	public static InterstitialManager sharedManager() {
		if(instance == null) {
			instance = new InterstitialManager();
		}

		return instance;
	}

	public void reportSlidingAdCalled(IPlayer player) {
		AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was called");

		Dictionary<string, string> standartReport = Reporter.makeStandardReport(player);
		
		AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_CALLED", standartReport);

	}

	public void reportSlidingAdShown(IPlayer player, int duration) {

		// The duration is sent as its decimal text under the key "duration shown".
		Dictionary<string, string> parameters = new Dictionary<string, string>() {
						{"duration shown", duration.ToString()},
					};
		
		AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was shown");
		
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters
	          (player, parameters);
		
		AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_SHOWN", report);

	}

	public void reportSlidingAdClicked(IPlayer player) {
		AnalyticsManager.sharedManager().logEvent("MelriRia sliding ad was clicked");
		
		Dictionary<string, string> standartReport = Reporter.makeStandardReport(player);
		
		AnalyticsManager.sharedManager().reportEvent("SLIDING_OFFER_CLICKED", standartReport);
	}

	public void reportInterstitialCalled(IPlayer player, string placement, InterstitialSource source) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>() {
						   {"placement", placement},
						   {"source", source.ToString()},
					   };
		
		// Only CHARTBOOST and MELRIRIA get a readable log event; the other three sources skip
		// logging but still send the INTERSTITIAL_CALLED report below.
		switch (source)
		{
		case InterstitialSource.CHARTBOOST:
			AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was called", parameters);
			break;
		case InterstitialSource.MELRIRIA:
			AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was called", parameters);
			break;
		}
		
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters
	          (player, parameters);
		
		AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_CALLED", report);
	}

	public void reportInterstitialShown(IPlayer player, string placement, InterstitialSource source) {

		Dictionary<string, string> parameters = new Dictionary<string, string>() {
						{"placement", placement},
						{"source", source.ToString()},
					};
		
		switch (source)
		{
		case InterstitialSource.CHARTBOOST:
			AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was shown", parameters);
			break;
		case InterstitialSource.MELRIRIA:
			AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was shown", parameters);
			break;
		}
		
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters
	          (player, parameters);
		
		AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_SHOWN", report);
	}

	/// <summary>
	/// Fills to_app_id with "N/A", so every click report carries that key.
	/// </summary>
	public void reportInterstitialClicked(IPlayer player, string placement, InterstitialSource source) {

		reportInterstitialClicked(player, placement, source, "N/A");

	}

	public void reportInterstitialClicked(IPlayer player, string placement, InterstitialSource source, string to_app_id) {
		// The same parameters go to the log event and into the merged report.
		Dictionary<string, string> parameters = new Dictionary<string, string>() {
						{"placement", placement},
						{"source", source.ToString()},
						{"to_app_id", to_app_id}
					};
		
		switch (source)
		{
		case InterstitialSource.CHARTBOOST:
			AnalyticsManager.sharedManager().logEvent("Chartboost interstitial was clicked", parameters);
			break;
		case InterstitialSource.MELRIRIA:
			AnalyticsManager.sharedManager().logEvent("MelriRia interstitial was clicked", parameters);
			break;
		}
		
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters
          (player, parameters);
		
		AnalyticsManager.sharedManager().reportEvent("INTERSTITIAL_CLICKED", report);
	}


}
