/*
 * Lobby display contract for level and progress, collect availability with a time string, balance
 * updates and a coin shooting animation. It also covers per-stage download progress, status and
 * completion, and a stage configuration lookup by name. The stage launch, locked, enter and exit
 * sequences each take an Action to run when they complete.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface ILobbyGUI
    {
        void setLevelProgress(int level, long progress);
        void setLevel(int level);
        void setCollectState(bool canCollect, string collectTimeString);
        /// <summary>
        /// Three balance setters: a plain one, an immediate one, and one that takes a float
        /// duration.
        /// </summary>
        void setBalance(long balance);
        void setBalanceImmediate(long balance);
        void setBalance(long balance, float duration);

        void shootCoinsAnimation();

        void setStageOpenTriggerType(StageOpenTriggerType openTriggerType);
        StageConfiguration getStageConfiguration(string stageName);

        void setStageDownloadProgress(string stageName, float progress);

        void onStageDownloadStarted(string stageName);

        /// <summary>
        /// Reports the download outcome through a success flag and a result string.
        /// </summary>
        void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString);

        void runStageLaunchAnimationSequence(string stageName, Action onComplete);
        void runStageLockedAnimationSequence(string stageName, Action onComplete);
        void setStageDownloadStatus(string stageName, bool isDownloading);

        void SetActiveFacebookConnectIncenative(bool isActive);

        void runStageEnterAnimationSequence(Action onCompletion);
        void runStageExitAnimationSequence(Action onCompletion);
    }
}
