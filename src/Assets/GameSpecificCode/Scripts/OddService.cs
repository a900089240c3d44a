/*
 * Supplies per-reel symbol odds for a slot machine, first from built-in tables and then from a
 * server reply. The constructor records the machine shape and flags, then calls loadDefaultOdds,
 * which fills currentOdds with five OddsData entries picked by table type, machine type and wild
 * flags. pollOdds sends those settings plus the names of the registered side-experience parsers.
 * getOddServerResponse then rebuilds the map from odds type to table, along with the sack odds,
 * side-experience data and odds id, and falls back to the defaults on any exception.
 * getCurrentOdds picks a table per spin, so parsers should be added before pollOdds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MelriRia;

public class OddService : IOddsService
{
	#region Instance Variables

	private SpinSettings m_toRemove;
	/// <summary>
	/// The table handed out by getCurrentOdds and getSackOdds. It holds the built-in defaults until
	/// a server reply sets it to the regular-spins entry, and afterwards keeps whichever table
	/// getCurrentOdds last chose.
	/// </summary>
	private OddsTypeData currentOdds;

	/// <summary>
	/// Equals DEFAULT_ODDS_ID after loadDefaultOdds, and is replaced by the reply's odds_id
	/// whenever that field is present.
	/// </summary>
	private string m_gameOddsId;
	/// <summary>
	/// When false, every table, default or received, gets a jackpot value of 0, and the twelfth
	/// server value per reel is not read.
	/// </summary>
	private bool m_hasJackpot;
	/// <summary>
	/// Table type, machine type and the two wild flags select the default table and are sent as
	/// request fields in pollOdds; the table type also triggers the wild reset on the fourth and
	/// fifth reels of server data.
	/// </summary>
	private MelriRia.MachineTableType m_tableType;
	private MelriRia.MachineType m_machineType;
	/// <summary>
	/// Used only when parsing the server reply, to keep added symbols whose item id it knows and to
	/// map them to symbol identifiers.
	/// </summary>
	private MelriRia.HeightConfiguration m_heightConfiguration;
	private bool m_isTallWilds;
	private bool m_isStickyWilds;
	private readonly string DEFAULT_ODDS_ID = "DEFAULT";
	#endregion //Instance Variables

	#region Constructors

	public OddService(bool hasJackpot, MelriRia.MachineTableType tableType, MelriRia.MachineType machineType, bool isTallWilds, bool isSticky, MelriRia.HeightConfiguration heightConfiguration)
	{
		this.m_hasJackpot = hasJackpot;
		this.m_tableType = tableType;
		this.m_machineType = machineType;
		this.m_isTallWilds = isTallWilds;
		this.m_isStickyWilds = isSticky;
		this.m_heightConfiguration = heightConfiguration;
		loadDefaultOdds();
	}

	#endregion //Constructors

	#region Instance Methods

	/// <summary>
	/// Parsers whose unique names are sent in pollOdds and which receive matching sideExperiences
	/// entries from the reply; kept in insertion order, and duplicates are allowed.
	/// </summary>
	private List<MelriRia.ISideExperienceOdds> availableSideExperienceOdds = new List<MelriRia.ISideExperienceOdds>();
	/// <summary>
	/// Odds tables keyed by odds type from the server; empty while the defaults are in use, so
	/// getCurrentOdds then returns currentOdds unchanged.
	/// </summary>
	private Dictionary<OddsType, OddsTypeData> oddsTypeToOddsTypeData = new Dictionary<OddsType, OddsTypeData>();
	/// <summary>
	/// Null parsers are ignored. Call this before pollOdds for the parser to be named in the
	/// request, and before the reply arrives for it to be parsed.
	/// </summary>
	public void addSideExperienceParser(MelriRia.ISideExperienceOdds sideExperienceOddsToAdd)
	{
		if (sideExperienceOddsToAdd != null)
		{
			availableSideExperienceOdds.Add(sideExperienceOddsToAdd);
		}
	}

	/// <summary>
	/// Drops any server tables, rebuilds currentOdds from a built-in table and resets the odds id.
	/// Several table types share the 3x5 values: 1x3 when not CLASSIC, 4x5 when neither cascading
	/// nor tall-wild, 4x4x4x3x2 without tall wilds, and any unlisted type. In the 4x5 case CASCADE
	/// is checked before tall wilds.
	/// </summary>
	public void loadDefaultOdds()
	{
		oddsTypeToOddsTypeData.Clear();
		currentOdds = new OddsTypeData();

		switch (this.m_tableType)
		{
			case MachineTableType.TABLE_3X3:
				{
					CreateOddsOfType3x3(currentOdds.Odds);
					break;
				}
			case MachineTableType.TABLE_1X3:
				if (this.m_machineType == MachineType.CLASSIC)
				{
					CreateOddsOfType1x3(currentOdds.Odds);
				}
				else
				{ //MACHINE_TYPE.CASCADE
					CreateOddsOfType3x5(currentOdds.Odds);
				}
				break;
			case MachineTableType.TABLE_4X5:
                    if (this.m_machineType == MachineType.CASCADE)
				{
					CreateOddsOfType4x5Cascade(currentOdds.Odds);
				}
				else if (this.m_isTallWilds)
				{
					CreateOddsOfType3x5TallWilds(currentOdds.Odds);
				}
				else
				{
					CreateOddsOfType3x5(currentOdds.Odds);
				}
				break;
			case MachineTableType.TABLE_4X4X4X3X2:
				if (this.m_isTallWilds)
				{
					CreateOddsOfType4x4x4x3x2CascadingReels(currentOdds.Odds);
				}
				else
				{
					CreateOddsOfType3x5(currentOdds.Odds);
				}
				break;
			case MachineTableType.TABLE_3X5:
				if (this.m_isStickyWilds)
				{
					CreateOddsOfType3x5TallWilds(currentOdds.Odds);
				}
				else
				{
					CreateOddsOfType3x5(currentOdds.Odds);
				}
				break;
			case MachineTableType.TABLE_3X4X4X4X3:
				CreateOddsOfType3x4x4x4x3(currentOdds.Odds);
				break;
            default:
				CreateOddsOfType3x5(currentOdds.Odds);
				break;
		}
		this.m_gameOddsId = DEFAULT_ODDS_ID;
	}

	/// <summary>
	/// Appends five identical reel tables, one per loop pass, without clearing the list, so the
	/// caller passes the empty Odds list of a fresh OddsTypeData. The jackpot gets 5 when the
	/// machine has one and 0 otherwise; the other generators follow the same pattern with their own
	/// values.
	/// </summary>
	private void CreateOddsOfType3x5(List<OddsData> oddsList)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 16);
			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			oddsList.Add(reelOdds);
		}
	}

	private void CreateOddsOfType3x3(List<OddsData> oddsToLoadInto)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 43);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 80);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);

			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 50);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 50);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 30);
			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}
			oddsToLoadInto.Add(reelOdds);
		}
	}

	/// <summary>
	/// Same shape as the 3x5 table, but NORMAL_1 and NORMAL_2 are 25, NORMAL_8 is 85, bonus and
	/// scatter are 16 and wild is 15.
	/// </summary>
	private void CreateOddsOfType4x5Cascade(List<OddsData> oddsToLoadInto)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);

			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 15);
			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			oddsToLoadInto.Add(reelOdds);
		}
	}

	/// <summary>
	/// Differs from the cascade table only in bonus and scatter at 15 and wild at 13.
	/// </summary>
	private void CreateOddsOfType3x5TallWilds(List<OddsData> oddsList)
	{
		for (int i = 0; i < 5; ++i)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);

			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);

			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			oddsList.Add(reelOdds);
		}
	}

	/// <summary>
	/// Builds five reels with wild at 8, then sets wild to 0 on the fourth and fifth reels. The
	/// fixed indices 3 and 4 assume the list was empty on entry, so that they point at the entries
	/// just added.
	/// </summary>
	private void CreateOddsOfType4x4x4x3x2CascadingReels(List<OddsData> oddsList)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);

			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			oddsList.Add(reelOdds);
		}

		oddsList[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
		oddsList[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
	}


	private void CreateOddsOfType3x4x4x4x3(List<OddsData> oddsToLoadInto)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);

			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 15);
			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			// Reel index 1, the second reel, also gets an item-specific value of 9 for NORMAL_1
			// under the given item id, on top of the base NORMAL_1 value of 10.
			if (i == 1)
			{
				reelOdds.setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "item_01_4X3", 9);
			}
			oddsToLoadInto.Add(reelOdds);
		}
	}

	/// <summary>
	/// Sets only five normal symbols, wild and jackpot; scatter, bonus and NORMAL_6 to NORMAL_8
	/// keep whatever OddsData holds by default. The jackpot value here is 1 rather than 5.
	/// </summary>
	private void CreateOddsOfType1x3(List<OddsData> oddsToLoadInto)
	{
		for (int i = 0; i < 5; i++)
		{
			OddsData reelOdds = new OddsData();
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 1);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 5);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 40);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 80);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 120);
			reelOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, 3);

			if (this.m_hasJackpot)
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 1);
			}
			else
			{
				reelOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
			}

			oddsToLoadInto.Add(reelOdds);
		}
	}

	/// <summary>
	/// Joins the parsers' unique names with commas and no spaces, e.g. names A and B give "A,B"; an
	/// empty list gives an empty string.
	/// </summary>
	private string getSideExperienceOddsString(List<MelriRia.ISideExperienceOdds> sideExperienceOddsArray)
	{
		string resultString = string.Empty;
		if (0 < sideExperienceOddsArray.Count)
		{
			resultString += sideExperienceOddsArray[0].getOddsUniqueName();
		}
		for (int i = 1; i < sideExperienceOddsArray.Count; i++)
		{
			resultString = resultString + "," + sideExperienceOddsArray[i].getOddsUniqueName();
		}
		return resultString;
	}

	/// <summary>
	/// The request is sent asynchronously, and no odds change until getOddServerResponse runs.
	/// Booleans are sent through ToString, so as True or False, and enums by their names.
	/// </summary>
	public void pollOdds(MelriRia.IPlayer player, int lines)
	{
		ServerRequest request = Reporter.getStandardServerRequest(player);
		request.addFields(Reporter.makeStandardReport(player));

		request.addField("lines", lines);
		request.addField("machineType", this.m_machineType.ToString());
		request.addField("machineTableType", this.m_tableType.ToString());
		request.addField("istallwilds", this.m_isTallWilds.ToString());
		request.addField("isstickywilds", this.m_isStickyWilds.ToString());
		string sideExperiences = getSideExperienceOddsString(availableSideExperienceOdds);
		request.addField("sideExperiences", sideExperiences);
		request.sendRequest("getgameconstants.php", getOddServerResponse);
	}

	/// <summary>
	/// Returns DEFAULT until a reply carrying odds_id arrives, and again after any fallback to the
	/// defaults.
	/// </summary>
	public string getOddsId()
	{
		return m_gameOddsId;
	}

	/// <summary>
	/// Priority is overriding odds, then free spins, then regular spins; when none applies, as with
	/// the empty map after loadDefaultOdds, the previous currentOdds is returned. Each call in the
	/// overriding branch counts one spin. With MaxSpinsDuration 3, calls one to three return the
	/// overriding table as the count goes 1, 2, 3, and the fourth call falls through to the next
	/// check. The dictionary lookups cannot miss, because each check tests ContainsKey first.
	/// </summary>
	public OddsTypeData getCurrentOdds(SpinCounters spinCounters)
	{
		if (IsInSpecialOperation(spinCounters))
		{
			currentOdds = oddsTypeToOddsTypeData[OddsType.OverridingOdds];
			currentOdds.CurrentSpinCount++;
		}
		else if (IsInFreeSpins(spinCounters))
		{
			currentOdds = oddsTypeToOddsTypeData[OddsType.FreeSpinsOdds];
		}
		else if (IsInRegularSpins(spinCounters))
		{
			currentOdds = oddsTypeToOddsTypeData[OddsType.RegularSpinsOdds];
		}
		return currentOdds;
	}

	/// <summary>
	/// True while the overriding table exists, has a non-zero MaxSpinsDuration and its count has
	/// not reached that duration; a duration of 0 disables it.
	/// </summary>
	private bool IsInSpecialOperation(SpinCounters spinCounter)
	{
		bool isInSpecialOperation = false;

		if (this.oddsTypeToOddsTypeData.ContainsKey(OddsType.OverridingOdds))
		{
			OddsTypeData overridingOdds = this.oddsTypeToOddsTypeData[OddsType.OverridingOdds];
			isInSpecialOperation = ((overridingOdds.MaxSpinsDuration != 0) && (overridingOdds.CurrentSpinCount != overridingOdds.MaxSpinsDuration));

		}
		return isInSpecialOperation;
	}

	/// <summary>
	/// Needs a free-spins table and a non-null counter with at least one free spin left.
	/// </summary>
	private bool IsInFreeSpins(SpinCounters spinCounter)
	{
		bool isInFreeSpins = false;

		if (this.oddsTypeToOddsTypeData.ContainsKey(OddsType.FreeSpinsOdds))
		{
			isInFreeSpins = ((spinCounter != null) && (spinCounter.CurrentFreeSpins > 0));
		}
		return isInFreeSpins;
	}

	/// <summary>
	/// Any regular-spins table counts; the spin counters play no part here.
	/// </summary>
	private bool IsInRegularSpins(SpinCounters spinCounter)
	{
		bool isInRegularSpins = false;
		if (this.oddsTypeToOddsTypeData.ContainsKey(OddsType.RegularSpinsOdds))
		{
			isInRegularSpins = true;
		}

		return isInRegularSpins;
	}


	/// <summary>
	/// The sack odds follow whichever table getCurrentOdds or the reply last stored in currentOdds.
	/// </summary>
	public FlyingSackData getSackOdds()
	{
		return currentOdds.FlyingSackOdds;
	}

	private void onFinshLoadingOddsSuccessfully()
	{

	}
	private void onFinshLoadingOddsWithError()
	{

	}

	/// <summary>
	/// Callback for pollOdds. Expects a JSON reply with oddsInfo.spinsOddsList and a root
	/// addedsymbols array, plus optional sideExperiences and odds_id. Any exception ends in the
	/// catch below, which restores the built-in defaults: for example an unknown oddsType name in
	/// Enum.Parse, a duplicate oddsType rejected by Dictionary.Add, or a reply without a
	/// RegularSpinsOdds entry.
	/// </summary>
	private void getOddServerResponse(WWW www)
	{
		MelriRia.LogManager.sharedManager.Log("gameConstants:" + www.text);
		try
		{
			var o = new JSONObject(www.text);
			JSONObject jsonObjectOddInfo = o.GetField("oddsInfo");
			JSONObject jsonObjectSideExperiences = o.GetField("sideExperiences");
			if (jsonObjectOddInfo)
			{
				// A new map replaces the old one, so tables from an earlier reply do not survive.
				this.oddsTypeToOddsTypeData = new Dictionary<OddsType, OddsTypeData>();

				JSONObject jsonAllOddsArray = jsonObjectOddInfo.GetField("spinsOddsList");
				for (int oddsIndex = 0; oddsIndex < jsonAllOddsArray.Count; oddsIndex++)
				{
					JSONObject jsonOddsItem = jsonAllOddsArray[oddsIndex];
					JSONObject jsonOddProbabilityArray = jsonOddsItem.GetField("probabilitiesArray");
					OddsType oddsType = (OddsType)System.Enum.Parse(typeof(OddsType), jsonOddsItem.GetField("oddsType").str);
					// The int casts here and below truncate fractional numbers from the reply,
					// e.g. 2.9 becomes 2.
					int maxSpinsDuration = (int)jsonOddsItem.GetField("maxSpinsDuration").f;

					// Read from the root of the reply rather than from the list entry, so every
					// odds type gets the same added symbols per reel.
					JSONObject jsonSymbolsCollection = o.GetField("addedsymbols");

					List<OddsData> oddsOfType = new List<OddsData>();
					OddsTypeData oddTypeData = new OddsTypeData();
					FlyingSackData sackOdds = new FlyingSackData();
					oddTypeData.Type = oddsType;
					oddTypeData.Odds = oddsOfType;
					oddTypeData.MaxSpinsDuration = maxSpinsDuration;
					oddTypeData.FlyingSackOdds = sackOdds;
					// Stored before its reels are filled; the list it holds is filled by reference
					// below.
					this.oddsTypeToOddsTypeData.Add(oddsType, oddTypeData);

					Debug.Log(string.Format("oddsType={0}, maxSpinsDuration={1}", oddsType, maxSpinsDuration));
					// Each probabilitiesArray element is one reel. Positions 0 to 7 are NORMAL_1
					// to NORMAL_8, 8 is scatter, 9 bonus, 10 wild and 11 jackpot, which is read
					// only for jackpot machines.
					for (int i = 0; i < jsonOddProbabilityArray.Count; i++)
					{
						JSONObject JsonItemSpecificOdds = jsonOddProbabilityArray[i];

						OddsData itemOdds = new OddsData();
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, (int)JsonItemSpecificOdds[0].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, (int)JsonItemSpecificOdds[1].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, (int)JsonItemSpecificOdds[2].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, (int)JsonItemSpecificOdds[3].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, (int)JsonItemSpecificOdds[4].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (int)JsonItemSpecificOdds[5].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (int)JsonItemSpecificOdds[6].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (int)JsonItemSpecificOdds[7].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, (int)JsonItemSpecificOdds[8].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.BONUS, (int)JsonItemSpecificOdds[9].f);
						itemOdds.setOddForSymbol(OddsData.SYMBOLS.WILD, (int)JsonItemSpecificOdds[10].f);
						if (this.m_hasJackpot)
						{
							itemOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, (int)JsonItemSpecificOdds[11].f);
						}
						else
						{
							itemOdds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
						}
						// The added-symbols entry with the same index as the reel maps item ids to
						// values. Ids unknown to the height configuration are skipped; the rest
						// are set on the symbol their dimensions name.
						if (jsonSymbolsCollection[i] != null)
						{
							JSONObject symbolOddsJsonObject = jsonSymbolsCollection[i];
							if (symbolOddsJsonObject.keys != null)
							{
								foreach (string itemID in symbolOddsJsonObject.keys)
								{
									if (this.m_heightConfiguration.hasItemID(itemID))
									{
										SymbolDimensions symbolDimension = this.m_heightConfiguration.getSymbolDimensionByItemId(itemID);
										int symbolOdd = (int)symbolOddsJsonObject[itemID].f;
										itemOdds.setOddsForSymbol(symbolDimension.symbolIdentifier, itemID, symbolOdd);
									}
								}
							}
						}

						oddsOfType.Add(itemOdds);
					}
					// Like the built-in cascading-reels table, this clears wild on the fourth and
					// fifth reels, so this table type needs at least five reels in the reply.
					if (this.m_tableType == MelriRia.MachineTableType.TABLE_4X4X4X3X2)
					{
						oddsOfType[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
						oddsOfType[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
					}

					#region get Sack odds
					// sackprob sits under oddsInfo, so each odds type gets its own FlyingSackData
					// with the same values. Without it the sack data keep their defaults; if
					// reading any of the four fields throws, probability 0 and an interval of
					// int.MaxValue are set.
					JSONObject jsonFlyingSackProbability = jsonObjectOddInfo.GetField("sackprob");
					if (jsonFlyingSackProbability)
					{
						try
						{
							sackOdds.probability = (int)jsonFlyingSackProbability.GetField("prob").f;
							sackOdds.minIntervalBetweenSacks = (int)jsonFlyingSackProbability.GetField("interval").f;
							sackOdds.minWinAmount = (int)jsonFlyingSackProbability.GetField("minwin").f;
							sackOdds.maxWinAmount = (int)jsonFlyingSackProbability.GetField("maxwin").f;
						}
						catch (System.Exception)
						{
							Debug.LogError("flying sack failed getting odds");
							sackOdds.probability = 0;
							sackOdds.minIntervalBetweenSacks = int.MaxValue;
							sackOdds.minWinAmount = 0;
							sackOdds.maxWinAmount = 0;
						}
					}
					#endregion
				}
				// Each entry with a string type field goes to every registered parser whose unique
				// name equals that type; entries without such a field, and types with no parser,
				// are ignored.
				if (jsonObjectSideExperiences)
				{ //if we have side experiences in the call and they are an array

					if (jsonObjectSideExperiences.IsArray)
					{
						foreach (JSONObject oddsOption in jsonObjectSideExperiences.list)
						{ //check each jsonobject (representing an option) against the options we've got

							foreach (MelriRia.ISideExperienceOdds sideExperienceOptionToParse in availableSideExperienceOdds)
							{
								if (oddsOption.hasFieldOfType("type", JSONObject.Type.STRING))
								{
									if (string.Equals(oddsOption.GetField("type").str, sideExperienceOptionToParse.getOddsUniqueName()))
									{
										sideExperienceOptionToParse.Parse(oddsOption);
									}
								}
							}
						}
					}
				}

				// The regular-spins odds become current; a reply without them throws here and
				// falls back to the defaults.
				this.currentOdds = oddsTypeToOddsTypeData[OddsType.RegularSpinsOdds];
			}
			else
			{
				MelriRia.LogManager.sharedManager.LogError("failed getting contants!");
			}

			#region get oddsId
			// Applied whether or not oddsInfo was present, so a reply without oddsInfo keeps the
			// previous tables but can still change the odds id.
			JSONObject jsonFieldOddsId = o.GetField("odds_id");
			if (jsonFieldOddsId)
			{
				m_gameOddsId = jsonFieldOddsId.str;
			}
			#endregion
		}
		catch (Exception e)
		{
			Debug.Log(e.StackTrace);
			MelriRia.LogManager.sharedManager.LogError("failed getting contants!");
			// loadDefaultOdds also clears any partly built map and resets the odds id to DEFAULT.
			loadDefaultOdds();
		}
	}

	#endregion //Instance Methods
}
