/*
 * Attaches a puzzle piece object to each reel symbol whose result data has a puzzle experience,
 * and writes the object back into that data so later code can reach it. Created objects are
 * tracked so Reset can destroy any still present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelPuzzleSideExperience : ISideExperienceOnReel
	{
		private List<GameObject> _instances = new List<GameObject>();

		private string _resourceRequestTag = string.Empty;

		public
		ReelPuzzleSideExperience(string resourceRequestTag)
		{
			_resourceRequestTag = resourceRequestTag;
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperience in symbolData.sideExperiences)
			{
				if (sideExperience.type == SideExperienceDataType.PUZZLE_EXPERIENCE)
				{
					PuzzleSideExperienceSymbolData data = (PuzzleSideExperienceSymbolData)sideExperience;
					
					// Load the puzzle piece
					GameObject prefab = ResourceManager.sharedManager.LoadPrefab("PuzzlePiece", _resourceRequestTag);
					GameObject obj = GameObject.Instantiate(prefab);
					
					PuzzlePiece script = obj.GetComponent<PuzzlePiece>();
					
					script.gameObject.transform.parent = symbol.sprite.gameObject.transform;
					// Parented to the symbol's sprite and offset -0.1 on z, so the piece moves
					// with the symbol.
					script.transform.localPosition = Vector3.zero + new UnityEngine.Vector3(0, 0, -0.1f);

					script.setPuzzlePiece(data.puzzlePiece, data.puzzlePieceAtlas);
					
					_instances.Add(script.gameObject);

					// The data keeps the piece object for the displayer, which animates and
					// destroys it.
					data.puzzlePieceObject = script.gameObject;
				}
			}
		}

		// Removes all symbol instances from reel
		public void Reset()
		{
			foreach (GameObject symbol in _instances)
			{
				// Pieces already destroyed elsewhere, such as after their flight into the frame,
				// compare equal to null and are skipped.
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
