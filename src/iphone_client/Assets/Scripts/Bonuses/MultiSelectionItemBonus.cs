/*
 * Runs a pick-items bonus round whose outcomes are decided before the first tap. StartBonus turns
 * the generator's result list into a queue of outcomes that always ends with an end item. Each tap
 * dequeues the next outcome, whichever item was tapped, and runs a coroutine for it. The inProcess
 * flag blocks further taps until that coroutine calls onItemFinishProcessing. Score items add to a
 * running total that a tween counts up on screen, x2 turns the remaining items gold, shuffle
 * re-enables every item, and end closes the screen and calls the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
	[RequireComponent (typeof(Screen))]
	public class MultiSelectionItemBonus : AbstractPresetScoreBonus
	{
		public const float k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE = 0.5f;
		public const float k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED = 0.2f;
		
		public AudioClip a_background;
		public AudioClip a_item_pressed_1;
		public AudioClip a_item_pressed_2;
		public AudioClip a_item_pressed_3;
		
		public AudioClip a_item_score_received;
		public AudioClip a_item_shuffle_received;
		public AudioClip a_item_x2_received;
		public AudioClip a_item_end_received;
		public AudioClip a_shuffle_duration;
		
		/// <summary>
		/// Children collected in initGame. Its count is passed to the generator.
		/// </summary>
		private List<CommonMultiSelectionBonusItem> itemArray;
		
		public List<int> o_possibleWinAmounts;
		
		private class ItemData
		{
			public CommonMultiSelectionBonusItem.e_CommonBonusItemType itemType;
			public int itemValue;
			
			public ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType type, int value)
			{
				this.itemType = type;
				this.itemValue = value;
			}
		}
		
		/// <summary>
		/// Outcomes in the order taps will reveal them. The tapped item only decides where an
		/// outcome is shown.
		/// </summary>
		private Queue<ItemData> gameResult;
		
		private bool isX2on = false;
		/// <summary>
		/// Set when a tap is accepted and cleared by each handler except the end handler. The flag
		/// stays set after the end item, so no further Dequeue is reached once the queue is empty.
		/// </summary>
		private bool inProcess = false;
		
		private Screen screen;
		
		public GameObject scoreTextObject;
		private ITextComponent scoreText;
		
		public int minScoreValue = 25;
		
		private Action onBonusEnd;
		
		private int totalRoundScore;
		private int _displayedScore;
		/// <summary>
		/// The score tween drives this property by its name string, so renaming it breaks the
		/// count-up.
		/// </summary>
		public int displayedScoreProp{
			get { return _displayedScore; }
			set { 
				_displayedScore = value;	
				scoreText.text = Tools.getNumericFormatString(value);
			}
		}
		
		void Start()
		{
			scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
			screen = this.GetComponent<Screen>();
		}
		
		private void initGame()
		{
			// Without includeInactive, GetComponentsInChildren only finds active children, so the
			// items must be active when this runs.
			itemArray = this.GetComponentsInChildren<CommonMultiSelectionBonusItem>().ToList();
			foreach(CommonMultiSelectionBonusItem item in itemArray)
			{
				item.gameObject.SetActive(false);
				item.onItemPressed += OnItemPressed;
			}
			
			SoundManager.sharedManager().crossInBackgroundMusic(a_background);
		}
		
		public override void StartBonus(int scoreAmount, Action onBonusEnd)
		{
			initGame();
			
			this.onBonusEnd = onBonusEnd;
			
			IBonusResultsGenerator generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
			// The item count is passed along with the possible amounts, so the generator can size
			// the result to the board.
			List<BonusResultEntry> result = ((UnlimitedLengthWithInventoryBonusResultsGenerator)generator).GenerateBonusResultWithX2Item(scoreAmount, o_possibleWinAmounts, itemArray.Count);
			
			Queue<ItemData> gameData = new Queue<ItemData>();
			
			for(int i = 0; i < result.Count; ++i)
			{
				BonusResultEntry entry = result[i];
				// Decimal entries become score items, AGAIN becomes shuffle and X2 becomes x2. Any
				// other enum value is dropped. For example, [50, AGAIN, 100] gives score 50,
				// shuffle, score 100 and then end.
				if(entry.EntryType == BonusEntryType.DecimalValue)
				{
					gameData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE, (int)entry.EntryValue));
				}
				else if(entry.EntryType == BonusEntryType.EnumValue)
				{
					if((int)entry.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
					{
						gameData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE, 0));
					}
					else if((int)entry.EntryValue == (int)UnlimitedLengthEnum.X2)
					{
						gameData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2, 0));
					}
				}
			}
			
			gameData.Enqueue(new ItemData(CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END, 0));
			
			startGameWithResult(gameData);
		}
		
		
		private void OnItemPressed(CommonMultiSelectionBonusItem item)
		{
			if(inProcess)
				return;
				
			playItemPressedEffect();
				
			inProcess = true;
			ItemData typeData = gameResult.Dequeue();
			
			switch(typeData.itemType)
			{
				case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_END:
					StartCoroutine(processItemEndPressed(item));
					break;
				
				case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SCORE:
	 				// The value is stored on the item before the coroutine starts, because ShowWin
	 				// and GetScore read it from there.
	 				item.SetItemValue(typeData.itemValue);
					StartCoroutine(processItemScorePressed(item));
					break;
					
				case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_SHUFFLE:
					StartCoroutine(processItemShufflePressed(item));
					break;
					
				case CommonMultiSelectionBonusItem.e_CommonBonusItemType.ITEM_X2:
					StartCoroutine(processItemX2Pressed(item));
					break;
			}
		}
		
		private void playItemPressedEffect()
		{
			System.Random r = new System.Random();
			// Next(0, 3) returns 0, 1 or 2, which picks one of the three press sounds.
			int index = r.Next(0, 3);
			switch(index)
			{
				case 0:
					SoundManager.sharedManager().playEffect(a_item_pressed_1);
					break;
				case 1:
					SoundManager.sharedManager().playEffect(a_item_pressed_2);
					break;
				case 2:
					SoundManager.sharedManager().playEffect(a_item_pressed_3);
					break;
			}
		}
		
		private IEnumerator processItemScorePressed(CommonMultiSelectionBonusItem item)
		{
			item.ShowNormalSelected();
			item.Disable();
			
			// Unlocks taps right away, so the next pick can start while this win text is still
			// animating.
			onItemFinishProcessing();
			
			yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
			
			SoundManager.sharedManager().playEffect(a_item_score_received);
			
			item.ShowWin(isX2on);
			addToScore(item.GetScore());
			
			yield return new WaitForSeconds(1.0f);
		}
		
		private IEnumerator processItemEndPressed(CommonMultiSelectionBonusItem item)
		{
			item.ShowEndSelected();
			item.Disable();
			
			yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
			
			SoundManager.sharedManager().playEffect(a_item_end_received);
			
			yield return new WaitForSeconds(2.0f);	
			
			endGame();
		}
		
		private IEnumerator processItemX2Pressed(CommonMultiSelectionBonusItem item)
		{
			// Set first, so later score items and reshuffled items see x2 mode.
			isX2on = true;
			
			item.ShowX2Selected();
			item.Disable();
			
			SoundManager.sharedManager().playEffect(a_item_x2_received);
			
			// Taps stay locked for about 1.2 s, until the gold conversion has had time to finish.
			yield return StartCoroutine(changeAllItemsToX2Items());	
			
			onItemFinishProcessing();
		}
		
		private IEnumerator changeAllItemsToX2Items()
		{
			yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
			
			foreach(CommonMultiSelectionBonusItem t_item in itemArray)
			{
				// Items already picked keep their selected sprite. Only unpicked items turn gold.
				if(t_item.isSelected())
					continue;
				
				t_item.AnimateChangeToGold(null);
			}
			
			// This wait covers the 0.5 s shrink and the 0.5 s grow of AnimateChangeToGold.
			yield return new WaitForSeconds(1.0f);
		}
		
		private IEnumerator processItemShufflePressed(CommonMultiSelectionBonusItem item)
		{
			item.ShowShuffleSelected();
			item.Disable();
			
			yield return new WaitForSeconds(k_TIME_DELAY_AFTER_ITEM_WAS_PRESSED);
			
			SoundManager.sharedManager().playEffect(a_item_shuffle_received);
			
			yield return new WaitForSeconds(1.0f);	
			
			// Taps stay locked until the shuffle routines re-enable the items.
			StartCoroutine(shuffle());
			
		}
		
		private void startGameWithResult(Queue<ItemData> bonusGameResult)
		{
			gameResult = bonusGameResult;
			startGame();
		}
		
		private void onItemFinishProcessing()
		{
			inProcess = false;
		}
		
		private void addToScore(int score)
		{
			totalRoundScore += score;
			
			// Stops the running count-up, so the new tween starts from the value shown now. With a
			// total of 50, a win of 100 tweens the display toward 150.
			Go.killAllTweensWithTarget(this);
			var config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			config.addTweenProperty(new IntTweenProperty("displayedScoreProp", totalRoundScore, false));
			var goTween = new GoTween(this, 1f, config, tween => 
			{
				// Makes sure the stored value matches the total once the tween ends.
				_displayedScore = totalRoundScore;
			});
			Go.addTween(goTween);
		}
		
		private void startGame()
		{
			foreach(CommonMultiSelectionBonusItem item in itemArray)
			{	
				item.gameObject.SetActive(true);
				// Enable also resets each item's score text position.
				item.Enable();
			}
		}
		
		private void endGame()
		{
			SoundManager.sharedManager().crossOutBackgroundMusic();
			
			// The caller's callback runs only after the screen has closed.
			screen.Close(delegate()
			{
				onBonusEnd();
            });	
		}
		
		
		private IEnumerator shuffle()
		{
			// Every item is reshuffled, including items already picked, so all of them become
			// pickable again.
			foreach(CommonMultiSelectionBonusItem item in itemArray)
			{
				animateItemShuffle(item);
			}
			
			yield return null;
		}
		
		private void animateItemShuffle(CommonMultiSelectionBonusItem item)
		{
			StartCoroutine(animateItemShuffleRoutine(item));
		}
		
		private IEnumerator animateItemShuffleRoutine(CommonMultiSelectionBonusItem item)
		{
			item.PlayAnimation();
			
			yield return new WaitForSeconds(k_TIME_DELAY_AFTER_SHUFFLE_ANIMATION_TO_CHANGE_ITEM_SPRITE);
			
			// Runs 0.5 s after the animation starts. Enable clears the picked state, and in x2
			// mode the item returns as gold.
			item.Enable();
			if(isX2on)
				item.ShowGoldStatic();
			// Each item's routine clears inProcess, so taps unlock as soon as the first one
			// finishes.
			onItemFinishProcessing();
				
		}
	}
}
