/*
 * Plays the puzzle side experience on a slot machine. Create instantiates the PuzzleBag prefab
 * under a parent and attaches this component. For a puzzle win, DisplaySideExperience flashes the
 * piece on the reel, opens the bag and flies the piece along a spline into its frame slot. If the
 * win amount is above zero, it shows the finished puzzle. It then closes the bag and reports the
 * win to onWinEnd. _isComplete carries the completion result from the coroutine to the close
 * callback, which resets the bag for a new puzzle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class PuzzleSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{	
		private PuzzleBag _puzzleBag;

		private bool _isCompleteExperienceFinished = false;

		/// <summary>
		/// Cleared at the start of each DisplaySideExperience, set when AddPieceExperience finishes
		/// a puzzle, and read in the bag's close callback.
		/// </summary>
		private bool _isComplete = false;

		private string _resourceRequestTag; 

		void Start()
		{
			// On the first visit the bag opens with instructions and the preference is saved, so
			// later visits skip this step.
			bool hasPlayerSeenMachineAlready = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY);

			if (!hasPlayerSeenMachineAlready)
			{
				this._puzzleBag.Open(null);
				this._puzzleBag.puzzleFrame.ShowInstructions();
				PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, true);
			}
		}

		public void
		OnMachineExit()
		{
			// piecesLeft is 10 minus the collected count, e.g. 3 collected gives "7"; the reward
			// is reported as "0".
			AnalyticsManager.instance.reportEventWithParameters("PUZZLE", 
			                                                    new Dictionary<string, string>{
																{ "eventType" , "LEFT_MACHINE" } ,
																{ "piecesLeft", (10 - this._puzzleBag.currentPieces).ToString()},
																{ "reward", "0" }
			});
		}

		public bool
		shouldPromptProgressLossOnExit()
		{
			// The prompt is needed only once at least one piece is collected.
			return 0 < this._puzzleBag.currentPieces;
		}

		public static ISideExperienceDisplayer
		Create(GameObject parent, string resourceRequestTag)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("PuzzleBag", resourceRequestTag);

			GameObject obj = GameObject.Instantiate(prefab);

			obj.transform.parent = parent.transform;

			PuzzleSideExperienceDisplayer displayer = obj.AddComponent<PuzzleSideExperienceDisplayer>();

			// Construct runs right after AddComponent, so _puzzleBag is set before Unity calls
			// Start on a later frame.
			displayer.Construct(obj.GetComponent<PuzzleBag>(), resourceRequestTag);
			
			return displayer;
		}

		public bool 
		hasSideExperienceToDisplay(IWin win)
		{
			// This is a direct cast, so the win must implement ISideExperienceWin or the cast
			// throws.
			ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

			if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
			{
				return true;
			}

	        return false;
		}

		private void
		Construct(PuzzleBag puzzleBag, string resourceRequestTag)
		{
			this._puzzleBag = puzzleBag;
			this._resourceRequestTag = resourceRequestTag;
		}

		public void
		DisplaySideExperience(IWin win, Action<long> onWinEnd)
		{
			_isComplete = false;
			ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

			if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
			{
				PuzzleSideExperienceWin puzzleSideExperienceWin = (PuzzleSideExperienceWin)win;

				// The atlas is swapped before the flight so the frame's sprites match this puzzle.
				this._puzzleBag.puzzleFrame.SetAtlas(puzzleSideExperienceWin.getAtlasName(), _resourceRequestTag);

				GameObject obj = puzzleSideExperienceWin.getPuzzlePieceObject();

				PuzzlePiece puzzlePieceScript = obj.GetComponent<PuzzlePiece>();

				this._puzzleBag.puzzleFrame.HideInstructions();

				// The callbacks run in this order: 1s reel flash, bag opens, piece flies in, bag
				// closes, onWinEnd gets the win amount. After a completed puzzle, the bag is reset
				// and the instructions and overlay are shown again.
				StartCoroutine(ShowPuzzlePieceOnReel(puzzlePieceScript, () => {
					this._puzzleBag.Open(() => { 
						StartCoroutine(AddPieceExperience(puzzlePieceScript, puzzleSideExperienceWin.getItemID(), puzzleSideExperienceWin, () => { 
							this._puzzleBag.Close(()=> { 
								onWinEnd(puzzleSideExperienceWin.getWinAmount());
								if (_isComplete)
								{
									this._puzzleBag.Reset();
									this._puzzleBag.puzzleFrame.ShowInstructions();
									this._puzzleBag.puzzleFrame.frameOverlay.SetActive(true);
								}
							});
						}
						));
					});
				}));
			}
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		IEnumerator
		ShowPuzzlePieceOnReel(PuzzlePiece puzzlePiece, System.Action onComplete)
		{
			puzzlePiece.Flash();
			puzzlePiece.FadeBackground();

			yield return new WaitForSeconds(1.0f);

			onComplete();
		}

		IEnumerator
		AddPieceExperience(PuzzlePiece puzzlePiece, string itemID, PuzzleSideExperienceWin sideExperienceWin, Action onEnd)
		{
			// A win amount above zero means this piece completes the puzzle.
			bool completedCompleteExperience = 0 < sideExperienceWin.getWinAmount();
			Vector3 position = _puzzleBag.getPuzzleItemPosition(itemID);

			List<Vector3> pathPoints = new List<Vector3>();
			Vector3 initalLocation = puzzlePiece.puzzlePieceObject.transform.position;

			// The start and target positions each appear twice, with the nearest frame edge
			// between them, so the five-point spline bends toward the frame border on the way to
			// the slot.
			pathPoints.Add(puzzlePiece.puzzlePieceObject.transform.position);
			pathPoints.Add(puzzlePiece.puzzlePieceObject.transform.position);
			
			Vector3 edge = findClosestFrameEdge(initalLocation);
			pathPoints.Add(edge);
			pathPoints.Add(position);
			pathPoints.Add(position);

			GoSpline spline = new GoSpline(pathPoints);
			spline.buildPath();

			float duration = 1.5f;

			GoTweenFlow tweenFlow = new GoTweenFlow();
			GoTween tween = puzzlePiece.puzzlePieceObject.transform.FollowPath(duration, spline);
			tween.easeType = GoEaseType.SineInOut;
			tweenFlow.insert(0.0f, tween);
			tweenFlow.play();

			AudioClip flyClip = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_fly", _resourceRequestTag);

			SoundManager.sharedManager().playEffect(flyClip);

			// Waits the 1.5s flight plus 0.2s, then flashes, then waits 0.2s more before the piece
			// sticks.
			yield return new WaitForSeconds(duration + 0.2f);
			
			_puzzleBag.puzzleFrame.Flash();

			yield return new WaitForSeconds(0.2f);

			AudioClip sticksClip = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_sticks", _resourceRequestTag);

			SoundManager.sharedManager().playEffect(sticksClip);

			// The reel piece is destroyed and replaced by the frame's own item, which starts at
			// 1.2 scale and settles to 1 over 0.5s.
			GameObject.Destroy(puzzlePiece.gameObject);

			GameObject puzzleItem = _puzzleBag.AddItem(itemID);
			puzzleItem.transform.localScale = Vector3.one * 1.2f;

			Go.addTween(puzzleItem.transform.scaleTo(0.5f, Vector3.one, false));

			if (completedCompleteExperience)
			{
				// Completion shows the whole image, waits 1s, plays the finish sound and hides the
				// overlay; onEnd is passed on to the bag's completion sequence rather than called
				// here.
				_puzzleBag.puzzleFrame.ShowCompletePuzzle();

				yield return new WaitForSeconds(1.0f);

				AudioClip finishClip = ResourceManager.sharedManager.LoadSound("PuzzleBag_complete", _resourceRequestTag);

				SoundManager.sharedManager().playEffect(finishClip);

				this._isComplete = true;

				_puzzleBag.puzzleFrame.frameOverlay.SetActive(false);

				this._puzzleBag.ShowCompleteExperience(sideExperienceWin.getWinAmount(), () => { onEnd(); });
			}
			else
			{
				// Without completion, a 1s pause lets the piece settle before the bag closes.
				yield return new WaitForSeconds(1.0f);

				onEnd();
			}
		}
		
		private Vector3
		findClosestFrameEdge(Vector3 position)
		{
			// Returns Vector3.zero if there are no edges; on equal distances the first edge in the
			// list wins, because the comparison is strict.
			float closestDistance = float.MaxValue;
			Vector3 closestCenter = Vector3.zero;
			
			foreach (GameObject edge in _puzzleBag.puzzleFrame.puzzleFrameEdges)
			{
				float distance = Vector3.Distance(edge.transform.position, position);
				
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestCenter = edge.transform.position;
				}
			}
			
			return closestCenter;
		}

		public void
		DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			// The bag is turned off for the spin and turned back on in
			// DisplaySideExperienceOnSpinEnd.
			this._puzzleBag.setIsEnabled(false);
		}


		public void
		DisplaySideExperienceOnSpinEnd()
		{
			this._puzzleBag.setIsEnabled(true);
		}

		public void
		DisplayInitialState(ResultSet spinResult)
		{
		}
	}
}
