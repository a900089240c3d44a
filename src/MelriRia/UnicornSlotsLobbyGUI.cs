using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia.GUI;

namespace MelriRia
{
	public class UnicornSlotsLobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem openStoreButton;
		
		public tk2dTextMesh balanceText;
		GUIBalanceComponent balanceComponent;
		
		public tk2dTextMesh levelLabel;
		public tk2dUIProgressBar levelProgress;
		public tk2dTextMesh levelProgressLabel;
		
		GUILevelComponent levelComponent;
		
		public GameObject mainThemeImage;
		UnicornSlotsLobbyMachineButton displayedMachineButton;
		
		Dictionary<string, UnicornSlotsLobbyMachineButton> stageDownloadUIs = new Dictionary<string, UnicornSlotsLobbyMachineButton>();
	
		public UnicornSlotsLobbyCollectButton collectButton;

		public tk2dUIItem settingsButton;
	
		public tk2dUIItem playButton;
		public GameObject TurboSlotsLobbyMachineButtonsHost;
		public GameObject _downloadFailedPopupPrefab;

		UnicornSlotsLobbyPersistentData lobbyPersistentData;
		public tk2dUIScrollableArea scrollableArea;
		public WipeAnimator wipeAnimator;

		public GameObject goldenFrame;

		bool isDragging = false;
		bool scrolling = false;

		public GameObject stageDownloadPrefab;

		private float scrollProgress = 0f;
		public float scrollProgressProp
		{
			get
			{
				return scrollProgress;
			}
			set
			{
				scrollProgress = value;
				scrollableArea.SetScrollPercentWithoutEvent(scrollProgress);
			}
		}

		private void Awake()
		{
			balanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
		
			levelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
		
			GameObject persistentData = GameObject.Find("LobbyPersistentData");
			if(persistentData == null)
			{
				persistentData = new GameObject("LobbyPersistentData");
				persistentData.AddComponent<UnicornSlotsLobbyPersistentData>();
			}
		
			lobbyPersistentData = persistentData.GetComponent<UnicornSlotsLobbyPersistentData>();

			float scrollPosition = 0f;
			UnicornSlotsLobbyMachineButton[] machineButtons = TurboSlotsLobbyMachineButtonsHost.GetComponentsInChildren<UnicornSlotsLobbyMachineButton>();
			foreach (UnicornSlotsLobbyMachineButton button in machineButtons)
			{
				string StageName = button.machineName;
				stageDownloadUIs.Add(StageName, button);
				button.onMachinePress += delegate(UnicornSlotsLobbyMachineButton machineButton, string _)
				{
					ShowMachine(machineButton);
					scrollableArea.StopSwipeScrolling();
					scrolling = true;

					float neededPositionChange = goldenFrame.transform.position.y
												 - displayedMachineButton.transform.position.y;
					TweenScrollToTarget((scrollableArea.Value + (neededPositionChange / scrollableArea.ContentLength)), 0.5f, () => {
						scrolling = false;                
					});
					lobbyPersistentData._lastScrollAreaPosition = 
						(scrollableArea.Value + (neededPositionChange / scrollableArea.ContentLength));
				};
			
				if(button.machineType == UnicornSlotsLobbyMachineButtonTypes.MachineButton)
				{
					button.init(stageDownloadPrefab, GameConfig.data.getStageConfiguration(StageName));
				}
			}
		
			scrollPosition = lobbyPersistentData._lastScrollAreaPosition;
		
			scrollableArea.OnSwipeScrollEnd += onScrollRelease;
			scrollableArea.OnSwipeScrollStart += onScrollStart;
			scrollableArea.SetScrollPercentWithoutEvent(scrollPosition);
			playButton.OnClick += OnPlay;
		}

		void ShowMachine(UnicornSlotsLobbyMachineButton machineButton)
		{
			displayedMachineButton = machineButton;
			wipeAnimator.animate(machineButton, updatePlayButton);
		}

		private GoTween TweenScrollToTarget(float target, float duration, Action onAnimationComplete)
		{
			var config = new GoTweenConfig();
			var tweenProperty = new FloatTweenProperty("scrollProgressProp", target);
			config.addTweenProperty(tweenProperty);
			var tween = new GoTween(this, duration, config, tween2 =>
			{
				onAnimationComplete();
			});
			Go.addTween(tween);
			return tween;

		}
	
		void Start ()
		{
			openStoreButton.OnClick += onOpenStorePress;
			collectButton.OnCollectPress += onCollectPress;
			settingsButton.OnClick += onSettingsPress;

			scrollableArea.OnScroll += scroll =>
			{
				lobbyPersistentData._lastScrollAreaPosition = scroll.Value;
			};
		}
	

		void OnPlay()
		{
			if(displayedMachineButton.machineType == UnicornSlotsLobbyMachineButtonTypes.MachineButton)
			{
				if(!displayedMachineButton.isLocked)
				{
					OnMachinePress(displayedMachineButton.machineName);
				}
			}
			else if(displayedMachineButton.machineType == UnicornSlotsLobbyMachineButtonTypes.MoreGames)
			{
				OnMoreGamesPress();
			}
		}
	
		void onCollectPress ()
		{
			OnCollectPress();
		}
	
		void onSettingsPress()
		{
			OnSettingsPress();
		}
	
		void onMoreGamesPress()
		{
			OnMoreGamesPress();
		}
	
		public override void setLevelProgress (int level, long progress)
		{
			levelComponent.setScore (progress, level);
		}
	
		public override void setLevel (int level)
		{
			levelComponent.setLevel (level);
		
			foreach (UnicornSlotsLobbyMachineButton machineButton in stageDownloadUIs.Values)
			{
				machineButton.updateLockState(level);
			}
		}
	
		public override void setCollectState (bool canCollect, string collectTimeString)
		{
			collectButton.Display (canCollect, collectTimeString);
			collectButton.setEnabled(canCollect);
		}
	
		public override void setBalance (long balance)
		{		
			balanceComponent.setBalance (balance, 1f);
		}
	
		public override void setBalanceImmediate (long balance)
		{
			balanceComponent.setImmediate (balance);
		}
	
		public override void setBalance (long balance, float duration)
		{
			balanceComponent.setBalance (balance, duration);
		}
	
		public override void shootCoinsAnimation ()
		{
			Tools.ShootCoinsAt (collectButton.transform.position, balanceText.transform.position, 2, 20, this);
		}
	
		public override void setStageDownloadProgress (string stageName, float progress)
		{
			stageDownloadUIs[stageName].setStageDownloadProgress(progress);
		}
	
		public override void onStageDownloadCompleted (string stageName, bool downloadSucceeded, string resultString)
		{
			if(!downloadSucceeded)
			{
				SetUIStatus(false);
				GameObject popup = GameObject.Instantiate(_downloadFailedPopupPrefab);
				popup.transform.parent = transform;
				
				var popupPositon = popup.transform.position;
				popupPositon.z -= 5;
				popup.transform.position = popupPositon;
				
				LobbyDownloadFailedPopup downloadFailed = popup.GetComponent<LobbyDownloadFailedPopup>();

				downloadFailed.Show(()=>{
					SetUIStatus(true);
					stageDownloadUIs[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
					
				});
			}
			else
			{
				stageDownloadUIs[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
			}
		}
	
		public override void runStageLaunchAnimationSequence (string stageName, Action onComplete)
		{
			onComplete();
		}
	
		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{

		}
	
		public override void onStageDownloadStarted (string stageName)
		{
			stageDownloadUIs[stageName].onStageDownloadStarted();
		}
	
		public override void SetUIStatus(bool enabled)
		{
		}

		public void onScrollStart(tk2dUIScrollableArea scrollArea)
		{
			isDragging = true;
		}

		public void onScrollRelease(tk2dUIScrollableArea scrollArea)
		{
			isDragging = false;
			scrollArea.StopSwipeScrolling();
		}

		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{
			if(!stageDownloadUIs.ContainsKey(stageName))
				return;
			
			stageDownloadUIs[stageName].setStageDownloadStatus(isDownloading);	
		}

		private void onMachineButtonPress(string machineName)
		{
			OnMachinePress(machineName);
		}

		void onOpenStorePress()
		{
			OnOpenStore();
		}

		void Update ()
		{
			
			if(scrolling == false)
			{
				UnicornSlotsLobbyMachineButton GoldenFrameClosest = null;
				float best_magnitude = float.MaxValue;
				foreach (UnicornSlotsLobbyMachineButton machineButton in stageDownloadUIs.Values)
				{
					float x = Vector2.Distance(machineButton.transform.position, goldenFrame.transform.position);
					if (x < best_magnitude)
					{
						GoldenFrameClosest = machineButton;
						best_magnitude = x;
					}
				}

				ShowMachine(GoldenFrameClosest);
					
				if (isDragging == false)
				{
					float neededPositionChange = goldenFrame.transform.position.y - displayedMachineButton.transform.position.y;
					float maxMovementPossible = 200f * Time.deltaTime;
					if (neededPositionChange < 0.0) // Is upHalf So neededPositionChange will be negative!
					{
						maxMovementPossible *= -1; // We need to flip sign of this change for upHalf because we are talking about a negative number!
					}

					if (System.Math.Abs(neededPositionChange) < System.Math.Abs(maxMovementPossible))
					{
						maxMovementPossible = neededPositionChange;
					}
					float targetValue = scrollableArea.Value + (maxMovementPossible / scrollableArea.ContentLength);
					
					scrollProgressProp = targetValue;
				}
			}
		}

		private void updatePlayButton(UnicornSlotsLobbyMachineButton displayedMachineButton)
		{
			if (!displayedMachineButton.isLocked && displayedMachineButton.machineType != UnicornSlotsLobbyMachineButtonTypes.ComingSoon)
			{
				playButton.gameObject.SetActive(true);
			}
			else
			{
				playButton.gameObject.SetActive(false);
			}
		}
	}

	public class UnicornSlotsLobbyMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;

		public string machineName;

		public Action<UnicornSlotsLobbyMachineButton, string> onMachinePress;

		public GameObject enabledState;
		public GameObject disabledState;

		UnicornSlotsLobbyStageDownload stageDownload;
		bool isUnlocked = true;

		public UnicornSlotsLobbyMachineButtonTypes machineType;
		public tk2dTextMesh levelLabel;

		bool isDownloading = false;

		public GameObject bigThemeLockedPrefab;
		public GameObject bigThemeOpenPrefab;
		public GameObject bigThemePrefab
		{
			get { return isUnlocked ? bigThemeOpenPrefab : bigThemeLockedPrefab; }
		}

		public bool isLocked
		{
			get { return !isUnlocked; }
		}

		StageConfiguration _stageConfiguration;

		void Awake ()
		{
			button.OnClick += onButtonPress;
			isUnlocked = true;

			if(enabledState != null)
			{
				enabledState.SetActive(isUnlocked);
			}
			if(disabledState != null)
			{
				disabledState.SetActive(!isUnlocked);
			}
		}
		
		void onButtonPress()
		{
			onMachinePress(this, machineName);
		}

		void Fade(SpriteRenderer target, float duration, float newAlpha, Action onCompletion)
		{
			var config = new GoTweenConfig()
				.setEaseType(GoEaseType.SineIn)
				.addTweenProperty(new ColorTweenProperty("color", new Color(target.color.r, target.color.g, target.color.b, newAlpha)));
			var tween = new GoTween(target, duration, config, t =>
			                        {
				onCompletion();
			});
			Go.addTween(tween);
		}

		public GameObject createBigThemePrefab()
		{
			GameObject view = Instantiate(bigThemePrefab);
        
			if(machineType == UnicornSlotsLobbyMachineButtonTypes.MachineButton)
			{
				if(isLocked)
				{
					tk2dTextMesh[] textComponents = view.GetComponentsInChildren<tk2dTextMesh>();
					string levelRequirementString = LocalizationManager.sharedManager.GetTextValue("THIS MACHINE UNLOCKS AT LEVEL {0}");

					foreach (var textComponent in textComponents)
					{
						textComponent.text = string.Format(levelRequirementString, _stageConfiguration.requiredLevel);
					}
				}
				else
				{
					var downloadSceneRoot = GameObject.Instantiate(_downloadSceneRootPrefab);
					stageDownload = downloadSceneRoot.GetComponent<UnicornSlotsLobbyStageDownload>();
					downloadSceneRoot.transform.parent = view.transform;
					downloadSceneRoot.transform.position = Vector3.zero + new Vector3(0,0,-1);
					downloadSceneRoot.transform.localPosition = Vector3.zero + new Vector3(0,0,-1);
					if (isDownloading)
					{
						stageDownload.StartDownloadSequence();
					}
				}

			}
		
			return view;
		}
		
		GameObject _downloadSceneRootPrefab;
		public void init(GameObject downloadSceneRootPrefab, StageConfiguration stageConfiguration)
		{
			_downloadSceneRootPrefab = downloadSceneRootPrefab;
			_stageConfiguration = stageConfiguration;
		}
		
		public void updateLockState(int UserLevel)
		{
			if(_stageConfiguration == null)
			{
				return;
			}
			isUnlocked = _stageConfiguration.requiredLevel <= UserLevel;
			enabledState.SetActive(isUnlocked);
			disabledState.SetActive(!isUnlocked);
		
			this.levelLabel.text = _stageConfiguration.requiredLevel.ToString();
		}

		public void setStageDownloadProgress(float progress)
		{
			if (stageDownload != null)
				stageDownload.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			isDownloading = false;
			if (stageDownload != null)
			{
				stageDownload.FinishDownloadSequence();
			}
		}

		public void onStageDownloadStarted()
		{
			isDownloading = true;
			if (stageDownload != null)
			{
				stageDownload.StartDownloadSequence();
			}
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			this.isDownloading = isDownloading;
			if (isDownloading == true)
			{
				onStageDownloadStarted();
			}
		}
	}
}
