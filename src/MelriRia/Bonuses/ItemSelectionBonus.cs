/*
 * Runs a pick-an-item bonus round whose outcomes are fixed up front. StartBonus finds the result
 * generator and animator on the same object, hides the child items and subscribes to their
 * presses, then generates results for the score and queues them. Each press dequeues one result
 * and hands it, with the item, to the animator. When the queue is empty, the game-over animation
 * plays, the music fades, the Screen closes and the callback given to StartBonus runs. Start must
 * already have cached the Screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using MelriRia.Bonuses;

namespace MelriRia.Bonuses {
	[RequireComponent(typeof(Screen))]
	public class ItemSelectionBonus : AbstractPresetScoreBonus {

		public AudioClip a_background;

		/// <summary>
		/// Overwritten in StartBonus by the component found on this object.
		/// </summary>
		public IResultGeneretorComponent resultGenrator;
		
		// Item selection logic

		Queue<BonusResultEntry> resultsQueue;
		IItemSelectionAnimationComponent itemSelectionAnimator;
		List<ItemSelectionBonusItem> itemButtons;
		/// <summary>
		/// Stays true from a press until the animator's callback, so presses in between are
		/// dropped.
		/// </summary>
		bool itemClicked = false;

		List<BonusResultEntry> results;
		public List<BonusResultEntry> resultsAsList {
			get{ return results; }
			private set{ results = value; }
		}

		int _score;
		public int resultScore {
			get{ return _score; }
			private set { _score = value; }					
		}
		
		Screen partyHatScreen;
		Action onEndGameCallback;
		
		// Use this for initialization
		void Start () {			
			// Screen controls buy sliding panel
			partyHatScreen = GetComponent<Screen>();
		}
		
		void initGame()
		{
			itemButtons = GetComponentsInChildren<ItemSelectionBonusItem>().ToList();

			foreach (ItemSelectionBonusItem item in itemButtons) {
					// Hidden only briefly: the animator's init, called next in StartBonus,
					// reactivates them.
					item.gameObject.SetActive(false);
						item.onItemPressed += OnItemPressed;							
			}

			SoundManager.sharedManager ().crossInBackgroundMusic (a_background);
		}
		
		public override void StartBonus (int scoreAmount, Action onBonusEnd)
		{		
			_score = scoreAmount;
			resultGenrator = (IResultGeneretorComponent)GetComponent(typeof(IResultGeneretorComponent));
			itemSelectionAnimator = (IItemSelectionAnimationComponent)GetComponent(typeof(IItemSelectionAnimationComponent));

			initGame();

			itemSelectionAnimator.init();
			onEndGameCallback = onBonusEnd;
			// The full list stays readable, for example by the bucket animator, which takes its
			// winning bucket from the last entry.
			resultsAsList = resultGenrator.generate(scoreAmount);
			resultsQueue = new Queue<BonusResultEntry>(resultsAsList);
			startGame();
		}
		
		void OnItemPressed(ItemSelectionBonusItem item) {
			
			if(itemClicked || resultsQueue.Count == 0) {
				return;
			}
			itemClicked = true;			
			// Both animators call back before their animation ends, so the next press can arrive
			// while this one still plays.
			itemSelectionAnimator.animateAction(resultsQueue.Dequeue(), item, () => {
				if (resultsQueue.Count == 0) {
					endGame();
				} 
				itemClicked = false;
			});
		}
		
		void startGame() {
			itemSelectionAnimator.PlayGameStartAnimation(() => {
			});
		}
		
		void endGame() {
			
			itemSelectionAnimator.playGameOverAnimation(() => {
					SoundManager.sharedManager ().crossOutBackgroundMusic ();
					partyHatScreen.Close(() => {
					onEndGameCallback();
				});
			});
		}
	}
}
