/*
 * Reel hook for side-bar side experiences. When a result symbol lands, HandleResultSymbol stores
 * the reel Symbol on each side-bar entry in that symbol's data, so later code can reach it. Reset
 * destroys the GameObjects held in _instances and empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelSymbolSideBarSideExperience : ISideExperienceOnReel
	{
		private List<GameObject> _instances = new List<GameObject>();

		private string _resourceRequestTag = string.Empty;

		public
		ReelSymbolSideBarSideExperience(string resourceRequestTag)
		{
			_resourceRequestTag = resourceRequestTag;
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
		    foreach (ISideExperienceSymbolData sideExperience in symbolData.sideExperiences)
		    {
		        if (sideExperience.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
		        {
		            SymbolSideBarSideExperienceData data = (SymbolSideBarSideExperienceData)sideExperience;

		            // Every matching entry gets the same reference, replacing any it held before.
		            data.symbol = symbol;
		        }
		    }
		}

		// Removes all symbol instances from reel
		public void Reset()
		{
			foreach (GameObject symbol in _instances)
			{
				// Skips entries already destroyed elsewhere; Unity's overloaded == reports those
				// as null.
				if (symbol != null)
				{
					UnityEngine.Object.Destroy(symbol);
				} 
			}
			
			// Empty list
			_instances.Clear();
		}
	}
}
