/*
 * Shows a puzzle frame whose pieces are hidden on Start and Reset and then revealed one at a time
 * by item ID. SetAtlas swaps the pieces' sprites and the completed image to a per-puzzle sprite
 * atlas. The completion sequence flips the finished image to show the postcard back and a collect
 * menu with the win amount. The callback given to that sequence is stored and run once when the
 * collect button is clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PuzzleFrame : MonoBehaviour
	{
		public GameObject postcardBack;
		public GameObject completeObject;

		public GameObject CollectMenu;
		public GameObject collectButtonObject;
		public GameObject collectTextAmountObject;

		/// <summary>
		/// Looked up through the ITextComponent interface in Start; it receives the formatted win
		/// amount when the first half of the completion flip ends.
		/// </summary>
		private ITextComponent _collectTextAmountComp;
		/// <summary>
		/// Set by CompleteExperience and cleared by onCollect after running, so extra collect
		/// clicks do nothing until a new completion stores another callback.
		/// </summary>
		private Action _action;

		public List<PuzzleFrameItem> puzzleFrameItems = new List<PuzzleFrameItem>();
		
		public SpriteRenderer flashScreen;

		public GameObject instructions;

		public GameObject frameOverlay;
		
		public List<GameObject> puzzleFrameEdges;

		private void 
		Start()
		{
			// The click handler is wired once here, and Reset comes last so the frame starts with
			// pieces, completed image, back and collect menu all hidden.
			tk2dUIItem uiItem = collectButtonObject.GetComponent<tk2dUIItem>();
			uiItem.OnClick += onCollect;
			
			_collectTextAmountComp = (ITextComponent)collectTextAmountObject.GetComponent(typeof(ITextComponent));
			
			Reset();
		}

		public void 
		ShowInstructions()
		{
			this.instructions.SetActive(true);
		}

		public void
		HideInstructions()
		{
			this.instructions.SetActive(false);
		}

		public void
		SetAtlas(string name, string resourceRequestTag)
		{
			// The prefab name is the given name plus "_postcard_atlas", e.g. "beach" loads
			// "beach_postcard_atlas".
			GameObject atlasObject = ResourceManager.sharedManager.LoadPrefab(name + "_postcard_atlas", resourceRequestTag);
			tk2dSpriteCollectionData atlas =atlasObject.GetComponent<tk2dSpriteCollectionData>();

			// If the prefab has no sprite collection data, every sprite keeps its current atlas.
			if (atlas != null)
			{
				for (int index = 0; index < puzzleFrameItems.Count; index++)
				{
					PuzzleFrameItem item = puzzleFrameItems[index];
					tk2dSprite sprite = item.itemObject.GetComponent<tk2dSprite>();

					// Each sprite keeps its current sprite name and looks it up in the new atlas,
					// so every puzzle atlas must use the same sprite names.
					sprite.SetSprite(atlas, sprite.CurrentSprite.name);
				}

				tk2dSprite completeSprite = completeObject.GetComponent<tk2dSprite>();
				completeSprite.SetSprite(atlas, completeSprite.CurrentSprite.name);
			}
		}

		public void 
		Reset()
		{
			foreach (PuzzleFrameItem item in puzzleFrameItems)
			{
				item.itemObject.SetActive(false);
			}
			
			completeObject.SetActive(false);
			tk2dSprite completeObjectSprite = completeObject.GetComponent<tk2dSprite>();
			// The completion flip disables this sprite partway through, so it is turned back on
			// here before the next completion.
			completeObjectSprite.enabled = true;
			postcardBack.SetActive(false);

			CollectMenu.SetActive(false);
		}

		private void
		onCollect()
		{
			if (_action != null)
			{
				_action();
				_action = null;
			}
		}
		
		public GameObject
		ShowItem(string itemID)
		{
			// Takes the first item whose itemID matches exactly.
			PuzzleFrameItem item = puzzleFrameItems.Find(delegate(PuzzleFrameItem frameItem) {  return frameItem.itemID == itemID; });
			
			if (item == null)
			{
				LogManager.sharedManager.LogError("PuzzleFrame could not find itemID:" + itemID);
			}

			// The activated object is returned so the caller can animate it.
			item.itemObject.SetActive(true);

			return item.itemObject;
		}

		public void 
		HideItem(string itemID)
		{
			PuzzleFrameItem item = puzzleFrameItems.Find(delegate(PuzzleFrameItem frameItem) {  return frameItem.itemID == itemID; });
			
			item.itemObject.SetActive(false);
		}

		public Vector3
		getPuzzleItemPositon(string itemID)
		{
			PuzzleFrameItem item = puzzleFrameItems.Find(delegate(PuzzleFrameItem frameItem) {  return frameItem.itemID == itemID; });

			return item.itemObject.transform.position;
		}

		public void
		showCompleteExperience(Action OnEnd, long winAmount)
		{
			this.CompleteExperience(OnEnd, winAmount);
		}

		public void
		Flash()
		{
			GoTweenChain chain = new GoTweenChain();
			// The chain runs the two fades in sequence, so the overlay fades in and then back out.
			chain.append(flashScreen.Fade(0.2f, 1));
			chain.append(flashScreen.Fade(0.2f, 0));
			chain.play();
		} 

		public void
		ShowCompletePuzzle()
		{
			// Reset hides every individual piece, the back and the collect menu, leaving only the
			// completed image visible.
			this.Reset();

			completeObject.SetActive(true);
		}
		
		private void 
		CompleteExperience(Action onEnd, long winAmount)
		{
			GoTweenFlow flow = new GoTweenFlow();

			// Scaling x to 0 over 0.5s squashes the image edge-on; the handler then hides the
			// front and shows the back and collect menu, and the tween at 0.5s scales back to full
			// size, so it reads as a card flip.
			GoTween grow = completeObject.transform.scaleTo(0.5f, new Vector3(0, 1), false);
			grow.setOnCompleteHandler((tween) => 
			                          {
											tk2dSprite sprite = completeObject.GetComponent<tk2dSprite>();
											sprite.enabled = false;

											postcardBack.SetActive(true);

											CollectMenu.SetActive(true);
											this._collectTextAmountComp.text = Tools.getNumericFormatString(winAmount);
										  }
									     );
			
			flow.insert(0f, grow);

			flow.insert(0.5f, completeObject.transform.scaleTo(0.5f, Vector3.one, false));

			flow.play();

			// The callback is stored only once the flip has started, and onCollect runs it.
			_action = onEnd;
		}

		public int
		getTotalNumberOfPieces()
		{
			// Counts every configured item, whether it is shown or hidden.
			return this.puzzleFrameItems.Count;
		}
	}

	[Serializable]
	public class 
	PuzzleAtlas
	{
		public string atlasName;
		public tk2dSpriteCollectionData atlas;
	}
	
	[Serializable]
	public class PuzzleFrameItem
	{
		/// <summary>
		/// The key that ShowItem, HideItem and getPuzzleItemPositon match against.
		/// </summary>
		public string itemID;
		public GameObject itemObject;
	}

}
