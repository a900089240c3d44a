/*
 * Read-only game configuration made of app identifiers and third-party SDK keys as strings, AdMob
 * placement configurations keyed by string, layout and lobby flags, the first stage name, stage
 * configurations and a leveling score factor. Every member is a getter or a lookup method, so no
 * setting can be changed through this contract.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public interface IGameConfig
    {
        string APP_ID { get; }
        string APP_VERSION { get; }
        string FB_APP_ID { get; }
        string APPLOVIN_SDK_KEY { get; }
        string FLURRY_API_KEY { get; }
        string CB_APP_ID { get; }
        string CB_APP_SIGNATURE { get; }
        string APPSFLYER_DEV_KEY { get; }
        string APP_NAME { get; }
        string PW_APP_CODE { get; }
        string PW_ANDROID_PROJECT_ID { get; }
        string APPSFLYER_iOS_APP_ID { get; }
        string UNITY_ADS_GAME_ID { get; }
        Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION { get; }
        string GOOGLE_ANALYTICS_ID { get; }

        float collectHoursDuration { get; }// In Hours

        bool HAS_LOBBY { get; }

        string FIRST_STAGE { get; }

        bool IS_PORTRAIT { get; }

        List<StageConfiguration> STAGE_CONFIGURATIONS { get; }

        float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING { get; }

        bool HAS_STAGE_LOADER { get; }
        
        /// <summary>
        /// Finds one stage by name, beside the full STAGE_CONFIGURATIONS list.
        /// </summary>
        StageConfiguration getStageConfiguration(string stageName);
        /// <summary>
        /// Maps a placement string to an ad unit id; ADMOB_CONFIGURATION exposes the whole
        /// placement dictionary.
        /// </summary>
        string getAdMobAdUnitId(string placement);

    }
}
