/*
 * Declares the serializable settings tree for a machine: flags, jackpot, bonus, effects, sprite
 * names, win screens and symbol dimensions. Field initializers act as defaults for elements the
 * XML omits, because XmlSerializer builds each object with its parameterless constructor and then
 * fills in only what it finds. HeightConfiguration also holds two private fields, the jackpot flag
 * and machine type, which are set from outside and decide which special symbols join its full
 * symbol list. Its lookups walk that list in order, so earlier entries win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
	[Serializable]
	public class MachineSettingsData 
	{
		public String machineTag;
		public MachineType machineType;
		public bool should_auto_raise_bet;
		public bool enableFlyingSack;
        public bool enableStickyWilds;
		public int lowestBonusDenomination = 25;
		public JackpotConfiguration jackpotConfiguration = new JackpotConfiguration();
		public MachineTableType machineTableType;

		public LineQuantity numberOfLines = LineQuantity.TWENTY_FIVE;
		public HeightConfiguration heightConfiguration = new HeightConfiguration();
		public SpecialEffectsConfiguration specialEffects = new SpecialEffectsConfiguration();
		public BonusConfiguration bonusConfiguration = new BonusConfiguration();
		/// <summary>
		/// Defaults to on, but MachineSettings still disables stop-spin when any regular or wild
		/// symbol is tall.
		/// </summary>
		public bool enableStopSpin = true;

		public bool hasReelSpinSound;
		public bool hasScatterSound;
		public bool hasSpinStartSound;
		public bool hasCustomFreeSpinsContainer;
		public List<int> SymbolOdds;

		public SymbolSpritesDefinitions symbolSpritesDefinitions = new SymbolSpritesDefinitions();
		public SideExperiencesConfiguration sideExperiencesConfiguration = new SideExperiencesConfiguration();
		/// <summary>
		/// Has no initializer, so this stays null unless the XML supplies it.
		/// </summary>
		public WinScreensDefinitions winScreensDefinitions;

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create the object.
		/// </summary>
		public MachineSettingsData() 
		{
		}
	}
	
	[Serializable]
	public class JackpotConfiguration
	{
		/// <summary>
		/// Copied into HeightConfiguration by MachineSettings, where it adds the jackpot symbol to
		/// the full symbol list.
		/// </summary>
		public bool hasJackpot;
		public int initialJackpot;
		public float jackpotPeekIntervalSeconds;
		public float jackpotRiseIntervalSeconds;
		public int jackpotRisePerTick;
	}

	[Serializable]
	public class SymbolSpritesDefinitions
	{
		public List<SymbolSpriteNames> symbolsList;

		public List<String> GetSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{
			SymbolSpriteNames entry =
				symbolsList.Find(x => x.symbol == symbol);
			// List.Find returns null when no entry matches the symbol, and that case is logged
			// here.
			if (entry == null)
			{
				LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol.ToString());
			}
			return entry.spriteNames;
		}
		public List<String> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{
			SymbolSpriteNames entry =
				symbolsList.Find(x => x.symbol == symbol);
			// Unlike GetSymbolSpriteNames, a missing entry quietly yields null here and false in
			// SymbolHasSpriteAnimation.
			return entry != null ? entry.tallSpriteNames : null;
		}
		public bool SymbolHasSpriteAnimation(OddsData.SYMBOLS symbol)
		{
			SymbolSpriteNames entry =
				symbolsList.Find(x => x.symbol == symbol);
			return entry != null ? entry.hasSpriteAnimation : false;
		}
	}

	[Serializable]
	public class SymbolSpriteNames 
	{
		public OddsData.SYMBOLS symbol;
		public List<String> spriteNames;
		public List<String> tallSpriteNames;
		public bool hasSpriteAnimation;
	}

	[Serializable]
	public class HeightConfiguration
	{
		public bool useTallWilds = false;
		/// <summary>
		/// Eight 1x1 defaults in enum order, so index i matches enum value i as getSizesInArray
		/// expects; the constructor takes width before height.
		/// </summary>
		public SymbolDimensions[] regularSymbols = new SymbolDimensions[] {	new SymbolDimensions("NORMAL_1" , 1, 1, OddsData.SYMBOLS.NORMAL_1),
																			new SymbolDimensions("NORMAL_2" , 1, 1, OddsData.SYMBOLS.NORMAL_2),
																			new SymbolDimensions("NORMAL_3" , 1, 1, OddsData.SYMBOLS.NORMAL_3),
																			new SymbolDimensions("NORMAL_4" , 1, 1, OddsData.SYMBOLS.NORMAL_4),
																			new SymbolDimensions("NORMAL_5" , 1, 1, OddsData.SYMBOLS.NORMAL_5),
																			new SymbolDimensions("NORMAL_6" , 1, 1, OddsData.SYMBOLS.NORMAL_6),
																			new SymbolDimensions("NORMAL_7" , 1, 1, OddsData.SYMBOLS.NORMAL_7),
																			new SymbolDimensions("NORMAL_8" , 1, 1, OddsData.SYMBOLS.NORMAL_8)};
		public SymbolDimensions wildDimensions = new SymbolDimensions("WILD"	 , 1, 1, OddsData.SYMBOLS.WILD);
		public List<SymbolDimensions> addedSymbols = new List<SymbolDimensions>();
		/// <summary>
		/// Being private, these three are stored by neither serializer and keep their 1x1 defaults.
		/// </summary>
		private SymbolDimensions scatterDimensions = new SymbolDimensions("SCATTER", 1, 1, OddsData.SYMBOLS.SCATTER);
		private SymbolDimensions bonusDimensions = new SymbolDimensions("BONUS"	 , 1, 1, OddsData.SYMBOLS.BONUS);
		private SymbolDimensions jackpotDimensions = new SymbolDimensions("JACKPOT" , 1, 1, OddsData.SYMBOLS.JACKPOT);
		
		/// <summary>
		/// Set through setMachineType and setHasJackpot rather than by serialization; until then
		/// they hold the enum's zero value and false.
		/// </summary>
		private MachineType machineType;
		private bool hasJackpot;

		public void setHasJackpot(bool hasJackpot)
		{
			this.hasJackpot = hasJackpot;
		}

		public void setMachineType(MachineType machineType)
		{
			this.machineType = machineType;
		}
		
		/// <summary>
		/// returns if a symbol with the specified item identifier can be found in the "full" list
		/// </summary>
		/// <param name="itemID"></param>
		/// <returns></returns>
		public bool hasItemID(String itemID)
		{
			SymbolDimensions symbol = getFullSymbolDimensionList().Find(delegate(SymbolDimensions item) { return item.itemIdentifier == itemID; });
			if (symbol != null) 
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// used to limit the size of every symbol to have a minimum of 1
		/// this method is called by the settings before returning the information from the editor
		/// </summary>
		public void makeSureSizeIsPositive()
		{
			// Only regular and wild heights are clamped; scatter, bonus, jackpot and added symbols
			// keep whatever height they have.
			for (int i = 0; i < regularSymbols.Length; i++) 
			{
				regularSymbols[i].height = Mathf.Max(1, regularSymbols[i].height);
			}
			wildDimensions.height = Mathf.Max(1, wildDimensions.height);
		}
		/// <summary>
		/// Will return the heights of all symbols in an array, the sizes are in the same order as 
		/// in the enum:
		/// 
		/// 0 NORMAL_1,
		/// 1 NORMAL_2,
		/// 2 NORMAL_3,
		/// 3 NORMAL_4,
		/// 4 NORMAL_5,
		/// 5 NORMAL_6,
		/// 6 NORMAL_7,
		/// 7 NORMAL_8,
		/// 8 SCATTER,
		/// 9 BONUS,
		/// 10 WILD,
		/// 11 JACKPOT
		/// 
		/// </summary>
		/// <returns></returns>
		public int[] getSizesInArray()
		{
			// Slots are indexed by enum value, and regular symbol i fills slot i. More regular
			// entries than SYMBOLS_NUM would throw, and with fewer entries some NORMAL slots stay
			// 0.
			int[] sizesArray = new int[OddsData.SYMBOLS_NUM];
			for (int i = 0; i < regularSymbols.Length; i++) 
			{
				sizesArray[i] = regularSymbols[i].height;
			}
			sizesArray[(int)OddsData.SYMBOLS.SCATTER] = scatterDimensions.height;
			sizesArray[(int)OddsData.SYMBOLS.BONUS] = bonusDimensions.height;
			sizesArray[(int)OddsData.SYMBOLS.WILD] = wildDimensions.height;
			sizesArray[(int)OddsData.SYMBOLS.JACKPOT] = jackpotDimensions.height;
			
			return sizesArray;
		}
		/// <summary>
		/// true if any regular symbol or the wild is tall  
		/// </summary>
		/// <returns></returns>
		public bool hasTall()
		{
			// Added, scatter, bonus and jackpot symbols are not checked here.
			for (int i = 0; i < regularSymbols.Length; i++) 
			{
				if (regularSymbols[i].height > 1)
				{
					return true;
				}
			}
			if (wildDimensions.height > 1) 
			{
				return true;
			}
			return false;
		}
		
		public List<SymbolDimensions> getFullSymbolDimensionList()
		{
			// Order matters because the lookups below return the first match. Jackpot, scatter,
			// bonus and wild therefore shadow added symbols, and added symbols shadow regular ones
			// with the same identifier or type.
			List<SymbolDimensions> allSymbolsList = new List<SymbolDimensions>();
			if (hasJackpot) 
			{
				allSymbolsList.Add(jackpotDimensions);
			} 
			// Classic machines get no scatter or bonus symbols.
			if (machineType != MachineType.CLASSIC) 
			{
				allSymbolsList.Add(scatterDimensions);
				allSymbolsList.Add(bonusDimensions);
			}
			allSymbolsList.Add(wildDimensions);
			
			if (addedSymbols != null) 
			{
				allSymbolsList.AddRange(addedSymbols);
			}
			
			allSymbolsList.AddRange(regularSymbols);
			
			return allSymbolsList;
		}

		/// <summary>
		/// will search all symbols for a SymbolDimensions object with the corresponding item identifier
		/// </summary>
		/// <returns>The symbol dimension by item identifier.</returns>
		public SymbolDimensions getSymbolDimensionByItemId(string itemId)
		{
			foreach (SymbolDimensions symbol in getFullSymbolDimensionList())
			{				
				if (symbol.itemIdentifier == itemId) 
				{
					return symbol;
				}				
			}
			// Null when no symbol in the full list has the identifier.
			return null;
		}
		public string getDefaultIdentifierForType(OddsData.SYMBOLS type)
		{
			foreach (SymbolDimensions symbol in getFullSymbolDimensionList())
			{				
				// Returns the first identifier of that type, so an added NORMAL_1 symbol wins over
				// the default NORMAL_1 entry; the result is null if no symbol has the type.
				if(symbol.symbolIdentifier == type)
				{
					return symbol.itemIdentifier;
				}
			}
			return null;
		}

		/// <summary>
		/// returns the maximum symbol height, calculated for all symbols
		/// </summary>
		/// <returns>The max symbol height.</returns>
		public int getMaxSymbolHeight() 
		{
			// Starting at 0 keeps the result at least 0, and it equals 1 for an all-default
			// machine.
			int maxSize = 0;

			foreach (SymbolDimensions symbol in getFullSymbolDimensionList())
			{
				if(maxSize < symbol.height)
				{
					maxSize = symbol.height;
				}
			}
			
			return maxSize;
		}
	}
	
	[Serializable]
	public class SymbolDimensions
	{
		public string itemIdentifier;
		public OddsData.SYMBOLS symbolIdentifier;
		/// <summary>
		/// Width and height default to one cell and odds to 1 when the XML omits them.
		/// </summary>
		public int height = 1;
		public int width = 1;
		public int odds = 1;
		[System.ComponentModel.DefaultValue(0)]
		public List<int> specificReelsList = new List<int>();
		
		public bool isLimitedToSpecificReels
		{
			get
			{
				// False for an empty list, and true once any reel index is listed.
				return specificReelsList.Count > 0;
			}
		}
		
		/// <summary>
		/// Required by XmlSerializer, and leaves the field defaults in place.
		/// </summary>
		public SymbolDimensions(){}
		
		/// <summary>
		/// Odds and specificReelsList keep their field defaults.
		/// </summary>
		public SymbolDimensions(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier)
		{
			this.itemIdentifier = itemIdentifier;
			this.symbolIdentifier = symbolIdentifier;
			this.height = height;
			this.width = width;
		}
	}
	
	[Serializable]
	public class SpecialEffectsConfiguration
	{
		/// <summary>
		/// Torches default to on, and the other effects default to off.
		/// </summary>
		public bool scatterTorches = true;
		public bool animateSymbolsOnWin;
		public bool symbolsSpriteAnimationOnWin;
		public bool hasExperienceGainAnimation;
	}
	
	[Serializable]
	public class BonusConfiguration
	{
		public bool fixedOptionBonus;
		public FixedOptionBonusType fixedOptionBonusType;
	}

	[Serializable]
	public class WinScreensDefinitions
	{
		/// <summary>
		/// All three tiers default to the same prefab and sound names, so without XML overrides
		/// these names do not tell the tiers apart.
		/// </summary>
		public WinScreenPrefabNames bigWinScreen = new WinScreenPrefabNames
		{
			mainPrefab = "WinBigScreen",
			soundPrefab = "bigwin_sound"
		};
		public WinScreenPrefabNames megaWinScreen = new WinScreenPrefabNames
		{
			mainPrefab = "WinBigScreen",
			soundPrefab = "bigwin_sound"
		};
		public WinScreenPrefabNames ultraWinScreen = new WinScreenPrefabNames
		{
			mainPrefab = "WinBigScreen",
			soundPrefab = "bigwin_sound"
		};
	}
	[Serializable]
	public class SideExperiencesConfiguration
	{
		public bool hasPuzzleSideExperience;
		public bool hasWildDragonSideExperience;
		public bool hasSymbolSideBarSideExperience;
		public List<String> puzzleAtlases = new List<String>();

	}
}
