using System;
using UnityEngine;

namespace MelriRia
{
    public class BrameRenLobbyMachineButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public string machineName;
        public GameObject lockedStateObject;
        public GameObject levelLabelObject;
        public UnicornSlotsLobbyStageDownload stageDownload;

        public Action<string> onMachinePress;

        private StageConfiguration _stageConfiguration;
        private bool isUnlocked = true;

        void Awake()
        {
            button.OnClick += onButtonPress;
        }

        void onButtonPress()
        {
            if (isUnlocked)
                onMachinePress(machineName);
        }

        public void init(StageConfiguration stageConfiguration)
        {
            _stageConfiguration = stageConfiguration;
        }

        public void updateLockState(int userLevel)
        {
            isUnlocked = _stageConfiguration.requiredLevel <= userLevel;
            lockedStateObject.SetActive(!isUnlocked);
            ((ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent))).text = _stageConfiguration.requiredLevel.ToString();
        }

        public void setStageDownloadProgress(float progress)
        {
            stageDownload.SetProgress(progress);
        }

        public void onStageDownloadStarted()
        {
            stageDownload.StartDownloadSequence();
        }

        public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
        {
            stageDownload.FinishDownloadSequence();
        }

        public void setStageDownloadStatus(bool isDownloading)
        {
            if (isDownloading)
                onStageDownloadStarted();
        }

        public void setButtonStatus(bool enabled)
        {
            button.enabled = enabled;
        }

        public void RunPopOutAnimation()
        {
            transform.localScale = Vector3.zero;
            transform.scaleTo(0.3f, Vector3.one);
        }

        public void RunPopInAnimation()
        {
            transform.scaleTo(0.3f, Vector3.zero);
        }
    }
}
