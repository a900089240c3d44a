/*
 * Collects every wild dragon side experience attached to the spin's result symbols and, when there
 * is at least one, wraps them with the spin's side experience win amount in a win object. When
 * none are found it returns null, so callers must check for it.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildDragonSideExperienceDirector : ISideExperienceDirector
    {
        public IWin getExperienceWin(ISpinResult spinResult)
        {
            List<ResultSymbolData> actualSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData = new List<WildDragonSideExperienceSymbolData>();

            foreach (ResultSymbolData symbol in actualSymbols)
            {
               foreach (ISideExperienceSymbolData sideExperienceData in symbol.sideExperiences)
                {
                    if (sideExperienceData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
                    {
                        // The cast relies on the type tag matching the concrete class; a mismatch
                        // throws InvalidCastException.
                        WildDragonSideExperienceSymbolData wildDragonSideExperienceSymbolData = (WildDragonSideExperienceSymbolData)sideExperienceData;
                        symbolsSideExperienceData.Add(wildDragonSideExperienceSymbolData);
                    }
                }
            }
           
            if (symbolsSideExperienceData.Count > 0)
            {
                // The amount is the spin's side experience total as reported, not a sum over the
                // collected symbols.
                return new WildDragonSideExperienceWin(spinResult.sideExperincesWins, symbolsSideExperienceData);
            }
            return null;
        }
    }
}
