/*
 * Holds a symbol side bar reward amount set at construction, plus a public symbol field the
 * constructor leaves unset.
 */
using UnityEngine;

namespace MelriRia
{
	public class SymbolSideBarSideExperienceData : ISideExperienceSymbolData
    {
        public Symbol symbol;
		public long addedReward;

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
			}
		}

		public SymbolSideBarSideExperienceData (long addedReward)
		{
			this.addedReward = addedReward;
		}
	}
}
