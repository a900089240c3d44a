/*
 * Holds per-app settings serialized on a scene object and exposes them through the static data
 * accessor once Awake runs. Awake registers the instance and copies the android_ keys into the
 * platform-neutral properties. It then indexes AdMob placements and stages into dictionaries and
 * starts an analytics session. Lookups such as getStageConfiguration and getAdMobAdUnitId read
 * those dictionaries, so they work only after Awake. Static helpers cache device identifiers in
 * static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
	public class GameConfig : MonoBehaviour, IGameConfig
	{
		/// <summary>
		/// Keyed by StageConfiguration.name and built in Awake from stages; it is null before that.
		/// </summary>
		private Dictionary<string, StageConfiguration> _stageConfigurations;

		public string app_id;
		
		public string app_name;

		public string content_path;
		
		public string android_public_key;
		
		public string ios_sku;

		public string facebook_app_id;

		public string amazon_flurry_api_key;
		
		public string android_flurry_api_key;

		public string ios_flurry_api_key;

		public string amazon_chartboost_app_id;

		public string amazon_chartboost_app_signature;

		public string android_chartboost_app_id;

		public string android_chartboost_app_signature;

		public string ios_chartboost_app_id;

		public string ios_chartboost_app_signature;

		public string amazon_appsflyer_dev_key;

		public string android_appsflyer_dev_key;

		public string ios_appsflyer_dev_key;

		public string ios_appsflyer_app_id;

		public string android_unity_ads_game_id;

		public string ios_unity_ads_game_id;

		public List<AdMobPlacementConfiguration> android_admob_configuration;

		public List<AdMobPlacementConfiguration> ios_admob_configuration;

		public string google_analytics_id;

		public string pw_app_code;
		
		public string pw_android_project_id;

		public bool hasLobby;

		public float collectHourDuration;

		public bool isPortrait;

		public List<StageConfiguration> stages;

		public string sharedPrefabsFolder = string.Empty;

		/// <summary>
		/// Fixed in code rather than serialized, so the inspector cannot change it. Both
		/// app_version and APP_VERSION read it.
		/// </summary>
		private string _app_version = "1.319";

		#region CurrentPlatformElements

		/// <summary>
		/// Caches for the device identifiers, where null means the value has not been obtained yet.
		/// </summary>
		private static string androidSettingsAdvertisingIdentifier = null;

		private static string iOSSettingsVendorIdentifier = null;

		#endregion

		public string app_version { get { return _app_version; } }

		public string APP_VERSION { get { return app_version; } }
		public string APPLOVIN_SDK_KEY { get { return _APPLOVIN_SDK_KEY; } }
		public string APP_ID { get { return this.app_id; } }
		public string FB_APP_ID { get { return this.facebook_app_id; } }
		public string FLURRY_API_KEY { get { return _FLURRY_API_KEY; } private set { _FLURRY_API_KEY = value; } }

		public string CB_APP_ID { get { return _CB_APP_ID; } private set { _CB_APP_ID = value; } }

		public string CB_APP_SIGNATURE { get { return _CB_APP_SIGNATURE; } private set { _CB_APP_SIGNATURE = value; } }

		public string APPSFLYER_DEV_KEY { get { return _APPSFLYER_DEV_KEY; } private set { _APPSFLYER_DEV_KEY = value; } }

		public string APP_NAME { get { return app_name; } }

		public string PW_APP_CODE { get { return pw_app_code; } }

		public string PW_ANDROID_PROJECT_ID { get { return pw_android_project_id; } }

		public string APPSFLYER_iOS_APP_ID { get { return ios_appsflyer_app_id; } }

		public string UNITY_ADS_GAME_ID { get { return _UNITY_ADS_GAME_ID; } private set { _UNITY_ADS_GAME_ID = value; } }

		public string ADMOB_AD_UNIT_ID { get { return _ADMOB_AD_UNIT_ID; } private set { _ADMOB_AD_UNIT_ID = value; } }

		public Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get { return _ADMOB_CONFIGURATION; } private set { _ADMOB_CONFIGURATION = value; } }

		public string GOOGLE_ANALYTICS_ID { get { return google_analytics_id; } }

		public bool HAS_LOBBY { get { return hasLobby; } }

		public float collectHoursDuration { get { return collectHourDuration; } }

		/// <summary>
		/// Throws ArgumentOutOfRangeException when stages is empty.
		/// </summary>
		public string FIRST_STAGE { get { return stages[0].name; } }

		/// <summary>
		/// A flag that indicates if the game runs in portrait
		/// </summary>
		public bool IS_PORTRAIT { get { return isPortrait; } }

		/// <summary>
		/// A list of all stages that belongs to this app
		/// </summary>
		public List<StageConfiguration> STAGE_CONFIGURATIONS { get { return stages; } }

		[SerializeField]
		private bool _hasStageLoader = false;
		public bool HAS_STAGE_LOADER { get { return _hasStageLoader; } }

		/// <summary>
		/// Multiplies the base score factor when leveling
		/// </summary>
		[SerializeField]
		private float multiplyBaseScoreNeededForLevelingBy;
		/// <summary>
		/// Falls back to 1 for zero or negative inspector values, so an unset field leaves leveling
		/// unscaled. For example, 0 or -2 give 1.0, and 2.5 gives 2.5.
		/// </summary>
		public float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING
		{
			get
			{
				if(multiplyBaseScoreNeededForLevelingBy <= 0.0f)
				{
					return 1.0f;
				}
				return multiplyBaseScoreNeededForLevelingBy;
			}
		}

		private string _FLURRY_API_KEY;

		private string _CB_APP_ID;
		private string _CB_APP_SIGNATURE;

		private string _APPSFLYER_DEV_KEY;

		private string _UNITY_ADS_GAME_ID;

		private string _APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";
		
		private string _ADMOB_AD_UNIT_ID;

		private Dictionary<string, AdMobPlacementConfiguration> _ADMOB_CONFIGURATION;

		/// <summary>
		/// Uses a direct indexer lookup, so an unknown name throws KeyNotFoundException. A call
		/// before Awake throws because the dictionary is still null.
		/// </summary>
		public StageConfiguration getStageConfiguration(string stageName)
		{
			return _stageConfigurations[stageName];
		}

		/// <summary>
		/// Returns an empty string when the placement was never registered. That includes entries
		/// that buildAdMobConfiguration skipped for having no placement name.
		/// </summary>
		public string getAdMobAdUnitId(string placement)
		{
			string adUnitId = string.Empty;
			if(ADMOB_CONFIGURATION.ContainsKey(placement))
			{
				AdMobPlacementConfiguration placementConfiguration = ADMOB_CONFIGURATION[placement];
				adUnitId = placementConfiguration.adUnitId;
			}
			return adUnitId;
		}

		/// <summary>
		/// Provides a list of unique IDs that can be found in the GameConfig instance
		/// </summary>
		/// <returns>The list of unique IDS.</returns>
		public List<string> getUniqueIDS()
		{
			// First adds the 17 scalar fields without checks, so null or empty values appear as
			// entries. It then adds only the non-empty AdMob unit IDs from both platform lists,
			// and duplicates are kept. For example, two Android placements (one with an empty ID)
			// plus one iOS placement yield 19 entries. Both AdMob lists must be non-null.
			List<string> UIDs = new List<string>();
			UIDs.Add(app_id);
			UIDs.Add(app_name);
			UIDs.Add(android_public_key);
			UIDs.Add(ios_sku);
			UIDs.Add(facebook_app_id);
			UIDs.Add(amazon_flurry_api_key);
			UIDs.Add(android_flurry_api_key);
			UIDs.Add(ios_flurry_api_key);
			UIDs.Add(amazon_chartboost_app_id);
			UIDs.Add(amazon_chartboost_app_signature);
			UIDs.Add(android_chartboost_app_id);
			UIDs.Add(android_chartboost_app_signature);
			UIDs.Add(ios_chartboost_app_id);
			UIDs.Add(ios_chartboost_app_signature);
			UIDs.Add(android_unity_ads_game_id);
			UIDs.Add(ios_unity_ads_game_id);
			UIDs.Add(google_analytics_id);

			foreach(AdMobPlacementConfiguration admobPConfig in android_admob_configuration)
			{
				if(!String.IsNullOrEmpty(admobPConfig.adUnitId))
				{
					UIDs.Add (admobPConfig.adUnitId);
				}
			}

			foreach(AdMobPlacementConfiguration admobPConfig in ios_admob_configuration)
			{
				if(!String.IsNullOrEmpty(admobPConfig.adUnitId))
				{
					UIDs.Add (admobPConfig.adUnitId);
				}
			}
			
			return UIDs;
		}

		#region Static_Accessors


		/// <summary>
		/// Set by Awake, so the last GameConfig to wake replaces earlier ones. The data setter
		/// casts its argument and throws InvalidCastException for any other IGameConfig
		/// implementation.
		/// </summary>
		private static GameConfig _data;
		
		/// <summary>
		/// A singelton to access the game configuration
		/// </summary>
		public static IGameConfig data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = (GameConfig)value;
			}
		}

		#endregion
		
		public static string getAdvertisingIdentifier()
		{
			// Returns the cached ID once one has been read. After a failure the field stays null,
			// so the next call repeats the Java query.
			if(androidSettingsAdvertisingIdentifier != null)
			{
				return androidSettingsAdvertisingIdentifier;
			}
			
			// Asks Google Play services for the ID through Unity's Java bridge, passing the
			// current activity. Any exception is swallowed and the result stays null.
			try
			{
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				
				AndroidJavaClass idClientClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				
				AndroidJavaObject idInfo = idClientClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
				
				androidSettingsAdvertisingIdentifier = idInfo.Call<string>("getId").ToString();
			}
			catch
			{
			}
			
			 // Logs on failure too; concatenating a null ID prints nothing after the text.
			 LogManager.sharedManager.Log("Id for Advertising is " + androidSettingsAdvertisingIdentifier);
			return androidSettingsAdvertisingIdentifier;
		}
		
		public static string getVendorIdentifier()
		{
			if(iOSSettingsVendorIdentifier != null)
			{
				return iOSSettingsVendorIdentifier;
			}
			// Caches an empty string, so later calls return it from the cache.
			iOSSettingsVendorIdentifier = "";
			return iOSSettingsVendorIdentifier;
		}

		void Awake()
		{
			// Registers the singleton first, so data is available to anything called later in this
			// method.
			_data = this;
			ADMOB_CONFIGURATION = new Dictionary<string, AdMobPlacementConfiguration>();
			// The platform-neutral properties are always filled from the android_ fields here,
			// whatever the running platform.
			CB_APP_ID = android_chartboost_app_id;
			CB_APP_SIGNATURE = android_chartboost_app_signature;
			FLURRY_API_KEY = android_flurry_api_key;
			APPSFLYER_DEV_KEY = android_appsflyer_dev_key;
			UNITY_ADS_GAME_ID = android_unity_ads_game_id;
			// Needs ADMOB_CONFIGURATION to have been created two lines above. A null
			// android_admob_configuration list throws here.
			buildAdMobConfiguration(android_admob_configuration);
			AnalyticsManager.sharedManager().startSession();
			AnalyticsManager.sharedManager().logEvent("App Started Loading");

			// Dictionary.Add throws ArgumentException if two stages share a name, which aborts the
			// rest of Awake.
			_stageConfigurations = new Dictionary<string, StageConfiguration>();
			foreach(StageConfiguration sConfig in STAGE_CONFIGURATIONS)
			{
				_stageConfigurations.Add(sConfig.name, sConfig);
			}
		}

		void buildAdMobConfiguration(List<AdMobPlacementConfiguration> admobConfiguration)
		{
			foreach(AdMobPlacementConfiguration placementConfig in admobConfiguration)
			{
				// Entries with a null or empty placement are skipped, and a repeated placement
				// makes Add throw.
				if(!String.IsNullOrEmpty(placementConfig.placement))
				{
					ADMOB_CONFIGURATION.Add(placementConfig.placement, placementConfig);
				}
			}
		}
	}

	/// <summary>
	/// Inspector-editable stage entry. Its name is the key used by getStageConfiguration, and
	/// stages[0].name supplies FIRST_STAGE.
	/// </summary>
	[Serializable]
	public class StageConfiguration
	{
		public string name;
		public int version;
		public int requiredLevel;
		public StageType stageType;
		public bool loadFromScene;
		public string sceneFilePath;

		public StageConfiguration()
		{
		}
	}

	/// <summary>
	/// Maps a placement name to an AdMob unit ID. Entries with an empty placement are ignored when
	/// indexing, and empty IDs are left out of getUniqueIDS.
	/// </summary>
	[Serializable]
	public class AdMobPlacementConfiguration
	{
		public string placement;
		public string adUnitId;

		public AdMobPlacementConfiguration()
		{
		}
	}
}
