/*
 * Holds a sidebar win's reward data and its collected symbol entries, and reports them as a
 * side-experience win whose amount is paid only at full progress.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceWin : ISideExperienceWin
	{
		public SymbolSideExperienceData data;
		private List<SymbolSideBarSideExperienceData> symbolsSideExperienceData;
		public SymbolSideBarSideExperienceWin(SymbolSideExperienceData data, List<SymbolSideBarSideExperienceData> symbolsSideExperienceData)
		{
			this.data = data;
			// The list is copied so later changes to the caller's list do not reach this win, and
			// the getter hands out a fresh copy as well.
			this.symbolsSideExperienceData = new List<SymbolSideBarSideExperienceData>(symbolsSideExperienceData);
		}


		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN;
		}


		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			// For example, progress 1 with currentReward 500 gives 500, while any other progress
			// gives 0.
			return data.progress == 1 ? data.currentReward : 0;
		}

		public List<SymbolSideBarSideExperienceData> getSymbolsSideExperienceData()
		{
			return new List<SymbolSideBarSideExperienceData>(symbolsSideExperienceData);
		}
	

	}
}
