/*
 * Runs one slot-machine stage. Start picks a spin service by machine type and build kind, creates
 * the view, and subscribes to view and GUI events; OnDisable removes the same handlers. A spin
 * press goes through spin(), which either starts a spin, stops the reels or ends auto-spin;
 * performSpin then asks the spin service for a result and hands it to the view. The view reports
 * progress back through callbacks. Each special win pauses the view and shows a screen whose close
 * adds to currentWinAmount and resumes the view. Promotion screens wait in a queue and open one at
 * a time at pause spots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Awake reads MachineSettings with GetComponent, and nearly every method uses it, so the
	/// attribute makes sure that component exists. MachineStageSettings is required too, though the
	/// code of this class never reads it.
	/// </summary>
	[RequireComponent(typeof(MachineStageSettings)), RequireComponent(typeof(MachineSettings))]
	public class Machine : AbstractStage
	{
		/// <summary>
		/// Set in Start: CASCADE machines get a cascading service and other types get the plain
		/// one, with debug versions in debug builds. The sticky-wild methods cast it with "as
		/// SpinService".
		/// </summary>
		private ISpinService spinService;

		private MachineView machineView;
		
		/// <summary>
		/// FIFO of screens waiting for a pause spot. The head entry stays in the queue while its
		/// screen is open and is dequeued only when that screen closes, so a count of 1 after an
		/// enqueue means no other screen is open or waiting.
		/// </summary>
		private Queue<ScreenLauncher> pendingScreens = new Queue<ScreenLauncher>();

		/// <summary>
		/// Filled in Start from the side-experience flags in settings. Each entry is told about
		/// spin start, spin end, side-experience wins, the initial table and machine exit.
		/// </summary>
		private List<ISideExperienceDisplayer> sideExperienceDisplayers = new List<ISideExperienceDisplayer>();

		private MachineSettings settings;

		private MachineData machineData;

		private LineSystem lineSystem;

		private Player player;

		public MachineGUI machineGUI;

		/// <summary>
		/// Index into settings.GetPossibleBets(level), not a coin amount. Start loads it from the
		/// player's last bet index, and every bet change writes it back.
		/// </summary>
		private int betIndex;

		/// <summary>
		/// Set true in performSpin and false in spinEnded. spin() and Update use it to tell a
		/// running spin from an idle machine.
		/// </summary>
		private bool isSpinning;

		/// <summary>
		/// Marks that a stop was already requested for the current spin. StopSpin and the auto-spin
		/// branch of spin() set it; performSpin and onStopSpinAvailableToPerform clear it.
		/// </summary>
		private bool isStopRequested;

		/// <summary>
		/// Copied from settings.ENABLE_STOP_SPIN in Start. When true, pressing spin during a spin
		/// stops the reels instead of being ignored.
		/// </summary>
		private bool isStopSpinEnabled;

		private DebugMenu debugMenu;

		/// <summary>
		/// Amount shown in the win label for the current spin. performSpin sets it to 0, then line
		/// wins and each closed win screen add to it.
		/// </summary>
		private long currentWinAmount;

		/// <summary>
		/// Holds the sack amount between DisplayFlyingSack and onFlyingSackCaught, because the sack
		/// screen's close action takes no parameter.
		/// </summary>
		private long flyingSackWinAmount;

		private bool isInBonus;

		/// <summary>
		/// Saved by onWin so DisplayBonus can read the bonus score and onBonusEnded can read the
		/// final amount.
		/// </summary>
		private BonusWin bonusWin;

		private Screen activeBonusScreen;

		private bool isAutoSpinOn;

		/// <summary>
		/// Jackpot timers add Time.deltaTime in Update and give back one interval each time they
		/// fire.
		/// </summary>
		private float jackpotRiseTimer;

		private float jackpotPeekTimer;

		private bool shouldAutoRaiseBet;

		/// <summary>
		/// Overlay WILD objects keyed by (column, row) packed into a Vector2. The dictionary is
		/// created in Start, so it is null before then, and setStickyWildEffects checks for that.
		/// </summary>
		public Dictionary<Vector2, GameObject> StickyWildSymbols;

		private MachineTableDimensions tableDimensions;

		private DynamicNoMoreCoins dynamicNoMoreCoins;

		public IExperienceGainAnimation gainAnimation;

		/// <summary>
		/// Start reads this.player many times, so the player has to be set before Start runs.
		/// </summary>
		public override void setPlayer(Player player)
		{
			this.player = player;
		}
		
		public override string getStageName()
		{
			return this.settings.MACHINE_TAG;
		}
		
		/// <summary>
		/// Chooses the handling by win type. Every branch except SIDE_EXPERIENCE pauses the view
		/// and starts a display coroutine; the screen that coroutine opens resumes the view when it
		/// closes. Each branch also logs and reports an analytics event, and LEVEL_UP reports the
		/// standard report without the level parameter. A win type not listed here leaves the view
		/// running.
		/// </summary>
		private void onWin(IWin win)
		{
			if (win.getWinType() == WIN_TYPE.SCATTER)
			{
				this.machineView.Pause();
				base.StartCoroutine(this.DisplayScatter(win.getWinAmount()));
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"free_spins",
						win.getWinAmount().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Got Scatter", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReportWithParameters(this.player, dictionary);
				AnalyticsManager.sharedManager().reportEvent("SCATTER", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.BONUS)
			{
				this.machineView.Pause();
				this.bonusWin = (BonusWin)win;
				base.StartCoroutine(this.DisplayBonus());
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"score",
						this.bonusWin.getBonusScore().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Got Bonus", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReportWithParameters(this.player, dictionary);
				AnalyticsManager.sharedManager().reportEvent("BONUS", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.JACKPOT)
			{
				this.machineView.Pause();
				JackpotWin jackpot = (JackpotWin)win;
				base.StartCoroutine(this.DisplayJackpotWin(jackpot));
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"win",
						jackpot.getWinAmount().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Got Jackpot", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReportWithParameters(this.player, dictionary);
				AnalyticsManager.sharedManager().reportEvent("JACKPOT", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.BIG_WIN)
			{
				this.machineView.Pause();
				BigWin bigWin = (BigWin)win;
				base.StartCoroutine(this.DisplayBigWin(bigWin));
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"win",
						bigWin.getWinAmount().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Got Big Win", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReportWithParameters(this.player, dictionary);
				AnalyticsManager.sharedManager().reportEvent("BIG_WIN", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.LEVEL_UP)
			{
				this.machineView.Pause();
				base.StartCoroutine(this.DisplayLevelUp(win.getWinAmount()));
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"level",
						this.player.getLevel().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Level Up", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReport(this.player);
				AnalyticsManager.sharedManager().reportEvent("LEVEL_UP", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.FLYING_SACK)
			{
				this.machineView.Pause();
				base.StartCoroutine(this.DisplayFlyingSack(win.getWinAmount()));
				Dictionary<string, string> dictionary = new Dictionary<string, string>
				{
					{
						"win",
						win.getWinAmount().ToString()
					}
				};
				AnalyticsManager.sharedManager().logEvent("Got flying sack", dictionary);
				Dictionary<string, string> parameters = Reporter.makeStandardReportWithParameters(this.player, dictionary);
				AnalyticsManager.sharedManager().reportEvent("FLYING_SACK", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				// The loop does not stop at the first match, so every displayer that claims this
				// win pauses the view and shows it. Each one adds its own amount in its callback.
				using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ISideExperienceDisplayer runner = enumerator.Current;
						if (runner.hasSideExperienceToDisplay(win))
						{
							this.machineView.Pause();
							runner.DisplaySideExperience(win, delegate(long winAmount)
							{
								this.currentWinAmount += winAmount;
								this.machineGUI.setWinAmount(this.currentWinAmount);
								this.machineView.Continue();
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Waits 2 s, then opens the jackpot screen. The win is added to the label at once instead
		/// of when the screen closes, and the machine jackpot goes back to the configured initial
		/// value. Only the screen's close resumes the view.
		/// </summary>
		private IEnumerator DisplayJackpotWin(JackpotWin jackpot)
		{
			yield return new WaitForSeconds(2f);

			AbstractJackpotWinScreen.Create(this.settings.MACHINE_TAG, base.gameObject, jackpot.getWinAmount(), delegate
			{
				this.machineView.Continue();
			});

			this.currentWinAmount += jackpot.getWinAmount();
			this.machineGUI.setWinAmount(this.currentWinAmount);
			this.machineData.Jackpot = this.settings.JACKPOT_CONFIGURATION.initialJackpot;
			
			yield break;
		}
		
		/// <summary>
		/// The screen shows getLevel() + 1 because the level only goes up later, in processLevel
		/// inside the close callback. The reward is added to the balance after the close, and then
		/// the view resumes and the spin sound plays again.
		/// </summary>
		private IEnumerator DisplayLevelUp(long winAmount)
		{
			SoundManager.sharedManager().playLevelUpSound(this.settings.MACHINE_TAG);
			AbstarctLevelUpScreen.Create(this.player.getLevel() + 1, winAmount, this.settings.MACHINE_TAG, delegate
			{
				AdManager.instance.ShowInterstitial("Level Up", true);
				AdManager.instance.showPromotion("Level Up");
				this.processLevel();
				this.player.addBalance(winAmount);
				this.machineGUI.addToDisplayedBalance(winAmount);
				this.machineView.Continue();
				SoundManager.sharedManager().playSpinSound();
			});
			yield return null;
			
			yield break;
		}
		
		/// <summary>
		/// Waiting 0 seconds still moves showBigWin to a later frame instead of running it inside
		/// the onWin callback.
		/// </summary>
		private IEnumerator DisplayBigWin(BigWin bigWin)
		{
			yield return new WaitForSeconds(0f);
			
			this.showBigWin(bigWin.getWinAmount(), bigWin.getBigWinType());
			
			yield break;
		}
		
		/// <summary>
		/// Handed to the debug menu as its skip-bonus action. It does nothing outside a bonus;
		/// otherwise it closes the bonus screen and then runs the same end path as a normal finish.
		/// </summary>
		public void closeBonusScreen()
		{
			if (this.isInBonus)
			{
				SoundManager.sharedManager().crossOutBackgroundMusic();
				this.activeBonusScreen.Close();
				this.onBonusEnded();
			}
		}

		/// <summary>
		/// Sliding offers stay paused from here until onBonusEnded. Instructions are shown only the
		/// first time this player reaches a bonus, and that fact is saved on the player. StartBonus
		/// gets onBonusEnded as its completion callback, and closeBonusScreen can also run that
		/// callback.
		/// </summary>
		private IEnumerator DisplayBonus()
		{
			AdManager.instance.PauseShowingSlidingOffers();
			yield return new WaitForSeconds(2f);

			GameObject original = ResourceManager.sharedManager.LoadPrefab("bonus", this.settings.MACHINE_TAG);
			GameObject bonus = UnityEngine.Object.Instantiate<GameObject>(original);
			IPresetScoreBonus bonusScreen = bonus.GetComponent<AbstractPresetScoreBonus>();
			this.activeBonusScreen = bonus.GetComponent<Screen>();
			bonusScreen.ShouldShowInstructions = false;
			if (!this.player.hasSeenBonus())
			{
				bonusScreen.ShouldShowInstructions = true;
				this.player.setHasSeenBonus(true);
			}
			this.isInBonus = true;
			if (this.debugMenu != null)
			{
				this.debugMenu.SkipBonusButtonState(true);
			}
			bonusScreen.SetResourceRequestTag(this.settings.MACHINE_TAG);
			bonusScreen.SetBonusDenominator(this.settings.LOWEST_BONUS_DENOMINATION);
			bonusScreen.StartBonus(this.bonusWin.getBonusScore(), new Action(this.onBonusEnded));
			yield return null;
			yield break;
		}
		
		/// <summary>
		/// The bonus amount reaches the win label only when the WinBonusScreen opened here is
		/// closed, and that close also resumes the view.
		/// </summary>
		private void onBonusEnded()
		{
			AdManager.instance.ContinueShowingSlidingOffers();
			this.isInBonus = false;
			if (this.debugMenu != null)
			{
				this.debugMenu.SkipBonusButtonState(false);
			}
			this.showBonusWin(this.bonusWin.getWinAmount());
		}
		
		/// <summary>
		/// Waits 1 s, then stores the amount for onFlyingSackCaught before the sack screen starts.
		/// </summary>
		private IEnumerator DisplayFlyingSack(long winAmount)
		{
			yield return new WaitForSeconds(1f);
			
			this.flyingSackWinAmount = winAmount;
			this.showFlyingSack(winAmount);
			
			yield break;
		}
		
		/// <summary>
		/// freeSpins is the number this scatter awards. If the service's current count minus that
		/// number is 0, this scatter started free spins from none, so the background music changes.
		/// For example, 10 current and 10 awarded gives 0 and the music switches, while 15 current
		/// and 5 awarded gives 10 and the music stays. The scatter screen's close resumes the view.
		/// </summary>
		private IEnumerator DisplayScatter(long freeSpins)
		{
			yield return new WaitForSeconds(2f);
			
			this.machineView.setScatterEffect(true);
			this.machineGUI.setFreeSpins(this.spinService.getCurrentFreeSpins());
			if (settings.HAS_SCATTER_SOUND)
			{
				if (spinService.getCurrentFreeSpins() - freeSpins == 0)
				{
					SoundManager.sharedManager().stopSpinSound();
					SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("scatter_spin_sound", settings.MACHINE_TAG));
				}
			}		
			this.showWinScatter(freeSpins);
			yield break;
		}
		
		/// <summary>
		/// Adds the line win and picks one of three win sounds from the ratio of the win to the
		/// per-line bet, using integer division. For example, a 450 win at a bet of 100 gives 4;
		/// with lowPayoutThreshold 5 that plays win_sound_1. A spin with no line win plays no
		/// sound.
		/// </summary>
		private void onSpinResultDisplay(ISpinResult spinResult)
		{
			this.currentWinAmount += spinResult.lineWinAmount;
			this.machineGUI.setWinAmount(this.currentWinAmount);
			if (spinResult.lineWinAmount > 0L)
			{
				if (spinResult.lineWinAmount / (long)this.getBet() <= spinResult.lowPayoutThreshold)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_1", this.settings.MACHINE_TAG));
				}
				else if (spinResult.lineWinAmount / (long)this.getBet() <= spinResult.highPayoutThreshold)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_2", this.settings.MACHINE_TAG));
				}
				else
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("win_sound_3", this.settings.MACHINE_TAG));
				}
			}
		}

		/// <summary>
		/// Runs when the level-up screen closes. It acts only if LevelComponent says the player
		/// should level up. A bet unlock is applied only when no free spins remain. With auto-raise
		/// on, the bet jumps to the new maximum index and is saved; with it off, the GUI only shows
		/// the new max bet. Auto-spin is switched off after any level-up.
		/// </summary>
		private void processLevel()
		{
			if (LevelComponent.shouldLevelUp(this.player))
			{
				this.player.levelUp();
				this.machineGUI.setScore(this.player.getScore(), this.player.getLevel());
				this.machineGUI.setLevel(this.player.getLevel());
				if (this.spinService.getCurrentFreeSpins() <= 0)
				{
					if (LevelComponent.hasBetUnlock(this.player.getLevel()))
					{
						if (this.shouldAutoRaiseBet)
						{
							this.betIndex = LevelComponent.getMaxBetIndexForLevel(this.player.getLevel());
							this.player.setLastBetIndex(this.betIndex);
							this.refreshGUIBetInfo();
							this.updateBetButtonsState();
						}
						else
						{
							this.machineGUI.showNewMaxBet();
							this.updateBetButtonsState();
						}
					}
				}
				this.StopAutoSpin();
			}
		}

		/// <summary>
		/// Re-enables the spin button and changes its text from STOP back to SPIN, the text
		/// performSpin set. This only happens for manual VIDEO and CLASSIC spins with stop-spin
		/// enabled. Sticky wild overlays are then refreshed for the final reel positions.
		/// </summary>
		private void spinAnimationEnded()
		{
			if (this.isStopSpinEnabled)
			{
				if (!this.isAutoSpinOn && (this.settings.MACHINE_TYPE == MachineType.VIDEO || this.settings.MACHINE_TYPE == MachineType.CLASSIC))
				{
					this.machineGUI.EnableSpinButton();
					this.machineGUI.spinButton.SetButtonText("SPIN");
				}
			}
			this.setStickyWildEffects();
		}

		/// <summary>
		/// Side experiences get their spin-end call before the GUI takes the real balance and free
		/// spins from the player and service. isSpinning is cleared before the auto-spin call to
		/// spin(); while it is still true, spin() ignores the request or ends auto-spin instead of
		/// starting a new spin.
		/// </summary>
		private void spinEnded()
		{
			Resources.UnloadUnusedAssets();
			using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ISideExperienceDisplayer runner = enumerator.Current;
					runner.DisplaySideExperienceOnSpinEnd();
				}
			}
			this.machineGUI.setFreeSpins(this.spinService.getCurrentFreeSpins());
			this.machineGUI.setBalance(this.player.getBalance());
			this.machineGUI.setButtonsToInSpinState(false, this.settings.MACHINE_TYPE, this.settings.ENABLE_STOP_SPIN);
			this.isSpinning = false;
			this.updateBetButtonsState();
			SoundManager.sharedManager().stopSpinSound();
			if (this.isAutoSpinOn)
			{
				this.spin();
			}
			// When free spins are used up, the scatter effect is turned off and the normal spin
			// music returns. The check runs after the auto-spin call above.
			if (this.spinService.getCurrentFreeSpins() == 0)
			{
				this.machineView.setScatterEffect(false);
				SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("spin_sound", this.settings.MACHINE_TAG));
			}
			this.setStickyWildSymbols();
		}

		/// <summary>
		/// Only for VIDEO machines with sticky wilds, and only once free spins reach 0. Every reel
		/// cell whose symbol in the last result set was WILD is drawn as a WILD. The indexes are
		/// column i and row j of both the reels and actualSymbols.
		/// </summary>
		private void setStickyWildSymbols()
		{
			if (this.settings.MACHINE_TYPE == MachineType.VIDEO)
			{
				if (this.settings.ENABLE_STICKY_WILDS)
				{
					if (this.spinService.getCurrentFreeSpins() == 0)
					{
						SpinService spinService = this.spinService as SpinService;
						List<Reel> reelsList = this.machineView.getReelSystem().reelsList;
						for (int i = 0; i < reelsList.Count; i++)
						{
							for (int j = 0; j < reelsList[i].symbolList.Count; j++)
							{
								if (spinService.getLastResultSet().actualSymbols[i][j].symbolIdentifier == (int)OddsData.SYMBOLS.WILD)
								{
									List<string> symbolSpriteNames = this.settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
									reelsList[i].symbolList[j].setSymbol((int)OddsData.SYMBOLS.WILD, symbolSpriteNames, this.settings.HEIGHT_CONFIGURATION);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Raised by the view. Clearing the flag lets the next spin press stop the reels again.
		/// </summary>
		private void onStopSpinAvailableToPerform()
		{
			this.isStopRequested = false;
		}

		/// <summary>
		/// The gain animation gets the ratio of this spin's score to the score needed for the
		/// current level. The player's score is read now, and the GUI shows that value when the
		/// animation finishes. Without an animation, the score label is set at once.
		/// </summary>
		private void spinStarted(ISpinResult spinResult)
		{
			this.setStickyWildEffects();
			if (this.gainAnimation != null)
			{
				float target = (float)(spinResult.score / LevelComponent.getLevelUpNeededScore(this.player.getLevel()));
				long currentScore = this.player.getScore();
				this.gainAnimation.ShowExperienceGainAnimation(target, delegate
				{
					this.machineGUI.setScore(currentScore, this.player.getLevel());
				});
			}
			else
			{
				this.machineGUI.setScore(this.player.getScore(), this.player.getLevel());
			}
		}

		/// <summary>
		/// Unity runs Awake before Start, so settings is ready for Start and for any other
		/// component's Start.
		/// </summary>
		private void Awake()
		{
			this.settings = base.GetComponent<MachineSettings>();
		}

		/// <summary>
		/// The order matters: machineData has to exist before the spin service that takes it, the
		/// view before its events are subscribed, and the player before the initial result set is
		/// requested.
		/// </summary>
		private void Start()
		{
			LogManager.sharedManager.Log("Machine Start");
			SoundManager.sharedManager().LoadSpinSound(this.settings.MACHINE_TAG);
			this.machineData = new MachineData(this.settings.MACHINE_TAG);
			// The jackpot is seeded only once per machine and only if the machine has one. The
			// player's stored jackpot is used when it is higher than the initial value. For
			// example, an initial 1000000 and a stored 1200000 start at 1200000; otherwise the
			// initial value is used.
			if (!this.machineData.hasJackpotBeenSet() && this.settings.JACKPOT_CONFIGURATION.hasJackpot)
			{
				if (this.player.hasJackpotSet())
				{
					if (this.settings.JACKPOT_CONFIGURATION.initialJackpot < this.player.Jackpot)
					{
						this.machineData.Jackpot = this.player.Jackpot;
					}
					else
					{
						this.machineData.Jackpot = this.settings.JACKPOT_CONFIGURATION.initialJackpot;
					}
				}
				else
				{
					this.machineData.Jackpot = this.settings.JACKPOT_CONFIGURATION.initialJackpot;
				}
			}
			if (settings.MACHINE_TYPE == MachineType.CASCADE)
			{
				spinService = Debug.isDebugBuild ? new DebugCascadingSpinService(settings, machineData) : new CascadingSpinService(settings, machineData);
			}
			else
			{
				spinService = Debug.isDebugBuild ? new DebugSpinService(settings, machineData) : new SpinService(settings, machineData);
			}
			if (Debug.isDebugBuild)
			{
				// The cast to IDebugSpinService throws if the chosen service does not implement
				// it. In debug builds only debug services are chosen here.
				this.debugMenu = DebugMenu.Create((IDebugSpinService)spinService, this.player, this.closeBonusScreen, this.settings.MACHINE_TAG);
				this.debugMenu.transform.parent = base.transform;
			}
			this.tableDimensions = this.settings.MACHINE_TABLE_DIMENSIONS;
			this.machineView = MachineView.Create(this.settings);
			this.machineView.transform.parent = base.transform;
			
			if (this.settings.MACHINE_TYPE == MachineType.CLASSIC)
			{
				spinService.lineNumberScoreFactor = 25;
			}
			
			this.lineSystem = new LineSystem();
			this.spinService.setPlayer(this.player);
			this.betIndex = this.player.getLastBetIndex();
			this.isStopSpinEnabled = this.settings.ENABLE_STOP_SPIN;
			this.machineView.onDisplayResult += new MachineView.OnDisplayResult(this.onSpinResultDisplay);
			this.machineView.onWin += new MachineView.winCallback(this.onWin);
			this.machineView.onSpinEnd += new MachineView.spinEndCallback(this.spinEnded);
			this.machineView.onSpinStart += new MachineView.spinStartCallback(this.spinStarted);
			this.machineView.onNextSpinRequest += new MachineView.OnNextSpinRequest(this.onNextSpinRequest);
			this.machineView.onStopSpinAvailable += new MachineView.OnStopSpinAvailable(this.onStopSpinAvailableToPerform);
			this.machineView.onSpinAnimationEnd += new MachineView.OnSpinAnimationEnd(this.spinAnimationEnded);
			this.machineView.onPauseSpot += new Action(this.onPauseSpot);
			this.machineGUI.setMachineSettings(this.settings);
			this.machineGUI.onBetDownPressed += new MachineGUI.betDownPressed(this.betDownPressed);
			this.machineGUI.onBetUpPressed += new MachineGUI.betUpPressed(this.betUpPressed);
			this.machineGUI.onMaxBetPressed += new MachineGUI.maxBetPressed(this.maxBetPressed);
			this.machineGUI.onSpinPressed += new MachineGUI.spinPressed(this.spinPressed);
			this.machineGUI.onCollectPressed += new MachineGUI.spinPressed(this.collectPressed);
			this.machineGUI.onMoreGamesPressed += new MachineGUI.moreGamesPressed(this.moreGamesPressed);
			this.machineGUI.onOpenStorePressed += new MachineGUI.moreGamesPressed(this.pressCoinStore);
			this.machineGUI.onSettingsPressed += new MachineGUI.settingsPressed(this.openSettings);
			this.machineGUI.onAutoSpin += new Action(this.onAutoSpin);
			this.machineGUI.onAutoSpinStopped += new Action(this.StopAutoSpin);
			this.machineGUI.setBalanceImmediate(this.player.getBalance());
			this.machineGUI.setScore(this.player.getScore(), this.player.getLevel());
			this.machineGUI.setLevel(this.player.getLevel());
			this.refreshGUIBetInfo();
			this.updateBetButtonsState();
			if (GameConfig.data.HAS_LOBBY)
			{
				this.machineGUI.setMoreGamesButtonText("BACK");
			}
			MachineTableDimensions machineTableDimensions = this.settings.MACHINE_TABLE_DIMENSIONS;
			// The machine shows a table before any spin. Side-experience data is seeded from that
			// same result set, and each displayer later gets its initial state from it.
			ResultSet resultSet = this.spinService.getResultSet(machineTableDimensions.numOfColumns, machineTableDimensions.numOfRows);
			this.spinService.addInitialSideExperienceData(resultSet);
			this.machineView.showSymbols(resultSet.actualSymbolsArray);
			this.StickyWildSymbols = new Dictionary<Vector2, GameObject>();
			this.shouldAutoRaiseBet = this.settings.SHOULD_AUTO_RAISE_BET;
			ResourceManager.sharedManager.onLanguageChange += new EventHandler(this.onLanguageChange);
			if (!GameConfig.data.HAS_LOBBY)
			{
				// Collect changes are only followed when there is no lobby. OnDisable removes this
				// handler in every case, and removing a delegate that was never added does
				// nothing.
				AppEnvironment.instance.onCollectChange += new Action<string, bool>(this.collectChange);
			}
			if (this.settings.MACHINE_TYPE != MachineType.CLASSIC)
			{
				AdManager.instance.onShowNetworkInterstital += new Action<Texture2D, InterstitialData>(this.onShowInterstital);
			}
			
			AdManager.instance.onShowSinglePack += new Action<SinglePackDealData>(this.onShowSinglePackPromotion);
			// Assigned with = instead of +=, so it replaces any handler already set on
			// onSalePromoDisplay.
			AdManager.instance.onSalePromoDisplay = new Action<Texture2D>(this.onSalePromoDisplay);
			AppEnvironment.instance.onSpecialGift += new Action<int, int>(this.onSpecialGift);
			LoadingManager.sharedManager().setResourceRequestTag(this.settings.MACHINE_TAG);
			this.SetupUnirate();
			this.dynamicNoMoreCoins = new DynamicNoMoreCoins();
			// Asks the server for dynamic no-more-coins packs now. OnApplicationPause asks again
			// whenever the app resumes.
			this.dynamicNoMoreCoins.pollServer(this.player);
			if (this.settings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
			{
				this.sideExperienceDisplayers.Add(PuzzleSideExperienceDisplayer.Create(base.gameObject, this.settings.MACHINE_TAG));
			}
			if (this.settings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
			{
				this.sideExperienceDisplayers.Add(WildDragonSideExperienceDisplayer.Create(base.gameObject, this.settings, this.machineGUI.backgroundImage, this.machineGUI.symbolsCollection));
			}
			if (this.settings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
			{
				this.sideExperienceDisplayers.Add(SymbolSideBarSideExperienceDisplayer.Create(base.gameObject, this.settings.MACHINE_TAG, this.machineGUI.winLabel.transform.position));
			}
			if (this.settings.SpecialEffects.hasExperienceGainAnimation)
			{
				this.gainAnimation = new StarsExperienceGainAnimation(this.machineGUI.getSpinButtonPosition(), this.machineGUI.getLevelStarPosition(), this.settings.MACHINE_TAG);
			}
			using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ISideExperienceDisplayer runner = enumerator.Current;
					runner.DisplayInitialState(resultSet);
				}
			}
			LogManager.sharedManager.Log("Finished Machine Load");
		}

		/// <summary>
		/// Queued like other promotions. The texture loads asynchronously: on success the screen is
		/// built with the pack, and on failure the screen closes. A purchase adds the coins,
		/// animates the displayed balance and reports the purchase under the single-pack source.
		/// </summary>
		private void onShowSinglePackPromotion(SinglePackDealData data)
		{
			addPauseLauncher("SinglePackScreen", delegate(Screen screen)
			{
				SinglePackScreen singlePackScreen = screen.gameObject.GetComponent<SinglePackScreen>();
				data.loadSinglePackTexture(delegate(Texture2D textrue)
				{
					LogManager.sharedManager.Log("Showing Single Pack Promotion");
					AnalyticsManager.sharedManager().logEvent("Shown Single Pack Promotion");
					singlePackScreen.Construct(textrue, data.coinPack);
				}, delegate
				{
					singlePackScreen.Close();
				});
				singlePackScreen.onPurchase = delegate(CoinPackData pack, string reciept)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.settings.MACHINE_TAG));
					this.player.addBalance(pack.totalCoins);
					machineGUI.addToDisplayedBalance(pack.totalCoins);
					CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE);
				};
			});
		}

		private void onShowInterstital(Texture2D texture, InterstitialData ad)
		{
			// Waits in the pending queue like other screens, then loads the ad and reports that it
			// was shown.
			addPauseLauncher("InterstitialScreen", delegate(Screen screen)
			{
				InterstitialScreen interstitialScreen = screen.GetComponentInParent<InterstitialScreen>();
				interstitialScreen.loadInterstitial(texture, ad, this.player);
				InterstitialManager.sharedManager().reportInterstitialShown(this.player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
			});
		}

		/// <summary>
		/// Dropped if the coin store is already open. Buying opens the coin store and closes the
		/// promo when the store closes. coinStore is captured by the lambda so the buy handler can
		/// attach to the store it opened. If the store cannot be opened, the promo stays open.
		/// </summary>
		private void onSalePromoDisplay(Texture2D texture)
		{
			ICoinStoreScreen coinStore = null;
			LogManager.sharedManager.Log("on Sale Promo Display Machine");
			if (CoinStoreManager.instance.isCoinStoreOpen)
			{
				return;
			}
			this.addPauseLauncher("SalePromoScreen", delegate(Screen screen)
			{
				AnalyticsManager.sharedManager().logEvent("Opened Sale Promo");
				SalePromoScreen salePromo = screen.GetComponentInParent<SalePromoScreen>();
				salePromo.loadImage(texture);
				salePromo.onSalePromoBuy = delegate(SalePromoScreen salePromoScreen)
				{
					if (CoinStoreManager.instance.isCoinStoreOpen)
					{
						LogManager.sharedManager.LogError("Trying to open coin store from promo: coin store already open");
						return;
					}
					AnalyticsManager.sharedManager().logEvent("Opened Coin Store from Sale Promo");
					coinStore = this.tryOpenCoinStore();
					if (coinStore != null)
					{
						coinStore.onCoinStoreClosed += delegate
						{
							salePromo.onClose();
						};
					}
				};
				salePromo.onSalePromoClosed = delegate
				{
				};
			});
		}

		/// <summary>
		/// Only refreshes the level and balance labels from the player; the arguments are not read.
		/// </summary>
		private void onSpecialGift(int coins, int levels)
		{
			this.machineGUI.setLevel(this.player.getLevel());
			this.machineGUI.setBalance(this.player.getBalance());
		}

		/// <summary>
		/// Launches right away only when the machine is idle and this is the only queued screen. In
		/// every other case the screen waits for the view's next pause spot or for the screen ahead
		/// of it to close.
		/// </summary>
		private void addPauseLauncher(string prefabName, Action<Screen> launchAction)
		{
			ScreenLauncher item = new ScreenLauncher(prefabName, this.settings.MACHINE_TAG, launchAction);
			this.pendingScreens.Enqueue(item);
			if (!this.isSpinning)
			{
				if (this.pendingScreens.Count == 1)
				{
					this.onPauseSpot();
				}
			}
		}

		/// <summary>
		/// Shows the head of the queue once; wasLaunched stops a second pause spot from opening it
		/// again. When it closes, it is dequeued and this method runs again. For example, with A
		/// and B queued, A opens and then closes, B opens and then closes, and with the queue empty
		/// the paused view is continued.
		/// </summary>
		private void onPauseSpot()
		{
			if (0 < this.pendingScreens.Count)
			{
				ScreenLauncher screenLauncher = this.pendingScreens.Peek();
				if (!screenLauncher.wasLaunched)
				{
					this.machineView.Pause();
					screenLauncher.Launch(delegate
					{
						this.pendingScreens.Dequeue();
						this.onPauseSpot();
					});
				}
			}
			else if (this.machineView.isPaused())
			{
				this.machineView.Continue();
			}
		}

		/// <summary>
		/// During a spin this acts as a stop button for all reels instead of turning auto-spin on.
		/// </summary>
		private void onAutoSpin()
		{
			if (!this.isSpinning)
			{
				this.isAutoSpinOn = true;
				this.machineView.setIsAutoSpinOn(true);
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", this.settings.MACHINE_TAG));
				this.machineGUI.showAutoSpin();
				this.spin();
			}
			else
			{
				this.StopSpin(eReel.All);
			}
		}

		private void onLanguageChange(object sender, EventArgs e)
		{
			this.setupUnirateMessages();
		}

		/// <summary>
		/// Fills UniRate's labels from localization with the app name inserted. onLanguageChange
		/// runs it again so the labels follow the current language.
		/// </summary>
		private void setupUnirateMessages()
		{
			UniRate.Instance.cancelButtonLabel = LocalizationManager.sharedManager.GetTextValue("No, Thanks");
			UniRate.Instance.remindButtonLabel = LocalizationManager.sharedManager.GetTextValue("Remind me later");
			UniRate.Instance.rateButtonLabel = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.messageTitle = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.message = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate Message"), GameConfig.data.APP_NAME);
		}

		private void SetupUnirate()
		{
			UniRate.Instance.OnPromptedForRating += new UniRate.OnPromptedForRatingDelegate(this.ShowRateWindow);
			this.setupUnirateMessages();
		}

		private void ShowRateWindow()
		{
			addPauseLauncher("RateWindow", delegate(Screen screen)
			{
				AnalyticsManager.instance.logEvent("rate was prompted");
			});
		}

		private void collectChange(string newCollectString, bool canCollect)
		{
			this.machineGUI.setCollectState(canCollect, newCollectString);
		}

		/// <summary>
		/// Does nothing while AppEnvironment says collecting is not allowed. Otherwise it collects,
		/// then updates the balance label with a 2f argument while coins fly from the collect
		/// button to the balance label.
		/// </summary>
		private void collectPressed()
		{
			if (AppEnvironment.instance.canCollect())
			{
				AppEnvironment.instance.Collect();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.settings.MACHINE_TAG));
				this.machineGUI.setBalance(this.player.getBalance(), 2f);
				Tools.ShootCoinsAt(this.machineGUI.collectButton.transform.position, this.machineGUI.balanceLabel.transform.position, 2f, 20, this);
			}
		}

		/// <summary>
		/// Can be called more than once; when auto-spin is already off it changes nothing.
		/// </summary>
		private void StopAutoSpin()
		{
			if (this.isAutoSpinOn)
			{
				this.isAutoSpinOn = false;
				this.machineView.setIsAutoSpinOn(false);
				this.machineGUI.disableAutoSpin();
			}
		}

		/// <summary>
		/// With 5 possible bets the maximum index is 4. At index 4, up and max are off and down is
		/// on; at index 0, down is off and up and max are on.
		/// </summary>
		private void updateBetButtonsState()
		{
			int maximalBetIndex = this.getMaximalBetIndex();
			bool canRaiseBet = this.betIndex < maximalBetIndex;
			bool canLowerBet = this.betIndex > 0;
			bool canRaiseToMaxBet = this.betIndex != maximalBetIndex;
			this.setBetUpState(canRaiseBet);
			this.setBetDownState(canLowerBet);
			this.setMaxBetState(canRaiseToMaxBet);
		}

		/// <summary>
		/// An empty bet list gives -1.
		/// </summary>
		private int getMaximalBetIndex()
		{
			return this.settings.GetPossibleBets(this.player.getLevel()).Count - 1;
		}

		private void setBetUpState(bool state)
		{
			this.machineGUI.setBetUpButtonState(state);
		}

		private void setBetDownState(bool state)
		{
			this.machineGUI.setBetDownButtonState(state);
		}

		private void setMaxBetState(bool state)
		{
			this.machineGUI.setMaxBetButtonState(state);
		}

		/// <summary>
		/// The lowered index is saved on the player so Start can restore it on the next visit.
		/// </summary>
		private void betDownPressed()
		{
			this.lowerBet();
			this.refreshGUIBetInfo();
			this.updateBetButtonsState();
			this.player.setLastBetIndex(this.betIndex);
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"bet",
					this.getBet().ToString()
				}
			};
			AnalyticsManager.sharedManager().logEvent("Lowered Bet", dictionary);
		}

		/// <summary>
		/// The total bet is the bet times the line count, for example 50 on 20 lines gives 1000.
		/// </summary>
		private void refreshGUIBetInfo()
		{
			this.machineGUI.setBet(this.getBet());
			this.machineGUI.setTotalBet(this.getBet() * this.getLines());
		}

		private void betUpPressed()
		{
			this.raiseBet();
			this.handleBetChange();
		}

		private void maxBetPressed()
		{
			this.raiseBetToMaximum();
			this.handleBetChange();
		}

		/// <summary>
		/// Shared by bet-up and max-bet, so both log "Raised Bet".
		/// </summary>
		private void handleBetChange()
		{
			this.refreshGUIBetInfo();
			this.updateBetButtonsState();
			this.player.setLastBetIndex(this.betIndex);
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"bet",
					this.getBet().ToString()
				}
			};
			AnalyticsManager.sharedManager().logEvent("Raised Bet", dictionary);
		}

		/// <summary>
		/// Opens the info prefab for this machine tag and logs the press.
		/// </summary>
		private void infoPressed()
		{
			GameObject original = ResourceManager.sharedManager.LoadPrefab("InfoScreen", this.settings.MACHINE_TAG);
			UnityEngine.Object.Instantiate<GameObject>(original);
			AnalyticsManager.sharedManager().logEvent("Info Pressed");
		}

		/// <summary>
		/// With a lobby, this exits to the lobby; a dialog comes first if any displayer says
		/// progress would be lost, and the check stops at the first one that does. Without a lobby,
		/// the more-games content comes from AdManager and its screen waits in the pending queue.
		/// </summary>
		private void moreGamesPressed()
		{
			if (GameConfig.data.HAS_LOBBY)
			{
				bool shouldPromptProgressLoss = false;
				using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ISideExperienceDisplayer runner = enumerator.Current;
						if (runner.shouldPromptProgressLossOnExit())
						{
							shouldPromptProgressLoss = true;
							break;
						}
					}
				}
				if (shouldPromptProgressLoss)
				{
					Dialog dialog = DialogManager.sharedManager().displayDialog("Progress Loss", "YOU WILL LOSE ALL YOUR POSTCARD PIECES IF YOU EXIT TO THE LOBBY", "EXIT", "CANCEL", this.settings.MACHINE_TAG);
					dialog.onButton1Press = delegate
					{
						this.ExitStage();
					};
				}
				else
				{
					this.ExitStage();
				}
			}
			else
			{
				AdManager.instance.showMoreGames(delegate(Texture2D background, List<Texture2D> textures)
				{
					addPauseLauncher("MoreGamesScreen", delegate(Screen screen)
					{
						MoreGamesScreen moreGamesScreen = screen.GetComponentInParent<MoreGamesScreen>();
						List<MoreGamesTileData> moreGamesTilesList = AdManager.instance.getMoreGamesTilesList();
						moreGamesScreen.loadMoreGames(moreGamesTilesList, textures, background);
					});
				});
			}
		}

		/// <summary>
		/// Displayers hear about the exit before the stage changes. With a stage loader, the first
		/// stage loads along with the previous stage name; otherwise the current stage is replaced.
		/// </summary>
		private void ExitStage()
		{
			using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ISideExperienceDisplayer runner = enumerator.Current;
					runner.OnMachineExit();
				}
			}
			if (GameConfig.data.HAS_STAGE_LOADER)
			{
				string previousStageName = AppEnvironment.instance.PreviousStageName;
				LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, previousStageName, StageOpenTriggerType.OpenedFromAnotherStage);
			}
			else
			{
				AppEnvironment.instance.ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
			}
		}

		/// <summary>
		/// Can return null when CoinStoreManager gives no store. A purchase adds coins to the
		/// player, sets the balance label and reports the purchase under the store's type.
		/// </summary>
		private ICoinStoreScreen tryOpenCoinStore()
		{
			ICoinStoreScreen coinStore = CoinStoreManager.instance.getCoinStore(settings.MACHINE_TAG, base.gameObject);
			if (coinStore != null)
			{
				coinStore.onStorePurchase = delegate(CoinPackData pack, string reciept)
				{
					this.player.addBalance(pack.totalCoins);
					this.machineGUI.setBalance(this.player.getBalance());
					CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString());
				};
				coinStore.onCoinStoreClosed += delegate()
				{
				};
			}
			return coinStore;
		}

		private void pressCoinStore()
		{
			this.tryOpenCoinStore();
		}

		/// <summary>
		/// Shows an interstitial and a promotion first. If the dynamic packs are ready, a custom
		/// screen opens whose background texture loads asynchronously; it closes if loading fails,
		/// and it can lead on to the full coin store. Otherwise the coin store opens directly.
		/// </summary>
		private void openNoMoreCoins()
		{
			AdManager.instance.ShowInterstitial("NoMoreCoins", true);
			AdManager.instance.showPromotion("NoMoreCoins");
			if (this.dynamicNoMoreCoins.isReadyToDisplay)
			{
				List<CoinPackData> coinPacks = this.dynamicNoMoreCoins.getCoinPacks();
				DynamicNoMoreCoinsScreen noMoreCoinsScreen = DynamicNoMoreCoinsScreen.Create(coinPacks, base.transform, this.settings.MACHINE_TAG);
				this.dynamicNoMoreCoins.loadDynamicNoMoreCoinsTexture(delegate(Texture2D texture)
				{
					noMoreCoinsScreen.Construct(texture);
				}, delegate
				{
					noMoreCoinsScreen.Close();
				});
				noMoreCoinsScreen.onOpenCoinStore = delegate
				{
					this.tryOpenCoinStore();
				};
				noMoreCoinsScreen.onPurchase = delegate(CoinPackData pack, string reciept)
				{
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.settings.MACHINE_TAG));
					this.player.addBalance(pack.totalCoins);
					machineGUI.setBalance(this.player.getBalance());
					CoinStoreManager.ReportPurchase(this.player, pack, reciept, CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE);
				};
			}
			else
			{
				this.tryOpenCoinStore();
			}
		}

		/// <summary>
		/// Closing the scatter screen resumes the view.
		/// </summary>
		private void showWinScatter(long i_FreeSpins)
		{
			WinScatterScreen winScatterScreen = WinScatterScreen.Create(this.settings.MACHINE_TAG, base.gameObject, this.settings.HAS_SCATTER_SOUND);
			winScatterScreen.FreeSpins = (int)i_FreeSpins;
			winScatterScreen.onClosePressed += new WinScatterScreen.closePressed(this.machineView.Continue);
		}

		/// <summary>
		/// Runs at spin start, in performSpin and when the spin animation ends. While the service's
		/// stickWilds flag is set, each WILD cell not yet in the dictionary gets an overlay symbol
		/// moved -1 on z from the reel symbol, and every overlay then plays its spin effect. When
		/// the flag is clear, all overlays are destroyed and the dictionary is emptied.
		/// </summary>
		private void setStickyWildEffects()
		{
			if (this.settings.MACHINE_TYPE == MachineType.VIDEO)
			{
				if (this.settings.ENABLE_STICKY_WILDS)
				{
					if (this.StickyWildSymbols != null)
					{
						SpinService spinService = this.spinService as SpinService;
						List<Reel> reelsList = this.machineView.getReelSystem().reelsList;
						List<string> symbolSpriteNames = this.settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
						if (spinService.stickWilds)
						{
							for (int i = 0; i < reelsList.Count; i++)
							{
								for (int j = 0; j < reelsList[i].symbolList.Count; j++)
								{
									if (!this.StickyWildSymbols.ContainsKey(new Vector2((float)i, (float)j)))
									{
										if (reelsList[i].symbolList[j].symbolIndex == (int)OddsData.SYMBOLS.WILD)
										{
											Symbol stickySymbol = this.machineView.getReelSystem().InstantiateSymbol(this.settings.MACHINE_TAG);
											GameObject stickyWildObject = stickySymbol.gameObject;
											stickyWildObject.transform.position = reelsList[i].symbolList[j].transform.position + new Vector3(0f, 0f, -1f);
											stickySymbol.setSymbol((int)OddsData.SYMBOLS.WILD, symbolSpriteNames, this.settings.HEIGHT_CONFIGURATION);
											SymbolAnimator.StickyWildSpinEffect(stickyWildObject);
											SymbolAnimator.AddStickyWildLightEffect(stickyWildObject, this.settings.MACHINE_TAG);
											this.StickyWildSymbols.Add(new Vector2((float)i, (float)j), stickyWildObject);
										}
									}
								}
							}
							using (Dictionary<Vector2, GameObject>.ValueCollection.Enumerator enumerator = this.StickyWildSymbols.Values.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									GameObject stickyWild = enumerator.Current;
									SymbolAnimator.StickyWildSpinEffect(stickyWild);
								}
							}
						}
						else
						{
							using (Dictionary<Vector2, GameObject>.ValueCollection.Enumerator enumerator = this.StickyWildSymbols.Values.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									GameObject stickyWild = enumerator.Current;
									this.machineView.getReelSystem().DestroySymbol(stickyWild);
								}
							}
							this.StickyWildSymbols.Clear();
						}
					}
				}
			}
		}

		/// <summary>
		/// The view was paused in onWin, so a missing prefab still has to continue it; otherwise
		/// the machine would stay paused.
		/// </summary>
		private void showFlyingSack(long winAmount)
		{
			GameObject flyingSackPrefab = ResourceManager.sharedManager.LoadPrefab("flyingSackScreen", this.settings.MACHINE_TAG);
			if (flyingSackPrefab == null)
			{
				LogManager.sharedManager.LogError("Could not show flying sack");
				this.machineView.Continue();
				return;
			}
			GameObject flyingSackObject = UnityEngine.Object.Instantiate<GameObject>(flyingSackPrefab);
			IFlyingSackScreen flyingSackScreen = (IFlyingSackScreen)flyingSackObject.GetComponent(typeof(IFlyingSackScreen));
			flyingSackScreen.setOnClosedAction(new Action(this.onFlyingSackCaught));
			// The sack gets both the win amount and the total bet (bet times lines).
			flyingSackScreen.setInitialCoinAmount(winAmount, this.getBet() * this.getLines());
			flyingSackScreen.informAboutCoinTargetPosition(this.machineGUI.winLabel.transform.position);
			flyingSackScreen.StartMoving();
		}

		/// <summary>
		/// The stored sack amount goes into the win label only when the sack is caught, and then
		/// the view resumes.
		/// </summary>
		private void onFlyingSackCaught()
		{
			this.currentWinAmount += this.flyingSackWinAmount;
			this.machineGUI.setWinAmount(this.currentWinAmount);
			this.machineView.Continue();
		}

		/// <summary>
		/// The bonus amount is added to the win label and the view resumes only when this screen is
		/// closed.
		/// </summary>
		private void showBonusWin(long i_BonusWin)
		{
			WinBonusScreen winBonusScreen = WinBonusScreen.Create(this.settings.MACHINE_TAG, base.gameObject);
			winBonusScreen.BonusWin = i_BonusWin;
			winBonusScreen.onClosePressed += delegate
			{
				this.currentWinAmount += i_BonusWin;
				this.machineGUI.setWinAmount(this.currentWinAmount);
				this.machineView.Continue();
			};
		}

		/// <summary>
		/// The factory picks the screen for the big-win type. When it finishes, the view resumes
		/// and UniRate is sent LogEvent(true).
		/// </summary>
		private void showBigWin(long i_WinAmount, BIG_WIN_TYPE bigWinType)
		{
			IBigWinScreen bigWinScreen = BigWinScreenFactory.Create(this.settings, bigWinType, i_WinAmount, base.gameObject);
			bigWinScreen.Show(delegate
			{
				this.machineView.Continue();
				UniRate.Instance.LogEvent(true);
			});
		}

		private void openSettings()
		{
			SettingsScreen.Create(this.settings.MACHINE_TAG, this.player.getDeviceId(), base.gameObject, this.player);
			AnalyticsManager.sharedManager().logEvent("Opened Settings");
		}

		private void spinPressed()
		{
			this.spin();
		}

		/// <summary>
		/// Jumps straight to the last index of the current level's bet list; an empty list sets it
		/// to -1.
		/// </summary>
		private void raiseBetToMaximum()
		{
			this.betIndex = this.settings.GetPossibleBets(this.player.getLevel()).Count - 1;
		}

		/// <summary>
		/// Stays at the last index instead of going past it.
		/// </summary>
		public void raiseBet()
		{
			if (this.betIndex < this.settings.GetPossibleBets(this.player.getLevel()).Count - 1)
			{
				this.betIndex++;
			}
		}

		/// <summary>
		/// Never goes below 0.
		/// </summary>
		public void lowerBet()
		{
			if (this.betIndex > 0)
			{
				this.betIndex--;
			}
		}

		/// <summary>
		/// An index outside the current level's list returns 1. For example, with bets [10, 20, 50]
		/// and index 3, the result is 1.
		/// </summary>
		public int getBet()
		{
			if (this.betIndex >= 0 && this.betIndex < this.settings.GetPossibleBets(this.player.getLevel()).Count)
			{
				return this.settings.GetPossibleBets(this.player.getLevel())[this.betIndex];
			}
			return 1;
		}

		public int getLines()
		{
			return (int)this.settings.NUMBER_OF_LINES;
		}

		private bool isReelsStartedMoving()
		{
			return this.machineView.IsSpinAnimationInProgress();
		}

		/// <summary>
		/// Does nothing unless the reel animation is running. A stop for all reels stops every
		/// column up to numOfColumns; otherwise the eReel value is used as the column index.
		/// </summary>
		private void StopSpin(eReel reel)
		{
			if (!this.isReelsStartedMoving())
			{
				return;
			}
			LogManager.sharedManager.Log("Spin stopped");
			this.machineGUI.DisableSpinButton();
			this.isStopRequested = true;
			if (reel == eReel.All)
			{
				for (int i = 0; i < this.tableDimensions.numOfColumns; i++)
				{
					this.machineView.StopReelMovement(i);
				}
			}
			else
			{
				this.machineView.StopReelMovement((int)reel);
			}
		}

		/// <summary>
		/// Starting again is allowed only while the view is showing line results.
		/// </summary>
		private bool IsOKToSpin()
		{
			return this.machineView.IsDisplayingLineResults();
		}

		/// <summary>
		/// With stop-spin enabled, a spin in progress is handled like this: if a stop was already
		/// requested and line results are not showing, the press is ignored; during auto-spin with
		/// no stop requested, auto-spin ends; during a manual spin with no stop requested, the
		/// reels stop. Every other case starts a spin, including a press while line results are
		/// showing after a stop.
		/// </summary>
		private void spin()
		{
			if (this.isStopSpinEnabled)
			{
				if (this.isSpinning && this.isStopRequested && !this.IsOKToSpin())
				{
					return;
				}
				if (this.isSpinning && !this.isStopRequested && this.isAutoSpinOn)
				{
					this.isStopRequested = true;
					this.StopAutoSpin();
					if (this.isStopSpinEnabled && this.machineView.IsSpinAnimationInProgress())
					{
						this.machineGUI.DisableSpinButton();
					}
					return;
				}
				if (this.isStopSpinEnabled && this.isSpinning && !this.isStopRequested && !this.isAutoSpinOn)
				{
					this.StopSpin(eReel.All);
					return;
				}
				this.performSpin();
				return;
			}
			else
			{
				// Without stop-spin, a press during a manual spin is ignored, and a press during
				// auto-spin only ends auto-spin.
				if (this.isSpinning && !this.isAutoSpinOn)
				{
					return;
				}
				if (this.isSpinning && this.isAutoSpinOn)
				{
					this.isStopRequested = true;
					this.StopAutoSpin();
					return;
				}
				this.performSpin();
				return;
			}
		}

		/// <summary>
		/// canBet is checked with the total bet. If it fails, auto-spin stops and the no-more-coins
		/// flow opens. The return inside the using block runs after the loop, so the code below
		/// runs only when the bet fails.
		/// </summary>
		private void performSpin()
		{
			this.setStickyWildEffects();
			if (this.settings.HAS_SPIN_START_SOUND)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("spin_start_sound", this.settings.MACHINE_TAG));
			}
			int totalBet = this.getBet() * this.getLines();
			if (this.player.canBet(totalBet))
			{
				this.isStopRequested = false;
				if (this.isStopSpinEnabled && !this.isAutoSpinOn)
				{
					if (this.settings.MACHINE_TYPE == MachineType.VIDEO || this.settings.MACHINE_TYPE == MachineType.CLASSIC)
					{
						this.machineGUI.spinButton.SetButtonText("STOP");
					}
				}
				// The label shows the balance minus the total bet before the service spins.
				// spinEnded later sets it from the player's real balance.
				this.machineGUI.setBalance(this.player.getBalance() - totalBet);
				ISpinResult spinResult = this.spinService.spin(this.getBet(), this.getLines());
				this.currentWinAmount = 0L;
				this.machineGUI.setWinAmount(this.currentWinAmount);
				this.machineGUI.setButtonsToInSpinState(true, this.settings.MACHINE_TYPE, this.settings.ENABLE_STOP_SPIN);
				// isSpinning is set before the view is given the result, so callbacks raised by
				// show already see a running spin.
				this.isSpinning = true;
				if (this.isAutoSpinOn)
				{
					this.machineView.show(spinResult, DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);
				}
				else
				{
					this.machineView.show(spinResult);
				}
				SoundManager.sharedManager().playSpinSound();
				AnalyticsManager.sharedManager().logEvent("Spin Pressed");
				using (List<ISideExperienceDisplayer>.Enumerator enumerator = this.sideExperienceDisplayers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ISideExperienceDisplayer runner = enumerator.Current;
						runner.DisplaySideExperienceOnSpinStart(spinResult);
					}
					return;
				}
			}
			if (this.isAutoSpinOn)
			{
				this.StopAutoSpin();
			}
			LogManager.sharedManager.Log("player cannot bet this amount");
			this.openNoMoreCoins();
			AnalyticsManager.sharedManager().reportEvent("NO_MORE_COINS", Reporter.makeStandardReport(this.player));
			AnalyticsManager.sharedManager().logEvent("No More Coins");
		}

		/// <summary>
		/// Called by the view to chain another spin with the same bet and lines. It returns null
		/// when the service has no follow-up. For a scatter follow-up, the free-spin label is
		/// updated before that spin.
		/// </summary>
		private ISpinResult onNextSpinRequest()
		{
			ISpinResult result = null;
			int lines = this.getLines();
			int bet = this.getBet();
			if (this.spinService.hasFollowUpSpin())
			{
				if (this.spinService.isFollowUpSpinScatter())
				{
					this.machineGUI.setFreeSpins(this.spinService.getCurrentFreeSpins());
				}
				result = this.spinService.spin(bet, lines);
			}
			return result;
		}

		/// <summary>
		/// The jackpot rises by jackpotRisePerTick each interval. Subtracting the interval keeps
		/// the remainder: with an interval of 2 and 2.05 accumulated, one tick fires and 0.05
		/// carries over. At most one tick fires per frame. The peek timer works the same way and
		/// pops out the jackpot bar.
		/// </summary>
		private void Update()
		{
			if (GameConfig.data != null)
			{
				if (this.settings.JACKPOT_CONFIGURATION.hasJackpot)
				{
					this.jackpotRiseTimer += Time.deltaTime;
					if (this.jackpotRiseTimer > this.settings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
					{
						this.jackpotRiseTimer -= this.settings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
						this.machineData.Jackpot += this.settings.JACKPOT_CONFIGURATION.jackpotRisePerTick;
						this.machineGUI.setJackpot(this.machineData.Jackpot);
					}
					this.jackpotPeekTimer += Time.deltaTime;
					if (this.jackpotPeekTimer > this.settings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds)
					{
						this.jackpotPeekTimer -= this.settings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds;
						this.machineGUI.popOutJackpotBar(10f);
					}
				}
			}
			// For manual spins with no stop requested, the spin button is enabled while reels
			// animate and disabled once they stop. CASCADE machines get this even without
			// stop-spin.
			if (this.isStopSpinEnabled || this.settings.MACHINE_TYPE == MachineType.CASCADE)
			{
				if (this.isSpinning && !this.isAutoSpinOn)
				{
					if (!this.isStopRequested)
					{
						if (!this.machineView.IsSpinAnimationInProgress())
						{
							this.machineGUI.DisableSpinButton();
							return;
						}
					}
					if (!this.isStopRequested && this.machineView.IsSpinAnimationInProgress())
					{
						this.machineGUI.EnableSpinButton();
					}
				}
			}
		}

		/// <summary>
		/// Polls for dynamic no-more-coins packs each time the app resumes.
		/// </summary>
		private void OnApplicationPause(bool isApplicationPaused)
		{
			if (!isApplicationPaused)
			{
				if (this.dynamicNoMoreCoins != null)
				{
					this.dynamicNoMoreCoins.pollServer(this.player);
				}
				else
				{
					LogManager.sharedManager.LogError("Tried to poll null dynamic no more coins!");
				}
			}
		}

		/// <summary>
		/// Removes the handlers Start added. The AdManager and UniRate handlers are removed only if
		/// those singletons do not report wasDestroyed.
		/// </summary>
		private void OnDisable()
		{
			AppEnvironment.instance.onCollectChange -= new Action<string, bool>(this.collectChange);
			AppEnvironment.instance.onSpecialGift -= new Action<int, int>(this.onSpecialGift);
			if (!AdManager.wasDestroyed)
			{
				AdManager.instance.onShowNetworkInterstital -= new Action<Texture2D, InterstitialData>(this.onShowInterstital);
				AdManager.instance.onSalePromoDisplay -= new Action<Texture2D>(this.onSalePromoDisplay);
				AdManager.instance.onShowSinglePack -= new Action<SinglePackDealData>(this.onShowSinglePackPromotion);
			}
			if (!UniRate.wasDestroyed)
			{
				UniRate.Instance.OnPromptedForRating -= new UniRate.OnPromptedForRatingDelegate(this.ShowRateWindow);
			}
			ResourceManager.sharedManager.onLanguageChange -= new EventHandler(this.onLanguageChange);
			this.machineView.onDisplayResult -= new MachineView.OnDisplayResult(this.onSpinResultDisplay);
			this.machineView.onWin -= new MachineView.winCallback(this.onWin);
			this.machineView.onSpinEnd -= new MachineView.spinEndCallback(this.spinEnded);
			this.machineView.onSpinStart -= new MachineView.spinStartCallback(this.spinStarted);
			this.machineView.onNextSpinRequest -= new MachineView.OnNextSpinRequest(this.onNextSpinRequest);
			this.machineView.onStopSpinAvailable -= new MachineView.OnStopSpinAvailable(this.onStopSpinAvailableToPerform);
			this.machineView.onSpinAnimationEnd -= new MachineView.OnSpinAnimationEnd(this.spinAnimationEnded);
			this.machineView.onPauseSpot -= new Action(this.onPauseSpot);
			this.machineGUI.onBetDownPressed -= new MachineGUI.betDownPressed(this.betDownPressed);
			this.machineGUI.onBetUpPressed -= new MachineGUI.betUpPressed(this.betUpPressed);
			this.machineGUI.onMaxBetPressed -= new MachineGUI.maxBetPressed(this.maxBetPressed);
			this.machineGUI.onSpinPressed -= new MachineGUI.spinPressed(this.spinPressed);
			this.machineGUI.onCollectPressed -= new MachineGUI.spinPressed(this.collectPressed);
			this.machineGUI.onMoreGamesPressed -= new MachineGUI.moreGamesPressed(this.moreGamesPressed);
			this.machineGUI.onOpenStorePressed -= new MachineGUI.moreGamesPressed(this.pressCoinStore);
			this.machineGUI.onSettingsPressed -= new MachineGUI.settingsPressed(this.openSettings);
			this.machineGUI.onAutoSpin -= new Action(this.onAutoSpin);
			this.machineGUI.onAutoSpinStopped -= new Action(this.StopAutoSpin);
		}
	}
}
