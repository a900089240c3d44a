/*
 * Runs a rock-paper-scissors bonus whose result is set by chance and by a queue of preset win
 * amounts. StartBonus stores the end callback, and Display splits the score into those amounts.
 * Start collects the weapon buttons and subscribes to their clicks. On each choice the buttons
 * slide away, and the enemy weapon is picked to tie, beat the player, or lose and pay the next
 * amount. DisplayClash then fires the matching Animator trigger. OnClashAnimationEnd runs the
 * stored continuation and lights the score board. When either side reaches three wins, EndGame
 * pays any completion reward, fades the music and closes the screen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace  MelriRia.Bonuses{

    [RequireComponent(typeof(Screen))]
    public class RockPaperScissors :  AbstractPresetScoreBonus
    {
        /// <summary>
        /// Set in StartBonus and invoked only from the screen's close callback in EndGame.
        /// </summary>
        private Action _onEnd;

        private Screen _screen;


        public GameObject enemyClashSprite;
        public GameObject playerClashSprite;
        public RockPaperScissorsScoreBoard scoreBoard;
        public Sprite rockSprite;
        public Sprite paperSprite;
        public Sprite scissorSprite;
        public Animator bonusAnimator;
        /// <summary>
        /// Continuation stored by DisplayClash and run by OnClashAnimationEnd. It is overwritten on
        /// every clash, which relies on the UI staying disabled until the previous round has
        /// finished.
        /// </summary>
        Action _onClashAnimationEnd;

        private int _enemyWins;
        private int _playerWins;
        /// <summary>
        /// True only for rounds that paid an amount; onPlayerWeaponHit reads it to decide whether
        /// coins fly to the score board.
        /// </summary>
        private bool _currentRoundPlayerWonScoreBonusRound;
        /// <summary>
        /// Both are compared against Random.Range(0, 100), which yields 0 to 99. A value below 20
        /// is a tie, about 20% of rounds. Of the remaining rounds, 70% become scripted losses,
        /// about 56% overall, but only while the enemy has fewer than two wins.
        /// </summary>
        private const int SCORE_BONUS_WIN_PERCENTAGE = 20;
        private const int SCORE_BONUS_LOSE_PERCENTAGE = 70;
        public AudioClip hitSound;
        public AudioClip backgroundSound;
        public AudioClip itemFlyingSound;

        public GameObject player;
        public GameObject enemy;

        private int _accumulatedScore;
        private int _displayedScore;
		private int _collectGamesScore = 25;
		/// <summary>
		/// Set when the generator returns four entries; the entry left over after three player wins
		/// is paid in EndGame.
		/// </summary>
		private bool _hasCompletionReward;

		/// <summary>
		/// Front-first queue of amounts; a player win is possible only while it is non-empty, so an
		/// empty queue forces every non-tie round to be a loss.
		/// </summary>
		private List<int> _winAmounts = new List<int>();
        public GameObject InstructionsScreen;

        public GameObject infoScreen;
        public tk2dUIItem infoScreenButton;
        
		public tk2dTextMesh ChooseYourWeaponTextMesh;
		public tk2dTextMesh scoreText;

        public int displayedScoreProp
        {

            get
            {
                return this._displayedScore;
            }
            set
            {
                this._displayedScore = value;
				this.scoreText.text = Tools.getNumericFormatString(value);
            }
        }

        /// <summary>
        /// Filled in Start; EnableUI and DisableUI toggle these buttons, and onWeaponChoose slides
        /// them.
        /// </summary>
        private List<WeaponSelectButton> weaponSelectButton = new List<WeaponSelectButton>();

        public override void StartBonus(int scoreAmount, Action onBonusEnd)
        {
            if (ShouldShowInstructions)
            {
                GameObject.Instantiate(InstructionsScreen);
            }
			this._onEnd = onBonusEnd;
			// Fills the win queue.
			Display (scoreAmount);
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundSound);
        }

        private void Start ()
        {

            _screen = GetComponent<Screen>();

            // get weapon buttons
            WeaponSelectButton[] weaponButtons = GetComponentsInChildren<WeaponSelectButton>();


            // save buttons

            foreach (var button in weaponButtons)
            {
                this.weaponSelectButton.Add(button);

                // subscribe to button click Event
                button.onWeaponSelect += onWeaponChoose;
            }



            // disable clash sprites
            enemyClashSprite.SetActive(false);
            playerClashSprite.SetActive(false);


            // The info button spawns a new copy of the info screen on every press while the UI is
            // enabled.
            infoScreenButton.OnClick += onInfoScreenPress;
        }


        void onInfoScreenPress()
        {
            GameObject.Instantiate(infoScreen);
        }

        /// <summary>
        /// Displays the clash animation.
        /// </summary>
        /// <param name="playerWeapon">First spirte of the clash</param>
        /// <param name="enemyWeapon">Second sprite of the clash</param>
        /// <param name="onEnd">Callback that is invoked when clash ends</param>
        private void DisplayClash(WeaponTypes playerWeapon,WeaponTypes enemyWeapon,Action onEnd)
        {
            // make the enemy picture visible 
            enemyClashSprite.SetActive(true);

            // get the sprite and paint it with the correct image
            SpriteRenderer enemySprite = enemyClashSprite.GetComponent<SpriteRenderer>();
            enemySprite.sprite =  getSpriteForWeaponType(enemyWeapon);


            playerClashSprite.SetActive(true);
            SpriteRenderer playerSprite = playerClashSprite.GetComponent<SpriteRenderer>();
            playerSprite.sprite = getSpriteForWeaponType(playerWeapon);

            // play the sound
            if (itemFlyingSound != null)
            {
                SoundManager.sharedManager().playEffect(itemFlyingSound);
            }


            // Stored before the trigger fires, so the continuation is in place before
            // OnClashAnimationEnd runs it.
            _onClashAnimationEnd = onEnd;

            // play the animation
            if (playerWeapon == enemyWeapon)
            {
                // The trigger is worked out from the two weapons, so it always matches the outcome
                // onWeaponChoose forced by its choice of enemy weapon.
                bonusAnimator.SetTrigger("Tie");
            }
            else if (isTwoWeaponsWin(playerWeapon, enemyWeapon)) 
            {
                bonusAnimator.SetTrigger("Win");
            }
            else
            {
                bonusAnimator.SetTrigger("Lose");
            }

        }

        /// <summary>
        /// Checks if one is weapon wins against the other
        /// </summary>
        /// <returns><c>true</c>, if two weapons win is playered, <c>false</c> otherwise.</returns>
        /// <param name="playerWeapon">Player weapon.</param>
        /// <param name="enemyWeapon">Enemy weapon.</param>
        private bool isTwoWeaponsWin(WeaponTypes playerWeapon, WeaponTypes enemyWeapon)
        {
            // Paper beats rock, scissors beats paper and rock beats scissors; ties and all other
            // pairs return false.
            if (playerWeapon == WeaponTypes.PAPER && enemyWeapon == WeaponTypes.ROCK)
            {
                return true;
            }

            if (playerWeapon == WeaponTypes.SCISSORS && enemyWeapon == WeaponTypes.PAPER)
            {
                return true;
            }

            if (playerWeapon == WeaponTypes.ROCK && enemyWeapon == WeaponTypes.SCISSORS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the sprite for weapon type.
        /// </summary>
        /// <returns>The sprite for weapon type.</returns>
        /// <param name="weaponType">Weapon type.</param>
        private Sprite getSpriteForWeaponType(WeaponTypes weaponType)
        {
            if (weaponType == WeaponTypes.PAPER)
            {
                return paperSprite;
            }

            if (weaponType == WeaponTypes.ROCK)
            {
                return rockSprite;
            }
            // Any value other than paper or rock falls through to the scissors sprite.
            return scissorSprite;
        }


        /// <summary>
        /// Called when clash animation ends.
        /// </summary>
        private void OnClashAnimationEnd()
        {

            // The continuation runs before the clash sprites are hidden. The lights are only ever
            // switched on up to each count and never off, so they show running totals.
            _onClashAnimationEnd.Invoke();

            enemyClashSprite.SetActive(false);
            playerClashSprite.SetActive(false);

            // show light
            scoreBoard.showEnemyWinLights(_enemyWins);
            scoreBoard.showPlayerWinLights(_playerWins);
        }



        private void EnableUI()
        {
            // enable buttons
            foreach (var button in weaponSelectButton)
            {
                button.Enable();
            }

            infoScreenButton.enabled = true;
        }


        private void DisableUI()
        {
            foreach (var button in weaponSelectButton)
            {
                button.Disable();
            }
            infoScreenButton.enabled = false;
        }

        /// <summary>
        /// Gets the vectory weapon for a the chosen weapon.
        /// </summary>
        /// <returns>The vectory weapon for.</returns>
        /// <param name="chosenWeapon">Chosen weapon.</param>
        private WeaponTypes getVectoryWeaponFor(WeaponTypes chosenWeapon)
        {

            // Returns the weapon that the chosen one beats, e.g. PAPER gives ROCK, so the player
            // wins the clash.
            if (chosenWeapon == WeaponTypes.PAPER)
            {
                return WeaponTypes.ROCK;
            }

            if (chosenWeapon == WeaponTypes.ROCK)
            {
                return WeaponTypes.SCISSORS;
            }

            return WeaponTypes.PAPER;
        }

        /// <summary>
        /// Gets a hitting weapons for a  chosen weapon.
        /// </summary>
        /// <returns>Hitting weapon.</returns>
        /// <param name="chosenWeapon">Chosen weapon.</param>
        private WeaponTypes getLoseWeaponFor(WeaponTypes chosenWeapon)
        {
            // Returns the weapon that beats the chosen one, e.g. ROCK gives PAPER, so the player
            // loses the clash.
            if (chosenWeapon == WeaponTypes.PAPER)
            {
                return WeaponTypes.SCISSORS;
            }

            if (chosenWeapon == WeaponTypes.ROCK)
            {
                return WeaponTypes.PAPER;
            }

            return WeaponTypes.ROCK;
        }

        /// <summary>
        /// Called when enemy weapon hits the player
        /// </summary>
        private void onEnemyWeaponHit()
        {
            ParticleSystem hitbomeSystem = enemyClashSprite.GetComponentInChildren<ParticleSystem>();
            hitbomeSystem.Play();
            SoundManager.sharedManager().playEffectAndDestroy(hitSound);

        }

        /// <summary>
        /// Called when player weapon hits the enemy
        /// </summary>
        private void onPlayerWeaponHit()
        {
		
            ParticleSystem hitbomeSystem = playerClashSprite.GetComponentInChildren<ParticleSystem>();
            
            hitbomeSystem.Play();

            SoundManager.sharedManager().playEffectAndDestroy(hitSound);

            if (_currentRoundPlayerWonScoreBonusRound)
            {
                // Coins fly from 200 units below the score board up to it, only on rounds that
                // paid an amount.
                Vector3 shootFrom = scoreBoard.transform.position -  new Vector3(0,200,0);
                Tools.ShootCoinsAt(shootFrom, scoreBoard.transform.position, 1, 10, this);
            }


        }

        private void addPlayerVictory()
        {
            _playerWins++;
        }

        private void addEnemyVictory()
        {
            _enemyWins++;
        }


        private void addToScore(int score,float delay)
        {
            _accumulatedScore = _accumulatedScore + score;
            // Killing earlier score tweens makes a new count-up start from the shown value.
            // Example: shown 50 plus 30 counts from 50 to 80 over 2 seconds, beginning after the
            // given delay.
            Go.killAllTweensWithTarget(this);
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.delay = (delay);
            goTweenConfig.setEaseType(GoEaseType.ExpoInOut);
            IntTweenProperty intTweenProperty = new IntTweenProperty("displayedScoreProp", _accumulatedScore, false);
            goTweenConfig.addTweenProperty(intTweenProperty);
            GoTween tween = new GoTween(this, 2f, goTweenConfig, delegate(AbstractGoTween completedTween)
            {
                this._displayedScore = this._accumulatedScore;
            });

            Go.addTween(tween);
        }

        private GoTween getUIMovementTween(GameObject gameObject, float yMovement)
        {
            GoTweenConfig goConfig = new GoTweenConfig();
            goConfig.setEaseType(GoEaseType.ExpoInOut);
            // Moves relative on y; -300 slides a button out and +300 brings it back, so every hide
            // must be matched by a show.
            var upTween = new PositionTweenProperty(new Vector3(0, yMovement, 0), true, true);
            goConfig.addTweenProperty(upTween);
            GoTween tween = new GoTween(gameObject.transform, 1f, goConfig, delegate(AbstractGoTween completedTween)
            {
            });

            return tween;
        }

        private void HideChooseWeaponText()
        {
            // Earlier fades are killed first so a fade-out and a fade-in never run on the text at
            // once. Alpha reaches 0 over 1 second, and ShowChooseWeaponText fades it back to 1.
            Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.setEaseType(GoEaseType.SineIn);
            ColorTweenProperty colorTweenProperty = new ColorTweenProperty("color",new Color(1,1,1,0), false);
            goTweenConfig.addTweenProperty(colorTweenProperty);
            GoTween tween = new GoTween(ChooseYourWeaponTextMesh, 1f, goTweenConfig, delegate(AbstractGoTween completedTween)
            {
            });
            Go.addTween(tween);
        }

        private void ShowChooseWeaponText()
        {
            Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
            var goTweenConfig = new GoTweenConfig();
            goTweenConfig.setEaseType(GoEaseType.SineIn);
            var colorTweenProperty = new ColorTweenProperty("color", new Color(1, 1, 1, 1), false);
            goTweenConfig.addTweenProperty(colorTweenProperty);
            GoTween tween = new GoTween(ChooseYourWeaponTextMesh, 1f, goTweenConfig, delegate(AbstractGoTween completedTween) {  });
            Go.addTween(tween);
        }




        /// <summary>
        /// Called on when weapon button is pressed
        /// </summary>
        /// <param name="weapon">Weapon.</param>
        private void onWeaponChoose(WeaponTypes weapon, GameObject button)
        {
            // Cleared every round, so coins fly only when this round pays.
            _currentRoundPlayerWonScoreBonusRound = false;
            HideChooseWeaponText();
            GoTweenFlow hideAllButtonsTweenFlow = new GoTweenFlow();

            foreach (var button1 in weaponSelectButton)
            {
				var distanceForButton = 0f;
                // The pressed button starts its slide 0.5 seconds after the others, so it leaves
                // last.
                if (button1.gameObject == button)
                {
					distanceForButton = 0.5f;
                }

                hideAllButtonsTweenFlow.insert(distanceForButton, getUIMovementTween(button1.gameObject, -300));
            }


            hideAllButtonsTweenFlow.insert(0, getUIMovementTween(infoScreenButton.gameObject, -300));

            // The UI is disabled at once, before the slide finishes, so no second choice can start
            // a parallel round.
            DisableUI();


            // pick a weapon and run a clash with it
            hideAllButtonsTweenFlow.setOnCompleteHandler(delegate(AbstractGoTween flowTween)
                {
                    var playerWeapon = weapon;
                    var enemyWeapon = playerWeapon;
					// Decided before the clash plays, so the continuation knows whether to end the
					// game or bring the buttons back.
					bool isEndingFight = false;

					// A tie leaves both win counts and the queue unchanged.
					if (UnityEngine.Random.Range (0, 100) < SCORE_BONUS_WIN_PERCENTAGE) {
						enemyWeapon = playerWeapon;
					} else if (_enemyWins < 2 && UnityEngine.Random.Range (0, 100) < SCORE_BONUS_LOSE_PERCENTAGE) {
						enemyWeapon = getLoseWeaponFor (playerWeapon);
						addEnemyVictory ();
					} else if (_winAmounts.Count == 0) {
						enemyWeapon = getLoseWeaponFor (playerWeapon);
						addEnemyVictory ();

					} else {
						// Pays the front amount with a 2.5-second delay.
						var amount = _winAmounts [0];
						addToScore (amount, 2.5f);
						_winAmounts.RemoveAt (0);
						addPlayerVictory ();

						_currentRoundPlayerWonScoreBonusRound = true;
						enemyWeapon = getVectoryWeaponFor (playerWeapon);
					}

					//if the game has ended
					if (_playerWins == 3 || _enemyWins == 3)
					{
						isEndingFight = true;
					}

					DisplayClash(playerWeapon, enemyWeapon, delegate()
						{
							if (isEndingFight)
							{
								StartCoroutine(EndGame());
							} else {
								// After a non-final round, the buttons and info button slide back
								// up, and only then are input and the prompt restored.
								GoTweenFlow bringAllButtonsTweenFlow = new GoTweenFlow();
								foreach (var button1 in weaponSelectButton)
								{
									bringAllButtonsTweenFlow.insert(0 ,getUIMovementTween(button1.gameObject, 300));
								}

								bringAllButtonsTweenFlow.insert(0, getUIMovementTween (infoScreenButton.gameObject, 300));

								bringAllButtonsTweenFlow.setOnCompleteHandler(delegate(AbstractGoTween bringFlowTween)
									{
										EnableUI();
										ShowChooseWeaponText();
									});
								bringAllButtonsTweenFlow.play();
							}
						});
                });
				
                hideAllButtonsTweenFlow.play();
            }

        /// <summary>
        /// Ends the bonus game.
        /// </summary>
        private IEnumerator EndGame()
        {
            // A completion reward is paid only if an amount is still queued. It sends coins from
            // the board to the player and waits 5 seconds. If the reward flag is set but the queue
            // is empty, there is no wait. Without the flag, the wait is 4 seconds.
            if (_hasCompletionReward)
            {
                if (_winAmounts.Count > 0)
                {
                    var completionReward = _winAmounts[0];
                    addToScore(completionReward, 0);
                    Tools.ShootCoinsAt(scoreBoard.transform.position, player.transform.position, 2f, 20, this);
                    yield return new WaitForSeconds(5);
                }
            }
            else
            {
                yield return new WaitForSeconds(4);
            }


            SoundManager.sharedManager().crossOutBackgroundMusic();

            // close screen
            _screen.Close(delegate()
                {
                	this._onEnd.Invoke();
                });
        }


        /// <summary>
        /// Display the specific bonus with teh give score
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        private void Display(int winAmount)
        {
            // check that partition is sufficient for bonus
            if (winAmount % LOWEST_BONUS_DENOMINATOR != 0)
            {
                // A score that is not a multiple of LOWEST_BONUS_DENOMINATOR leaves the queue
                // empty, so the player loses every non-tie round.
                Debug.Log("cant display bonus");
            }
            else
            {
                LimitedLengthBonusResultsGeneratorWithCompletionReward _resultsGenerator = 
                    (LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithCompletionReward);

                List<BonusResultEntry> results = _resultsGenerator.GenerateBonusResults (winAmount, 3, LOWEST_BONUS_DENOMINATOR);

                // Exactly four entries mark a completion reward.
                if (results.Count == 4) {
                    _hasCompletionReward = true;
                }
		
                foreach (BonusResultEntry bonusItem in results)
                {
                    // Every entry is queued as an int, whatever its EntryType.
                    _winAmounts.Add ((int)bonusItem.EntryValue);
                }
            }
        }


        void Update ()
        {




        }
    }

}
