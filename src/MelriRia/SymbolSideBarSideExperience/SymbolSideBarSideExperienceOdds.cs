/*
 * Holds the symbol side bar goal and total bet modifier, starting from built-in defaults that
 * Parse may overwrite from a JSON object whose type string equals this experience's enum name. If
 * such an object lacks either number, Parse logs an error and restores both defaults.
 */
using UnityEngine;

using System;

namespace  MelriRia
{
	public class SymbolSideBarSideExperienceOdds : ISideExperienceOdds
	{
		public int goal { get; private set; }

		public float totalBetModifier { get; private set; }

		//
		// Constructors
		//
		public SymbolSideBarSideExperienceOdds ()
		{
			setStaticData ();
		}

		void setStaticData ()
		{
			goal = 750;
			totalBetModifier = 0.01f;
		}

		//
		// Methods
		//

		public void Parse (JSONObject jsonObject)
		{
			bool parseSuccess = true;
			if (jsonObject.hasFieldOfType ("type", JSONObject.Type.STRING)) {
				// An object with another or no type string is skipped silently, keeping current
				// values and leaving parseSuccess true.
				if (string.Equals (jsonObject.GetField ("type").str, getOddsUniqueName())) {
					if (jsonObject.hasFieldOfType ("goal", JSONObject.Type.NUMBER)) {
						// The number is truncated toward zero by the int cast, so a goal of 750.9
						// becomes 750.
						this.goal = (int)jsonObject.GetField ("goal").n;
					} else {
						parseSuccess = false;
					}
					if (jsonObject.hasFieldOfType ("totalBetModifier", JSONObject.Type.NUMBER)) {
						this.totalBetModifier = jsonObject.GetField ("totalBetModifier").f;
					} else {
						parseSuccess = false;
					}
				}
			}
			if (!parseSuccess) {
				LogManager.sharedManager.LogError ("Could Not Parse Puzzle Odds!");
				// Resetting both also discards a value read before the other failed.
				setStaticData ();
			}
		}

		public string getOddsUniqueName ()
		{
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE.ToString ();
		}

		public SideExperienceDataType getDataType ()
		{
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
		}
	}
}
