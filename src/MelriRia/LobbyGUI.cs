/*
 * Concrete lobby GUI built on tk2d widgets. It forwards clicks from the store, collect, settings
 * and machine buttons to the base class's events, and shows balance, level and collect state
 * through helper components. The stage-download hooks are left empty and the launch animation
 * completes at once, so Lobby.openStage finishes its hand-off in the same call.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia.GUI;


namespace MelriRia
{
    public class LobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem openStoreButton;
        public tk2dTextMesh balanceText;
        private GUIBalanceComponent _balanceComp;

        public tk2dTextMesh levelLabel;
        public tk2dUIProgressBar levelProgress;
        public tk2dTextMesh levelProgressLabel;
        private GUILevelComponent _levelComp;
        
        public CollectButton collectButton;
        public tk2dUIItem settingsButton;

        /// <summary>
        /// Filled in Awake from the child LobbyMachineButtons so that SetUIStatus can toggle them
        /// together.
        /// </summary>
        private List<LobbyMachineButton> _machines = new List<LobbyMachineButton>();

        private void Awake()
        {
            // The balance display comes from GUIBalanceComponent.Create with this object; the
            // level helper is built from the progress bar and both labels.
            _balanceComp = GUIBalanceComponent.Create(balanceText, gameObject);
            _levelComp = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

            var machines = GetComponentsInChildren<LobbyMachineButton>();
            foreach (var machine in machines)
            {
                _machines.Add(machine);
                // The lambda reads OnMachinePress at press time, so handlers subscribed later,
                // such as in Lobby.Start, are reached. The assignment replaces any earlier
                // callback on the button.
                machine.onMachinePress = (name) => { OnMachinePress(name); };
            }
        }

        
        private void Start()
        {
            openStoreButton.OnClick += onOpenStorePress;
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
        }

        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        public override void setLevelProgress(int level, long progress)
        {
            _levelComp.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            _levelComp.setLevel(level);

        }

        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            // Both the label and the clickable state follow canCollect.
            collectButton.Display(canCollect, collectTimeString);
            collectButton.setEnabled(canCollect);
        }
        
        public override void setBalance(long balance)
        {
            // This overload animates over 1 second; Lobby's collect uses the overload with a
            // 2-second duration.
            _balanceComp.setBalance(balance, 1f);
        }

        public override void setBalanceImmediate(long balance)
        {
            _balanceComp.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            _balanceComp.setBalance(balance, duration);
        }
        
        public override void shootCoinsAnimation()
        {
            // Coins fly from the collect button toward the balance text.
            Tools.ShootCoinsAt(collectButton.transform.position, balanceText.transform.position, 2f, 20, this);
        }

        public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete)
        {
            // No animation: the callback runs synchronously.
            onComplete();
        }

        /// <summary>
        /// Toggles the store, collect and settings buttons and every machine button; Lobby calls
        /// this with false before launching a stage.
        /// </summary>
        public override void SetUIStatus(bool enabled)
        {
            openStoreButton.enabled = enabled;
            collectButton.setEnabled(enabled);
            settingsButton.enabled = enabled;
            foreach (var machine in _machines)
            {
                machine.button.enabled = enabled;
            }
        }

        /// <summary>
        /// The download-status hooks do nothing in this GUI.
        /// </summary>
        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
        }

        public override void setStageDownloadProgress(string stageName, float progress)
        {
        }

        public override void onStageDownloadStarted(string stageName)
        {
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
        }

        private void onMachineButtonPress(string machineName)
        {
            OnMachinePress(machineName);
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        void OnDestroy()
        {
            openStoreButton.OnClick -= onOpenStorePress;
            collectButton.OnCollectPress -= onCollectPress;
            settingsButton.OnClick -= onSettingsPress;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
