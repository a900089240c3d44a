/*
 * Produces spin results with debug switches that override symbol and sack odds before the reel
 * grid is generated. The five setters only store flags, and getResultSet reads them on each call.
 * Each call builds new OddsData from every current odds entry, applies the enabled overrides to
 * those, and generates symbols from them. It then builds the ResultSet with a flying sack win and,
 * when sticky wilds apply, copies wilds from the previous result. Finally it stores a clone of the
 * result in lastResult, which the next call's sticky-wild step reads.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
	public class DebugSpinService : SpinService, IDebugSpinService
	{
		private bool debugScatter;
		private bool debugBonus;
		private bool debugWild;
		private bool debugJackpot;
		private bool debugSack;

		public DebugSpinService(MachineSettings machineSettings, MachineData machineData) : base(machineSettings, machineData)
		{
		}

		public void setScatterDebug(bool isEnabled)
		{
			debugScatter = isEnabled;
		}

		public void setBonusDebug(bool isEnabled)
		{
			debugBonus = isEnabled;
		}

		public void setWildDebug(bool isEnabled)
		{
			debugWild = isEnabled;
		}

		public void setJackpotDebug(bool isEnabled)
		{
			debugJackpot = isEnabled;
		}

		public void setSackDebug(bool isEnabled)
		{
			debugSack = isEnabled;
		}

		public override ResultSet getResultSet(int columns, int rows)
		{
			List<OddsData> odds = oddService.getCurrentOdds(spinCounters).Odds;

			// The overrides below edit these new OddsData objects, and only this list reaches the
			// symbol generator.
			List<OddsData> overridedOdds = odds.Select(oddsData => new OddsData(oddsData)).ToList();

			FlyingSackData sackOdds = new FlyingSackData(oddService.getSackOdds());

            // override odds debug
            if(debugScatter)
            {
                // Each enabled flag sets its symbol to the same value in every odds entry. With
                // several flags on, each symbol gets its own override.
                foreach(OddsData od in overridedOdds)
                {
                    od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 200);
                }
			}
			if(debugBonus)
			{
				foreach(OddsData od in overridedOdds)
				{
                    od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 200);
				}
			}
			if(debugWild)
			{
                foreach(OddsData od in overridedOdds)
                {
                    od.setOddForSymbol(OddsData.SYMBOLS.WILD, 200);
				}
			}
            if(debugJackpot)
            {
                foreach(OddsData od in overridedOdds)
                {
                    od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 20000);
                }
            }
            if(debugSack)
            {
				// Both values go into the FlyingSackData copy that is passed to GenerateSackWin
				// below.
				sackOdds.probability = 0;
                sackOdds.minIntervalBetweenSacks = 0;
            }

			string[][] columnStopsResult = symbolsGenerator.generate(columns, rows, overridedOdds, machineSettings.HEIGHT_CONFIGURATION); 
			ResultSet finalResultSet = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

			FlyingSackGenerator flyingSackGenerator = new FlyingSackGenerator();
			finalResultSet.flyingSackWinAmountBeforeMult = flyingSackGenerator.GenerateSackWin(sackOdds, 0);
			finalResultSet.setActualAndVisibleSymbols(columnStopsResult);

            // Sticky wilds
			if(machineSettings.ENABLE_STICKY_WILDS)
            {
				// Any cell that held WILD in the previous result is set to WILD here, in both
				// symbolIdentifier and itemIdentifier. The loops index the new grid with the old
				// grid's dimensions, so both grids must have the same shape.
				if(stickWilds && lastResult != null)
				{
					for(int j=0; j<lastResult.actualSymbols.Length; j++)
					{
						for(int k=0; k<lastResult.actualSymbols[j].Length; k++)
						{
							if(lastResult.actualSymbols[j][k].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
							{
								finalResultSet.actualSymbols[j][k].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
								finalResultSet.actualSymbols[j][k].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
							}
						}
					}
				}
			}

			// The clone is stored whether or not sticky wilds are enabled, so it always reflects
			// the latest spin.
			lastResult = finalResultSet.Clone();
			return finalResultSet;
		}
	}
}
