/*
 * Builds the prefab, sound and text-asset name lists a slot-machine stage needs by combining fixed
 * defaults with names chosen from the MachineSettings component on the same object. Each list
 * getter reads that component afresh and appends names for the enabled features, machine type and
 * table type. It then returns a new list with repeats removed. The text-asset list is a shared
 * fixed instance. extraPrefabs is not overridden here, so reading it throws from the base class.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MelriRia {
    /// <summary>
    /// RequireComponent makes Unity add a MachineSettings whenever this component is added, and the
    /// getters depend on it through GetComponent.
    /// </summary>
    [RequireComponent(typeof(MachineSettings))]
    public class MachineStageSettings : AbstractStageSetting {
        // Default required sounds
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
            "scatterwin_sound",
            "bonuswin_sound",
            "jackpot_win_sound",
        };

        // Default required prefabs
        List<string> _requiredPrefabs = new List<string>(){
            "Alert",
            "bonus",
            "DynamicNoMoreCoins",
            "CoinStoreScreen",
            "HorizontalOffersCoinStoreScreen",
            "OneClickCoinStoreScreen",
            "ContactUs",
            "DebugMenu",
            "Dialog",
            "InfoScreen",
            "JackpotWinScreen",
            "LevelUpScreen",
            "LoadingScreen",
            "MoreGamesScreen",
            "SalePromoScreen",
            "SettingsScreen",
            "Symbol",
            "WinScatterScreen",
            "WinBonusScreen",
            "RateWindow",
            "InterstitialScreen",
            "IconSlider",
            "StickyWildEffect",
            "SinglePackScreen",
        };
        
        // Default required text asset
        List<string> _requiredTextAsset = new List<string>() {
            "MachineSettings"
        };
        
        // Some sounds that are optional to the machine
        List<string> CASCADE_REQUIRED_SOUNDS = new List<string>() {
            "cascade_hit",
            "collapse_sound"
        };
        
        /// <summary>
        /// Added only for the classic machine type.
        /// </summary>
        List<string> CLASSIC_REQUIRED_SOUNDS = new List<string>() {
            "coin_flow_on_win"
        };
        
        /// <summary>
        /// Added only for MachineTableType.TABLE_3X4X4X4X3.
        /// </summary>
        List<string> SPECIAL_TABLE_REQUIRED_SOUNDS = new List<string>() {
            "hugesymbol_sound"
        };

        // Extra required prefabs
        List<string> FLYING_SACK_EXTRA_PREFABS = new List<string>() {
            "flyingSackScreen"   
        };
        
        /// <summary>
        /// Copies the defaults into a new list first, so the field itself is never changed by the
        /// additions below.
        /// </summary>
        public override List<string> requiredPrefabs {
            get {
                List<string> prefabs = new List<string>();
                // Add default required prefabs
                prefabs.AddRange(_requiredPrefabs);
                
                MachineSettings settings = GetComponent<MachineSettings>();
                
                // Add flying sack prefabs
                if (settings.ENABLE_FLYING_SACK) {
                    prefabs.AddRange(FLYING_SACK_EXTRA_PREFABS);
                }
                
                // Add win screen prefabs
                prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab);
                // The three win-screen main prefabs are always added, even when a name already
                // appears in the defaults; Distinct at the end drops such repeats.
                prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab);
                prefabs.Add(settings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab);
                
                // Puzzle experience prefabs
                if (settings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
                {
                    prefabs.Add("PuzzlePiece");
                    prefabs.Add("PuzzleBag");
                    
                    // Each puzzle atlas is listed as a prefab name of its own, after PuzzlePiece
                    // and PuzzleBag.
                    foreach (string atlasName in settings.data.sideExperiencesConfiguration.puzzleAtlases)
                    {
                        prefabs.Add(atlasName);
                    }
                }

                // Experience gain prefabs
                if (settings.SpecialEffects.hasExperienceGainAnimation)
                {
                    prefabs.Add("ExperienceGainStar");
                }

                if (settings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
                {
                    prefabs.Add("SymbolSideBarPrefab");
                }
                // wild dragon prefabs
                if (settings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
                {
                    prefabs.Add("WildDragonExperience");
                }

                if (settings.data.hasCustomFreeSpinsContainer)
                {
                    prefabs.Add("FreeSpinsContainer");
                }
                
                // Distinct collapses repeats: if two win-screen definitions named the same prefab,
                // that name would appear once. The result is a new list on every read.
                return prefabs.Distinct().ToList();
            }
        }
        
        /// <summary>
        /// Works like requiredPrefabs: the defaults are copied into a new list, then feature sounds
        /// are appended based on the settings read here.
        /// </summary>
        public override List<string> requiredSounds {
            get {
                List<string> sounds = new List<string>();
                // Add default sound files
                sounds.AddRange(_requiredSounds);

                MachineSettings settings = GetComponent<MachineSettings>();
                
                // Add cascade related sound
                if (settings.MACHINE_TYPE == MachineType.CASCADE) {
                    // CASCADE and CLASSIC are tested against one MACHINE_TYPE value, so at most
                    // one of these two sets is added.
                    sounds.AddRange(CASCADE_REQUIRED_SOUNDS);
                }
                
                // Add classic related sound
                if (settings.MACHINE_TYPE == MachineType.CLASSIC) {
                    sounds.AddRange(CLASSIC_REQUIRED_SOUNDS);
                }
                
                // Add huge table related sound
                if (settings.MACHINE_TABLE_TYPE == MachineTableType.TABLE_3X4X4X4X3) {
                    sounds.AddRange(SPECIAL_TABLE_REQUIRED_SOUNDS);
                }
                
                // Each of these three flags adds one fixed sound name, independently of the
                // machine type.
                if(settings.HAS_REAL_SPIN_SOUND) {
                    sounds.Add("reel_spin_sound");
                }

                if(settings.HAS_SPIN_START_SOUND) {
                    sounds.Add("spin_start_sound");
                }

                if(settings.HAS_SCATTER_SOUND)
                {
                    sounds.Add("scatter_spin_sound");
                }

                // Puzzle experience sounds
                if (settings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
                {
                    sounds.Add("PuzzleBag_piece_fly");
                    sounds.Add("PuzzleBag_piece_sticks");
                    sounds.Add("PuzzleBag_complete");
                }
 
                // Add win screen sounds
                sounds.Add(settings.WIN_SCREENS_DEFINITIONS.bigWinScreen.soundPrefab);
                // Win-screen sound names come from the same definitions as the win-screen prefabs,
                // one each for the big, mega and ultra screens.
                sounds.Add(settings.WIN_SCREENS_DEFINITIONS.megaWinScreen.soundPrefab);
                sounds.Add(settings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.soundPrefab);
                
                
                
                // Example: a cascade machine on another table type, with no optional sound flags,
                // no puzzle and three distinct win sounds, gives 14 defaults + 2 + 3 = 19 names.
                return sounds.Distinct().ToList();
            }
        }
        
        /// <summary>
        /// Returns the shared one-name list, so changes a caller makes to it persist.
        /// </summary>
        public override List<string> requiredTextAssets {
            get {
                // Should always repuires one default settings
                return _requiredTextAsset;
            }
        }
    }
}
