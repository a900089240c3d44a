/*
 * Builds a sidebar win from a spin result. It first gathers every symbol-side-bar entry attached
 * to the result's symbols. Only if at least one entry exists does it pair them with the first
 * side-experience result of the same type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceDirector : ISideExperienceDirector
	{
		
		public IWin getExperienceWin(ISpinResult spinResult)
		{
			List<SymbolSideBarSideExperienceData> symbolsSideExperienceData = new List<SymbolSideBarSideExperienceData>();

			SymbolsArray symbolsArray = spinResult.resultSet.actualSymbolsArray;
		
			List<ResultSymbolData> symbolsList = symbolsArray.getResultSymbolsList();
			foreach(ResultSymbolData data in symbolsList)
			{
				foreach(ISideExperienceSymbolData sideData in data.sideExperiences)
				{
					if(sideData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
					{
						symbolsSideExperienceData.Add((SymbolSideBarSideExperienceData)sideData);
					}
				}
			}
			
			// With no symbol entries, the side results are never read, so null is returned even
			// when a matching side result exists.
			if(symbolsSideExperienceData.Count > 0)
			{
				List<ISideExperienceResultData> sideResults = spinResult.resultSet.GetSideExperiencesResultData();
				foreach(ISideExperienceResultData sData in sideResults)
				{
					if(sData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
					{
						SymbolSideBarSideExperienceResultData convreted = (SymbolSideBarSideExperienceResultData)sData;
						// Only the first matching side result is used, and any later ones are
						// ignored.
						return new SymbolSideBarSideExperienceWin(convreted.data,symbolsSideExperienceData);
					}
				}
			}

			// Null is also returned when symbols carried entries but no side result of this type
			// was found.
			return null;
		}
    }
}
