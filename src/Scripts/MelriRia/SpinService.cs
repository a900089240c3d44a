/*
 * Runs one spin end to end. It charges the player or consumes a free spin, builds a symbol grid
 * from the current odds, and can carry wilds over from the previous grid. Side experiences may
 * alter the grid before and after scoring, SpinResultsCalcualtor scores it, and winnings and score
 * are credited to the player. Counters shared across calls drive periodic odds polling, free spin
 * tracking and the flying sack interval. setPlayer must be called before spinning, because onSpin
 * uses the player for balance, score and polling.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class SpinService : ISpinService
{
	protected SymbolsGenerator 			symbolsGenerator;
	protected IOddsService 				oddService;
	protected SpinResultsCalcualtor 	spinResultsCalculator;
	protected FlyingSackGenerator 		sackGenerator;
	private IPlayer 					player;
	protected bool 						processingScatter = false;

	//Flag to indicate whether to match current spin with last spin result or not
	public bool stickWilds = false;

	//Data structure to store spin results from last spin for caculating sticky wild result for current spin
	protected MelriRia.ResultSet lastResult = null;

	protected MachineSettings machineSettings;
	protected IMachineData machineData;
	protected SpinCounters spinCounters;
	private int lineNumberScoreFactor_;

	public List<ISideExperience> sideExperiences = new List<ISideExperience>();

	public SpinService(MachineSettings machineSettings, IMachineData machineData)
	{
		lineNumberScoreFactor = 1;
		this.machineSettings = machineSettings;
		this.machineData = machineData;
		spinCounters = new SpinCounters();
		// Must exist before setupSideExperiences, which registers its parsers on this service.
		oddService = new OddService(machineSettings.JACKPOT_CONFIGURATION.hasJackpot, machineSettings.MACHINE_TABLE_TYPE, machineSettings.MACHINE_TYPE, machineSettings.IsTallWilds(), machineSettings.ENABLE_STICKY_WILDS, machineSettings.HEIGHT_CONFIGURATION);
		symbolsGenerator = new SymbolsGenerator();
		spinResultsCalculator = new SpinResultsCalcualtor(new PayTable(machineSettings), machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE);
		sackGenerator = new FlyingSackGenerator();
		setupSideExperiences();
	}

	/// <summary>
	/// Odds are re-polled on every 8th counted spin (8, 16, ...).
	/// </summary>
	private static int queryOddsAfterSpins = 8;

	public int lineNumberScoreFactor
	{
		get
		{
			return lineNumberScoreFactor_;
		}
		set
		{
			lineNumberScoreFactor_ = value;
		}
	}

	/// <summary>
	/// Each enabled side experience joins the list and hands its odds parser to the odds service,
	/// so later polled odds can feed it.
	/// </summary>
	private void setupSideExperiences()
	{
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
		{
			PuzzleSideExperience puzzleSideExperience = new PuzzleSideExperience ();
			sideExperiences.Add (puzzleSideExperience);
			oddService.addSideExperienceParser(puzzleSideExperience.getSideExperinceOddsParser ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
		{
			WildDragonSideExperience wildDragonSideExperience = new WildDragonSideExperience();
			sideExperiences.Add (wildDragonSideExperience);
			oddService.addSideExperienceParser (wildDragonSideExperience.getSideExperinceOddsParser ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
		{
			SymbolSideBarSideExperience symbolSideBarSideExperience = new SymbolSideBarSideExperience (machineSettings.MACHINE_TAG);
			sideExperiences.Add (symbolSideBarSideExperience);
			oddService.addSideExperienceParser (symbolSideBarSideExperience.getSideExperinceOddsParser ());
		}
	}

	/// <summary>
	/// The new service does not receive the side experience parsers registered in the constructor.
	/// </summary>
	public void setOddsService(IOddsService oddsService)
	{
		oddService = oddsService;
	}

	public void setPlayer(IPlayer player)
	{
		this.player = player;
		// Polls right away using the machine's configured line count; later polls in onSpin use
		// the line count of the spin instead.
		oddService.pollOdds(player, (int)machineSettings.NUMBER_OF_LINES);
	}


	public ResultSet getLastResultSet()
	{
		return lastResult;
	}

	/// <summary>
	/// The grid comes from the current odds for these counters; the sack amount depends on the sack
	/// odds and the spins since the last sack.
	/// </summary>
	public virtual ResultSet getResultSet(int columns,int rows)
	{
		List<OddsData> unalteredOdds = oddService.getCurrentOdds(spinCounters).Odds;
		ResultSet resultSet = new ResultSet (machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
		resultSet.setActualAndVisibleSymbols (symbolsGenerator.generate (columns, rows, unalteredOdds, machineSettings.HEIGHT_CONFIGURATION));

		if (machineSettings.ENABLE_FLYING_SACK)
		{
			resultSet.flyingSackWinAmountBeforeMult = sackGenerator.GenerateSackWin (oddService.getSackOdds (), spinCounters.NumOfSpinsBetweenFlyingSack);
		}
		else
		{
			resultSet.flyingSackWinAmountBeforeMult = 0;
		}

		// Wilds stick only when the setting is enabled, stickWilds is set (onSpin sets it on free
		// spins) and a previous grid exists. Each cell that held a wild last time becomes wild
		// again, both its identifier and its item name.
		if (machineSettings.ENABLE_STICKY_WILDS && stickWilds && lastResult != null)
		{
			for (int i = 0; i < lastResult.actualSymbols.Length; i++)
			{
				for (int j = 0; j < lastResult.actualSymbols [i].Length; j++)
				{
					if (lastResult.actualSymbols [i] [j].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
					{
						resultSet.actualSymbols [i] [j].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
						resultSet.actualSymbols [i] [j].itemIdentifier = OddsData.SYMBOLS.WILD.ToString ();
					}
				}
			}
		}

		// Captured after sticky wilds are applied, so wilds keep sticking across consecutive free
		// spins.
		lastResult = resultSet.Clone();

		return resultSet;
	}

	public void addInitialSideExperienceData(ResultSet result)
	{
		foreach (ISideExperience sideExper in this.sideExperiences)
		{
			sideExper.addSideExperienceInitialData(result);
		}
	}

	public int getCurrentFreeSpins()
	{
		return spinCounters.CurrentFreeSpins;
	}

	public ISpinResult spin(int bet, int lines)
	{
		// We want to do a normal spin
		return onSpin(bet, lines, true);
	}

	public bool hasFollowUpSpin()
	{
		return (0 < spinCounters.CurrentFreeSpins);
	}

	/* Slot related items */
	private ISpinResult onSpin(int spinValue, int lines, bool incrementCounter)
	{
		// Kept separately so free spins can report zero cost to side experiences and analytics.
		int spinCost = spinValue * lines;

		if (incrementCounter)
		{
			spinCounters.NumOfSpins++;
			spinCounters.NumOfSpinsBetweenFlyingSack++;

			// Polling uses this spin's line count.
			if (spinCounters.NumOfSpins % queryOddsAfterSpins == 0)
			{
				oddService.pollOdds(player, lines);
			}
		}

		// If we have free spins
		if (0 < spinCounters.CurrentFreeSpins)
		{
			// A free spin costs nothing, uses up one free spin and turns sticky wilds on; a paid
			// spin deducts bet times lines and turns them off. Because this check runs before
			// scoring, free spins won on this spin start with the next one.
			spinCost = 0;
			spinCounters.CurrentFreeSpins--;
			stickWilds = true;
		}
		else
		{
			player.addBalance(-1 * spinValue * lines);
			stickWilds = false;
		}

		MachineTableDimensions machineDimensions = machineSettings.GetMachineTableDimensions();

		// We generate the result
		ResultSet result = getResultSet(machineDimensions.numOfColumns, machineDimensions.numOfRows);

		// Side experiences may change the grid before scoring; they receive the counted spin
		// number and whether this is a free spin.
		foreach (ISideExperience sideExper in this.sideExperiences)
		{
			sideExper.ModifyResultSetBeforeCalculation(result, spinCounters.NumOfSpins, stickWilds);
		}

		SpinResult calculatedResult = spinResultsCalculator.calculate(result, spinValue, lines, machineData.Jackpot, result.flyingSackWinAmountBeforeMult);

		calculatedResult.odds_id = oddService.getOddsId ();

		// For tracking our current status, is there any scatter to increment
		if (calculatedResult.hasScatter)
		{
			// Free spins from a scatter are added after this spin's decrement; hasFollowUpSpin
			// reports them.
			spinCounters.CurrentFreeSpins += calculatedResult.freeSpins;
		}

		// We need to check if we have a flying sack
		if (calculatedResult.shouldDisplayFlyingSack)
		{
			// The sack interval restarts only when a sack was paid.
			spinCounters.NumOfSpinsBetweenFlyingSack = 0;
		}

		// Side Experiences stuff
		foreach (ISideExperience sideExper in this.sideExperiences)
		{
			// Each side experience sees the scored grid and the spin cost, which is 0 on free
			// spins; a completed one adds its reward to the win and is then reset.
			sideExper.ModifyResultSetAfterCalculation(calculatedResult.resultSet, spinCost, stickWilds);
			if (sideExper.canCompleteExperience())
			{
				long sideWinRewards = sideExper.getReward();
				calculatedResult.winAmount += sideWinRewards;
				calculatedResult.sideExperincesWins += sideWinRewards;
				sideExper.Reset();
			}
		}

		// Adding winning
		player.addBalance(calculatedResult.winAmount);
		
		// Score does not depend on whether the spin was free; for example, bet 10 × 20 lines ×
		// factor 1 gives 200.
		player.addScore(spinValue * lines * lineNumberScoreFactor);
		calculatedResult.score = spinValue * lines * lineNumberScoreFactor;
		
		// To track our level ups, not the best place, but needed for now
		if (LevelComponent.shouldLevelUp(player))
		{
			calculatedResult.hasLevelUp = true;
			// Checked after balance and score are updated, so this spin's gains count toward
			// leveling.
			calculatedResult.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
		}

		AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(player, calculatedResult, lines, spinCost, calculatedResult.odds_id));
		
		return calculatedResult;

	}

	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool isFollowUpSpinScatter()
	{
		return true;
	}
}
