/*
 * Lobby screen view that binds inspector-assigned tk2d buttons, text labels and progress widgets
 * to the callbacks and update methods of the abstract lobby GUI. Awake first resolves the text
 * components, builds the balance and level helpers, finds or creates the persistent-data object,
 * and indexes the machine buttons under the host by machine name. Start then subscribes the click
 * handlers, and OnDestroy unsubscribes the same ones. Download notifications are routed by stage
 * name: names equal to a chapter scene name drive one chapter progress bar, and other names go to
 * the matching machine button. Enter and exit animations go to an optional controller on the same
 * object, or the completion runs at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia.GUI;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// The press handlers below forward to the On... callbacks and events that the base class
    /// supplies.
    /// </summary>
    public class BrameRenLobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem openStoreButton;
        public GameObject balanceTextObject;
        public tk2dUIProgressBar levelProgress;
        public GameObject levelLabelObject;
        public GameObject levelProgressLabelObject;
        public BrameRenLobbyCollectButton collectButton;
        public tk2dUIItem settingsButton;
        public tk2dUIItem moreGamesButton;
        /// <summary>
        /// Awake scans this object's children for machine buttons, so every machine to show must
        /// sit under it.
        /// </summary>
        public GameObject BrameRenLobbyMachineButtonsHost;
        public GameObject _downloadFailedPopupPrefab;
        public GameObject coinToShootPrefab;
        public tk2dUIItem _nextChapterButton;
        public tk2dUIItem _prevChapterButton;
        /// <summary>
        /// Besides naming scenes for chapter switching, these two names are what isChapterStage
        /// compares stage names against.
        /// </summary>
        public string _nextChapterSceneName;
        public string _prevChapterSceneName;
        public GameObject fbConnectButtonObject;
        /// <summary>
        /// A fresh instance is created each time a chapter download starts.
        /// </summary>
        public GameObject _chapterDownloadProgressBarPrefab;

        private const float ANIM_DURATION = 30f;
        /// <summary>
        /// Keyed by each button's machineName; Dictionary.Add throws on a repeated key, so buttons
        /// under the host need distinct names.
        /// </summary>
        private Dictionary<string, BrameRenLobbyMachineButton> _machineButtons =
            new Dictionary<string, BrameRenLobbyMachineButton>();
        private ILobbyInOutAnimationController _inOutAnimationController;
        private ITextComponent balanceText;
        private ITextComponent levelProgressLabel;
        private ITextComponent levelLabel;
        private GUIBalanceComponent balance;
        private GUILevelComponent level;
        private BrameRenLobbyPersistentData _persistentData;
        /// <summary>
        /// Set when a chapter download starts. After Destroy, Unity's overloaded null check treats
        /// the stale reference as null.
        /// </summary>
        private LobbyChapterDownloadProgressBar _downloadProgressBar;

        void Awake()
        {
            balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
            levelProgressLabel = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
            levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
            balance = GUIBalanceComponent.Create(balanceText, gameObject);
            level = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
            // Looked up by object name. If no object has that name, one is created with the
            // component attached. An existing object is used as it is.
            var persistentData = GameObject.Find("LobbyPersistentData");
            if (persistentData == null)
            {
                persistentData = new GameObject("LobbyPersistentData");
                persistentData.AddComponent<BrameRenLobbyPersistentData>();
            }
            this._persistentData = persistentData.GetComponent<BrameRenLobbyPersistentData>();
            BrameRenLobbyMachineButton[] machine_buttons = this.BrameRenLobbyMachineButtonsHost
                .GetComponentsInChildren<BrameRenLobbyMachineButton>();
            foreach (BrameRenLobbyMachineButton machineButton in machine_buttons) {
                string machineName = machineButton.machineName;
                Debug.Log("machineName=" + machineName);
                _machineButtons.Add(machineName, machineButton);
                // The handler looks the button up by the name it is given rather than capturing
                // it. That name must be a dictionary key, or the indexer throws
                // KeyNotFoundException.
                machineButton.onMachinePress = (name) => { onMachineButtonPress(_machineButtons[name]); };
                // Each button is initialised from the stage configuration stored under its own
                // machine name.
                machineButton.init(GameConfig.data.getStageConfiguration(machineName));
            }
            // The controller is optional. When it is absent, the enter and exit sequences complete
            // immediately.
            this._inOutAnimationController = base.GetComponent<ILobbyInOutAnimationController>();
            if (this._inOutAnimationController != null)
                this._inOutAnimationController.Init(Enumerable.ToList<BrameRenLobbyMachineButton>(this._machineButtons.Values));
        }

        void Start()
        {
            openStoreButton.OnClick += onOpenStorePress;
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
            moreGamesButton.OnClick += onMoreGamesPress;
            if (_nextChapterButton != null)
                _nextChapterButton.OnClick += onNextChapterPress;
            if (_prevChapterButton != null)
                _prevChapterButton.OnClick += onPrevChapterPress;
            if (fbConnectButtonObject != null)
            {
                tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
                fbConnectButton.OnClick += onFbConnectButtonPress;
            }
        }

        /// <summary>
        /// Does nothing when no Facebook button is assigned.
        /// </summary>
        public override void SetActiveFacebookConnectIncenative(bool isActive)
        {
            if (fbConnectButtonObject != null)
                fbConnectButtonObject.SetActive(isActive);
        }

        private void onFbConnectButtonPress()
        {
            OnFacebookPress();
        }

        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        private void onMoreGamesPress()
        {
            OnMoreGamesPress();
        }

        /// <summary>
        /// Disables all lobby input before asking for the chapter replacement, so no further
        /// presses land during the switch. Input stays off until something calls SetUIStatus(true).
        /// </summary>
        private void onNextChapterPress()
        {
            SetUIStatus(false);

            if (OnChapterReplace != null)
                OnChapterReplace(_nextChapterSceneName);
        }

        private void onPrevChapterPress()
        {
            SetUIStatus(false);

            if (OnChapterReplace != null)
                OnChapterReplace(_prevChapterSceneName);
        }

        public override void runStageEnterAnimationSequence(Action onCompletion)
        {
            if (_inOutAnimationController != null)
                _inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
            else if (onCompletion != null)
                onCompletion();
        }

        /// <summary>
        /// Any running chapter download sequence is finished before the exit animation starts.
        /// </summary>
        public override void runStageExitAnimationSequence(Action onCompletion)
        {
            if (this._downloadProgressBar != null)
                this._downloadProgressBar.FinishDownloadSequence();
            if (_inOutAnimationController != null)
                _inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
            else if (onCompletion != null)
                onCompletion();
        }

        public override void setLevelProgress(int level, long progress)
        {
            // The helper takes progress first and level second, the reverse of this method's
            // parameters.
            this.level.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            this.level.setLevel(level);
            // Each machine button re-evaluates its lock state against the new level.
            foreach (BrameRenLobbyMachineButton machineButton in _machineButtons.Values)
                machineButton.updateLockState(level);
        }

        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            // The collect button is shown with the time string and is enabled only when collecting
            // is allowed.
            collectButton.Display(canCollect, collectTimeString);
            collectButton.setEnabled(canCollect);
        }

        public override void setBalance(long balance)
        {
            // Uses a fixed one-second count animation.
            this.balance.setBalance(balance, 1.0f);
        }

        public override void setBalanceImmediate(long balance)
        {
            this.balance.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            this.balance.setBalance(balance, duration);
        }

        /// <summary>
        /// With duration 1.5 and amount 15: timeTaken is 1.35, durationPerCoin is 0.1, and
        /// delayPerCoin is 0.5 × (1.35 / 15) = 0.045. The chain runs its items in sequence, so each
        /// coin flies for 0.1 s and then waits 0.045 s, about 2.175 s for all 15.
        /// </summary>
        public override void shootCoinsAnimation()
        {
            float duration = 1.5f;
            int amount = 15;
            float timeTaken = 0.9f * duration;
            float durationPerCoin = duration / amount;
            float delayPerCoin = 0.5f * (timeTaken / amount);

            GoTweenChain coinsChain = new GoTweenChain();
            for (int i = 0; i < amount; i++)
            {
                // All 15 coin objects are created while the chain is built. Each one waits hidden
                // until its own tween begins.
                coinsChain.append(getShootingCoinTween(this.collectButton.transform.position, this.balanceText.transform.position, durationPerCoin, coinToShootPrefab));
    
                coinsChain.appendDelay(delayPerCoin);
            }

            coinsChain.play();
        }

        private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
        {
            // The coin starts inactive at the start position. It becomes visible only when its
            // tween begins, and on completion it plays the hit sound and is destroyed.
            GameObject coin = GameObject.Instantiate(prefab);
            coin.SetActive(false);
            coin.transform.position = fromPosition;

            GoTween shootCoinTween = coin.transform.positionTo(duration, toPosition);
            shootCoinTween.setOnBeginHandler((AbstractGoTween t) =>
            {
                coin.SetActive(true);
            });
            shootCoinTween.setOnCompleteHandler((AbstractGoTween t) =>
            {
                SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
                GameObject.DestroyImmediate(coin.gameObject);
            });
            return shootCoinTween;
        }

        /// <summary>
        /// For a chapter stage with a live bar, only the bar is updated. Names that match neither a
        /// chapter nor a machine are ignored.
        /// </summary>
        public override void setStageDownloadProgress(string stageName, float progress)
        {
            if (this.isChapterStage(stageName) && this._downloadProgressBar != null)
            {
                this._downloadProgressBar.SetProgress(progress);
                return;
            }
            if (this._machineButtons.ContainsKey(stageName))
                this._machineButtons[stageName].setStageDownloadProgress(progress);
        }

        /// <summary>
        /// On a failed machine download, the failure popup is shown first. The machine button
        /// learns the result only after the popup closes. A successful download is forwarded
        /// straight away.
        /// </summary>
        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
            if (this.isChapterStage(stageName))
                this.HandleChapterDownloadCompletion(stageName, downloadSucceeded, resultString);
            else if (!downloadSucceeded)
                this.ShowDownloadFailedPopup(() =>
                {
                    if (!this._machineButtons.ContainsKey(stageName))
                        return;
                    this._machineButtons[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
                });
            else if (this._machineButtons.ContainsKey(stageName))
                this._machineButtons[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
        }

        /// <summary>
        /// The progress bar is removed whether or not the download succeeded. Only a failure shows
        /// the popup, and the popup has no close action.
        /// </summary>
        public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
        {
            if (this._downloadProgressBar != null)
                UnityEngine.Object.Destroy(this._downloadProgressBar.gameObject);
            if (downloadSucceeded)
                return;
            this.ShowDownloadFailedPopup(null);
        }

        private void ShowDownloadFailedPopup(Action onClose)
        {
            GameObject popupObject = UnityEngine.Object.Instantiate<GameObject>(this._downloadFailedPopupPrefab);
            // The popup is parented under the lobby and moved 10 units along negative z from where
            // it was instantiated.
            popupObject.transform.parent = this.transform;
            Vector3 position = popupObject.transform.position;
            position.z -= 10f;
            popupObject.transform.position = position;
            ((IDownloadFailedPopup) popupObject.GetComponent(typeof(IDownloadFailedPopup))).Show(() =>
            {
                // The close action is optional, so a null one is skipped.
                if (onClose == null)
                    return;
                onClose();
            });
        }

        /// <summary>
        /// No launch animation runs; the completion is invoked at once.
        /// </summary>
        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            onComplete();
        }

        /// <summary>
        /// No animation runs and onComplete is not called.
        /// </summary>
        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
            
        }

        public override void onStageDownloadStarted(string stageName)
        {
            // A chapter stage gets a new bar parented to the lobby, reset to 0 and started. This
            // is the bar the progress and completion handlers then use.
            if (this.isChapterStage(stageName))
            {
                GameObject progressBarGameObject = UnityEngine.Object.Instantiate<GameObject>(this._chapterDownloadProgressBarPrefab);
                progressBarGameObject.transform.parent = base.transform;
                this._downloadProgressBar = progressBarGameObject.GetComponent<LobbyChapterDownloadProgressBar>();
                this._downloadProgressBar.SetProgress(0.0f);
                this._downloadProgressBar.StartDownloadSequence();
            }
            else
                this._machineButtons[stageName].onStageDownloadStarted();
        }

        /// <summary>
        /// Toggles every interactive lobby item, including each machine button. The Facebook button
        /// is not among them.
        /// </summary>
        public override void SetUIStatus(bool enabled)
        {
            if (this._nextChapterButton != null)
                this._nextChapterButton.enabled = enabled;
            if (this._prevChapterButton != null)
                this._prevChapterButton.enabled = enabled;
            this.openStoreButton.enabled = enabled;
            this.collectButton.setEnabled(enabled);
            this.settingsButton.enabled = enabled;
            this.moreGamesButton.enabled = enabled;
            foreach (BrameRenLobbyMachineButton machineButton in this._machineButtons.Values)
                machineButton.setButtonStatus(enabled);
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
            // Stage names with no machine button are ignored.
            if (!this._machineButtons.ContainsKey(stageName))
                return;
            this._machineButtons[stageName].setStageDownloadStatus(isDownloading);
        }

        void onMachineButtonPress(BrameRenLobbyMachineButton machineButton)
        {
            OnMachinePress(machineButton.machineName);
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        void Update()
        {

        }

        /// <summary>
        /// Reverses each subscription made in Start, using the same assigned references and the
        /// same null checks, so the buttons' events no longer point at this destroyed lobby.
        /// </summary>
        void OnDestroy()
        {
            openStoreButton.OnClick -= onOpenStorePress;
            collectButton.OnCollectPress -= onCollectPress;

            settingsButton.OnClick -= onSettingsPress;
            moreGamesButton.OnClick -= onMoreGamesPress;

            if (_nextChapterButton != null)
                _nextChapterButton.OnClick -= onNextChapterPress;
            if (_prevChapterButton != null)
                _prevChapterButton.OnClick -= onPrevChapterPress;

            if (fbConnectButtonObject != null)
            {
                tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
                fbConnectButton.OnClick -= onFbConnectButtonPress;
            }
        }

        private bool isChapterStage(string stageName)
        {
            // A stage counts as a chapter only when its name equals one of the two chapter scene
            // names.
            return stageName == this._nextChapterSceneName || stageName == this._prevChapterSceneName;
        }
    }
}
