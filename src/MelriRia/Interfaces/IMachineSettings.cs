/*
 * Per-machine slot settings covering feature flags, line count, and jackpot, height, bonus,
 * special effect and win screen configurations. It also covers table type and dimensions, symbol
 * odds and sprites, and sound flags. MACHINE_TAG is the only property with a setter. Serialize and
 * Deserialize take no arguments and return nothing, so where they store data is up to each
 * implementer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    using System.Collections.Generic;

	public interface IMachineSettings
	{
        string MACHINE_TAG { get; set; }
        bool SHOULD_AUTO_RAISE_BET { get; }
        bool ENABLE_STICKY_WILDS { get;}
        bool ENABLE_STOP_SPIN { get;} // set true if you want to see stop spin
        bool ENABLE_FLYING_SACK { get; }

        int LOWEST_BONUS_DENOMINATION { get; }

        MachineType MACHINE_TYPE { get; }
		LineQuantity NUMBER_OF_LINES { get; }
		
		JackpotConfiguration JACKPOT_CONFIGURATION { get; }
        HeightConfiguration HEIGHT_CONFIGURATION { get; }
		
        SpecialEffectsConfiguration SpecialEffects { get; }
		BonusConfiguration BONUS_CONFIGURATION { get; }
		
		MachineTableType MACHINE_TABLE_TYPE { get; }
		
		MachineTableDimensions MACHINE_TABLE_DIMENSIONS { get; }
		List<int> SYMBOL_ODDS_LIST { get; }
		SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS { get; }
		
		bool HAS_REAL_SPIN_SOUND { get; }
        bool HAS_SCATTER_SOUND { get; }
        bool HAS_SPIN_START_SOUND { get; }
		
		WinScreensDefinitions WIN_SCREENS_DEFINITIONS { get; }
		
		/// <summary>
		/// Returns the list of allowed bet values for the given level.
		/// </summary>
		List<int> GetPossibleBets(int level);
		
		/// <summary>
		/// Method form beside the MACHINE_TABLE_DIMENSIONS property; both yield
		/// MachineTableDimensions.
		/// </summary>
		MachineTableDimensions GetMachineTableDimensions ();

        bool IsTallWilds();
        void Serialize();
        void Deserialize();

    }
}
