/*
 * Runs a pick-a-card treasure bonus whose outcomes are fixed in advance. StartBonus asks the
 * results generator for entries for the bonus score from the values 25, 50, 75 and 125 plus AGAIN
 * markers, queues them with a final END, and each card touch reveals the next queued result. Score
 * results are added to a running total shown by a one-second tween. An AGAIN result resets every
 * card and reopens the board; an END result plays the cash-out sound, fades the music, closes the
 * Screen and calls the end callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



namespace MelriRia.Bonuses
{

    /// <summary>
    /// Start fetches this Screen, which EndRoutine uses to close the bonus.
    /// </summary>
    [RequireComponent (typeof (Screen))]
	public class TreasureHunt : AbstractPresetScoreBonus
	{	
		public System.Action OnBonusEnd;

		public AudioClip backgroundMusic, cashOut;
		public List<Sprite> cardSprites;
		public tk2dTextMesh scoreText;

		int accumulatedScore = 0;
		int displayedScore = 0; // score from accumulatedScore which is displayed
		readonly int winAmountLow = 25, winAmountAverage = 50, winAmountHigh = 75, winAmountSuperHigh = 125; // win amounts for results
		readonly int allInZeroBonus = 5;
		public GameObject background;

		Screen screen;

		Queue<TreasureData> bonusGameResult;
		List<TreasureData> possibleResults;

		List<AbstractCard> cards;

		/// <summary>
		/// addToScore tweens this property by its name string, so renaming it breaks the score
		/// animation; each write reformats scoreText.
		/// </summary>
		public int displayedScoreProp
		{
			get { return displayedScore; }
			set 
			{ 
				displayedScore = value; 
				scoreText.text = Tools.getNumericFormatString(value);
			}
		}

		// Use this for initialization
		void Start () 
		{
			// On iPad, for one app ID, stretches the background's Y scale to 1.34.
			if (Tools.IS_IPad ()) {
				if (GameConfig.data.APP_ID == "casinoslots") {
					background.transform.localScale = new Vector3 (background.transform.localScale.x, 1.34f, 0);
								}
			}
            screen = GetComponent <Screen>();

            setPossibleResults(); // supported results for user to get
            
			SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

			cards = new List<AbstractCard> ();
			AbstractCard[] cardScenes = gameObject.GetComponentsInChildren<AbstractCard>();
			cards.AddRange (cardScenes);

			// Every card shares cardSprites and reports touches to onCardTouch; OnDestroy removes
			// these handlers.
			foreach( AbstractCard card in cardScenes)
			{
				card.sprites = cardSprites;
				card.onCardTouch += onCardTouch;
			}		
		}

		// need to re-display all cards and then go again
		void Redo()
		{
			Disable ();
			StartCoroutine(RedoRoutine());
		}

		/// <summary>
		/// Maps a result to a sprite slot: 0 for AGAIN, 1 for END and 2 to 4 for 25, 50 and 75. Any
		/// other amount, including 125, uses slot 5, so cardSprites needs at least six entries.
		/// </summary>
		Sprite getSpriteForResult(TreasureData treasureData)
		{
			if (treasureData.type == TreasureType.AGAIN)
			{
				return cardSprites [0];
			}

			if (treasureData.type == TreasureType.END)
			{
				return cardSprites [1];
			}

			if (treasureData.winAmount == winAmountLow)
			{
				return cardSprites [2];
			}

			if (treasureData.winAmount == winAmountAverage)
			{
				return cardSprites [3];
			}

			if (treasureData.winAmount == winAmountHigh)
			{
				return cardSprites [4];
			}

			return cardSprites [5];
		}

		/// <summary>
		/// Calls onRevealEnd once, when the last card's displayReset callback brings the counter to
		/// zero; with no cards it is never called.
		/// </summary>
		void redoAll(Action onRevealEnd)
		{
			int cardsReveald = cards.Count; 

			//reveal all chests
			foreach( AbstractCard card in cards)
			{
				card.displayReset(delegate()
				{
					cardsReveald--;
					if(cardsReveald <= 0)
					{
						onRevealEnd();
					}
				}
				);
			}


		}



		IEnumerator RedoRoutine()
		{
			yield return new WaitForSeconds (1f);
					 
			redoAll (delegate() { 
				StartCoroutine( OnRedoEnd()); 
			});
		}

		/// <summary>
		/// Runs only after every card has finished displayReset: it resets the cards, rebuilds the
		/// possible results and re-enables input.
		/// </summary>
		IEnumerator OnRedoEnd()
		{
			foreach (AbstractCard card in cards)
			{
				card.Reset();
			}

			setPossibleResults(); //reset results table

			Enable (); //enable interaction

			yield return null;
		}

		void Enable()
		{
			foreach (ICard card in cards)
			{
				card.Enable ();
			}
		}

		void Disable()
		{
			foreach (ICard card in cards)
			{
				card.Disable ();
			}
		}


		/// <summary>
		/// Kills the running score tween so that rapid wins retarget from the current displayed
		/// value to the new total. The completion sets the field, not the property, so the text
		/// stays as the tween last wrote it.
		/// </summary>
		void addToScore(int score)
		{

			accumulatedScore += score;

			Go.killAllTweensWithTarget (this);

            GoTweenConfig scoreConfig = new GoTweenConfig();
            scoreConfig.setEaseType(GoEaseType.ExpoInOut);
			scoreConfig.addTweenProperty(new IntTweenProperty ("displayedScoreProp", accumulatedScore, false));
			GoTween scoreTween = new GoTween (this, 1f, scoreConfig,
				delegate(AbstractGoTween tween) {
					displayedScore = accumulatedScore;
				});

			Go.addTween(scoreTween);
		}



		/// <summary>
		/// Reveals the next queued result on the touched card. Disable runs right after Display
		/// starts, so no other card can be touched until the display callback enables them again
		/// and applies the score, AGAIN or END.
		/// </summary>
		void onCardTouch(object sender, EventArgs args)
		{
			ICard touchedCard = (ICard)sender;

			TreasureData nextResult = getNextResult (true);
			Sprite cardSprite = getSpriteForResult (nextResult);

			touchedCard.Display(nextResult, cardSprite,	delegate() {
				Enable();
				int score = nextResult.winAmount;
				addToScore(score);

				if(nextResult.type == TreasureType.AGAIN)
				{
					Redo();
				}
				else if(nextResult.type == TreasureType.END)
				{
					End();
				}
			});

			//disable chests for interaction
			Disable ();

		}

			

		void setPossibleResults()
		{
			possibleResults = new List<TreasureData>();
			possibleResults.Add(new TreasureData(winAmountLow, TreasureType.SCORE));
			possibleResults.Add(new TreasureData(winAmountAverage, TreasureType.SCORE));
			possibleResults.Add(new TreasureData(winAmountHigh, TreasureType.SCORE));
			possibleResults.Add(new TreasureData(winAmountSuperHigh, TreasureType.SCORE));
			possibleResults.Add(new TreasureData (0, TreasureType.AGAIN));
			possibleResults.Add(new TreasureData (0, TreasureType.END));
		}


		/// <summary>
		/// With takeFromRealResult it dequeues the next result, or falls back to END when the queue
		/// is empty; otherwise it takes the first possible result. The entry matching by type and
		/// amount is then removed from possibleResults.
		/// </summary>
		TreasureData getNextResult(bool takeFromRealResult)
		{
			TreasureData nextResult;

			if (takeFromRealResult) {
				if(bonusGameResult.Count > 0)
				{
					nextResult = bonusGameResult.Dequeue ();
				}
				else
				{
					nextResult = new TreasureData(0, TreasureType.END);
				}
				
			} 
			else 
			{
				nextResult = possibleResults [0];
			}
			
			TreasureData foundResult = possibleResults.Find (delegate(TreasureData data) { // probably not so good looking
				return data.type == nextResult.type && data.winAmount == nextResult.winAmount; }
			);
			
			possibleResults.Remove (foundResult);

			return nextResult;
		}

		void End()
		{
			Disable ();

			StartCoroutine(EndRoutine ());

		}

		IEnumerator EndRoutine()
		{
			SoundManager.sharedManager().playEffect(cashOut);
			
			yield return new WaitForSeconds(3.0f);
		
			SoundManager.sharedManager().crossOutBackgroundMusic();
			
			// OnBonusEnd is invoked without a null check, so StartBonus must have set it.
			screen.Close(()=>
			{
                OnBonusEnd();
			});
		}

		void OnDestroy()
		{
			foreach (ICard card in cards)
			{
				card.onCardTouch -= onCardTouch;
			}
		}



		/// <summary>
		/// Enum entries other than AGAIN are dropped, and END is always appended last, so the queue
		/// ends the game even if the generator returns no END.
		/// </summary>
		public override void StartBonus(int scoreAmount, System.Action onBonusEnd){
			OnBonusEnd = onBonusEnd;
			Debug.Log ("Display bonus score:" + scoreAmount);

			UnlimitedLengthWithInventoryBonusResultsGenerator gen =
					  (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.
																GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);


			List<int> possibleSymboles = new List<int>{winAmountLow, winAmountAverage, winAmountHigh, winAmountSuperHigh};

			List<BonusResultEntry> results = gen.GenerateBonusResult(scoreAmount, possibleSymboles);

			Queue<TreasureData> treasueResult = new Queue<TreasureData>();

			for(int i = 0; i < results.Count; i++)
			{
				var res = results[i];
				if (res.EntryType == BonusEntryType.DecimalValue)
				{
					treasueResult.Enqueue(new TreasureData((int)res.EntryValue, TreasureType.SCORE));
				}
				else if (res.EntryType == BonusEntryType.EnumValue)
				{
					if ((int)res.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
					{
						treasueResult.Enqueue(new TreasureData(0, TreasureType.AGAIN));
					}
				}
			}

			treasueResult.Enqueue(new TreasureData (0, TreasureType.END));
			this.StartGameWithResult (treasueResult);

		}

		/// <summary>
		/// Only stores the queue; a card touch before this runs dereferences a null queue.
		/// </summary>
		public void StartGameWithResult(Queue<TreasureData> bonusGameResult)
		{
			this.bonusGameResult = bonusGameResult;
		}
	}

}
