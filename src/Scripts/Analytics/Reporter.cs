/*
 * Builds the key-value payloads sent with analytics events, and the base server requests. Every
 * report starts from makeStandardReport, which gathers the player's balance, level and device id
 * along with app, OS and device details. The spin and parameter variants add extra keys on top of
 * that. The server-request pair does the same for ServerRequest, but uses its own field names and
 * adds the Facebook id. The string constants are event tags for callers, and all the methods are
 * static.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	public class Reporter
	{
		public const string SPIN_EVENT_TAG = "SPIN";
		public const string NO_MORE_COINS_EVENT_TAG = "NO_MORE_COINS";
		public const string BONUS_EVENT_TAG = "BONUS";
		public const string SCATTER_EVENT_TAG = "SCATTER";
		public const string BIG_WIN_EVENT_TAG = "BIG_WIN";
		public const string JACKPOT_EVENT_TAG = "JACKPOT";
		public const string LEVEL_UP_EVENT_TAG = "LEVEL_UP";
		public const string FLYING_SACK_EVENT_TAG = "FLYING_SACK";
		public const string MORE_GAMES_OPENED_EVENT_TAG = "MORE_GAMES_OPENED";
		public const string MORE_GAMES_EVENT_TAG = "MORE_GAMES";
		public const string SESSION_START_EVENT_TAG = "SESSION_START";
		public const string PURCHASE_EVENT = "PURCHASE";
		public const string WILD_DRAGON_EVENT_TAG = "WILD_DRAGON"; 
		public const string PUZZLE_EVENT_TAG = "PUZZLE"; 
		public const string DOWNLOAD_FAILED = "DOWNLOAD_FAILED"; 
		public const string INTERSTITIAL_CALLED_EVENT_TAG = "INTERSTITIAL_CALLED"; 
		public const string INTERSTITIAL_SHOWN_EVENT_TAG = "INTERSTITIAL_SHOWN"; 
		public const string INTERSTITIAL_CLICKED_EVENT_TAG = "INTERSTITIAL_CLICKED"; 
		public const string SLIDING_OFFER_SHOWN_EVENT_TAG = "SLIDING_OFFER_SHOWN"; 
		public const string SLIDING_OFFER_CALLED_EVENT_TAG = "SLIDING_OFFER_CALLED"; 
		public const string SLIDING_OFFER_CLICKED_EVENT_TAG = "SLIDING_OFFER_CLICKED";
		public const string FACEBOOK_LOGIN_EVENT_TAG = "FACEBOOK_LOGIN";
		public const string FACEBOOK_LOGOUT_EVENT_TAG = "FACEBOOK_LOGOUT";

		public Reporter ()
		{
		}

		public static Dictionary<string, string> makeSpinReport(IPlayer player, ISpinResult spin, int lines, long total_bet, string odds_id)
		{
			Dictionary<string, string> dic = makeStandardReport (player);
			dic.Add ("win_amount", spin.winAmount.ToString());
			dic.Add ("total_bet", total_bet.ToString());
			dic.Add ("lines", lines.ToString());
			dic.Add ("odds_id", odds_id);
			return dic;
		}

		public static Dictionary<string, string> makeStandardReport(IPlayer player)
		{
			Dictionary<string, string> data = new Dictionary<string, string> {
				{ "balance", player.getBalance ().ToString () },
				{ "device_id", player.getDeviceId () },
				{ "platform", Tools.getPlatformName () },
				{ "level", player.getLevel ().ToString () },
				{ "app_id", GameConfig.data.APP_ID },
				{ "app_version", GameConfig.data.APP_VERSION },
				{ "os_version", SystemInfo.operatingSystem },
				{ "device_model", SystemInfo.deviceModel },
				{ "device_unique_id", SystemInfo.deviceUniqueIdentifier }
            };
			// stage_name is added only when an AppEnvironment instance exists, so consumers cannot
			// count on the key.
			if (AppEnvironment.instance) {
				data.Add ("stage_name", AppEnvironment.instance.getStageName ());
			}
			data.Add ("advertising_id", GameConfig.getAdvertisingIdentifier());
			data.Add ("vendor_id", GameConfig.getVendorIdentifier());
            return data; 
		}

		public static Dictionary<string, string> makeStandardReportWithParameters(IPlayer player, Dictionary<string, string> parameters)
		{
			Dictionary<string, string> minimalReport = makeStandardReport (player);
			// Standard keys win over caller keys. With parameters {"level":"99","x":"1"}, level
			// keeps the player's real level and only x is added. A null parameters dictionary
			// throws on Keys.
			foreach (string key in parameters.Keys) {
				if (!minimalReport.ContainsKey(key))
					minimalReport.Add(key, parameters[key]);
			}
			return minimalReport;
		}

		public static ServerRequest getStandardServerRequest(IPlayer player)
		{
			ServerRequest r = ServerRequest.createRequest ();
			r.addField ("deviceId", player.getDeviceId ());
			r.addField ("platform", Tools.getPlatformName ());
			r.addField ("model", SystemInfo.deviceModel);
			r.addField ("appid", GameConfig.data.APP_ID);
			r.addField ("uniquedeviceid", SystemInfo.deviceUniqueIdentifier);
			// These field names differ from makeStandardReport's (deviceId, appid, appversion),
			// and fbid comes from FacebookManager, so the two payload shapes are not
			// interchangeable.
			r.addField ("fbid", FacebookManager.instance.getFacebookId());
			r.addField ("appversion", GameConfig.data.APP_VERSION);
			return r;
		}

		public static ServerRequest getStandardServerRequestWithParameters(IPlayer player, Dictionary<string, string> parameters)
		{
			ServerRequest request = getStandardServerRequest (player);
			// Caller fields are added after the standard fields; ServerRequest.addFields decides
			// how repeated names are handled.
			request.addFields (parameters);
			return request;
		}
	}
}
