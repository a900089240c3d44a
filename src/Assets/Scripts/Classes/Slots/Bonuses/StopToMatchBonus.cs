using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Three-round stop-to-match bonus with three reels per round. Start fixes all nine reel
    /// results from the win passed to StartBonus. Stop presses only decide when each reel settles
    /// on its preset image.
    /// </summary>
    public class StopToMatchBonus : AbstractPresetScoreBonus
    {
        /// <summary>
        /// Must be at least StarterReelsCount, since each starter panel takes a different index
        /// drawn from this pool. Every image index from 0 to 4 is also used to index birdsSounds
        /// and the sprite name lists.
        /// </summary>
        private const int ImagesSpriteCount = 5;
        /// <summary>
        /// This is also the number of rounds. Results are keyed 0 to 2, and the game ends when the
        /// round counter reaches 3.
        /// </summary>
        private const int StarterReelsCount = 3;

        /// <summary>
        /// \brief Contains information about bonus round result, which is constituted by image sprite index and win amount.
        /// </summary>
        private struct ReelResult
        {
            public int spriteIndex;
            public int win;
        }

        [SerializeField]
        /// <summary>
        /// Represents Stop button. Contains callback method to handle press on itself.
        /// In other words: handler to be invoked when user hits Stop button.
        /// </summary>
        public tk2dUIItem _stopButtonItem;

        [SerializeField]
        /// <summary>
        /// List of reels which are to be used inside bonus round.
        /// </summary>
        public List<StopToMatchReelElement> _reels;


        [SerializeField]
        /// <summary>
        /// Start dialog which is presented to user before bonus round.
        /// </summary>
        public StopToMatchStartDialog _startDialog;

        [SerializeField]
        /// <summary>
        /// Panel which contains Current Image Elements. 
        /// (Those are predefined images which show what image is currently being searched by user)
        /// </summary>
        public StopToMatchCurrentImagePanel _currentImagePanel;

        /// <summary>
        /// Class which has method to manage score displayed during bonus round.
        /// </summary>
        [SerializeField]
        public StopToMatchScoreBoard _scoreBoard;

        /// <summary>
        /// Prefab representing object, which instance is used to show text fly effect and short information about
        /// gaining the points.
        /// </summary>
        [SerializeField]
        public GameObject _flyingScoreTextPrefab;

        /// <summary>
        /// GameObject which is used to represent wrapper for reels( as Spin To Win Star presents)
        /// </summary>
        [SerializeField]
        public GameObject _reelsGroup;

        [SerializeField]
        /// <summary>
        /// Sound played while the round is running.
        /// </summary>
        public AudioClip backgroundMusic;

        [SerializeField]
        /// <summary>
        /// Sound for successful turn.
        /// </summary>
        public AudioClip correctSound;

        [SerializeField]
        /// <summary>
        /// Sound for incorrect turn.
        /// </summary>
        public AudioClip incorrectSound;

        [SerializeField]
        /// <summary>
        /// Reel spin sound.
        /// </summary>
        public AudioClip reelSpinSound;

        [SerializeField]
        /// <summary>
        /// Sound played for round switch.
        /// </summary>
        public AudioClip frameMovementSound;

        [SerializeField]
        /// <summary>
        /// Birds sounds, atm only 5 should be set.
        /// </summary>
        public List<AudioClip> birdsSounds;

        /// <summary>
        /// Source to play sound with.
        /// </summary>
        private AudioSource spinning;

        /// <summary>
        /// Win which is given by current bonus game
        /// </summary>
        private int win;
        
        /// <summary>
        /// Callback to be invoked when bonus ends.
        /// </summary>
        private Action onBonusEnd;

        /// <summary>
        /// Contains round result for each one of three visible rounds.
        /// Every result contains spriteIndex of pic to be shown as result that turn and win outcome for that turn.
        /// </summary>
        private Dictionary<int, List<ReelResult>> roundResults = new Dictionary<int, List<ReelResult>>();

        /// <summary>
        /// Current round indice, which is incremented each time the run of three reels ends.
        /// </summary>
        private int currentRoundIndice;

        /// <summary>
        /// Previous round which is just that - in the end of every round this one catches the current round value.
        /// It is used to turn off the image frame, which is being covered from Round 0 to Round 2.
        /// </summary>
        private int previousRoundIndice;

        /// <summary>
        /// Contains amount of scored points during bonus.
        /// </summary>
        private int pointsEarned;

        /// <summary>
        /// Indice of last stopped(spinned) reel on each round
        /// </summary>
        private int reelSpinCount;

        /// <summary>
        /// win must already be set by StartBonus when this runs. The nine reel results are
        /// generated from it here and never regenerated.
        /// </summary>
        private void Start()
        {
            _scoreBoard.Score = 0;
            _startDialog.OnClose += HandleGameStart;
            _stopButtonItem.OnClick += HandleStopButtonPress;
            _currentImagePanel.DisableAllPanels();

            List<int> imageIndices = new List<int>();
            for (int currentIndex = 0; currentIndex < ImagesSpriteCount; ++currentIndex)
            {
                imageIndices.Add(currentIndex);
            }

            // Picks spite indices for starter panels
            List<int> startPanelSpriteIndices = new List<int>();
            {
                // Drawing without replacement gives the three rounds three different target
                // images, e.g. pool {0..4} may yield 3, 0, 4.
                for (int currentPanelIndex = 0; currentPanelIndex < StarterReelsCount; currentPanelIndex++)
                {
                    // Pick new random index
                    int currentRandomDequeIndex = UnityEngine.Random.Range(0, imageIndices.Count);
                    int spriteIndex = imageIndices[currentRandomDequeIndex];

                    // Assign it to panel
                    _currentImagePanel.SetPanelSprite(currentPanelIndex, spriteIndex);
                    startPanelSpriteIndices.Add(spriteIndex);

                    // Remove assigned index from options
                    imageIndices.RemoveAt(currentRandomDequeIndex);
                }
            }

            for (int currentReelIndex = 0; currentReelIndex < _reels.Count; currentReelIndex++)
            {
                StopToMatchReelElement currentReel = _reels[currentReelIndex];
                // The stop callback passes this Index back, and roundResults is looked up by it.
                currentReel.Index = currentReelIndex;
            }

            currentRoundIndice = 0;
            reelSpinCount = 0;
            
            // Stop stays disabled until the start dialog closes and the first round's reels begin
            // scrolling.
            SetStopButtonState(false);


            int winDenominator = LOWEST_BONUS_DENOMINATOR;
            int minimalWinStripLenghtInRound = 3;

            // Nine results make three rounds of three reels: entries 0-2 are round 0, 3-5 round 1,
            // 6-8 round 2.
            int innerRoundsCount = 9;
            LimitedLengthBonusResultsGenerator resultsGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);

            resultsGenerator.MinimumLengthStrip = minimalWinStripLenghtInRound;
            resultsGenerator.isMinLengthStripRequest = true;

            List<BonusResultEntry> bonusGeneratedResult = resultsGenerator.GenerateBonusResults(win, innerRoundsCount, winDenominator);

            // Map win results into int array at first
            List<int> bonusGeneratedResultList = new List<int>();
            foreach (BonusResultEntry bonusResultEntry in bonusGeneratedResult)
            {
                // Only decimal entries become reel wins. Entries of any other type are dropped,
                // and their slots are filled with zeros below.
                if (bonusResultEntry.EntryType == BonusEntryType.DecimalValue)
                {
                    bonusGeneratedResultList.Add((int) bonusResultEntry.EntryValue);
                }
            }

            // Ascending order pushes larger wins toward later rounds, and the zeros inserted next
            // keep this order. For example, [5, 10, 20] may become [0, 5, 0, 10, 0, 0, 20, 0, 0].
            bonusGeneratedResultList.Sort();

            // Fill others with 0
            int others = innerRoundsCount - bonusGeneratedResultList.Count;
            // At most nine decimal entries are expected. A tenth would map to round 3, which
            // startPanelSpriteIndices cannot index.
            for (int currentZeroIndex = 0; currentZeroIndex < others; currentZeroIndex++)
            {
                // The integer Range upper bound is exclusive, so Count + 1 also allows inserting
                // at the end.
                bonusGeneratedResultList.Insert(UnityEngine.Random.Range(0, bonusGeneratedResultList.Count + 1), 0);
            }

            // Allocate proper amount of rounds
            for (int currentIndex = 0; currentIndex < bonusGeneratedResultList.Count; currentIndex++)
            {
                // Integer division groups consecutive triples, e.g. index 7 / 3 = round 2. The
                // position within the round is the order of addition, which is the reel index.
                int currentRound = currentIndex/3;
                int currentWin = bonusGeneratedResultList[currentIndex];

                if (!roundResults.ContainsKey(currentRound))
                {
                    roundResults.Add(currentRound, new List<ReelResult>());
                }

                int spriteIndex = startPanelSpriteIndices[currentRound];
                // A winning reel shows the round's target image. A zero-win reel gets a different
                // image, redrawn until it differs, so it never shows a match.
                if (currentWin == 0)
                {
                    while (spriteIndex == startPanelSpriteIndices[currentRound])
                    {
                        spriteIndex = UnityEngine.Random.Range(0, ImagesSpriteCount);
                    }
                }

                ReelResult roundResult = new ReelResult();
                roundResult.spriteIndex = spriteIndex;
                roundResult.win = currentWin;
                roundResults[currentRound].Add(roundResult);
            }

            string currentString = string.Empty;
            foreach (int bonusResult in bonusGeneratedResultList)
            {
                currentString = currentString + bonusResult + ", ";
            }

            Debug.Log(String.Format("Bonus Win={0}, Results: {1}",win, currentString));
        }

        private void Update()
        {
        }

        /// <summary>
        /// Used os wrapper to start bonus play
        /// </summary>
        /// <param name="scoreAmount">The win given for bonus round.</param>
        /// <param name="onBonusEnd">Callback to be invoked once the game ends.</param>
        public override void StartBonus(int scoreAmount, Action onBonusEnd)
        {
            win = scoreAmount;
            this.onBonusEnd = onBonusEnd;
        }

        /// <summary>
        /// Invoked when Stop button is pressed. This callback is assigned to button inside Start method.
        /// Instantly stops the last unstopped reel and increments the last one.
        /// Watch Stop(int) method for additional information.
        /// </summary>
        private void HandleStopButtonPress()
        {
            // Reels are stopped strictly in list order, one per press. StartRound resets
            // reelSpinCount to 0.
            StopToMatchReelElement currentReel = _reels[reelSpinCount];
            // This only flags the reel. OnReelStop runs later, after the reel finishes its current
            // step and slides onto its result image.
            currentReel.Stop((StopToMatchReelElement r) => OnReelStop(r.Index));
            ++reelSpinCount;

            if (reelSpinCount == _reels.Count)
            {
                // After the last press the button is disabled, so reelSpinCount cannot index past
                // the list.
                SetStopButtonState(false);
            }
        }

        /// <summary>
        /// Invoked when reel finishes it's scroll.
        /// Performs winning checks and performing rounds counter changes.
        /// </summary>
        /// <param name="reelIndex">Index of reel who ended his job.</param>
        private void OnReelStop(int reelIndex)
        {
            // Increment score
            int currentReelWin = roundResults[currentRoundIndice][reelIndex].win;
            if (currentReelWin > 0)
            {
                _scoreBoard.Score += currentReelWin;

                Vector3 textStartPosition = _reels[reelIndex].transform.position;
                textStartPosition.z--;

                ShowFlyingScoreText(currentReelWin, textStartPosition);

                SoundManager.sharedManager().playEffect(correctSound);
            }
            else
            {
                SoundManager.sharedManager().playEffect(incorrectSound);
            }

            // A round is perfect only when all three preset results are wins. This comes from the
            // results, not from which reels have stopped so far.
            bool currentRoundIsWon = true;
            for (int currentReelIndex = 0; currentReelIndex < _reels.Count; currentReelIndex++)
            {
                if (roundResults[currentRoundIndice][currentReelIndex].win == 0)
                {
                    currentRoundIsWon = false;
                    break;
                }
            }

            // Round bookkeeping happens only when the last reel in the list stops, which with
            // in-order stopping closes the round.
            if (reelIndex == _reels.Count - 1)
            {
                SoundManager.sharedManager().StopEffectLooped(spinning);
                
                // Update round index counters
                previousRoundIndice = currentRoundIndice;
                // previousRoundIndice keeps the finished round. The perfect-match animation reads
                // its image from it, and StartRoundCoroutine dims its panel.
                currentRoundIndice++;
                
                // Check if round is complete
                if (currentRoundIndice == 3)
                {
                    // After the third round the game ends, but a perfect last round still plays
                    // its animation first.
                    if (currentRoundIsWon)
                    {
                        RunPerfectMatchAnimation(
                            () =>
                            {
                                HandleGameOver();
                            });
                    }
                    else
                    {
                        HandleGameOver();
                    }
                }
                else
                {
                    // The perfect-match animation already lasts 3 s, so the next round follows it
                    // after 0.5 s, against 1.5 s after a miss.
                    if (currentRoundIsWon)
                    {
                        RunPerfectMatchAnimation(
                            () =>
                            {
                                StartRound(0.5f);
                            });
                    }
                    else
                    {
                        StartRound(1.5f);
                    }
                }

            }
        }

        /// <summary>
        /// Pulses the reels group three times (to 0.9 scale and back, 0.5 s each way, 3 s in all).
        /// It reads previousRoundIndice because currentRoundIndice has already advanced.
        /// </summary>
        private void RunPerfectMatchAnimation(Action onCompletion)
        {
            float tweenTime = 0.5f;

            // In a perfect round every reel holds a win, so reel 0's sprite is the round's target
            // image.
            int spriteIndex = roundResults[previousRoundIndice][0].spriteIndex;
            // birdsSounds is indexed by image index, so it needs one clip for each index 0 to 4.
            SoundManager.sharedManager().playEffect(birdsSounds[spriteIndex]);

            GoTweenChain goChain = new GoTweenChain();

            for (int currentIndex = 0; currentIndex < 3; currentIndex++)
            {
                goChain.append(_reelsGroup.transform.scaleTo(tweenTime, new Vector3(0.9f, 0.9f, 1.0f)));
                goChain.append(_reelsGroup.transform.scaleTo(tweenTime, new Vector3(1.0f, 1.0f, 1.0f)));
            }
            goChain.play();

            goChain.setOnCompleteHandler(t =>
            {
                if (onCompletion != null)
                {
                    onCompletion();
                }
            });
        }

        /// <summary>
        /// Spawns flying text prefab with amount of given score and fly to up.
        /// Destroys object when flying is complete.
        /// </summary>
        private void ShowFlyingScoreText(int score, Vector3 from)
        {
            // Spawn
            GameObject obj = Instantiate(_flyingScoreTextPrefab, from, Quaternion.identity);
            obj.transform.parent = gameObject.transform;
            TMPro.TextMeshPro textComponent = obj.GetComponent<TMPro.TextMeshPro>();
            textComponent.text = "+" + score.ToString();

            // Fade Out
            ColorTweenProperty textFadeProperty = new ColorTweenProperty("color", new Color(1.0f, 1.0f, 1.0f, 0.0f));

            // Fade in 1.5 seconds
            GoTweenConfig fadeAwayConfig = new GoTweenConfig()
                .setEaseType(GoEaseType.SineOut)
                .addTweenProperty(textFadeProperty);
            GoTween textFadeTween = new GoTween(textComponent, 1.5f, fadeAwayConfig);
            textFadeTween.setOnCompleteHandler(t => { });
            Go.addTween(textFadeTween);

            // Translate UP
            PositionTweenProperty textTranslateUpProperty = new PositionTweenProperty(
                new Vector3(0.0f, 100.0f, 0.0f),
                true,
                true);
            GoTweenConfig translateUpConfig = new GoTweenConfig()
                .setEaseType(GoEaseType.SineOut)
                .addTweenProperty(textTranslateUpProperty);
            // The 2 s rise outlasts the 1.5 s fade, so the text is already transparent when this
            // handler destroys it.
            GoTween textTranslateUpTween = new GoTween(obj.transform, 2.0f, translateUpConfig);
            textTranslateUpTween.setOnCompleteHandler(t =>
            {
                Destroy(obj);
            });
            Go.addTween(textTranslateUpTween);
        }

        /// <summary>
        /// Set default sprites on buttons according to state - pressed and raised.
        /// </summary>
        /// <param name="enabled">If the Stop button should be freed?</param>
        private void SetStopButtonState(bool enabled)
        {
            string currentStopButtonSpriteName = enabled == true ? "stop-1-s" : "stop-0-s";
            // Вытаскиваем спрайт
            tk2dSprite stopButtonSprite = _stopButtonItem.gameObject.GetComponent<tk2dSprite>();
            stopButtonSprite.SetSprite(currentStopButtonSpriteName);

            // Устанавливаем enabled для компоента
            _stopButtonItem.enabled = enabled;
        }

        /// <summary>
        /// Callback for start dialog PlayButton. Invokes start round method.
        /// </summary>
        private void HandleGameStart()
        {
            StartRound(0.5f);
        }

        private void HandleGameOver()
        {
            StartCoroutine(GameOverCoroutine());
        }

        private IEnumerator GameOverCoroutine()
        {
            // The 3 s wait outlasts the 2 s flying score text of the last stop.
            yield return new WaitForSeconds(3.0f);

            Screen bonusScreen = this.GetComponent<Screen>();
            // Music is crossed out and onBonusEnd invoked only once the screen finishes closing.
            // onBonusEnd is set only by StartBonus.
            bonusScreen.Close(() =>
            {
                SoundManager.sharedManager().crossOutBackgroundMusic();

                // Invoke callback.
                this.onBonusEnd();
            });
        }

        /// <summary>
        /// Sets result sprite for provided reel.
        /// </summary>
        /// <param name="reelIndex">Provided reel index.</param>
        /// <param name="spriteIndex">Predefined image index.</param>
        private void SetReelResultSpriteIndex(int reelIndex, int spriteIndex)
        {
            _reels[reelIndex].SetResultSpriteIndex(spriteIndex);
        }

        /// <summary>
        /// Result sprites are assigned before the reels start, so each reel already holds its stop
        /// image when Stop is pressed. Resetting reelSpinCount makes the first press stop reel 0.
        /// </summary>
        private void StartRound(float startDelay)
        {
            // Assign to reel predefined sprites
            for (int currentReelIndex = 0; currentReelIndex < _reels.Count; currentReelIndex++)
            {
                SetReelResultSpriteIndex(currentReelIndex, roundResults[currentRoundIndice][currentReelIndex].spriteIndex);
            }

            reelSpinCount = 0;
            
            StartCoroutine(StartRoundCoroutine(startDelay));
        }


        private IEnumerator StartRoundCoroutine(float startDelay)
        {
            yield return new WaitForSeconds(startDelay);

            // In round 0 both counters are 0, so no panel is dimmed and no frame sound plays.
            // Later rounds dim the finished round's panel.
            if (currentRoundIndice != previousRoundIndice)
            {
                _currentImagePanel.DisablePanel(previousRoundIndice);

                if (currentRoundIndice > 0)
                {
                    SoundManager.sharedManager().playEffect(frameMovementSound);
                }
            }
            _currentImagePanel.EnablePanel(currentRoundIndice);

            // Stop is enabled only after this pause, together with the start of scrolling.
            yield return new WaitForSeconds(0.7f);
            
            // Start Scroll
            SetStopButtonState(true);
            for (int currentReelIndex = 0; currentReelIndex < _reels.Count; currentReelIndex++)
            {
                StopToMatchReelElement currentReel = _reels[currentReelIndex];
                currentReel.StartScrolling();
            }

            // The handle is kept so OnReelStop can end the loop when the last reel stops.
            spinning = SoundManager.sharedManager().PlayEffectLooped(reelSpinSound);
        }
    }
}
