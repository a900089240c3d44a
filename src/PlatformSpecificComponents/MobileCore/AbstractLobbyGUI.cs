/*
 * Base MonoBehaviour for a lobby screen that satisfies ILobbyGUI. Outside code hooks into the
 * public Action fields, and a concrete subclass overrides the virtual display methods. Most of
 * those methods throw NotImplementedException, so a subclass must override every one its callers
 * reach. A few methods have harmless defaults instead.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public abstract class AbstractLobbyGUI : MonoBehaviour, ILobbyGUI
	{
		/// <summary>
		/// Callback fields stay null until assigned, so invoking one without a null check throws
		/// NullReferenceException. OnMachinePress and OnChapterReplace pass a string argument.
		/// </summary>
		public Action<string> OnMachinePress;
		public Action OnOpenStore;
		public Action OnCollectPress;
		public Action OnSettingsPress;
		public Action OnMoreGamesPress;
		public Action OnFacebookPress;
		public Action<string> OnChapterReplace;
		
		public virtual void setLevelProgress(int level, long progress)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setLevel(int level)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setCollectState(bool canCollect, string collectTimeString)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setBalance(long balance)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setBalanceImmediate(long balance)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setBalance(long balance, float duration)
		{
			throw new System.NotImplementedException();
		}

		public virtual void shootCoinsAnimation()
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// The default ignores the trigger type, so overriding this method is optional.
		/// </summary>
		public virtual void setStageOpenTriggerType(StageOpenTriggerType openTriggerType)
		{
		}

		/// <summary>
		/// Looks the name up through the GameConfig singleton, which fills its stage table only in
		/// its Awake. An unknown name throws KeyNotFoundException.
		/// </summary>
		public virtual StageConfiguration getStageConfiguration(string stageName)
		{
			return GameConfig.data.getStageConfiguration(stageName);
		}

		public virtual void setStageDownloadProgress(string stageName, float progress)
		{
			throw new System.NotImplementedException();
		}

		public virtual void onStageDownloadStarted(string stageName)
		{
			throw new System.NotImplementedException();
		}

		public virtual void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			throw new System.NotImplementedException();
		}

		public virtual void runStageLaunchAnimationSequence(string stageName, Action onComplete)
		{
			throw new System.NotImplementedException();
		}

		public virtual void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{
			throw new System.NotImplementedException();
		}

		public virtual void SetUIStatus(Boolean enabled)
		{
			throw new System.NotImplementedException();
		}

		public virtual void setStageDownloadStatus(string stageName, Boolean isDownloading)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Logs a warning instead of throwing, so a subclass that does not override this method
		/// does not break the caller.
		/// </summary>
		public virtual void SetActiveFacebookConnectIncenative(Boolean isActive)
		{
			LogManager.sharedManager.LogWarnning("LobbyGUI does not implement SetActiveFacebookConnectIncenative");
		}

		/// <summary>
		/// The default does nothing and never invokes onCompletion, and the exit variant below
		/// behaves the same way. A caller that continues only from the callback will not proceed
		/// unless a subclass overrides these methods.
		/// </summary>
		public virtual void runStageEnterAnimationSequence(Action onCompletion)
		{
		}

		public virtual void runStageExitAnimationSequence(Action onCompletion)
		{
		}
	}
}
