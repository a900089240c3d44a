/*
 * Carries one spin's wild dragon win amount and symbol data, reporting itself as a side experience
 * win of the wild dragon kind; both values are fixed at construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildDragonSideExperienceWin : ISideExperienceWin
    {
        private long _winAmount;
        private List<WildDragonSideExperienceSymbolData> _symbolsSideExperienceData;

        public WildDragonSideExperienceWin(long winAmount, List<WildDragonSideExperienceSymbolData> symbolsSideExperienceData)
        {
            _winAmount = winAmount;
            _symbolsSideExperienceData = symbolsSideExperienceData;
        }
        
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.WILD_DRAGON_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return _winAmount;
        }

        public List<WildDragonSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // A fresh list keeps callers from adding or removing stored entries, though the
            // entries themselves are shared.
            return new List<WildDragonSideExperienceSymbolData>(_symbolsSideExperienceData);
        }
    }
}
