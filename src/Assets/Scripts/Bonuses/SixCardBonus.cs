/*
 * Runs a six-card pick bonus whose outcomes are fixed before play: StartBonus turns generator
 * entries into a queue of CardData ending with END, and each touch dequeues the next result, flips
 * the touched card and locks all cards until the flip callback runs. SCORE results tween the
 * displayed score toward a running total. AGAIN waits, plays a reset animation on the cards, then
 * resets them, refills the six possible faces and triggers the shuffle animation, and
 * endShuffleAnimation restores input. END reveals untouched cards from the faces not yet drawn,
 * moves the score bar and closes the screen after 4.5 seconds. StartBonus must be called before
 * the first touch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class SixCardBonus : AbstractPresetScoreBonus
    {
        /// <summary>
        /// These four amounts are both the values offered to the generator and the keys
        /// getSpriteForResult uses to choose sprites 2 to 5, so changing one changes both.
        /// </summary>
        private readonly Int32 scoreChangeOnBadPick  = 25;
        private readonly Int32 scoreChangeOnIOkPick  = 50;
        private readonly Int32 scoreChangeOnGoodPick = 75;
        private readonly Int32 scoreChangeOnPerfectPick = 125;
        private readonly Int32 cardsInGame = 6;
        /// <summary>
        /// Counts touches since the last reset; in redoAll each card's reset callback lowers it,
        /// and the completion runs whenever it reaches zero or below.
        /// </summary>
        private Int32 cardsLeftInCurrentRound;
        /// <summary>
        /// Target total, while displayedScore follows it during the tween.
        /// </summary>
        private Int32 currentScore;
        private Int32 displayedScore;
        /// <summary>
        /// Predetermined outcomes consumed one per touch; it stays unset until StartGameWithResult
        /// runs.
        /// </summary>
        private Queue<CardData> bonusGameResult;
        /// <summary>
        /// The six faces of one round; each drawn result removes its match so revealAll shows only
        /// faces not yet drawn.
        /// </summary>
        private List<CardData> bonusResults;

        public tk2dTextMesh scoreText;
        public List<Sprite> cardSprites;
        private List<AbstractGameCard> cards;
        public AudioClip bgMusic;

        public Action OnBonusEnd;
        public Animator animator;
        public GameObject scoreBar;
        Screen screen;

        /// <summary>
        /// The tween in addToScore drives this property by its name string, so renaming it stops
        /// the score animation; each set also reformats scoreText.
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

        private void Start()
        {
            screen = GetComponent<Screen>();
            setPossibleResults();
            SoundManager.sharedManager().crossInBackgroundMusic(bgMusic);
            cards = new List<AbstractGameCard>();
            AbstractGameCard[] childCards = gameObject.GetComponentsInChildren<AbstractGameCard>();
            cards.AddRange(childCards);
            // Every child card shares the sprite list and reports touches to onCardTouch.
            foreach(AbstractGameCard card in childCards)
            {
                card.sprites = cardSprites;
                card.onCardTouch += onCardTouch;
            }
        }

        private void setPossibleResults()
        {
            bonusResults = new List<CardData>();
            bonusResults.Add(new CardData(scoreChangeOnBadPick, CardType.SCORE));
            bonusResults.Add(new CardData(scoreChangeOnIOkPick, CardType.SCORE));
            bonusResults.Add(new CardData(scoreChangeOnGoodPick, CardType.SCORE));
            bonusResults.Add(new CardData(scoreChangeOnPerfectPick, CardType.SCORE));
            bonusResults.Add(new CardData(0, CardType.AGAIN));
            bonusResults.Add(new CardData(0, CardType.END));
        }

        private void onCardTouch(object sender, EventArgs args)
        {
            // The sender is cast to GameCard, so touches must come from GameCard instances.
            GameCard card = (GameCard)sender;
            // True takes the real next outcome from the queue rather than a leftover face.
            CardData nextResult = getNextResult(true);
            cardsLeftInCurrentRound++;
            Sprite nextImage = getSpriteForResult(nextResult);
            card.wasRevealed = true;
            // After the flip: input is re-enabled, the amount is added (0 for AGAIN and END), then
            // AGAIN or END starts its follow-up, both of which lock the cards again.
            card.startFlip(nextResult, nextImage, delegate ()
            {
                Enable();
                Int32 winAmount = nextResult.winAmount;
                addToScore(winAmount);
                if (nextResult.type == CardType.AGAIN)
                {
                    Redo();
                }
                else if (nextResult.type == CardType.END)
                {
                    End();
                }
            });
            // Locks all cards while the flip runs so no second pick can start; the flip callback's
            // Enable releases them.
            Disable();
        }

        private void Enable()
        {
            foreach (AbstractGameCard card in cards)
            {
                card.Enable();
            }
        }

        private void Disable()
        {
            foreach (AbstractGameCard card in cards)
            {
                card.Disable();
            }
        }

        private void End()
        {
            Disable();
            revealAll();
            displayScoreBar();
            StartCoroutine(EndRoutine());
        }

        private IEnumerator EndRoutine()
        {
            // 4.5 seconds, longer than the 3-second score bar tween, before the music fades and
            // the screen closes.
            yield return new WaitForSeconds(4500.0f / 1000.0f);
            SoundManager.sharedManager().crossOutBackgroundMusic();
            screen.Close(() => {
                // OnBonusEnd is the callback stored by StartBonus.
                OnBonusEnd();
            });
        }

        private void Redo()
        {
            Disable();
            StartCoroutine(RedoRoutine());
        }

        private IEnumerator RedoRoutine()
        {
           yield return new WaitForSeconds(1f);
           redoAll(delegate {
               // End redo Animation
               this.StartCoroutine(OnRedoEnd());
           });
        }

        /// <summary>
        /// Cards stay disabled after the reset until the shuffle animation ends and
        /// endShuffleAnimation enables them.
        /// </summary>
        private IEnumerator OnRedoEnd()
        {
            foreach (AbstractGameCard card in cards)
            {
                card.Reset();
            }
            // Restores all six faces so the new round's reveal draws from a full set.
            setPossibleResults();
            Disable();
            animator.SetTrigger("startShuffleAnimation");
            yield return null;
        }

        public void endShuffleAnimation()
        {
            Enable();
        }

        public void displayScoreBar()
        {
            GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut);
            // Moves the bar to (0, -175, -1) and scales it to 1.2 over the 3-second tween.
            PositionTweenProperty posProp = new PositionTweenProperty(new Vector3(0, -175, -1), false, true);
            ScaleTweenProperty scaleProp = new ScaleTweenProperty(new Vector3(1.2f, 1.2f, 1f), false);
            config.addTweenProperty(posProp);
            config.addTweenProperty(scaleProp);
            GoTween tween = new GoTween(scoreBar.transform, 3f, config);
            Go.addTween(tween);
        }

        private void redoAll(Action onRevealEnd)
        {
            foreach (GameCard card in cards)
            {
                card.displayReset(delegate ()
                {
                    // end reset Animation
                    cardsLeftInCurrentRound--;
                    if (cardsLeftInCurrentRound <= 0)
                    {
                        onRevealEnd();
                    }
                });
            }
        }

        private void addToScore(Int32 score)
        {
            currentScore += score;
            // Cancels a running score tween so the new one starts from the currently shown value;
            // e.g. with 50 shown and a 75 pick, it animates from 50 to 125.
            Go.killAllTweensWithTarget(this);
            GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut);
            IntTweenProperty scoreProp = new IntTweenProperty("displayedScoreProp", currentScore, false);
            config.addTweenProperty(scoreProp);
            GoTween tween = new GoTween(this, 1f, config, tweenss =>
            {
                // Sets the field directly when the tween completes, so the stored value equals the
                // total.
                displayedScore = currentScore;
            });
            Go.addTween(tween);
        }

        /// <summary>
        /// True dequeues the real outcome, or an END when the queue is empty; false takes the first
        /// remaining face. Either way the first face with the same type and amount is removed from
        /// bonusResults, so a dequeued SCORE 75 removes the 75 face.
        /// </summary>
        private CardData getNextResult(Boolean takeFromRealResult)
        {
            CardData cardData;
            if (takeFromRealResult)
            {
                if (bonusGameResult.Count > 0)
                {
                    cardData = bonusGameResult.Dequeue();
                }
                else
                {
                    cardData = new CardData(0, CardType.END);
                }
            }
            else
            {
                cardData = bonusResults[0];
            }
            CardData resultToRemove = bonusResults.Find(data => data.type == cardData.type && data.winAmount == cardData.winAmount);
            bonusResults.Remove(resultToRemove);
            return cardData;
        }

        /// <summary>
        /// Maps AGAIN and END to sprites 0 and 1 and the first three amounts to 2 to 4; any other
        /// SCORE, including 125, falls to sprite 5, so cardSprites needs at least six entries.
        /// </summary>
        private Sprite getSpriteForResult(CardData cardData)
        {
            if (cardData.type == CardType.AGAIN)
            {
                return cardSprites[0];
            }
            else if (cardData.type == CardType.END)
            {
                return cardSprites[1];
            }
            else if (cardData.winAmount == scoreChangeOnBadPick)
            {
                return cardSprites[2];
            }
            else if (cardData.winAmount == scoreChangeOnIOkPick)
            {
                return cardSprites[3];
            }
            else if (cardData.winAmount == scoreChangeOnGoodPick)
            {
                return cardSprites[4];
            }
            else
            {
                return cardSprites[5];
            }
        }

        public void revealAll()
        {
            foreach (GameCard card in cards)
            {
                // Cards already flipped keep their face; only untouched ones show leftover faces.
                if (!card.wasRevealed)
                {
                    CardData res = getNextResult(false);
                    Sprite nextImage = getSpriteForResult(res);
                    // Null data and null callback make this a display-only flip with no score
                    // change.
                    card.startFlip(null, nextImage, null);
                }
            }
        }


        public override void StartBonus(Int32 scoreAmount, Action onBonusEnd)
        {
            OnBonusEnd = onBonusEnd;
            cardsLeftInCurrentRound = 0;

            Debug.Log("Display bonus score:" + scoreAmount);

            // The factory result is cast to the unlimited-length generator, whose entries this
            // method then interprets.
            UnlimitedLengthWithInventoryBonusResultsGenerator generator = 
                (UnlimitedLengthWithInventoryBonusResultsGenerator) BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);

            List<Int32> avalinbleScoreValues = new List<Int32> {
                scoreChangeOnBadPick,
				scoreChangeOnIOkPick,
				scoreChangeOnGoodPick,
				scoreChangeOnPerfectPick
            };
            // Example: entries [50, AGAIN, 75] become the queue SCORE 50, AGAIN, SCORE 75, END.
            List<BonusResultEntry> bonusResultEntries = generator.GenerateBonusResult(scoreAmount, avalinbleScoreValues);
            Queue<CardData> currentResult = new Queue<CardData>();
            for (int i = 0; i < bonusResultEntries.Count; i++)
            {
                BonusResultEntry entry = bonusResultEntries[i];
                if (entry.EntryType == BonusEntryType.EnumValue)
                {
                    // Enum entries other than AGAIN add nothing to the queue.
                    if ((Int32)entry.EntryValue == (Int32)UnlimitedLengthEnum.AGAIN)
                    {
                        currentResult.Enqueue(new CardData(0, CardType.AGAIN));
                    }
                }
                else if (entry.EntryType == BonusEntryType.DecimalValue)
                {
                    currentResult.Enqueue(new CardData((Int32)entry.EntryValue, CardType.SCORE));
                }
            }
            // The closing END makes the pick after the last generated outcome finish the bonus.
            currentResult.Enqueue(new CardData(0, CardType.END));

            StartGameWithResult(currentResult);
        }

        /// <summary>
        /// Replaces the outcome queue, so it can also be called directly with a chosen sequence
        /// before any card is touched.
        /// </summary>
        public void StartGameWithResult(Queue<CardData> bonusGameResult)
        {
            this.bonusGameResult = bonusGameResult;
        }
    }
}
