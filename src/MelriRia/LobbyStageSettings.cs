/*
 * Lists the prefab, sound and text-asset names a lobby stage needs, adding prefabs according to
 * three inspector flags. The sound and text-asset lists are fixed, and the extra-prefab list is
 * always empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class LobbyStageSettings : AbstractStageSetting {
        // A unique tag for this lobby. Used to trigger specific scence change server call
        public string lobbyTag;
        
        // Contains some specific lobby setting
        public bool hasStageLoader;
        /// <summary>
        /// When true, four built-in screens (rate window, big win, level up, jackpot win) are left
        /// out of requiredPrefabs.
        /// </summary>
        public bool usesCustomScreens;
        /// <summary>
        /// When true, requiredPrefabs also names the Facebook connect reward screen.
        /// </summary>
        public bool hasFacebookConnect;
        
        // Default required sound
        List<string> _requiredSounds = new List<string>(){
            "win_sound_1",
            "win_sound_2",
            "win_sound_3",
            "spin_sound",
            "levelup_sound",
            "collect_sound",
            "auto_spin_sound",
            "fireBallWoosh",
            "reelStopSound1",
            "reelStopSound2",
            "reelStopSound3",
            "cascade_hit",
            "collapse_sound",
            "bigwin_sound",
            "scatterwin_sound",
            "bonuswin_sound",
            "jackpot_win_sound"
        };
        
        // Default required text asset
        List<string> _requiredTextAssets = new List<string>();
        
        
        /// <summary>
        /// A new list is built on each read, so callers may change it without affecting later
        /// reads. Example: usesCustomScreens false with both other flags true yields the 17
        /// defaults plus 4 plus 2, or 23 names.
        /// </summary>
        public override List<string> requiredPrefabs {
            get {
                //default required prefabs
                List<string> prefabs = new List<string>(){
                    "Alert",
                    "CoinStoreScreen",
                    "HorizontalOffersCoinStoreScreen",
                    "OneClickCoinStoreScreen",
                    "ContactUs",
                    "DebugMenu",
                    "Dialog",
                    "LoadingScreen",
                    "MoreGamesScreen",
                    "SalePromoScreen",
                    "SettingsScreen",
                    "WinScatterScreen",
                    "WinBonusScreen",
                    "InterstitialScreen",
                    "IconSlider",
                    "StickyWildEffect",
                    "SinglePackScreen"
                };
                
                // If lobby is customizeable, more prefabs need to be downloaded
                if(!this.usesCustomScreens) {
                    prefabs.Add("RateWindow");
                    prefabs.Add("WinBigScreen");
                    prefabs.Add("LevelUpScreen");
                    prefabs.Add("JackpotWinScreen");
                }
                
                if(this.hasStageLoader) {
                    prefabs.Add("StageLoader");
                }
                
                if(this.hasFacebookConnect) {
                    prefabs.Add("FacebookConnectRewardScreen");
                }   
                
                return prefabs;
            }
        }
        
        public override List<string> requiredSounds {
            get {
                // Unlike requiredPrefabs, this hands out the same list instance each time, so a
                // caller that adds to it changes every later read.
                return _requiredSounds;
            }
        }
        
        public override List<string> requiredTextAssets {
            get {
                // Starts empty and, like requiredSounds, is the shared instance.
                return _requiredTextAssets;
            }
        }
        
        public override List<string> extraPrefabs {
            get {
                return new List<string>();
            }
        }
    }
}
