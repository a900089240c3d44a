/*
 * Keeps the list of purchasable coin packs, starting from six built-in packs and updating their
 * coin counts, the sale image address, the default pack and the store layout from the
 * getcoinstore.php response. LoadDailySale hands the store type and graphic data to
 * CoinStoreManager.parse and calls its completion callback once the response has been applied.
 */
using MelriRia;
using System.Collections.Generic;
using UnityEngine;

public class CoinStoreService
{
	public delegate void OnCompletion();

	private List<CoinPackData> _coinPacks;

	private string _salePromoImageURL;

	private string _defaultCoinPack;

	public List<CoinPackData> coinPacks
	{
		get
		{
			return _coinPacks;
		}
		private set
		{
			_coinPacks = value;
		}
	}

	public string salePromoImageURL
	{
		get
		{
			return _salePromoImageURL;
		}
		private set
		{
			_salePromoImageURL = value;
		}
	}

	public string defaultCoinPack
	{
		get
		{
			return _defaultCoinPack;
		}
		private set
		{
			_defaultCoinPack = value;
		}
	}

	public CoinStoreService()
	{
		coinPacks = new List<CoinPackData>();
		// List order is the server's numbering: index 0 is coinpack1, the 99.99 entry, through
		// index 5 as coinpack6. Each ID is built from the configured app ID.
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack1", MelriRia.GameConfig.data.APP_ID), 99.99, 500000, 3500000));
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack2", MelriRia.GameConfig.data.APP_ID), 49.99, 250000, 1250000));
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack3", MelriRia.GameConfig.data.APP_ID), 19.99, 100000, 400000));
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack4", MelriRia.GameConfig.data.APP_ID), 9.99, 50000, 150000));
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack5", MelriRia.GameConfig.data.APP_ID), 4.99, 25000, 50000));
		coinPacks.Add(new CoinPackData(string.Format("com.lanvirel.{0}.coinpack6", MelriRia.GameConfig.data.APP_ID), 0.99, 5000, 5000));
		salePromoImageURL = null;
	}

	public void LoadDailySale(Player player, OnCompletion onCompletion)
	{
		ServerRequest request = Reporter.getStandardServerRequest(player);
		request.sendRequest("getcoinstore.php", delegate(WWW www)
		{
			LogManager.sharedManager.Log("getcoinstore:" + www.text);
			JSONObject response = new JSONObject(www.text, false);
			// The completion callback runs only inside this branch, so a response that does not
			// test true leaves the caller without a callback.
			if ((bool)response)
			{
				JSONObject saleImage = response.GetField("saleImage");
				if ((bool)saleImage)
				{
					salePromoImageURL = saleImage.str;
				}
				JSONObject defaultPack = response.GetField("defaultPack");
				if ((bool)defaultPack)
				{
					defaultCoinPack = defaultPack.str;
				}
				if (response.hasFieldOfType("storeType", JSONObject.Type.STRING))
				{
					string storeType = response.GetField("storeType").str;
					JSONObject data = null;
					// Graphic data is passed only when it is a JSON object; otherwise parse
					// receives null.
					if (response.hasFieldOfType("storeGraphicData", JSONObject.Type.OBJECT))
					{
						data = response.GetField("storeGraphicData");
					}
					CoinStoreManager.instance.parse(storeType, data);
				}
				else
				{
					LogManager.instance.LogWarnning("getcoinstore should return store type");
					// Without a store type the regular layout is used, which needs no graphic
					// data.
					CoinStoreManager.instance.parse(CoinStoreManager.REGULAR_STORE_TYPE_STRING, null);
				}
				JSONObject coinPacksData = response.GetField("coinpacks");
				if ((bool)coinPacksData)
				{
					// Walks the existing packs, so keys beyond coinpack6 are ignored. A pack
					// changes only when both coins and freecoins are present; for example
					// coinpack3 updates coinPacks[2]. Values are rounded with Mathf.RoundToInt.
					for (int i = 1; i <= coinPacks.Count; i++)
					{
						JSONObject coinPackData = coinPacksData.GetField("coinpack" + i);
						if ((bool)coinPackData)
						{
							JSONObject coins = coinPackData.GetField("coins");
							JSONObject freeCoins = coinPackData.GetField("freecoins");
							if ((bool)coins && (bool)freeCoins)
							{
								coinPacks[i - 1].coins = Mathf.RoundToInt(coins.n);
								coinPacks[i - 1].freeCoins = Mathf.RoundToInt(freeCoins.n);
							}
						}
					}
				}
				onCompletion();
			}
		});
	}
}
