using System;

namespace MelriRia
{
	public interface ISideExperienceDisplayer
	{
		bool hasSideExperienceToDisplay(IWin win);
		void DisplaySideExperience(IWin win, Action<long> onWinEnd);
		void DisplaySideExperienceOnSpinStart(ISpinResult spinResult);
		void DisplaySideExperienceOnSpinEnd();
		void DisplayInitialState(ResultSet spinResult);
		void OnMachineExit();
		bool shouldPromptProgressLossOnExit();
	}
}
