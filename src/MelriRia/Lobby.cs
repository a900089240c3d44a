/*
 * Lobby stage that connects the lobby GUI, ad and promo popups, the coin store, the collect timer
 * and stage downloads to the current Player. Start subscribes to GUI, AdManager, AppEnvironment
 * and ResourceManager events, and OnDestroy removes them. setPlayer has to run before Start,
 * because Start and most handlers read _player. Each popup adds a string token to _activeWindows
 * when shown and removes it on close, and a network download only auto-enters its stage while that
 * list is empty. Stages open through openStage, which hands off once to either the stage loader or
 * AppEnvironment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(LobbyStageSettings))]
    public class Lobby : AbstractStage
    {
        public const string INTERSTITIAL_WINDOW_OPEN_STRING = "InterstitialWindowOpen";
        public const string SETTINGS_WINDOW_OPEN_STRING = "SettingsWindowOpen";
        public const string SALE_PROMO_OPEN_STRING = "SalePromoOpen";
        public const string COIN_STORE_OPEN_STRING = "CoinStoreOpen";
        public const string MORE_GAMES_WINDOW_OPEN_STRING = "MoreGamesOpen";

        public AbstractLobbyGUI lobbyGUI;
        public bool shouldEnterStageAfterDownload = true;

        private Player _player;
        private LobbyStageSettings _stageSettings;
        /// <summary>
        /// Tokens of popups now on screen. List.Remove drops one occurrence, so a token added twice
        /// stays until it is removed twice. Only the count is read, by
        /// shouldOpenStageAfterDownload.
        /// </summary>
        private List<string> _activeWindows = new List<string>();
        /// <summary>
        /// Set once the launch sequence has handed off; after that, openStage does nothing.
        /// </summary>
        private bool _isOnRunningState;

        public AudioClip LobbyMusic;

        private void Awake()
        {
            // Fetched in Awake so that Start and the handlers can use lobbyTag; RequireComponent
            // keeps this component present.
            _stageSettings = GetComponent<LobbyStageSettings>();
        }

        void Start()
        {

            lobbyGUI.OnMachinePress += onMachinePress;
            lobbyGUI.OnOpenStore += onOpenCoinStore;
            lobbyGUI.OnFacebookPress += OnFacebookInsenativePress;
            // Hides the Facebook reward button for players who are already connected.
            if (_player.didConnectToFB())
            {
                lobbyGUI.SetActiveFacebookConnectIncenative(false);
            }
            

            // Collect updates are wired only in builds with a lobby, yet initiateCollectUpdate
            // below is called either way.
            if (GameConfig.data.HAS_LOBBY)
            {
                AppEnvironment.instance.onCollectChange += collectChange;
            }
            AdManager.instance.onInterstitialShow += OnInterstitalShwon;
            AdManager.instance.onInterstitialClosed += OnInterstitialClosed;
            
            AdManager.instance.onShowNetworkInterstital += onShowNetworkInterstital;
            // Assigned rather than added, so this handler replaces any earlier onSalePromoDisplay
            // subscriber.
            AdManager.instance.onSalePromoDisplay = onSalePromoDisplay;
            AdManager.instance.onShowSinglePack += onShowSinglePackPromotion;
            lobbyGUI.OnCollectPress += collectPressed;
            lobbyGUI.OnSettingsPress += onSettingsPress;
            lobbyGUI.OnMoreGamesPress += moreGamesPressed;
            lobbyGUI.OnChapterReplace += onChapterReplace;
            AppEnvironment.instance.onSpecialGift += onSpecialGift;

            ResourceManager.sharedManager.onDownloadProgressChange += onDownloadProgressChange;
            ResourceManager.sharedManager.onDownloadCompleted += onDownloadCompleted;

            LoadingManager.sharedManager().setResourceRequestTag(_stageSettings.lobbyTag);

            // Syncs each configured stage's download indicator with ResourceManager, because a
            // download can already be running when the lobby starts.
            foreach (var stage in GameConfig.data.STAGE_CONFIGURATIONS)
            {
                var name = stage.name;
                var downloadInProgress = ResourceManager.sharedManager.isStageDownloadInProgress(name);
                lobbyGUI.setStageDownloadStatus(name, downloadInProgress);
            }

            if (LobbyMusic != null)
            {
                SoundManager.sharedManager().crossInBackgroundMusic(LobbyMusic);
            }
            // Requests an immediate collect refresh so the collect button gets a state right away.
            AppEnvironment.instance.initiateCollectUpdate();
        }
        
        private void OnFacebookInsenativePress()
        {
            // The reward is 500 coins per level, fixed at press time; e.g. level 4 gives 2000.
            int coinsCalculation = _player.getLevel() * 500;
            
            var rewardScreen = FacebookConnectRewardScreen.Create(_player, coinsCalculation);
            // Coins are granted only when the reward screen reports the connect as done. The
            // button is then hidden and Facebook details are requested.
            rewardScreen.onFacebookConnectDone = () => {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", _stageSettings.lobbyTag));
                _player.addBalance(coinsCalculation);
                lobbyGUI.setBalance(_player.getBalance());
                FacebookManager.instance.reportFBLogin(_player);
                lobbyGUI.SetActiveFacebookConnectIncenative(false);
                FacebookManager.instance.getFacebookDetails(_player);
            };
        }

        /// <summary>
        /// Stage entry and exit only run the GUI animations and pass the completion callback on.
        /// </summary>
        public override void open(Action onCompletion)
        {
            lobbyGUI.runStageEnterAnimationSequence(onCompletion);
        }

        public override void close(Action onCompletion)
        {
            lobbyGUI.runStageExitAnimationSequence(onCompletion);
        }

        private void OnInterstitalShwon()
        {
            // Balanced by OnInterstitialClosed; both are raised from onShowNetworkInterstital
            // below.
            _activeWindows.Add(INTERSTITIAL_WINDOW_OPEN_STRING);
        }

        private void OnInterstitialClosed()
        {
            _activeWindows.Remove(INTERSTITIAL_WINDOW_OPEN_STRING);
        }

        private void onSpecialGift(int coins, int levels)
        {
            // Both values are re-read from the player, so the coins and levels arguments are not
            // used here.
            lobbyGUI.setLevel(_player.getLevel());
            lobbyGUI.setBalance(_player.getBalance());
        }

        private void onSettingsPress()
        {
            var settingsScreen = SettingsScreen.Create(_stageSettings.lobbyTag, _player.getDeviceId(), gameObject, _player);
            // While present, this token blocks auto-entry after downloads; the screen's OnClose
            // removes it.
            _activeWindows.Add(SETTINGS_WINDOW_OPEN_STRING);
            settingsScreen.OnClose = delegate ()
            {
                _activeWindows.Remove(SETTINGS_WINDOW_OPEN_STRING);
            };

            AnalyticsManager.sharedManager().logEvent("Opened Settings");
        }

        private void onShowSinglePackPromotion(SinglePackDealData data)
        {
            // ScreenLauncher calls this builder with the created screen; Launch itself is given an
            // empty completion.
            ScreenLauncher launcher = new ScreenLauncher("SinglePackScreen", _stageSettings.lobbyTag, (screen) =>
            {
                var singlePackScreen = screen.gameObject.GetComponent<SinglePackScreen>();
                // The screen is filled only after the pack texture loads; if loading fails, the
                // screen is closed instead.
                data.loadSinglePackTexture((textrue) =>
                {
                    LogManager.sharedManager.Log("Showing Single Pack Promotion");
                    AnalyticsManager.sharedManager().logEvent("Shown Single Pack Promotion");
                    singlePackScreen.Construct(textrue, data.coinPack);
                }, () =>
                {
                    singlePackScreen.Close();
                });

                // A purchase credits pack.totalCoins, refreshes the balance and reports the
                // purchase with the single-pack source.
                singlePackScreen.onPurchase = (pack, reciept) =>
                {
                    SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", _stageSettings.lobbyTag));
                    _player.addBalance(pack.totalCoins);
                    lobbyGUI.setBalance(_player.getBalance());
                    CoinStoreManager.ReportPurchase(_player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE);
                };
            });

            launcher.Launch(() => { });
        }

        private void onShowNetworkInterstital(Texture2D texture, InterstitialData ad)
        {
            ScreenLauncher launcher = new ScreenLauncher("InterstitialScreen", _stageSettings.lobbyTag, (screen) =>
            {
                InterstitialScreen interstitial = screen.GetComponentInParent<InterstitialScreen>();
                interstitial.loadInterstitial(texture, ad, _player);

                // Raising AdManager's own show and close delegates routes through
                // OnInterstitalShwon and OnInterstitialClosed, which keep the interstitial token
                // in _activeWindows.
                if (AdManager.instance.onInterstitialShow != null)
                {
                    AdManager.instance.onInterstitialShow();
                }

                interstitial.OnClose = delegate ()
                {
                    if (AdManager.instance.onInterstitialClosed != null)
                    {
                        AdManager.instance.onInterstitialClosed();
                    }
                };

                InterstitialManager.sharedManager().reportInterstitialShown(_player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
            });

            launcher.Launch(() => { });
        }

        private void onSalePromoDisplay(Texture2D texture)
        {
            LogManager.sharedManager.Log("on Sale Promo Display Lobby");
            // Unlike the other popups, this one is instantiated straight from the prefab rather
            // than through ScreenLauncher.
            var asset = ResourceManager.sharedManager.LoadPrefab("SalePromoScreen", _stageSettings.lobbyTag);
            var instance = Instantiate(asset);
            var salePromo = instance.GetComponent<SalePromoScreen>();
            salePromo.loadImage(texture);
            _activeWindows.Add(SALE_PROMO_OPEN_STRING);

            AnalyticsManager.sharedManager().logEvent("Opened Sale Promo");

            salePromo.onSalePromoBuy = (salePromoScreen) =>
            {
                // Refuses to open a second coin store; the promo stays open in that case.
                if (CoinStoreManager.instance.isCoinStoreOpen)
                {
                    LogManager.sharedManager.LogError("Trying to open coin store from promo: coin store already open");
                    return;
                }

                AnalyticsManager.sharedManager().logEvent("Opened Coin Store from Sale Promo");
                // tryOpenCoinStore can return null; then the promo stays open and no close handler
                // is attached.
                var coinStore = tryOpenCoinStore();
                if (coinStore != null)
                {
                    coinStore.onCoinStoreClosed += delegate ()
                    {
                        // Closing the store also closes the promo that led to it.
                        salePromo.onClose();
                    };
                }
            };

            salePromo.onSalePromoClosed = delegate ()
            {
                _activeWindows.Remove(SALE_PROMO_OPEN_STRING);
            };
        }

        /// <summary>
        /// Passes the timer label and flag straight to the GUI, which enables the button to match.
        /// </summary>
        private void collectChange(string newCollectString, bool canCollect)
        {
            lobbyGUI.setCollectState(canCollect, newCollectString);
        }

        private void collectPressed()
        {
            // Eligibility is checked again at press time rather than relying on the button being
            // enabled.
            if (AppEnvironment.instance.canCollect())
            {
                AppEnvironment.instance.Collect();
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", _stageSettings.lobbyTag));
                // The 2-second balance animation runs alongside the coin burst from the collect
                // button.
                lobbyGUI.setBalance(_player.getBalance(), 2f);
                lobbyGUI.shootCoinsAnimation();
            }
        }

        private ICoinStoreScreen tryOpenCoinStore()
        {
            // Returns null when the manager gives no store; then no token is added and no
            // callbacks are set.
            var coinStore = CoinStoreManager.instance.getCoinStore(_stageSettings.lobbyTag, gameObject);
            if (coinStore != null)
            {
                _activeWindows.Add(COIN_STORE_OPEN_STRING);
                // Purchases credit coins and are reported with the store's own type as the source.
                coinStore.onStorePurchase = (pack, reciept) =>
                {
                    _player.addBalance(pack.totalCoins);
                    lobbyGUI.setBalance(_player.getBalance());
                    CoinStoreManager.ReportPurchase(_player, pack, reciept, coinStore.type.ToString());
                };

                // Attached with +=, so a caller such as the sale promo can add its own close
                // handler as well.
                coinStore.onCoinStoreClosed += delegate ()
                {
                    _activeWindows.Remove(COIN_STORE_OPEN_STRING);
                };
            }
            return coinStore;
        }

        private void onOpenCoinStore()
        {
            tryOpenCoinStore();
        }

        /// <summary>
        /// Must run before Start, which reads _player. Sets the balance without animation, plus the
        /// level and its progress.
        /// </summary>
        public override void setPlayer(Player player)
        {
            _player = player;
            lobbyGUI.setBalanceImmediate(player.getBalance());
            lobbyGUI.setLevelProgress(player.getLevel(), player.getScore());
            lobbyGUI.setLevel(player.getLevel());
        }

        public override string getStageName()
        {
            return _stageSettings.lobbyTag;
        }

        public override void setOpenTriggerType(StageOpenTriggerType openTriggerType)
        {
            lobbyGUI.setStageOpenTriggerType(openTriggerType);
        }

        private void onMachinePress(string machine)
        {
            // A loaded stage opens at once; otherwise a download starts, and onDownloadCompleted
            // decides whether to enter the stage.
            if (ResourceManager.sharedManager.isStageAssetBundleLoaded(machine))
            {
                openStage(machine);
            }
            else
            {
                // Download progress in the GUI starts only when a real download is needed, but
                // DownloadStage is called in both cases.
                if (ResourceManager.sharedManager.needToDownloadStage(machine))
                {
                    lobbyGUI.onStageDownloadStarted(machine);
                }
                ResourceManager.sharedManager.DownloadStage(machine, _player);
            }
        }

        private bool shouldOpenStageAfterDownload(ResourceManager.DownloadCompletionInfo downloadInfo)
        {
            // A local download always allows entry. A network download needs
            // shouldEnterStageAfterDownload to be set and no popup to be open; e.g. one open
            // settings screen blocks it.
            return (downloadInfo.localDownload) ||
                (shouldEnterStageAfterDownload && _activeWindows.Count == 0);
        }

		void openStage (string stageName)
		{
			// Stops a second stage from launching after the hand-off.
			if (_isOnRunningState)
				return;

			lobbyGUI.SetUIStatus (false);
                
			lobbyGUI.runStageLaunchAnimationSequence (stageName, () => {

				// Clearing LobbyMusic makes the fade run only once.
				if (LobbyMusic != null)
				{
					SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
					LobbyMusic = null;
				}

				// With a stage loader, FIRST_STAGE is passed along with the target stage; without
				// one, AppEnvironment swaps stages directly.
				if (GameConfig.data.HAS_STAGE_LOADER)
					LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, stageName, StageOpenTriggerType.OpenedFromAnotherStage);
				else
					AppEnvironment.instance.ReplaceStage(stageName, StageOpenTriggerType.OpenedFromAnotherStage);
				
				_isOnRunningState = true;
			});
		}

        private void onDownloadCompleted(string stageName, ResourceManager.DownloadCompletionInfo downloadInfo)
        {
            // Any result other than DownloadSucceeded counts as a failure.
            var didSucceed = (downloadInfo.result == ResourceManager.DownloadCompletionResult.DownloadSucceeded);

            string reason = string.Empty;
            if (!didSucceed)
            {
                reason = "Download failed. Please check your internet connection and try again later.";

                // On failure the GUI shows the message and the failure is reported; nothing opens.
                lobbyGUI.onStageDownloadCompleted(stageName, didSucceed, reason);
                AnalyticsManager.sharedManager().reportEvent("DOWNLOAD_FAILED", Reporter.makeStandardReport(_player));
            }
            else
            {
                reason = string.Empty;
                lobbyGUI.onStageDownloadCompleted(stageName, didSucceed, reason);
                var stageConfiguration = GameConfig.data.getStageConfiguration(stageName);
                // Game stages open only when shouldOpenStageAfterDownload allows it. A Lobby stage
                // replaces the current scene instead, and any other case only updates the GUI.
                if (shouldOpenStageAfterDownload(downloadInfo) &&
                    stageConfiguration.stageType == StageType.Game)
                {
                    openStage(stageName);
                }
                else
                {
                    if(stageConfiguration.stageType == StageType.Lobby)
					{
						AppEnvironment.instance.ReplaceCurrentStageWithStageScene(stageName, true, null);
                    }
                }
            }
        }

        private void onDownloadProgressChange(string stageName, float progress)
        {
            lobbyGUI.setStageDownloadProgress(stageName, progress);
        }

        void OnDisable()
        {
            LogManager.sharedManager.Log("On Disable");
            // AdManager handlers are removed only while AdManager still exists; the AppEnvironment
            // and ResourceManager handlers are removed unconditionally.
            if (AdManager.wasDestroyed == false)
            {
                AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
                AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
                AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
                AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
                AdManager.instance.onShowSinglePack -= onShowSinglePackPromotion;
            }

            // Removing a delegate that was never added has no effect, so this line is harmless
            // when HAS_LOBBY is false, and so is OnDestroy repeating these removals.
            AppEnvironment.instance.onCollectChange -= collectChange;
            AppEnvironment.instance.onSpecialGift -= onSpecialGift;

            ResourceManager.sharedManager.onDownloadProgressChange -= onDownloadProgressChange; ;
            ResourceManager.sharedManager.onDownloadCompleted -= onDownloadCompleted;
        }

        private void moreGamesPressed()
        {
            // The screen is launched from AdManager's callback with the background and tile
            // textures; the token is added only once the screen exists.
            AdManager.instance.showMoreGames((background, textures) =>
            {

                ScreenLauncher launcher = new ScreenLauncher("MoreGamesScreen", _stageSettings.lobbyTag, (screen) =>
                {
                    MoreGamesScreen moreGames = screen.GetComponentInParent<MoreGamesScreen>();
                    List<MoreGamesTileData> moreGamesTilesData = AdManager.instance.getMoreGamesTilesList();
                    moreGames.loadMoreGames(moreGamesTilesData, textures, background);
                    _activeWindows.Add(MORE_GAMES_WINDOW_OPEN_STRING);
                    moreGames.OnClose = delegate ()
                    {
                        _activeWindows.Remove(MORE_GAMES_WINDOW_OPEN_STRING);
                    };
                });

                launcher.Launch(() => { });
            });
        }

        private void onChapterReplace(string nextChapterSceneName)
        {
            // A chapter that is already loaded replaces the current scene directly.
            if (ResourceManager.sharedManager.isStageAssetBundleLoaded(nextChapterSceneName))
            {
                AppEnvironment.instance.ReplaceCurrentStageWithStageScene(nextChapterSceneName, true, null);
                return;
            }

            var stageConfig = ResourceManager.sharedManager.getStageConfiguration(nextChapterSceneName);
            if (stageConfig.loadFromScene)
            {
                // A scene-based chapter with version 0 is also opened directly, without a
                // download.
                if (stageConfig.version == 0)
                {
					AppEnvironment.instance.ReplaceCurrentStageWithStageScene(nextChapterSceneName, true, null);
                    return;
                }
            }

			if (ResourceManager.sharedManager.needToDownloadStage(nextChapterSceneName))
			{
				lobbyGUI.onStageDownloadStarted(nextChapterSceneName);
			}

            // Otherwise the chapter downloads and onDownloadCompleted takes over; if it is a
            // Lobby-type stage, it then replaces the current scene.
            ResourceManager.sharedManager.DownloadStage(nextChapterSceneName,_player);
        }

        void OnDestroy()
        {
            // Removes every subscription made in Start; the GUI subscriptions are removed only
            // here, not in OnDisable.
            lobbyGUI.OnMachinePress -= onMachinePress;
            lobbyGUI.OnOpenStore -= onOpenCoinStore;
            lobbyGUI.OnFacebookPress -= OnFacebookInsenativePress;

			if (GameConfig.data.HAS_LOBBY)
            {
                AppEnvironment.instance.onCollectChange -= collectChange;
            }

            if (AdManager.wasDestroyed == false)
            {
                AdManager.instance.onInterstitialShow -= OnInterstitalShwon;
                AdManager.instance.onInterstitialClosed -= OnInterstitialClosed;
                AdManager.instance.onShowNetworkInterstital -= onShowNetworkInterstital;
                AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
                AdManager.instance.onShowSinglePack -= onShowSinglePackPromotion;
            }
            lobbyGUI.OnCollectPress -= collectPressed;
            lobbyGUI.OnSettingsPress -= onSettingsPress;
            lobbyGUI.OnMoreGamesPress -= moreGamesPressed;
            lobbyGUI.OnChapterReplace -= onChapterReplace;
            AppEnvironment.instance.onSpecialGift -= onSpecialGift;

            ResourceManager.sharedManager.onDownloadProgressChange -= onDownloadProgressChange; ;
            ResourceManager.sharedManager.onDownloadCompleted -= onDownloadCompleted;
        }
    }
}
