using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelriRia;
using ChartboostSDK;
using UnityEngine.Advertisements;


namespace MelriRia
{
	public class AppEnvironment : MonoBehaviour
	{
		private bool _isFBinitiazled;
		private Player _player;
		private CoinStoreService _coinStoreService;
		private SpecialGiftService _specialGiftService;
		private CollectComponent _collectComponent;
		private AbstractStage _stageScript;
		
		private DateTime lastAppPauseTime = DateTime.MinValue;
		
		public event Action<string, bool> onCollectChange;
		public event Action<int, int> onSpecialGift;
		
		private static AppEnvironment _instance;
		
		private string previousStageName;
		private List<string> CollectionOnLowCoinsLabels = new List<string>{"WOW, it’s already been 3 hours? It’s time for your next bonus. Get it now." };
		private List<string> CollectionLabels = new List<string>{"Your coins are waiting. Come and get them!", "Coins are waiting. Collect now!",
			"Your BONUS COINS are waiting! Get ‘em while they’re hot.", "Your bonus coins are waiting! Don’t miss out!", "Know what time it is? BONUS TIME! Don’t miss out!",
			"Tick tock, don’t have a shock… But you’re ready for another BONUS. Get it now!", "Collect your free coins now.", "Collect your bonus coins now!", "Your BONUS coins are waiting. Act now!"};
		string[] CollectionHeadersLabel = new string[]{"Your bonus is ready!", "READY FOR A BONUS?",
			"BOOST YOUR BALANCE.", "BONUS TIME!", "Take a bonus break.", "KACHING", "Psst…"};
		private System.Random randomIndexGenerator = new System.Random();
		
		public string PreviousStageName
		{
			get
			{
				return previousStageName;
			}
			set
			{
				previousStageName = value;
			}
		}
		
		void Start()
		{
			_instance = this;
			
			Application.targetFrameRate = 60;
			UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
			ScreenManager.sharedManager ();
			
			_player = new Player ();
			AnalyticsManager.sharedManager().setPlayer(_player);
		
			GameObject stageGO = GameObject.Find("stage");
			if (stageGO != null)
			{
				AbstractStage stageScript = stageGO.GetComponent<AbstractStage>();
				InitStageScript(stageScript,StageOpenTriggerType.OnApplicationLaunch);
				_stageScript = stageScript;
			
			} else
			{
				ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OnApplicationLaunch);
			}

			AnalyticsManager.sharedManager().logEvent("Session Start");
			AnalyticsManager.sharedManager().reportEvent("SESSION_START",Reporter.makeStandardReport(_player));
			
			GameObject collectCompGo = new GameObject("collectComponent");
			_collectComponent = (CollectComponent)collectCompGo.AddComponent(typeof(CollectComponent));
			_collectComponent.onCollectChange+=OnCollectChange;
			_collectComponent.setNextCollectDate(_player.getNextCollectDate());
			_collectComponent.transform.parent = this.transform;
			
			NotificationManager.ClearRecivedNotifications();
			GameSettingsManager.sharedManager();
			
			BillingManager.sharedManager();
			
			AdManager.instance.setPlayer(_player);
			AdManager.instance.LoadAdUrl(_player);
			AdManager.instance.LoadShouldDisplayAds(_player);
			AdManager.instance.preFetchMoreGames(_player);
			
			_specialGiftService = new SpecialGiftService();
			_specialGiftService.checkForSpecialGift(_player,manageSpecialGift);
			
			_coinStoreService = new CoinStoreService();
			_coinStoreService.LoadDailySale(_player, delegate() {
				AdManager.instance.setSalePromoImageURL(_coinStoreService.salePromoImageURL);
				AdManager.instance.openSalePromo();
			});
			
			
			if(!String.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
			{
				AppsFlyer.setCustomerUserID(_player.getDeviceId());
			}
			

			AdManager.instance.ShowInterstitial ("Application UnPause",true);

			Debug.Log("Starting Facebook");
			FB.Init(onFBInit, GameConfig.data.FB_APP_ID, true, true, true, false, true, null, null);
			AnalyticsManager.sharedManager().logEvent("App finished Loading");
			SetupUnirate();
			LogManager.sharedManager.Log("AppEnvironment Finished Loading");
		}
		
		public static AppEnvironment instance
		{
			get
			{
				return _instance;
			}
		}
		
		public string getStageName()
		{
			return _stageScript.getStageName ();
		}
		
		public void ReplaceStageAsync(string stageName, StageOpenTriggerType openTriggerType, Action OnReplaceStageComplete)
		{
			StageConfiguration stageConfig = GameConfig.data.getStageConfiguration(stageName);
			if(stageConfig.loadFromScene)
			{
				ReplaceCurrentStageWithStageScene(stageName, false, delegate() {
					if(OnReplaceStageComplete != null)
					{
						OnReplaceStageComplete();
					}
				});
			}
			else
			{
				ResourceManager.sharedManager.LoadPrefabAsync("stage", stageName, delegate(GameObject stagePrefab) {
					ReplaceStage(stagePrefab, openTriggerType, OnReplaceStageComplete);
				});
			}
		}
		
		public void ReplaceStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			GameObject stagePrefab = ResourceManager.sharedManager.LoadPrefab("stage", stageName);
			ReplaceStage(stagePrefab, openTriggerType, null);
		}
		
		public void ReplaceCurrentStageWithStageScene(string stageSceneName, bool waitForNewStageToBeReady = true, Action onCompletion = null)
		{
			StartCoroutine(ReplaceCurrentStageWithStageSceneCoroutine(stageSceneName, waitForNewStageToBeReady, onCompletion));
		}
		
		IEnumerator ReplaceCurrentStageWithStageSceneCoroutine(string stageSceneName, bool waitForNewStageToBeReady, Action onCompletion)
		{
			AsyncOperation loadStageSceneOp = Application.LoadLevelAdditiveAsync(stageSceneName);
			yield return loadStageSceneOp;
			// Move the current screen out of the way before it's been closed to allow parallax transition to work.
			Vector3 stagePos = _stageScript.transform.position;
			stagePos.z += 20;
			_stageScript.transform.position = stagePos;
			
			// Find and initialize the new stage script
			AbstractStage[] allStages = GameObject.FindObjectsOfType<AbstractStage>();
			AbstractStage newStageScript = null;
			foreach(AbstractStage stage in allStages)
			{
				if(stage != _stageScript)
				{
					newStageScript = stage;
					break;
				}
			}
			InitStageScript(newStageScript, StageOpenTriggerType.OpenedFromAnotherStage);
			
			// Close the current screen
			_stageScript.close(null);
			
			// Wait for the new stage to be open (if that's supposed to happen)
			if(waitForNewStageToBeReady)
			{
				newStageScript.open(delegate() {
					ReplaceCurrentStageAndNotify(newStageScript, onCompletion);
				});
			}
			else
			
			{
				ReplaceCurrentStageAndNotify(newStageScript, onCompletion);
			}
		}
		
		private void ReplaceCurrentStageAndNotify(AbstractStage newStage, Action onCompletion)
		{
			previousStageName = _stageScript.getStageName ();
			
			GameObject.Destroy(_stageScript.gameObject);
			_stageScript = newStage;
			
			Resources.UnloadUnusedAssets();
			if(onCompletion != null)
			{
				onCompletion();
			}
		}
		
		private void ReplaceStage(GameObject stagePrefab, StageOpenTriggerType openTriggerType, Action OnReplaceStageComplete)
		{
			GameObject stage = GameObject.Instantiate(stagePrefab);
			if(_stageScript != null)
			{
				previousStageName = _stageScript.getStageName();
				GameObject.Destroy(_stageScript.gameObject);
				ResourceManager.sharedManager.UnloadStage(_stageScript.getStageName());
			}
			
			AbstractStage stageScript = stage.GetComponentInChildren<AbstractStage>();
			InitStageScript(stageScript, openTriggerType);
			
			_stageScript = stageScript;
			
			Resources.UnloadUnusedAssets();
			if(OnReplaceStageComplete != null)
			{
				OnReplaceStageComplete();
			}
		}
		
		private void InitStageScript(AbstractStage stageScript, StageOpenTriggerType openTriggerType)
		{
			stageScript.setPlayer(_player);
			stageScript.setOpenTriggerType(openTriggerType);
		}
		
		private void OnCollectChange(string newLabel, bool canCollect)
		{
			if(onCollectChange != null)
				onCollectChange(newLabel, canCollect);
		}
		
		public void initiateCollectUpdate()
		{
			_collectComponent.initiateUpdate();
		}
		
		private void SetupUnirate()
		{
			UniRate.Create();
			UniRate.Instance.eventsUntilPrompt = 5;
			UniRate.Instance.daysUntilPrompt = 0;
			UniRate.Instance.usesUntilPrompt = 0;
			UniRate.Instance.usesPerWeekForPrompt = 0;
			UniRate.Instance.remindPeriod = 2;
			
			UniRate.Instance.autoLocalization = false;
			UniRate.Instance.promptAtLaunch = false;
			UniRate.Instance.onlyPromptIfLatestVersion = false;
			UniRate.Instance.useCustomizedPromptView = true;
			UniRate.Instance.OnUserAttemptToRate += delegate {
				AnalyticsManager.instance.logEvent("rate was pressed");};
			UniRate.Instance.OnUserDeclinedToRate += delegate {
				AnalyticsManager.instance.logEvent("rate was declined");
			};
			
		}
		
		public List<CoinPackData> getCoinPacks()
		{
			return _coinStoreService.coinPacks;
		}
		
		public string getDefaultCoinPack()
		{	
			return _coinStoreService.defaultCoinPack;
		}
		
		private void manageSpecialGift()
		{
			if(_specialGiftService.HasSpecialGift())
			{
				SpecialGift gift = _specialGiftService.GetSpecialGift();
				openSpecialGiftScreen(gift);
			}
			else
			{
				LogManager.sharedManager.Log("no special gift for user");
			}
		}
		
		private void openSpecialGiftScreen(SpecialGift gift)
		{
			_player.addBalance(gift.Coins);
			_player.addLevel(gift.Levels);
			if(onSpecialGift != null)
			{
				onSpecialGift(gift.Coins, gift.Levels);
			}
			LogManager.sharedManager.Log(gift.Message);
		}
		
		private void onFBInit()
		{
			_isFBinitiazled = true;
			FacebookManager.instance.getFacebookDetails(_player);
		}
		
		private void OnEnable()
		{
			LogManager.sharedManager.Log("On Enabled is called");
			
			if (!Chartboost.hasMoreApps(CBLocation.Default)) 
			{
				Chartboost.cacheMoreApps(CBLocation.Default);
			}
			
			if(!string.IsNullOrEmpty(GameConfig.data.UNITY_ADS_GAME_ID))
			{
				if (Advertisement.isSupported) 
				{
					Advertisement.allowPrecache = true;
					Advertisement.Initialize(GameConfig.data.UNITY_ADS_GAME_ID, false);
					LogManager.sharedManager.Log ("UnityAds initialized");
				}
				else
				{
					LogManager.sharedManager.Log ("UnityAds: Platform not supported");
				}
			}
			
			if(!String.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
			{
				AppsFlyer.setAppsFlyerKey(GameConfig.data.APPSFLYER_DEV_KEY);
				AppsFlyer.trackAppLaunch ();
			}
		}
		
		public int getCollectAmountForLevel (int level)
		{
			return _collectComponent.getCollectBonus(level);
		}
		
		public bool canCollect()
		{
			return _collectComponent.canCollect();
		}
		
		public void Collect()
		{
			int collectAmount = _collectComponent.getCollectBonus(_player.getLevel());
			_player.addBalance(collectAmount);			
			
			DateTime nextCollect = _collectComponent.makeNextCollectDate();
			_player.setNextCollectDate(nextCollect);
			_collectComponent.setNextCollectDate(_player.getNextCollectDate());
			setAllCollectionNotifications();
			Dictionary<string,string> data = new Dictionary<string,string>();
			data.Add("collectAmount",collectAmount.ToString());
			AnalyticsManager.sharedManager().logEvent ("Collect Pressed",data);
		}
			
		private void setCollectNotification(int delay, bool isGeneric,int notificationId)
		{
			string headerLabel = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationHeader());
			string bodyLabel = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationBody(isGeneric));
			NotificationManager.SendNotification(_player, headerLabel, bodyLabel, delay, notificationId);			
		}
		
		private string getRandomCollectionNotificationBody(bool isGeneric)
		{
			List<string> randomPool = new List<string>(CollectionLabels);
			if(!isGeneric)
			{
				foreach(string body in CollectionOnLowCoinsLabels)
				{
					randomPool.Add(body);
				}
			}
			int maxNotificationCount = randomPool.Count;
			int pickedUpIndex = randomIndexGenerator.Next (0, maxNotificationCount);
			return randomPool[pickedUpIndex];
		}
		
		private string getRandomCollectionNotificationHeader()
		{
			int maxNotificationCount = CollectionHeadersLabel.Length;
			int pickedUpIndex = randomIndexGenerator.Next (0, maxNotificationCount);
			return CollectionHeadersLabel[pickedUpIndex];
		}
		
		private bool isPlayerPerformAnySpin()
		{
			return (_player.getScore()!=GameData.INITIAL_SCORE||_player.getLevel()!=GameData.INITIAL_LEVEL);
		}
		
		void Update()
		{
			bool isReadyToPop = false;
			#if UNITY_ANDROID
			isReadyToPop = true;
			#endif
			
			if(Input.GetKeyDown(KeyCode.Escape) && (Application.platform == RuntimePlatform.Android || isReadyToPop))
			{
				if(Chartboost.isImpressionVisible())
				{
					return;
				}
				
				if(isPlayerPerformAnySpin()==false)
				{
					AdManager.instance.ShowInterstitial("pressed back with score '0'", true);
				}
				
				Dialog exitDialog = DialogManager.sharedManager().displayDialog(DialogManager.EXIT_DIALOG_NAME, "Are you sure you want to exit?", "Yes", "No", GameConfig.data.FIRST_STAGE);
				if(exitDialog != null)
				{
					PauseManager.sharedManager().Pause(PauseManager.PAUSE_CALLER_ONEXIT);
					exitDialog.onButton1Press = delegate {
						LogManager.sharedManager.Log ("Exit");
						PauseManager.sharedManager().UnPause(PauseManager.PAUSE_CALLER_ONEXIT);
						AnalyticsManager.sharedManager().logEvent("Application Quit");
						AnalyticsManager.sharedManager().endSession();
						Application.Quit();
					};
					
					exitDialog.onButton2Press = delegate {
						PauseManager.sharedManager().UnPause(PauseManager.PAUSE_CALLER_ONEXIT);
					};
				}
			}
		}
		
		void OnApplicationPause(bool isApplicationPaused)
		{
			LogManager.sharedManager.Log ("Application Paused:" + isApplicationPaused);
			if(isApplicationPaused)
			{
				AnalyticsManager.sharedManager().endSession();

				lastAppPauseTime = DateTime.Now;
				if(_collectComponent.canCollect())
				{
					setAllCollectionNotifications();
				}
			}
			else
			{
				NotificationManager.ClearRecivedNotifications();

				if (lastAppPauseTime != DateTime.MinValue && (DateTime.Now.Subtract(lastAppPauseTime).TotalMinutes >= 5))
				{
					LogManager.sharedManager.Log ("Application return from background");
					if(_coinStoreService != null)
					{
						_coinStoreService.LoadDailySale(_player, delegate() {
							AdManager.instance.setSalePromoImageURL(_coinStoreService.salePromoImageURL);
							AdManager.instance.openSalePromo();
						});
					}
					
					AdManager.instance.preFetchMoreGames(_player);
					AdManager.instance.ShowInterstitial ("Application UnPause",true);
					AdManager.instance.showPromotion("Application UnPause");
				}

				BillingManager.sharedManager().Wake();
				AnalyticsManager.sharedManager().startSession();
				
	      		if(_player!=null)
				{
					AnalyticsManager.sharedManager().reportEvent("SESSION_START",Reporter.makeStandardReport(_player));
				}
				
				if (_specialGiftService != null)
				{
					_specialGiftService.checkForSpecialGift(_player, manageSpecialGift);
				}
				
				AnalyticsManager.sharedManager().logEvent("Session Start");
				if(_isFBinitiazled)
				{
					FB.ActivateApp();
				}
			}
		}
		
		public void setAllCollectionNotifications()
		{
			int[] notificationsDelays = new int[]
			{
				(int)Math.Round(_collectComponent.getInitialBonusHoursInterval() * 3600),
				//relative to seconds
				24*60*60,
				2*24*60*60, 
				4*24*60*60, 
				7*24*60*60 
			};
			NotificationManager.CancelAllNotifications(_player);
			int notificationId = 0;
			setCollectNotification(notificationsDelays[0],false, notificationId);
			for(int i = 1; i < notificationsDelays.Length; i++)
			{
				notificationId = i;
				setCollectNotification(notificationsDelays[i],true, notificationId);
			}
		}
		
		
	}
}
