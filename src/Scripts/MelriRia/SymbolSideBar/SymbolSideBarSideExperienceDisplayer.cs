/*
 * Connects the symbol side bar to the side-experience interface. Create loads and places the
 * prefab, and DisplayInitialState restores saved values from a spin result. DisplaySideExperience
 * plays a win and reports the win amount when done, and spin start and end toggle whether the
 * instructions can be opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolSideBarSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
	
		private SymbolSideBarComponent sideBarComponent;
		public string resourceRequestTag;
		/// <summary>
		/// Preference key marking that the instructions were already opened automatically once.
		/// </summary>
		public static readonly string DID_SEE_SIDE_BAR_INSTRUCTIONS = "DID_SEE_SIDE_BAR_INSTRUTIONS";
		public Vector3 targetToShootObjectOnBarComplete;
		public void OnMachineExit() {}

		public bool shouldPromptProgressLossOnExit() {
			return false;
		}

		public static ISideExperienceDisplayer Create(GameObject parent,string resourceRequestTag, Vector3 targetToShootObjectOnBarComplete)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("SymbolSideBarPrefab",resourceRequestTag);
			GameObject instance = Instantiate(prefab);
			instance.transform.parent = parent.transform;

			SymbolSideBarSideExperienceDisplayer displayer = instance.GetComponent<SymbolSideBarSideExperienceDisplayer>();
			displayer.resourceRequestTag = resourceRequestTag;
			displayer.targetToShootObjectOnBarComplete = targetToShootObjectOnBarComplete;
			displayer.construct();

            // First run only. Enabling comes first because openInstructions returns while
            // disabled.
            if(PlayerPreferencesWriter.HasKey(DID_SEE_SIDE_BAR_INSTRUCTIONS) == false)
            {
                PlayerPreferencesWriter.SetString(DID_SEE_SIDE_BAR_INSTRUCTIONS, "yes");
                displayer.sideBarComponent.setIsEnabled(true);
                displayer.sideBarComponent.openInstructions();
            }
			return displayer;
		}

		public void construct()
		{
			// The display methods below use sideBarComponent, so this must run first. Create calls
			// it.
			sideBarComponent = gameObject.GetComponent<SymbolSideBarComponent>();
			sideBarComponent.progress = 0;
			sideBarComponent.currentReward = 0;
		}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			ISideExperienceWin sideWin = (ISideExperienceWin)win;
			if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN)
			{
				return true;
			}
			return false;
		}

		public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
		{
			ISideExperienceWin sideWin = (ISideExperienceWin)win;
			if(sideWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN)
			{
				SymbolSideBarSideExperienceWin sideBarSideExperienceWin = (SymbolSideBarSideExperienceWin)win;
				List<SymbolSideBarSideExperienceData> symbolsData = sideBarSideExperienceWin.getSymbolsSideExperienceData();
				List<Symbol> symbolsList = new List<Symbol>();
				foreach(SymbolSideBarSideExperienceData data in symbolsData)
				{
					symbolsList.Add(data.symbol);
				}
				// This callback fires when the growing animation begins. onWinEnd gets the win
				// amount only after the completion flow, if any, finishes.
				sideBarComponent.prepareForWinAnimtion(symbolsList, sideBarSideExperienceWin,resourceRequestTag,()=>{
					onGrownAnimtionEnd(sideBarSideExperienceWin,()=>{
						onWinEnd.Invoke(sideBarSideExperienceWin.getWinAmount());
					});
				});
			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
			
		}

		private void onGrownAnimtionEnd(SymbolSideBarSideExperienceWin win, System.Action onEnd)
		{
			// Only an exactly full bar, progress 1, runs the win screen and drain. Any other value
			// ends at once.
			if(win.data.progress == 1)
			{
				sideBarComponent.completeExperinceAnimation(targetToShootObjectOnBarComplete,resourceRequestTag,onEnd);
			}
			else
			{
				onEnd();
			}
		}
		public void DisplayInitialState(ResultSet spinResult)
		{
			// Each side bar entry overwrites the bar, so with several the last one shows. The goal
			// is set before the collected count because the count's setter draws both.
			List<ISideExperienceResultData> sideExperiences = spinResult.GetSideExperiencesResultData();
			foreach(ISideExperienceResultData data in sideExperiences)
			{
				if(data.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
				{
					SymbolSideBarSideExperienceResultData convertedData = (SymbolSideBarSideExperienceResultData)data;
					sideBarComponent.progress = convertedData.data.progress ;
					sideBarComponent.currentReward = convertedData.data.currentReward ;
					
					sideBarComponent.numberOfSymbolsToCollect = convertedData.data.numberOfSymbolsToCollect;
					sideBarComponent.numberOfSymbolsCollected = convertedData.data.numberOfSymbolsCollected;
					sideBarComponent.symbolSprite.SetSprite(convertedData.data.nextSymbolToCollect);
				}
			}

		
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			// Blocks the instructions screen during a spin. It is enabled again at spin end.
			sideBarComponent.setIsEnabled(false);
		}

		public void DisplaySideExperienceOnSpinEnd()
		{
			sideBarComponent.setIsEnabled(true);
		}

	

		
		
		
    }
}
