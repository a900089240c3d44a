/*
 * Produces spin results like its cascading base class, but five setters can turn on debug flags
 * that change the odds before symbols are drawn. Each getResultSet call reads the flags at that
 * moment, builds its own odds list and sack data, and applies every enabled override. It then
 * generates the symbol matrix and a sack win into a new ResultSet.
 */
using System.Collections.Generic;
using System.Linq;
using MelriRia;

namespace MelriRia

{
	public class DebugCascadingSpinService : CascadingSpinService, IDebugSpinService
	{

		/// <summary>
		/// Each flag stays false until its setter enables it, and it holds across spins until
		/// cleared.
		/// </summary>
		private bool scatterDebug;
		private bool bonusDebug;
		private bool wildDebug;
		private bool jackpotDebug;
		private bool sackDebug;
		
		public DebugCascadingSpinService (MachineSettings machineSettings, MachineData machineData) : base(machineSettings, machineData)
		{
		}

		public void setScatterDebug(bool isEnabled)
		{
			scatterDebug = isEnabled;
		}

		public void setBonusDebug(bool isEnabled)
		{
			bonusDebug = isEnabled;
		}

		public void setWildDebug(bool isEnabled)
		{
			wildDebug = isEnabled;
		}

		public void setJackpotDebug(bool isEnabled)
		{
			jackpotDebug = isEnabled;
		}
		
		public void setSackDebug(bool isEnabled)
		{
			sackDebug = isEnabled;
		}

		public override ResultSet getResultSet(int columns, int rows)
		{
			// New OddsData objects are built from the current odds, and every enabled override
			// below is applied to each entry.
			List<OddsData> oddsCopy =
				oddService.getCurrentOdds(spinCounters).Odds.Select(a => new OddsData(a)).ToList();

			FlyingSackData sackData = new FlyingSackData(oddService.getSackOdds());
			
			if(scatterDebug)
			{
				foreach(OddsData o in oddsCopy)
				{
					o.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 200);
				}
			}
			
			if(bonusDebug)
			{		
				foreach(OddsData o in oddsCopy)
				{
					o.setOddForSymbol(OddsData.SYMBOLS.BONUS, 200);
				}
			}
			
			if(wildDebug)
			{
				foreach(OddsData o in oddsCopy)
				{
					o.setOddForSymbol(OddsData.SYMBOLS.WILD, 200);
				}
			}
			
			if(jackpotDebug)
			{
				foreach(OddsData o in oddsCopy)
				{
					o.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 200);
				}
			}
			
			if(sackDebug)
			{
				// Both sack fields are zeroed on sack data that is built fresh for each call.
				sackData.probability = 0;
				sackData.minIntervalBetweenSacks = 0;
			}
			
			
			
			string[][] matrix = this.symbolsGenerator.generate(columns, rows,  oddsCopy, machineSettings.HEIGHT_CONFIGURATION);
		
			ResultSet rs = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
			
			
			rs.flyingSackWinAmountBeforeMult = new FlyingSackGenerator().GenerateSackWin(sackData, 0);
			rs.setActualAndVisibleSymbols(matrix);
			return rs;
		}

	}
}
