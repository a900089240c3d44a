/*
 * Wraps one symbol progress snapshot as a result tagged with the symbol side bar type; the private
 * setter fixes data once the constructor runs.
 */
using UnityEngine;

namespace MelriRia
{
	public class SymbolSideBarSideExperienceResultData : ISideExperienceResultData
	{
		SymbolSideExperienceData dataValue;
		public SideExperienceDataType type
		{
			get
			{
				return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
			}
		}

        public SymbolSideExperienceData data
        {
            get
            {
                return dataValue;
            }

            private set
            {
                this.dataValue = value;
            }
        }

        public SymbolSideBarSideExperienceResultData (SymbolSideExperienceData data) {
			this.data = data;
		}
	}
}
