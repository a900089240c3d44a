/*
 * Tracks collected puzzle pieces and toggles a satchel animation that reveals a puzzle frame.
 * Start wires both the bag button and a full-screen button to one toggle, hides the screen button,
 * and resolves the label component. After that, Start, Reset and AddItem each rewrite the
 * "collected/total" label from the piece counter, so Start must run before Reset or AddItem.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class PuzzleBag : MonoBehaviour
	{
		bool isOpen = false;
		bool isBusy = false;
		Vector3 originalPosition;

		public tk2dUIItem bagButton;
		public GameObject frameObject;
		public PuzzleFrame puzzleFrame;
		public GameObject screenButton;
		public AudioClip openBagSound;
		public AudioClip closeBadSound;
		public GameObject puzzlePiecesLeftTextObject;

		ITextComponent piecesLeftText;

		public AfterEffectAnimation satchelAnimator;

		bool isEnabled = true;

		private int pieces;
		public int currentPieces
		{
			get
			{
				return pieces;
			}
			private set
			{
				pieces = value;
			}
		}

		public void setIsEnabled(bool isEnabled)
		{
			this.isEnabled = isEnabled;
		}

		void Start()
		{
			currentPieces = 0;
			originalPosition = transform.position;
			bagButton.OnClick += onClick;
			piecesLeftText = (ITextComponent)puzzlePiecesLeftTextObject.GetComponent(typeof(ITextComponent));
			updatePuzzlePieceLeftText();
			tk2dUIItem screenItem = screenButton.GetComponent<tk2dUIItem>();
			screenItem.OnClick += onClick;
			screenButton.SetActive(false);
		}

		public void Open(Action onOpenComplete)
		{
			if (!isBusy && !isOpen)
			{
				SoundManager.sharedManager().playEffectAndDestroy(openBagSound);
				screenButton.SetActive(true);
				satchelAnimator.PlayBackwards = false;
				satchelAnimator.Play();
				// The handler is assigned rather than added, so it replaces whatever handler the
				// last Open or Close installed; a null callback still installs a handler that does
				// nothing.
				satchelAnimator.OnAnimationComplete = () =>
				{
					if (onOpenComplete != null)
						onOpenComplete();
				};
				// isOpen flips as soon as the animation starts, so a click during the opening
				// animation goes straight to Close and reverses it.
				isOpen = true;
			}
		}

		public void ShowCompleteExperience(long winAmount, Action onEnd)
		{
			puzzleFrame.showCompleteExperience(onEnd, winAmount);
		}

		public Vector3 getPuzzleItemPosition(string itemID)
		{
			return puzzleFrame.getPuzzleItemPositon(itemID);
		}

		void updatePuzzlePieceLeftText()
		{
			// The count is drawn larger and in gold, followed by the total; with 3 of 12 pieces
			// the rendered label reads 3/12.
			piecesLeftText.text = string.Format("<size=25><color=#FFCC00>{0}</color></size>/{1}", currentPieces, puzzleFrame.getTotalNumberOfPieces());
		}

		public void Reset()
		{
			currentPieces = 0;
			puzzleFrame.Reset();
			updatePuzzlePieceLeftText();
		}

		public GameObject AddItem(string itemID)
		{
			// There is no check against the total or for a repeated itemID, so adding the same
			// piece twice counts it twice.
			currentPieces++;
			GameObject item = puzzleFrame.ShowItem(itemID);
			updatePuzzlePieceLeftText();
			return item;
		}

		public void Close(Action onCloseComplete)
		{
			if (isOpen && !isBusy)
			{
				SoundManager.sharedManager().playEffectAndDestroy(closeBadSound);
				satchelAnimator.PlayBackwards = true;
				satchelAnimator.Play();
				screenButton.SetActive(false);
				satchelAnimator.OnAnimationComplete = () =>
				{
					if (onCloseComplete != null)
						onCloseComplete();
				};
				isOpen = false;
			}
		}

		void onClick()
		{
			// When disabled, clicks on both the bag and the screen button are ignored, but direct
			// calls to Open and Close still run.
			if (!isEnabled)
			{
				return;
			}

			if (isOpen)
			{
				Close(null);
			}
			else
			{
				Open(null);
			}
		}
	}
}
