/*
 * Holds the single coin store configuration, turning the store type and graphic data from the
 * server into a ready flag and, for the two image-based layouts, two textures. parse picks the
 * layout. The image layouts load their two images through CachingManager and become ready only
 * when both have arrived, while the regular layout is ready at once. getCoinStore then builds the
 * matching screen, allowing one open screen at a time until its close event clears the flag.
 * ReportPurchase sends analytics and a server report for a bought pack and starts receipt
 * validation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

public class CoinStoreManager
{
	public delegate void OnCoinStoreClosed();

	public delegate void OnStorePurchase(CoinPackData packData, string reciept);

	private const string cdnURl = "https://cdn.example/";

	private string storeType;

	private bool isStoreReady;

	private Texture2D[] horizontalOffersTextures;

	public static readonly string COINSTORE_SOURCE = "COINSTORE";

	public static readonly string DYNAMIC_NO_MORE_COINS_SOURCE = "DYNAMIC_NO_MORE_COINS";

	public static readonly string SINGLE_PACK_SOURCE = "SINGLE_PACK";

	/// <summary>
	/// The three layout names that parse and getCoinStore compare against with ordinal string
	/// equality.
	/// </summary>
	public static readonly string REGULAR_STORE_TYPE_STRING = "REGULAR_STORE_TYPE";

	public static readonly string HORIZONTAL_OFFERS_STORE_TYPE_STRING = "HORIZONTAL_OFFERS_STORE_TYPE";

	public static readonly string ONE_CLICK_STORE_TYPE_STRING = "ONE_CLICK_STORE_TYPE";

	private static CoinStoreManager _instance;

	public bool isCoinStoreOpen
	{
		get;
		private set;
	}

	public static CoinStoreManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CoinStoreManager();
			}
			return _instance;
		}
	}

	public CoinStoreManager()
	{
		isCoinStoreOpen = false;
	}

	/// <summary>
	/// An unrecognised type is still stored but leaves isStoreReady unchanged.
	/// </summary>
	public void parse(string type, JSONObject storeData)
	{
		storeType = type;
		if (string.Equals(storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
		{
			parseHorizontalOffersData(storeData);
		}
		else if (string.Equals(storeType, ONE_CLICK_STORE_TYPE_STRING))
		{
			parseOneClickCoinStoreData(storeData);
		}
		else if (string.Equals(storeType, REGULAR_STORE_TYPE_STRING))
		{
			isStoreReady = true;
		}
	}

	public ICoinStoreScreen getCoinStore(string resourceRequestTag, GameObject parent)
	{
		// Returns null in two cases: a screen is already open, which is logged, or the store is
		// not ready, in which case the player is asked to connect.
		if (isCoinStoreOpen)
		{
			LogManager.instance.LogError("Coin Store Is Already Open");
			return null;
		}
		if (isStoreReady)
		{
			ICoinStoreScreen coinStoreScreen = null;
			if (string.Equals(storeType, REGULAR_STORE_TYPE_STRING))
			{
				coinStoreScreen = CoinStoreScreen.Create(resourceRequestTag, parent);
			}
			else if (string.Equals(storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING))
			{
				// Both image layouts take their two textures from the same array: index 0 is the
				// background, index 1 the selection bar or coins image.
				coinStoreScreen = HorizontalOffersCoinStoreScreen.Create(resourceRequestTag, parent, horizontalOffersTextures[0], horizontalOffersTextures[1]);
			}
			else if (string.Equals(storeType, ONE_CLICK_STORE_TYPE_STRING))
			{
				coinStoreScreen = OneClickCoinStoreScreen.Create(resourceRequestTag, parent, horizontalOffersTextures[0], horizontalOffersTextures[1]);
			}
			// Subscribing before returning means the open flag is cleared when this screen reports
			// closing, which lets the next call succeed.
			coinStoreScreen.onCoinStoreClosed += handleCoinStoreScreenClosed;
			isCoinStoreOpen = true;
			return coinStoreScreen;
		}
		DialogManager.sharedManager().displayAlert("connect to internet", "Please Connect To Internet\nAnd Try Again", "OK", resourceRequestTag);
		return null;
	}

	public static void ReportPurchase(Player player, CoinPackData pack, string reciept, string source)
	{
		// Runs only if validation passes; revenue goes to AppsFlyer in USD, and only when a dev
		// key is configured.
		Action passCallback = delegate
		{
			AnalyticsManager.sharedManager().logEvent("valid purchase");
			if (!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
			{
				AppsFlyer.setCurrencyCode("USD");
				AppsFlyer.trackEvent("In-App-Purchase", pack.dollars.ToString());
			}
		};
		AnalyticsManager.sharedManager().logEvent("Opened Coin Store");
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{
				"packID",
				pack.coinPackTag
			},
			{
				"coins",
				pack.totalCoins.ToString()
			},
			{
				"dollars",
				pack.dollars.ToString()
			}
		};
		AnalyticsManager.sharedManager().logEvent("Purchase", parameters);
		// The receipt and source are added after the Purchase event is logged, and the full set of
		// five values is passed into the standard report.
		parameters.Add("reciept", reciept);
		parameters.Add("source", source);
		Dictionary<string, string> report = Reporter.makeStandardReportWithParameters(player, parameters);
		AnalyticsManager.sharedManager().reportEvent("PURCHASE", report);
		Action failCallback = delegate
		{
			AnalyticsManager.sharedManager().logEvent("invalid purchase");
		};
		PurchaseValidator.validatePurchase(player, pack, reciept, passCallback, failCallback);
	}

	private void parseHorizontalOffersData(JSONObject data)
	{
		if (!data.hasFieldOfType("backgroundImage", JSONObject.Type.STRING) || !data.hasFieldOfType("selectionBar", JSONObject.Type.STRING))
		{
			LogManager.instance.LogError("horizontalOffers store should have background image and selection bar");
		}
		else
		{
			// The counter is a local captured by both callbacks, so whichever image arrives second
			// takes it from 2 to 0 and sets the store ready, in either order. No failure callback
			// is given, so if a load fails the count stays above 0 and this parse does not make
			// the store ready.
			int numberOfTexturesToLoad = 2;
			horizontalOffersTextures = new Texture2D[numberOfTexturesToLoad];
			string backgroundImageURL = data.GetField("backgroundImage").str;
			string selectionBarURL = data.GetField("selectionBar").str;
			CachingManager.instance.LoadImageFromCacheOrWeb(backgroundImageURL, null, delegate(Texture2D texture, object sender)
			{
				CoinStoreManager.instance.horizontalOffersTextures[0] = texture;
				numberOfTexturesToLoad--;
				if (numberOfTexturesToLoad == 0)
				{
					isStoreReady = true;
				}
			}, null);
			CachingManager.instance.LoadImageFromCacheOrWeb(selectionBarURL, null, delegate(Texture2D texture, object sender)
			{
				CoinStoreManager.instance.horizontalOffersTextures[1] = texture;
				numberOfTexturesToLoad--;
				if (numberOfTexturesToLoad == 0)
				{
					isStoreReady = true;
				}
			}, null);
		}
	}

	private void parseOneClickCoinStoreData(JSONObject data)
	{
		if (!data.hasFieldOfType("backgroundImage", JSONObject.Type.STRING) || !data.hasFieldOfType("coinsImage", JSONObject.Type.STRING))
		{
			LogManager.instance.LogError("horizontalOffers store should have background image and selection bar");
		}
		else
		{
			// Same two-image countdown as the horizontal layout, with the coins image in slot 1.
			int numberOfTexturesToLoad = 2;
			horizontalOffersTextures = new Texture2D[numberOfTexturesToLoad];
			string backgroundImageURL = data.GetField("backgroundImage").str;
			string coinsImageURL = data.GetField("coinsImage").str;
			CachingManager.instance.LoadImageFromCacheOrWeb(backgroundImageURL, this, delegate(Texture2D texture, object sender)
			{
				instance.horizontalOffersTextures[0] = texture;
				numberOfTexturesToLoad--;
				if (numberOfTexturesToLoad == 0)
				{
					isStoreReady = true;
				}
			}, null);
			CachingManager.instance.LoadImageFromCacheOrWeb(coinsImageURL, this, delegate(Texture2D texture, object sender)
			{
				instance.horizontalOffersTextures[1] = texture;
				numberOfTexturesToLoad--;
				if (numberOfTexturesToLoad == 0)
				{
					isStoreReady = true;
				}
			}, null);
		}
	}

	/// <summary>
	/// Raised by the screen's onCoinStoreClosed event.
	/// </summary>
	private void handleCoinStoreScreenClosed()
	{
		isCoinStoreOpen = false;
	}
}
}
