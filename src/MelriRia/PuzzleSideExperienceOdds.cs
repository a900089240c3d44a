/*
 * Holds the puzzle's drop chance and reward rate. They start from built-in defaults, and Parse
 * overwrites them from a JSON object tagged with the puzzle type name.
 */
using System;

using UnityEngine;

namespace MelriRia
{
	public class PuzzleSideExperienceOdds : ISideExperienceOdds
	{
		public int chanceToGetPiece { get; private set; }

		public float totalBetModifier { get; private set; }

		public PuzzleSideExperienceOdds ()
		{
			setStaticData ();
		}

		void setStaticData ()
		{
			// A chance of 1 makes every spin's roll succeed; 0.1 pays a tenth of the summed bets.
			chanceToGetPiece = 1;
			totalBetModifier = 0.1f;
		}

		/// <summary>
		/// Reads the fields only when type equals the PUZZLE_EXPERIENCE name; a missing or
		/// different type leaves the values untouched and logs nothing. If either number is
		/// missing, both revert to defaults, even one already read. The chance is truncated to int,
		/// so 2.9 becomes 2.
		/// </summary>
		public void Parse (JSONObject jsonObject)
		{
			bool parseSuccess = true;
			if (jsonObject.hasFieldOfType ("type", JSONObject.Type.STRING)) {
				if (string.Equals (jsonObject.GetField ("type").str , getOddsUniqueName())) {
					if (jsonObject.hasFieldOfType ("chanceToGetPiece", JSONObject.Type.NUMBER)) {
						this.chanceToGetPiece = (int)jsonObject.GetField ("chanceToGetPiece").n;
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
				setStaticData ();
			}
		}

		public string getOddsUniqueName ()
		{
			return SideExperienceDataType.PUZZLE_EXPERIENCE.ToString ();
		}

		public SideExperienceDataType getDataType ()
		{
			return SideExperienceDataType.PUZZLE_EXPERIENCE;
		}
	}
}
