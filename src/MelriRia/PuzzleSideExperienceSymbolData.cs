/*
 * Marks a reel symbol with the puzzle piece it awarded: the sprite name and its atlas, tagged as
 * PUZZLE_EXPERIENCE.
 */
using UnityEngine;

namespace MelriRia
{
	public class PuzzleSideExperienceSymbolData : ISideExperienceSymbolData
    {
		public string puzzlePiece = string.Empty;
        /// <summary>
        /// Not assigned by the constructor, so it stays null until set from outside.
        /// </summary>
        public GameObject puzzlePieceObject;

        public string puzzlePieceAtlas = string.Empty;

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.PUZZLE_EXPERIENCE;
			}
		}

		public PuzzleSideExperienceSymbolData (string puzzlePiece, string puzzlePieceAtlas)
		{
			this.puzzlePiece = puzzlePiece;
			this.puzzlePieceAtlas = puzzlePieceAtlas;
		}
	}
}
