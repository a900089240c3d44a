// The first scene of the game, as Unity would load it: its objects with their inspector values, woken in Unity's order.
using System.Collections.Generic;
using System.Reflection;
using MelriRia;
using UnityEngine;

namespace MelriRiaHost
{
	public static class FirstScene
	{
		public static readonly string[] Lobbies = { "Lobby", "UnicornLobby", "BrameRenLobby" };

		// Builds the scene with the given first stage (a lobby, or a machine for an app without a lobby),
		// and, given a bonus tag, the object a developer's test scene holds to start that tag's bonus game.
		public static void Build(string firstStage, string bonusTag = null)
		{
			firstStage = firstStage ?? Lobbies[0];
			bool hasLobby = System.Array.IndexOf(Lobbies, firstStage) >= 0;

			GameObject config = new GameObject("GameConfig");
			config.SetActive(false);
			GameConfig gameConfig = config.AddComponent<GameConfig>();
			gameConfig.app_id = "melriria";
			gameConfig.app_name = "MelriRia";
			gameConfig.facebook_app_id = "melriria-facebook";
			gameConfig.android_flurry_api_key = "melriria-flurry";
			gameConfig.android_chartboost_app_id = "melriria-chartboost";
			gameConfig.android_chartboost_app_signature = "melriria-chartboost-signature";
			gameConfig.android_appsflyer_dev_key = "melriria-appsflyer";
			gameConfig.android_unity_ads_game_id = "melriria-unityads";
			gameConfig.android_admob_configuration = new List<AdMobPlacementConfiguration>
			{
				new AdMobPlacementConfiguration { placement = "Level Up", adUnitId = "melriria-admob-levelup" },
				new AdMobPlacementConfiguration { placement = "NoMoreCoins", adUnitId = "melriria-admob-nomorecoins" }
			};
			gameConfig.ios_admob_configuration = new List<AdMobPlacementConfiguration>();
			gameConfig.hasLobby = hasLobby;
			gameConfig.collectHourDuration = 3;
			gameConfig.stages = new List<StageConfiguration>
			{
				Stage(firstStage, hasLobby ? StageType.Lobby : StageType.Game, 0, 1, false),
				Stage("FrogTreasure", StageType.Game, 0, 1, false),
				Stage("ClassicSevens", StageType.Game, 0, 1, false),
				Stage("CascadeCharms", StageType.Game, 0, 2, false),
				Stage("PandaJungle", StageType.Game, 0, 3, true),
				Stage("DownloadMachine", StageType.Game, 1, 1, false),
				Stage("BrameRenChapter2", StageType.Lobby, 1, 1, true)
			};
			gameConfig.stages.RemoveAll(s => s != gameConfig.stages[0] && s.name == firstStage);
			SetField(gameConfig, "_hasStageLoader", firstStage != "Lobby");

			GameObject resources = new GameObject("ResourceManager");
			resources.SetActive(false);
			resources.AddComponent<ResourceManager>();

			GameObject sound = new GameObject("SoundManager");
			sound.SetActive(false);
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>().secondarySource = sound.AddComponent<AudioSource>();

			GameObject environment = new GameObject("AppEnvironment");
			environment.SetActive(false);
			environment.AddComponent<AppEnvironment>();

			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);

			foreach (GameObject go in new[] { config, resources, sound, environment })
			{
				go.SetActive(true);
			}

			if (bonusTag != null)
			{
				BonusInstantingComponent bonus = new GameObject("BonusInstanting").AddComponent<BonusInstantingComponent>();
				bonus.machineTag = bonusTag;
				bonus.win = 250;
				bonus.LOWEST_BONUS_DENOMINATION = 25;
			}
		}

		static StageConfiguration Stage(string name, StageType type, int version, int requiredLevel, bool loadFromScene)
		{
			return new StageConfiguration { name = name, stageType = type, version = version, requiredLevel = requiredLevel, loadFromScene = loadFromScene };
		}

		// An inspector value of a private [SerializeField] field.
		static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
