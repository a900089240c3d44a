/*
 * Controls one slot machine's tile in the lobby. A press on the tile's button either opens a popup
 * saying which level is needed, or is passed on to OnMachineButtonPress. The tile is greyed out
 * when the player's level is too low, and it runs the download-progress display and the launch
 * animation. Awake hooks the button before Init runs, and Init must then supply the popup prefab
 * and the required level before any press or level update. Download and launch calls disable the
 * button while they run.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia.GUI {
	public class LegendSlotsLobbyMachinePanel : MonoBehaviour {
		public GameObject _backPanel;
		public LobbyMachineButton _machineButton;
		public tk2dSprite _machineTitleText;

		public float _scrollAreaFocusPosition;

		public Action<string> OnMachineButtonPress;

		private State currentState;

		private GameObject machineLockedPopupPrefab;
		private StageConfiguration stageConfiguration;
		private LegendSlotsLobbyStageDownloadProgress downloadProgressController;

		/// <summary>
		/// Decides what a press does. This class never sets it from the level; the caller must set
		/// it.
		/// </summary>
		private bool machineLocked = false;
		public bool MachineLocked
		{
			get{ return machineLocked; }
			set{ machineLocked = value; }
		}

		public string MachineName
		{
			get
			{
				return _machineButton.machineName;
			}
		}

		private int requiredLevel;
		public int RequiredLevel
		{
			get{ return requiredLevel;  }
			private set{ requiredLevel = value; }
		}
		
		// Use this for initialization
		void Awake ()
		{
			// Subscribing here means a press that arrives before Init still reaches
			// OnMachinePress, where the popup prefab would not yet be set.
			_machineButton.onMachinePress += (string name) => OnMachinePress(name);
			downloadProgressController = GetComponent<LegendSlotsLobbyStageDownloadProgress>();
		}
		
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void Init(GameObject machineLockedPopupPrefab, StageConfiguration stageConfiguration)
		{
			this.machineLockedPopupPrefab = machineLockedPopupPrefab;

			this.stageConfiguration = stageConfiguration;
			// Copied once. A later change to the stage configuration does not change
			// RequiredLevel.
			RequiredLevel = this.stageConfiguration.requiredLevel;
		}

		public void SetLevelMarkerRange(int minLevel, int maxLevel)
		{
			// The level marker component is optional; without it, only the greying step below
			// runs.
			LegendSlotsLobbyLevelMarker levelMarker = GetComponent<LegendSlotsLobbyLevelMarker>();
			if(levelMarker != null)
			{
				levelMarker.SetRange(minLevel, maxLevel);
			}
		}

		public void UpdateLevelMarker(int level)
		{
			LegendSlotsLobbyLevelMarker levelMarker = GetComponent<LegendSlotsLobbyLevelMarker>();
			if(levelMarker != null)
			{
				levelMarker.SetLevel(level);
			}

			// For example, level 4 with RequiredLevel 5 greys the tile. Nothing here restores the
			// colours once the level reaches the requirement.
			if(level < RequiredLevel)
			{
				SpriteRenderer machineButtonRenderer = _machineButton.GetComponent<SpriteRenderer>();
				// The button sprite is drawn at half transparency, while the title stays fully
				// opaque and is only tinted grey.
				Color newCol = new Color(0.67f, 0.67f, 0.67f, 0.5f);
				machineButtonRenderer.color = newCol;

				Color col = new Color(0.67f, 0.67f, 0.67f, 1f);
				_machineTitleText.color = col;
			}
		}

		private void OnMachinePress(string machineName)
		{
			if(MachineLocked)
			{
				ShowMachineLockedPopup();
			}else
			{
				if(OnMachineButtonPress != null)
					OnMachineButtonPress(machineName);
			}
		}

		private IEnumerator WaitForAnimatorState(Animator animator, int layerIndex, string stateName) {
			// Polls once per frame and never finishes if the animator does not reach the named
			// state.
			while (!animator.GetCurrentAnimatorStateInfo(layerIndex).IsName(stateName)) {
				yield return null;
			}
		}

		private IEnumerator LaunchStageCoroutine(string machineName, Action onComplete) {
			Animator buttonAnim = _machineButton.GetComponent<Animator>();
			buttonAnim.SetTrigger("CloseIconTrigger");
			// It waits for ClosingIcon before waiting for Idle. Otherwise the Idle state the
			// button already sits in would match at once, before the close animation had played.
			yield return StartCoroutine(WaitForAnimatorState(buttonAnim, 0, "ClosingIcon"));
			yield return StartCoroutine(WaitForAnimatorState(buttonAnim, 0, "Idle"));
			
			_machineButton.gameObject.SetActive(false);
			
			Animator containerGateAnim = _backPanel.GetComponent<Animator>();
			containerGateAnim.SetTrigger("CloseGateTrigger");
			// The gate animation runs on layer 1 of the back panel's animator, not on the base
			// layer.
			yield return StartCoroutine(WaitForAnimatorState(containerGateAnim, 1, "ClosingGate"));
			yield return StartCoroutine(WaitForAnimatorState(containerGateAnim, 1, "GateClosed"));

			if(onComplete != null)
				onComplete();
		}

		public void SetButtonState(bool enabled)
		{
			_machineButton.button.enabled = enabled;
		}

		enum State
		{
			Idle,
			StageLockedPopupVisible,
			DownloadInProgress,
			LaunchStageAnimation
		}

		private void ShowMachineLockedPopup() {
			// Turning the button off keeps repeated presses from stacking popups. It is turned
			// back on only when the popup closes.
			SetButtonState(false);
			
			GameObject popupObject = Instantiate(machineLockedPopupPrefab);
			popupObject.transform.parent = transform;
			
			Vector3 position = transform.position;
			// The popup is placed at the panel's position, moved 5 units along negative z.
			position.z -= 5.0f;
			popupObject.transform.position = position;
			
			LegendSlotsLobbyMachineLockedPopup popup = popupObject.GetComponent<LegendSlotsLobbyMachineLockedPopup>();
			// Builds two lines: the localized "LEVEL {0}" template filled in with RequiredLevel,
			// then the localized "REQUIRED TO PLAY".
			popup.SetText(string.Format(LocalizationManager.sharedManager.GetTextValue("LEVEL {0}"), RequiredLevel) + '\n' + LocalizationManager.sharedManager.GetTextValue("REQUIRED TO PLAY"));
			popup.Show(() => {
				Destroy(popupObject);
				currentState = State.Idle;
				SetButtonState(true);
			});
		}

		public void setStageDownloadProgress(float progress)
		{
			downloadProgressController.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			// Returns to idle and turns the button back on whatever downloadSucceeded says.
			currentState = State.Idle;
			SetButtonState(true);
			downloadProgressController.FinishDownloadSequence();
		}

		public void onStageDownloadStarted()
		{
			currentState = State.DownloadInProgress;
			SetButtonState(false);
			downloadProgressController.StartDownloadSequence();
		}

		public void runStageLaunchAnimationSequence(System.Action onComplete)
		{
			currentState = State.LaunchStageAnimation;
			SetButtonState(false);
			StartCoroutine(LaunchStageCoroutine(MachineName, onComplete));
		}

		public void runStageLockedAnimationSequence(System.Action onComplete)
		{

		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			// Only true has an effect. Passing false does not end a download sequence.
			if(isDownloading)
				onStageDownloadStarted();
		}
	}
}
