/*
 * Builds a puzzle win from a spin result. It scans result symbols in order and stops at the first
 * one that carries puzzle data, taking the piece object, item and atlas from it. The reward comes
 * from the result set's side-experience results, not from the symbol. Returns null when no symbol
 * carries puzzle data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PuzzleSideExperienceDirector : ISideExperienceDirector
	{
		public IWin
		getExperienceWin(ISpinResult spinResult)
		{
			List<ResultSymbolData> symbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			
			foreach (ResultSymbolData symbol in symbols)
			{
				foreach (ISideExperienceSymbolData sideExperience in symbol.sideExperiences)
				{
					if (sideExperience.type == SideExperienceDataType.PUZZLE_EXPERIENCE)
					{
						// The cast relies on the type tag checked just above matching the concrete
						// data class.
						PuzzleSideExperienceSymbolData data = (PuzzleSideExperienceSymbolData)sideExperience;

						GameObject piece = data.puzzlePieceObject;

						long winAmount = 0;
						
						// If several puzzle results exist, the last one's reward is kept; with
						// none the amount stays 0.
						foreach (ISideExperienceResultData result in spinResult.resultSet.GetSideExperiencesResultData())
						{
							if (result.type == SideExperienceDataType.PUZZLE_EXPERIENCE)
							{
								PuzzleSideExperienceResultData puzzleExp = (PuzzleSideExperienceResultData)result;
								winAmount = puzzleExp.reward;
							}
						}

						// Returning here means only the first puzzle symbol yields a win.
						return new PuzzleSideExperienceWin(piece, data.puzzlePiece, data.puzzlePieceAtlas, winAmount);
					}
				}
			}

	        return null;
		}
	}
}
