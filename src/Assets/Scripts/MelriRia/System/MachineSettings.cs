/*
 * Unity component that loads a machine's settings from XML and exposes them through read-only
 * properties, most of which pass fields of the loaded data straight through. Awake deserializes
 * the data, from the file under Assets/Content in the editor or from a text asset at runtime. It
 * then copies the jackpot flag and machine type into the height configuration, which decide what
 * goes into its full symbol list. Table dimensions come from a static lookup keyed by the table
 * type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

namespace MelriRia
{
	public class MachineSettings : MonoBehaviour, IMachineSettings 
	{
		private static Dictionary<MachineTableType, MachineTableDimensions> tableTypesDictionary;

		[SerializeField]
		private string machineTag;
		public MachineSettingsData data;

		static MachineSettings()
		{
			// Built in a local and then published to the static field in one assignment.
			Dictionary<MachineTableType, MachineTableDimensions> tableTypesDictionary = new Dictionary<MachineTableType, MachineTableDimensions>();
			tableTypesDictionary.Add(MachineTableType.TABLE_3X5, new MachineTableDimensions() { numOfRows = 3, numOfColumns = 5, reelLengths = new List<Int32>() { 3, 3, 3, 3, 3 } } );
			tableTypesDictionary.Add(MachineTableType.TABLE_4X5, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<Int32>() { 4, 4, 4, 4, 4 } } );
			tableTypesDictionary.Add(MachineTableType.TABLE_3X3, new MachineTableDimensions() { numOfRows = 3, numOfColumns = 3, reelLengths = new List<Int32>() { 3, 3, 3} } );
			tableTypesDictionary.Add(MachineTableType.TABLE_1X3, new MachineTableDimensions() { numOfRows = 1, numOfColumns = 3, reelLengths = new List<Int32>() { 1, 1, 1} } );
			// Reel lengths give each column's visible cells, so this type keeps a 4-row grid whose
			// last two reels show only 3 and 2.
			tableTypesDictionary.Add(MachineTableType.TABLE_4X4X4X3X2, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<Int32>() { 4, 4, 4, 3, 2 } } );
			tableTypesDictionary.Add(MachineTableType.TABLE_3X4X4X4X3, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<Int32>() { 3, 4, 4, 4, 3 } } );

			MachineSettings.tableTypesDictionary = tableTypesDictionary;
		}

		/*
		 * Interface
		 */

		public bool SHOULD_AUTO_RAISE_BET
		{
			get { return data.should_auto_raise_bet; }
		}

        public bool ENABLE_STICKY_WILDS
		{
            get { return data.enableStickyWilds; }
		}

		public bool ENABLE_STOP_SPIN
		{
			// Stop-spin is turned off whenever any regular or wild symbol is taller than one cell,
			// even if the data enables it.
			get { return data.enableStopSpin && !data.heightConfiguration.hasTall(); }
		}

		public bool ENABLE_FLYING_SACK
		{
			get { return data.enableFlyingSack; }
		}

		public int LOWEST_BONUS_DENOMINATION
		{
			get { return data.lowestBonusDenomination; }
		}

        public MachineType MACHINE_TYPE
		{
			get { return data.machineType; }	
		}
		
		public LineQuantity NUMBER_OF_LINES
		{
			get { return data.numberOfLines; }
		}
		
		public JackpotConfiguration JACKPOT_CONFIGURATION
		{
			get { return data.jackpotConfiguration; }
		}
		
		public HeightConfiguration HEIGHT_CONFIGURATION
		{
			get 
			{ 
				// Clamps regular and wild heights to at least 1 on every read, so callers of this
				// property never see zero or negative heights there.
				data.heightConfiguration.makeSureSizeIsPositive();
				return data.heightConfiguration; 
			}
		}
		
		public SpecialEffectsConfiguration SpecialEffects
		{
			get { return data.specialEffects; }
		}
		
		public BonusConfiguration BONUS_CONFIGURATION
		{
			get { return data.bonusConfiguration; }
		}
		
		public MachineTableType MACHINE_TABLE_TYPE
		{
			get { return data.machineTableType; }
		}
		
		public String MACHINE_TAG
		{
			get { return machineTag; }
			set { machineTag = value; }
		}
		
		public List<int> SYMBOL_ODDS_LIST
		{
			get { return data.SymbolOdds; }
		}
		
		public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS
		{
			get { return data.symbolSpritesDefinitions; }
		}

		public MachineTableDimensions MACHINE_TABLE_DIMENSIONS
		{
			get { return GetMachineTableDimensions(); }
		}

		public bool HAS_REAL_SPIN_SOUND
		{
			get { return data.hasReelSpinSound; }
		}

		public bool HAS_SCATTER_SOUND
		{
			get { return data.hasScatterSound; }
		}

		public bool HAS_SPIN_START_SOUND
		{
			get { return data.hasSpinStartSound; }
		}

		public WinScreensDefinitions WIN_SCREENS_DEFINITIONS  
		{
			get { return data.winScreensDefinitions; }
		}
		public List<int> GetPossibleBets(int level)
		{
			return LevelComponent.getBetsUnlockedForLevel(level);
		}
		
		public MachineTableDimensions GetMachineTableDimensions()
		{
			// Throws KeyNotFoundException for a table type not added in the static constructor.
			return tableTypesDictionary[data.machineTableType];
		}
		
		public bool IsTallWilds()
		{
			// Reads the raw wild height, without the clamping done by HEIGHT_CONFIGURATION.
			return data.heightConfiguration.wildDimensions.height > 1;
		}

		/*
		 * Serialization
		 */

		//Serializes to file
		public void Serialize()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
			// The path is relative to the process working directory; for example, tag Foo writes
			// Assets/Content/Foo/MachineSettings.xml.
			StreamWriter streamWriter = new StreamWriter(String.Format("Assets/Content/{0}/MachineSettings.xml", machineTag));
			serializer.Serialize(streamWriter, data);

			streamWriter.Close();
		}

		//Deserializes from file
		public void Deserialize()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

			// Outside play mode the XML is read straight from the project folder; in play mode it
			// comes through ResourceManager as a text asset.
			if(!Application.isPlaying)
			{
				StreamReader streamReader = new StreamReader(String.Format("Assets/Content/{0}/MachineSettings.xml", machineTag));
				data = (MachineSettingsData) serializer.Deserialize(streamReader);
				streamReader.Close();
			}
			else
			{
				TextAsset machineSettingsDataFile = ResourceManager.sharedManager.LoadTextAsset("MachineSettings", machineTag);
				if (machineSettingsDataFile == null) 
				{
					// A missing asset leaves data as it was, such as the inspector-serialized
					// copy, and skips the two setter calls below.
					return;
				}
				StringReader  stringReader   = new StringReader(machineSettingsDataFile.text);
				data = (MachineSettingsData) serializer.Deserialize(stringReader);
			}

			// The jackpot flag and machine type live in private HeightConfiguration fields that
			// XmlSerializer neither writes nor reads, so they must be copied in after every
			// deserialize.
			data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot);
			data.heightConfiguration.setMachineType(data.machineType);
		}

		/*
		 * MonoBehaviour
		 */

		public void Awake()
		{
			// Repeating the setters here covers the early return in Deserialize, so data kept from
			// the inspector still gets the jackpot flag and machine type.
			Deserialize();
			data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot);
			data.heightConfiguration.setMachineType(data.machineType);
		}
	}
}
