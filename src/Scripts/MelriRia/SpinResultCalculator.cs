/*
 * Turns a generated symbol grid into a SpinResult. First it pays scatter, bonus and jackpot
 * symbols by how many appear anywhere on the reels. Then it walks each active payline from its
 * first column, extending the run while symbols match or are wild, and pays the run from the pay
 * table scaled by the bet. A flying sack amount is then added, and the total win relative to bet
 * times lines picks a big-win tier. The pay table, line definitions and bonus generators are built
 * once in the constructor and reused by every calculate call.
 */
using System;
using System.Collections.Generic;
using MelriRia;


public class SpinResultsCalcualtor
{
	private IPayTable payTable;
	private BonusScoreGenerator bonusScoreGenerator;
	private FixedOptionBonusScoreGenerator fixedOptionBonusScoreGenerator;
	private LineDefinitions lineDefinitions;
	/// <summary>
	/// These symbols are paid by count anywhere on the grid instead of along lines; they also end a
	/// line run, and a line led by one of them is skipped.
	/// </summary>
	private List<OddsData.SYMBOLS> specialSymbols  = new List<OddsData.SYMBOLS>{ OddsData.SYMBOLS.SCATTER,
																			OddsData.SYMBOLS.BONUS, 
																			OddsData.SYMBOLS.JACKPOT};
	private MachineTableDimensions machineDimensions;
	private BonusConfiguration bonusConfiguration;

	public SpinResultsCalcualtor(IPayTable paytable, int lowestBonusDenomination, BonusConfiguration bonusConfig, MachineTableDimensions machineDimensions, MachineTableType machineTableType)
	{
		payTable            = paytable;
		bonusConfiguration  = bonusConfig;
		lineDefinitions     = new LineDefinitions(machineTableType);
		bonusScoreGenerator = new BonusScoreGenerator(lowestBonusDenomination);
		// This generator exists only when the flag is set, and calculate checks the same flag
		// before using it.
		if (bonusConfig.fixedOptionBonus)
		{
			fixedOptionBonusScoreGenerator = new FixedOptionBonusScoreGenerator(bonusConfig.fixedOptionBonusType);
		}
		this.machineDimensions = machineDimensions;
	}
	
	/// <summary>
	/// Convenience overload that always evaluates special symbols.
	/// </summary>
	public SpinResult calculate( ResultSet resultSet, int bet, int numberOfLines, long jackpot, int sackWinAmountBeforeMult)
	{
		return calculate(resultSet, bet, numberOfLines, jackpot, sackWinAmountBeforeMult, true);
	}

	public SpinResult calculate(ResultSet resultSet, int bet, int numberOfLines, long jackpot, int sackWinAmountBeforeMult, bool useSpecialWins)
	{
		SpinResult result = new SpinResult(resultSet);
		
		result.bet = bet;
		if (useSpecialWins)
		{
			foreach (OddsData.SYMBOLS symbol in specialSymbols)
			{
				int numberOfAppearances = 0;
				List<UnityEngine.Vector2> positions =  new List<UnityEngine.Vector2>();
				// Scans every reel up to its configured length and records each cell holding the
				// current special symbol.
				for (int i=0; i<resultSet.actualSymbols.Length; i++)
				{
					for (int j=0; j<machineDimensions.reelLengths[i]; j++)
					{
						if (resultSet.actualSymbols[i][j].symbolIdentifier == (int)symbol)
						{
							numberOfAppearances++;
							positions.Add(new UnityEngine.Vector2(i,j));
						}
					}
				}
				
				// The count is capped at the column count so it stays a valid pay table index; for
				// example, 7 scatters on a 5-column machine pay as 5.
				if (machineDimensions.numOfColumns < numberOfAppearances)
				{
					numberOfAppearances = machineDimensions.numOfColumns;
				}
				if (0 < numberOfAppearances)
				{
					// Here the row is indexed by count minus one, so index 0 means one appearance.
					// The value is not scaled by bet: scatter uses it as a free spin count, bonus
					// as a multiplier and jackpot as a share of the jackpot.
					long amountToWin = (long)payTable.tableData[(int)symbol][numberOfAppearances-1];					
					if (0 < amountToWin)
					{
						//If payout amount is available, do earning calculation
						LineWinData specialWinData = new LineWinData(0, positions, amountToWin, symbol);
						result.addSpecialWin(specialWinData);
						result.hasSpecailSymbols = true;
						if (symbol == OddsData.SYMBOLS.SCATTER)
						{
							result.hasScatter = true;
							result.freeSpins = (int)amountToWin;
						}
						else if (symbol == OddsData.SYMBOLS.BONUS)
						{
							//Calculate result for bonus game
							BonusResult bonusResult = new BonusResult ();
							if (!bonusConfiguration.fixedOptionBonus)
							{
								bonusResult.bonusScore = bonusScoreGenerator.GenerateBonusScore();
							}
							else
							{
								bonusResult.bonusScore = fixedOptionBonusScoreGenerator.GenerateBonusScore();
							}
							// Example: score 3, amountToWin 2 and bet 10 give a bonusWin of 60.
							bonusResult.bonusWin = bonusResult.bonusScore * amountToWin * bet;
							bonusResult.bonusMultiplier = (int) amountToWin;
							
							//SpinResult definition
							result.hasBonus = true;
							result.bonusResult = bonusResult;
							result.winAmount += bonusResult.bonusWin;
						}
						else if (symbol == OddsData.SYMBOLS.JACKPOT)
						{
							//SpinResult definition
							result.hasJackpot = true;
							// Integer math with the multiply before the divide: a jackpot of 1000
							// yields 500 for amountToWin 1 and 1000 for amountToWin 2.
							long jackpotWin = jackpot * amountToWin / 2;
							result.jackpotWin = jackpotWin;
							result.winAmount += jackpotWin;
						}
					}
				}
			}
		}
		
		//Calculate for each win line
		for (int i=0; i<numberOfLines; i++)
		{						
			// Each line is an array of (column, row) positions, one per column; the first position
			// supplies the starting symbol.
			UnityEngine.Vector2[] currentLine = lineDefinitions.lines[i];
			int curSymbol = resultSet.actualSymbols[(int)currentLine[0].x][(int)currentLine[0].y].symbolIdentifier;
			//Check wild start
			bool isWild = curSymbol == (int)OddsData.SYMBOLS.WILD;
			// Counts matching columns after the first, so a run of three symbols ends with 2.
			int numberOfAppearances = 0;
			
			for (int j=1; j<machineDimensions.numOfColumns; j++)
			{
				int nextColumnSymbol = resultSet.actualSymbols[(int)currentLine[j].x][(int)currentLine[j].y].symbolIdentifier;
				bool isMatch     = nextColumnSymbol == curSymbol;
				bool isNextWild  = nextColumnSymbol == (int)OddsData.SYMBOLS.WILD;
				bool isSpecial   = specialSymbols.Contains((OddsData.SYMBOLS)nextColumnSymbol);

				// A cell extends the run if it is wild, equals the current symbol, or everything
				// so far is wild; a special symbol always ends the run.
				if ((isNextWild || isMatch || isWild) && !isSpecial)
				{
					numberOfAppearances++;
					// A wild-led run adopts its first non-wild symbol as the paying symbol; for
					// example, WILD, WILD, CHERRY, CHERRY pays CHERRY with 3 appearances. An
					// all-wild line pays as WILD.
					if (isWild && !isNextWild)
					{
						curSymbol = nextColumnSymbol;
						isWild = false;
					}
				}
				else
				{
					break;
				}
			}
			
			// Lines whose symbol is special were already paid by count above, so they are skipped.
			if (specialSymbols.Contains((OddsData.SYMBOLS)curSymbol))
			{
				continue;
			}
			
			// Unlike the special-symbol lookup, this index is run length minus one, and the value
			// is multiplied by bet; a zero entry, for example for a short run, drops the line.
			long amountToWin = payTable.tableData[curSymbol][numberOfAppearances] * bet;
			
			if (amountToWin == 0)
			{
				continue;
			}
			
			List<UnityEngine.Vector2> positions = new List<UnityEngine.Vector2>();
			// Using <= includes the starting column, so positions holds the full run length.
			for (int j=0; j<=numberOfAppearances; j++)
			{
				positions.Add(currentLine[j]);
			}
			LineWinData lineWinData = new LineWinData(i, positions, amountToWin, (OddsData.SYMBOLS)curSymbol);
			
			result.addLineWin( lineWinData );
			result.winAmount += amountToWin;
			result.lineWinAmount += amountToWin;			
		}
		
		if (0 < sackWinAmountBeforeMult)
		{
			// The sack scales with total bet, computed in long; for example, 5 × 20 lines × bet 10
			// = 1000.
			result.flyingSackWinAmount = ((long)sackWinAmountBeforeMult * (long)numberOfLines * bet);
			result.shouldDisplayFlyingSack = true;
		}
		else
		{
			result.flyingSackWinAmount = 0;
			result.shouldDisplayFlyingSack = false;
		}
	
		result.winAmount += result.flyingSackWinAmount;

		// Calculate if this is a big win and which kind
		float winMultiplier = (float)result.winAmount/(bet * numberOfLines);

		// The multiplier covers line, bonus, jackpot and sack wins; for example, 2000 won on bet
		// 10 × 25 lines gives 8, which is BIG_WIN. Tiers are checked from highest down, and below
		// 8 bigWinType is left unset.
		if (24 <= winMultiplier)
		{
			result.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
		}
		else if (16 <= winMultiplier)
		{
			result.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
		}
		else if (8 <= winMultiplier)
		{
			result.bigWinType = BIG_WIN_TYPE.BIG_WIN;
		}
		
		result.lowPayoutThreshold = payTable.lowPayoutThreshold;
		result.highPayoutThreshold = payTable.highPayoutThreshold;

		return result;
	}
}
