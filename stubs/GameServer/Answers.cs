// Stand-in for the MelriRia game server's PHP endpoints: the answer of each, computed from the request and the data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		readonly object giftedFileLock = new object();

		JsonNode Answer(string endpoint, Dictionary<string, string> f)
		{
			switch (endpoint)
			{
				case "getgameconstants":
					return Odds(f);
				case "getcoinstore":
					return Store();
				case "validatepurchase":
					return new JsonObject { ["validpurchase"] = Valid(f) };
				case "getpromotionbyplacement":
					return Promotion(f);
				case "getdynamicnomorecoins":
					return NoMoreCoins(f);
				case "specialgift":
					return Gift(f);
				case "getupdates":
					return Update(f);
				case "getAdNetworksPriority":
					return new JsonObject { ["adNetworks"] = Placement(f)?["adNetworks"]?.DeepClone() ?? new JsonArray() };
				case "getinterstitial":
					JsonNode ad = Placement(f)?["interstitial"];
					return new JsonObject { ["interstitials"] = ad == null ? new JsonArray() : new JsonArray(ad.DeepClone()) };
				case "getAdUrl":
				case "getShouldDisplayAds":
				case "getmoregames":
				case "getSlidingAd":
					return Data("ads")[endpoint]?.DeepClone();
				case "reportevent":
				case "send_form_email":
				case "getfacebookdetails":
					return new JsonObject { ["success"] = true };
			}
			return null;
		}

		static string Field(Dictionary<string, string> f, string name)
		{
			return f.TryGetValue(name, out string value) ? value : null;
		}

		static JsonNode At(JsonNode array, int index)
		{
			return array is JsonArray a && index < a.Count ? a[index] : null;
		}

		JsonNode Odds(Dictionary<string, string> f)
		{
			JsonObject d = Data("odds");
			string type = Field(f, "machineType") ?? "";
			string table = Field(f, "machineTableType") ?? "";
			int reels = table == "TABLE_3X3" || table == "TABLE_1X3" ? 3 : 5;
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> odds in (d["machines"][type + "_" + table] ?? d["machines"][type] ?? d["machines"]["default"]).AsObject())
			{
				JsonNode weights = odds.Value["weights"];
				JsonArray probabilities = new JsonArray();
				for (int i = 0; i < reels; i++)
				{
					probabilities.Add((At(weights, 0) is JsonArray ? At(weights, i) ?? At(weights, 0) : weights).DeepClone());
				}
				list.Add(new JsonObject { ["oddsType"] = odds.Key, ["maxSpinsDuration"] = odds.Value["maxSpinsDuration"]?.DeepClone() ?? 0, ["probabilitiesArray"] = probabilities });
			}
			JsonArray added = new JsonArray();
			for (int i = 0; i < reels; i++)
			{
				added.Add(At(d["addedsymbols"]?[table], i)?.DeepClone() ?? new JsonObject());
			}
			JsonArray sides = new JsonArray();
			foreach (string name in (Field(f, "sideExperiences") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				if (d["sideExperiences"]?[name] is JsonObject side)
				{
					JsonObject copy = (JsonObject)side.DeepClone();
					copy["type"] = name;
					sides.Add(copy);
				}
			}
			return new JsonObject
			{
				["oddsInfo"] = new JsonObject { ["spinsOddsList"] = list, ["sackprob"] = d["sackprob"]?.DeepClone() },
				["addedsymbols"] = added,
				["sideExperiences"] = sides,
				["odds_id"] = (string)d["odds_id"] + "_" + type + "_" + table
			};
		}

		JsonNode Store()
		{
			JsonObject d = Data("store");
			string type = StoreType ?? (string)d["storeType"];
			JsonObject store = new JsonObject
			{
				["saleImage"] = d["saleImage"]?.DeepClone(),
				["defaultPack"] = d["defaultPack"]?.DeepClone(),
				["storeType"] = type,
				["coinpacks"] = d["coinpacks"]?.DeepClone()
			};
			if (d["storeGraphicData"]?[type] is JsonObject graphics)
			{
				store["storeGraphicData"] = graphics.DeepClone();
			}
			return store;
		}

		string AppId(Dictionary<string, string> f, JsonObject store)
		{
			return Field(f, "appid") ?? Field(f, "app_id") ?? (string)store["app_id"];
		}

		static JsonObject Pack(JsonNode offer, string appId)
		{
			return new JsonObject
			{
				["coinPackTag"] = "com.lanvirel." + appId + "." + (string)offer["pack"],
				["dollars"] = offer["dollars"]?.DeepClone(),
				["coins"] = offer["coins"]?.DeepClone(),
				["freeCoins"] = offer["freeCoins"]?.DeepClone()
			};
		}

		JsonNode Placement(Dictionary<string, string> f)
		{
			return Data("ads")["placements"]?[Field(f, "placement") ?? ""];
		}

		JsonNode Promotion(Dictionary<string, string> f)
		{
			JsonNode offer = Placement(f)?["promotion"];
			if (offer == null)
			{
				return new JsonObject { ["success"] = false };
			}
			JsonObject data = new JsonObject { ["success"] = true, ["pack"] = Pack(offer, AppId(f, Data("store"))), ["image"] = offer["image"]?.DeepClone() };
			return new JsonObject { ["success"] = true, ["promotion"] = "single_pack_promotion", ["promotion_data"] = data };
		}

		JsonNode NoMoreCoins(Dictionary<string, string> f)
		{
			JsonObject store = Data("store");
			JsonNode offer = store["noMoreCoins"];
			if (offer == null)
			{
				return new JsonObject { ["success"] = false };
			}
			JsonArray packs = new JsonArray();
			foreach (JsonNode pack in offer["packs"].AsArray())
			{
				packs.Add(Pack(pack, AppId(f, store)));
			}
			return new JsonObject { ["success"] = true, ["packs"] = packs, ["image"] = offer["image"]?.DeepClone() };
		}

		bool Valid(Dictionary<string, string> f)
		{
			JsonObject store = Data("store");
			string prefix = "com.lanvirel." + AppId(f, store) + ".";
			string id = Field(f, "packID") ?? "";
			if (!id.StartsWith(prefix) || string.IsNullOrEmpty(Field(f, "reciept")) || !long.TryParse(Field(f, "coins"), out long coins))
			{
				return false;
			}
			string pack = id.Substring(prefix.Length);
			JsonNode listed = store["coinpacks"]?[pack];
			if (listed != null && (long)listed["coins"] + (long)listed["freecoins"] == coins)
			{
				return true;
			}
			List<JsonNode> offers = new List<JsonNode>();
			foreach (KeyValuePair<string, JsonNode> placement in Data("ads")["placements"]?.AsObject() ?? new JsonObject())
			{
				offers.Add(placement.Value["promotion"]);
			}
			offers.AddRange(store["noMoreCoins"]?["packs"]?.AsArray() ?? new JsonArray());
			return listed != null && offers.Exists(o => o != null && (string)o["pack"] == pack && (long)o["coins"] + (long)o["freeCoins"] == coins);
		}

		JsonNode Gift(Dictionary<string, string> f)
		{
			lock (giftedFileLock)
			{
				string device = Field(f, "deviceId") ?? "";
				if (File.Exists(GiftedFile) && Array.IndexOf(File.ReadAllLines(GiftedFile), device) >= 0)
				{
					return new JsonObject { ["isgift"] = false };
				}
				Directory.CreateDirectory(Path.GetDirectoryName(GiftedFile));
				File.AppendAllLines(GiftedFile, new[] { device });
			}
			JsonObject gift = Data("gift");
			gift["isgift"] = true;
			return gift;
		}

		JsonNode Update(Dictionary<string, string> f)
		{
			string stage = Field(f, "stage") ?? "";
			if (!int.TryParse(Field(f, "stage_version"), out int version) || version <= 0 || stage != Path.GetFileName(stage)
				|| !File.Exists(Path.Combine(DataFolder, "bundles", stage + ".unity3d")))
			{
				return null;
			}
			return new JsonObject { ["url"] = "http://" + Host + "/bundles/" + stage + ".unity3d" };
		}
	}
}
