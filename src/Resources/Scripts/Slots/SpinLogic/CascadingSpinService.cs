/*
 * Runs the spin sequence for a cascading slot machine. A paid or free spin draws a fresh grid.
 * While a grid pays on lines, its winning symbols are removed, the survivors drop down, the gaps
 * are refilled and the new grid is scored again. State kept between calls (hasCascaded,
 * previousResult, previousWinningList, sessionWinnings) links the steps, so each call to spin
 * either starts a new sequence or continues the pending one. setPlayer must be called before spin,
 * because every step credits the player and the final step reports the accumulated total, big-win
 * tier, score and level-up.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

/**
 * Services the spin request and calculate the spin result
 */
public class CascadingSpinService : ISpinService
{
    protected SymbolsGenerator symbolsGenerator;
    protected IOddsService      oddService;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;

    protected MachineSettings machineSettings;
    protected IMachineData machineData;
    private IPlayer player;

    protected SpinCounters  spinCounters;


    /// <summary>
    /// Sum credited across the current sequence. It is reset only when a new sequence begins and is
    /// reported as the final step's winAmount.
    /// </summary>
    private long sessionWinnings;
    /// <summary>
    /// Grid of the previous step. The next cascade step collapses its actualSymbols.
    /// </summary>
    private ResultSet previousResult;
    /// <summary>
    /// True while the last step had line wins. It makes the next spin call continue the cascade
    /// instead of charging a new bet.
    /// </summary>
    private bool    hasCascaded = false;
    /// <summary>
    /// Winning lines of the previous step, whose positions are cleared from previousResult on the
    /// next cascade step.
    /// </summary>
    private List<LineWinData> previousWinningList;
    /// <summary>
    /// Total bet of the sequence, or 0 when the sequence began on a free spin. It is kept across
    /// cascade steps for the analytics report on the final step.
    /// </summary>
    private int totalBet;

    /// <summary>
    /// Odds are refreshed on every POLL_POINT-th counted spin. With 8, that is spins 8, 16, 24 and
    /// so on.
    /// </summary>
    private static int POLL_POINT = 8;

    private int _lineNumberScoreFactor = 1;
    public int lineNumberScoreFactor {
        get { return _lineNumberScoreFactor; }
        set { _lineNumberScoreFactor = value; }
    }

    /// <summary>
    /// Builds the odds service, symbol generator, results calculator (with a CascadingPayTable for
    /// this layout) and sack generator from the settings. The player stays unset until setPlayer is
    /// called.
    /// </summary>
    public CascadingSpinService(MachineSettings machineSettings, IMachineData machineData)
    {
        this.machineData = machineData;
        this.machineSettings = machineSettings;

        spinCounters = new SpinCounters();
        oddService = new OddService(machineSettings.JACKPOT_CONFIGURATION.hasJackpot,
                                    machineSettings.MACHINE_TABLE_TYPE,
                                    machineSettings.MACHINE_TYPE,
                                    machineSettings.IsTallWilds(),
                                    machineSettings.ENABLE_STICKY_WILDS,
                                    machineSettings.HEIGHT_CONFIGURATION);
        symbolsGenerator = new SymbolsGenerator();
        spinResultsCalculator = new SpinResultsCalcualtor(new CascadingPayTable(machineSettings),
                                                          machineSettings.LOWEST_BONUS_DENOMINATION,
                                                          machineSettings.BONUS_CONFIGURATION,
                                                          machineSettings.GetMachineTableDimensions(),
                                                          machineSettings.MACHINE_TABLE_TYPE);
        sackGenerator = new FlyingSackGenerator();
    }

    /// <summary>
    /// Replaces the odds service built in the constructor. Call it before setPlayer so that the
    /// initial poll goes to the replacement.
    /// </summary>
    public void setOddsService(IOddsService oddsService)
    {
        this.oddService = oddsService;
    }

    /// <summary>
    /// Required before the first spin. It stores the player and polls odds once for the machine's
    /// configured line count.
    /// </summary>
    public void setPlayer(IPlayer player)
    {
        this.player = player;
        oddService.pollOdds(player, (int)machineSettings.NUMBER_OF_LINES);
    }

    /// <summary>
    /// Draws a full columns x rows grid from the current odds. When the flying sack is enabled, it
    /// also generates a sack win from the count of spins since the last sack and stores it on the
    /// result set before multiplier.
    /// </summary>
    public virtual ResultSet getResultSet(int columns, int rows)
    {
        List<OddsData> odds = oddService.getCurrentOdds(spinCounters).Odds;

        ResultSet results = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
        results.setActualAndVisibleSymbols(symbolsGenerator.generate(columns, rows, odds, machineSettings.HEIGHT_CONFIGURATION));
        
        if (machineSettings.ENABLE_FLYING_SACK)
        {
            results.flyingSackWinAmountBeforeMult =  sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinCounters.NumOfSpinsBetweenFlyingSack);
        }
        else
        {
            results.flyingSackWinAmountBeforeMult = 0;
        }
        return results;
    }

    /// <summary>
    /// newSet is the same array as resultSet, so winning positions are nulled in the caller's grid,
    /// and the later survivor scan of resultSet relies on that. removeList keeps each position once
    /// even when it belongs to several lines, so the per-reel counts are not inflated. Each
    /// returned reel has nulls in its first removePerReel[r] slots, followed by the survivors in
    /// their original order. For example, a 3-row reel with a win at row 1 becomes [null, row0,
    /// row2].
    /// </summary>
    public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<LineWinData> lineWins)
    {
        ResultSymbolData[][] newSet = resultSet;
        List<Vector2> removeList = new List<Vector2>();

        foreach (LineWinData lineWin in lineWins)
        {
            foreach (Vector2 index in lineWin.winningSymbols)
            {
                newSet[(int)index.x][(int)index.y] = null;

                if (!removeList.Contains(index))
                {
                    removeList.Add(index);
                }
            }
        }

        int[] removePerReel = new int[resultSet.Length];
        foreach (Vector2 index in removeList)
        {
            removePerReel[(int)index.x]++;
        }

        ResultSymbolData[][] collapsedSet = new ResultSymbolData[resultSet.Length][];

        for (int r = 0; r < collapsedSet.Length; r++)
        {
            collapsedSet[r] = new ResultSymbolData[resultSet[r].Length];
        }


        for (int r = 0; r < newSet.Length; r++)
        {
            int numremoved = removePerReel[r];

            for (int i = 0; i < removePerReel[r]; i++)
            {
                collapsedSet[r][i] = null;
            }

            List<ResultSymbolData> valid = new List<ResultSymbolData>();

            for (int j = 0; j < resultSet[r].Length; j++)
            {
                if (resultSet[r][j] != null)
                {
                    valid.Add(resultSet[r][j]);
                }
            }

            int index = numremoved;

            for (int j = 0; j < valid.Count; j++)
            {
                collapsedSet[r][index] = valid[j];
                index++;
            }
        }

        return collapsedSet;
    }

    /// <summary>
    /// Entry point for every spin, including cascade steps and free spins. The counters and polling
    /// advance only on calls that start a new sequence.
    /// </summary>
    public ISpinResult spin(int bet, int lines)
    {
        return getSpinResult(bet, lines, isInitialSpin: true);
    }

    /// <summary>
    /// True when a cascade step is pending or free spins remain. getSpinResult uses it to mark the
    /// last step of a sequence.
    /// </summary>
    public bool hasFollowUpSpin()
    {
        if (0 < spinCounters.CurrentFreeSpins || hasCascaded)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A pending cascade takes precedence. The follow-up counts as a scatter spin only when no
    /// cascade is pending and free spins remain.
    /// </summary>
    public bool isFollowUpSpinScatter()
    {
        if (hasCascaded)
            return false;

        if (0 < spinCounters.CurrentFreeSpins)
        {
            return true;
        }

        return false;
    }

    public int getCurrentFreeSpins()
    {
        return  spinCounters.CurrentFreeSpins;
    }

    private CascadingSpinResult getSpinResult(int betForOneLine, int lines, bool isInitialSpin = false)
    {
        ResultSet results;

        // A new sequence starts only when no cascade is pending. Otherwise the previous grid is
        // collapsed and refilled.
        if (!hasCascaded)
        {
            sessionWinnings = 0;

            if (isInitialSpin)
            { 
                spinCounters.NumOfSpins++;
                spinCounters.NumOfSpinsBetweenFlyingSack++;
                if (spinCounters.NumOfSpins % POLL_POINT == 0)
                { //Poll less frequently. 
                    oddService.pollOdds(player, lines);
                }
            }

            totalBet = betForOneLine * lines;

            // A free spin costs nothing: totalBet becomes 0 and one free spin is used up.
            // Otherwise the full bet, betForOneLine * lines, is taken from the balance.
            if (0 < spinCounters.CurrentFreeSpins)
            {
                totalBet = 0;
                spinCounters.CurrentFreeSpins--;
            }
            else
            {
                player.addBalance(-betForOneLine * lines);
            }

            MachineTableDimensions dims = machineSettings.GetMachineTableDimensions();
            results         = getResultSet(dims.numOfColumns, dims.numOfRows);
        }
        else
        {
            ResultSymbolData[][] newresults = collapseResultSet(previousResult.actualSymbols, previousWinningList);

            // The collapsed grid, with nulls at the top of each reel, goes to the generator
            // together with the current odds to produce the next grid.
            ResultSymbolData[][] resultsArray = symbolsGenerator.generate(newresults, oddService.getCurrentOdds(null).Odds);

            results = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
            results.setResultSymbols(resultsArray);
            // The sack win drawn at the start of the sequence is carried through every cascade
            // step so that the final step can pay it.
            results.flyingSackWinAmountBeforeMult = previousResult.flyingSackWinAmountBeforeMult;
        }

        ISpinResult spinresult;

        // This first pass uses 0 for the sack amount, so a step that keeps cascading never pays
        // the sack.
        spinresult = spinResultsCalculator.calculate(results, betForOneLine, lines, machineData.Jackpot, 0, false);

        CascadingSpinResult result = new CascadingSpinResult(spinresult);

        // No line wins ends the sequence. The grid is scored again with the sack amount, that win
        // is credited, and winAmount is replaced by the total of all steps.
        if (result.lineWinsList.Count == 0)
        {
            hasCascaded = false;

            spinresult = spinResultsCalculator.calculate(results, betForOneLine, lines, machineData.Jackpot, results.flyingSackWinAmountBeforeMult); //Add the flying sack prize
            result = new CascadingSpinResult(spinresult);
            player.addBalance(result.winAmount);
            sessionWinnings += result.winAmount;

            result.winAmount = sessionWinnings;

            //Calculate Winning Type
            float fullBet = betForOneLine * lines;
            // The tier comes from the sequence total divided by the full bet, even on free spins.
            // For example, 10 per line on 20 lines gives 200, and a total of 3400 is 17x, which is
            // MEGA_WIN. Below 8x, the calculator's tier is kept.
            float mult = result.winAmount/fullBet;
            if (mult >= 24)
                result.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
            else if (mult >= 16)
                result.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
            else if (mult >= 8)
                result.bigWinType = BIG_WIN_TYPE.BIG_WIN;

            AnalyticsManager.sharedManager().reportEvent("SPIN", Reporter.makeSpinReport(player, result, lines, totalBet, oddService.getOddsId())); 
            // Score grows by betForOneLine * lines rather than totalBet, so free spins add score
            // too.
            player.addScore(betForOneLine * lines);
            result.score = betForOneLine * lines;

            if (LevelComponent.shouldLevelUp(player)) //Check if level is going to Up
            {
                result.hasLevelUp = true;
                result.levelUpAmount = LevelComponent.getLevelUpBonus(player.getLevel());
            }

        }
        else
        {
            // Line wins mean another step follows. This step's win is credited now, and the tier
            // is held back until the final step.
            hasCascaded = true;
            result.hasCascade = true;
            result.bigWinType = BIG_WIN_TYPE.NONE;

            player.addBalance(result.winAmount);
            sessionWinnings += result.winAmount;
        }

        previousWinningList = result.lineWinsList;

        // Free spins won on any step, whether cascading or final, are added to the counter.
        if (result.hasScatter)
        {
            spinCounters.CurrentFreeSpins += result.freeSpins;
        }

        // Showing the sack restarts the count of spins between sacks, which feeds the sack
        // generator.
        if (result.shouldDisplayFlyingSack)
        {
            spinCounters.NumOfSpinsBetweenFlyingSack = 0;
        }
                
        
        // Checked after hasCascaded and the free-spin counter are updated, so the flag reflects
        // both.
        if (!hasFollowUpSpin()) // Check if last
        {
            result.isLastInSequence = true;
        }
        else
        {
            result.isLastInSequence = false;
        }

        result.odds_id = oddService.getOddsId();
        // Kept for collapseResultSet on the next call if this step cascaded.
        previousResult = result.resultSet;
        return result;
    }

    public void addInitialSideExperienceData(ResultSet results)
    {
       // Nothing to do here.
    }
}

namespace MelriRia
{
    /// <summary>
    /// Payout table indexed by symbol value. Each row holds that symbol's payouts: five entries for
    /// the 3x5 and 4x5 layouts and three for 3x3. Low and high payout thresholds are kept
    /// alongside.
    /// </summary>
    public class CascadingPayTable : IPayTable
    {
        int[][] _tableData;
        public int[][] tableData
        {
            get { return _tableData; }
            private set { _tableData = value; }
        }

        int _lowPayoutThreshold;
        public int lowPayoutThreshold
        {
            get { return _lowPayoutThreshold; }
            private set { _lowPayoutThreshold = value; }
        }

        int _highPayoutThreshold;
        public int highPayoutThreshold
        {
            get { return _highPayoutThreshold; }
            private set { _highPayoutThreshold = value; }
        }

        /// <summary>
        /// Allocates one row slot per symbol and fills the rows for the machine's layout. Any other
        /// layout uses the 3x5 values.
        /// </summary>
        public CascadingPayTable(MachineSettings machineSettings)
        {
            tableData = new int[OddsData.SYMBOLS_NUM][];

            switch (machineSettings.MACHINE_TABLE_TYPE)
            {
                case MachineTableType.TABLE_3X5:
                    init3x5();
                    break;
             
                case MachineTableType.TABLE_4X5:
                    init4x5();
                    break;
                case MachineTableType.TABLE_3X3:
                    init3x3();
                    break;

                default:
                    init3x5();
                    break;
            }

            LogManager.sharedManager.Log("PayTable Created: \n" + ToString());
        }

        private void init3x5() 
        {
            fillAtIndex(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600  });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400  });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200  });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150  });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7 , 30, 100  });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5 , 20, 60}  );
            fillAtIndex(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3 , 10, 40 } );
            fillAtIndex(OddsData.SYMBOLS.SCATTER, new int[] {  0, 0,  5,  10,  15  } );
            fillAtIndex(OddsData.SYMBOLS.BONUS, new int[] {  0, 0,  1,  2,  3  } );
            fillAtIndex(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
            fillAtIndex(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }

        private void init4x5()
        {
            fillAtIndex(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 25, 200, 600 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 400 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 100, 200 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 40, 150 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 7, 25, 120 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 5, 15, 80 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 3, 10, 50 });
            fillAtIndex(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 30 });
            fillAtIndex(OddsData.SYMBOLS.SCATTER, new int[] {  0, 0,  5,  10,  15  });
            fillAtIndex(OddsData.SYMBOLS.BONUS, new int[] {  0, 0,  1,  2,  3  });
            fillAtIndex(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
            fillAtIndex(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }

        private void init3x3()
        {
            fillAtIndex(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 6, 60});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 40});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 4, 30});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 15});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 8});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 2});
            fillAtIndex(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 1});
            fillAtIndex(OddsData.SYMBOLS.SCATTER, new int[] {  0, 0,  5});
            fillAtIndex(OddsData.SYMBOLS.BONUS, new int[] {  0, 0,  1});
            fillAtIndex(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 150 });
            fillAtIndex(OddsData.SYMBOLS.JACKPOT, new int[3] { 0, 0, 0 });
            lowPayoutThreshold = 5;
            highPayoutThreshold = 20;
        }

        /// <summary>
        /// Writes one line per symbol: the symbol name followed by its comma-separated payouts.
        /// </summary>
        public override string ToString()
        {
            string table = string.Empty;

            for (int s = 0; s < tableData.Length; s++)
            {
                OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)s;
                table += symbol + " ";
                for (int i = 0; i < tableData[s].Length; i++)
                {
                    table += tableData[s][i] + ",";
                }
                table += "\n";
            }
            return table;
        }

        /// <summary>
        /// Copies the payouts into a new row at the slot given by the symbol's integer value, so
        /// later changes to the passed array do not reach the table.
        /// </summary>
        private void fillAtIndex(OddsData.SYMBOLS symbol, int[] payouts)
        {
            int index = (int)symbol;
            tableData[index] = new int[payouts.Length];
            for (int i = 0; i < payouts.Length; i++)
            {
                tableData[index][i] = payouts[i];
            }
        }
    }

}
