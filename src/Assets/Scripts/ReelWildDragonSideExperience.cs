/*
 * Reel hook for wild-dragon side experiences. For each wild-dragon entry on a landed result
 * symbol, it redraws the reel Symbol as the original symbol recorded in that entry. Sprite names
 * and height come from the machine settings. It then stores the Symbol on the entry. Reset does
 * nothing because the class holds no per-spin objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelWildDragonSideExperience : ISideExperienceOnReel
	{
		private MachineSettings _machineSettings;
		private string _resourceRequestTag = string.Empty;

		public
		ReelWildDragonSideExperience(string resourceRequestTag, MachineSettings machineSettings)
		{
			this._resourceRequestTag = resourceRequestTag;
			this._machineSettings = machineSettings;
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperience in symbolData.sideExperiences)
			{
				if (sideExperience.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
				{
					WildDragonSideExperienceSymbolData data = (WildDragonSideExperienceSymbolData)sideExperience;

					// The identifier is cast to the SYMBOLS enum for the sprite lookup but passed
					// to setSymbol as a plain int.
					int origSymbol = data.origSymbolIdentifier;
					List<string> spriteNames = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbol);

					symbol.setSymbol(origSymbol, spriteNames, _machineSettings.HEIGHT_CONFIGURATION);

					// Stored after the redraw, so readers of the entry get a Symbol already
					// showing the original image.
					data.symbol = symbol;
				}
			}
		}

		public void Reset()
		{
		}
	}
}
