/*
 * Holds one puzzle side-experience win. The constructor sets every field once and the getters only
 * read them. The win reports itself as a side-experience win of the puzzle kind.
 */
using UnityEngine;

namespace MelriRia
{
	public class PuzzleSideExperienceWin : ISideExperienceWin
	{
		private GameObject _puzzlePiece;
		private long _winAmount;
		private string _itemID;
		private string _atlasName;

		/// <summary>
		/// Arguments are piece, item ID, atlas name, then amount; the director passes them in this
		/// order.
		/// </summary>
		public PuzzleSideExperienceWin(GameObject puzzlePiece, string itemID, string atlasName, long winAmount)
		{
			this._puzzlePiece = puzzlePiece;
			this._winAmount = winAmount;
			this._itemID = itemID;
			this._atlasName = atlasName;
		}

		public SIDE_WIN_TYPE
		getSideWinType()
		{
			return SIDE_WIN_TYPE.PUZZLE_WIN;
		}

		public WIN_TYPE
		getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long
		getWinAmount()
		{
			return _winAmount;
		}

		public GameObject
		getPuzzlePieceObject()
		{
			return _puzzlePiece;
		}

		public string
		getItemID()
		{
			return this._itemID;
		}

		public string
		getAtlasName()
		{
			return this._atlasName;
		}
	}
}
