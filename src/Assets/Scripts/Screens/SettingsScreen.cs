/*
 * Settings panel. The static Create instantiates the prefab, stores the resource tag, device id
 * and player, and parents the panel. Start, which runs later, wires the buttons: the mute toggles,
 * Facebook logout, Contact Us, the info screen and close. Close shuts the attached Screen and then
 * notifies OnClose.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SettingsScreen : MonoBehaviour
	{	
		public tk2dUIItem muteButton;
		//For devices that don't have fullgame builds
		public tk2dUIItem toggleMuteButton;
		public tk2dUIItem paytableButton;
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;

		public tk2dTextMesh versionLabel;

		public GameObject FBButtonObject;
		public System.Action OnClose;

		private Screen _screen;
		private string resourceRequestTag;
		private string deviceId;
		private IPlayer player;

		/// <summary>
		/// Construct runs immediately after instantiation and before Unity calls Start, so the
		/// resource tag and player are set before any button can open a sub-screen.
		/// </summary>
		public static SettingsScreen Create(string resourceRequestTag, string device_id, GameObject parent, IPlayer player)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("SettingsScreen", resourceRequestTag);
			GameObject obj = GameObject.Instantiate(prefab);
			SettingsScreen settingsScreen = obj.GetComponent<SettingsScreen>();	
			settingsScreen.Construct(resourceRequestTag, device_id, player);
			obj.transform.parent = parent.transform;
			return settingsScreen;
		}

		private void Construct(string resourceRequestTag, string device_id, IPlayer player)
		{
			this.deviceId = device_id;
			this.resourceRequestTag = resourceRequestTag;
			this.player = player;
		}
		
		void Start()
		{
			
			_screen = GetComponent<Screen>();
			
			muteButton.OnClick += onMute;
			toggleMuteButton.OnClick += onMute;
			supportButton.OnClick += OpenSupport;
			// Only the Facebook and paytable buttons are optional. The mute, toggle, support and
			// close buttons are used without checks and must be assigned.
			if (FBButtonObject != null)
			{
				var fbButton = FBButtonObject.GetComponent<tk2dUIItem>();
				fbButton.OnClick += onFBButtonPress;
			}
			if (paytableButton != null)
			{
				paytableButton.OnClick += onPaytable;
			}
			closeButton.OnClick += onClose;
			
			setCorrectMuteImage();

			var appVersion = LocalizationManager.sharedManager.GetTextValue("Version");
			// Label text is the localized "Version" word, a space, and GameConfig's app version.
			versionLabel.text = appVersion + " " + GameConfig.data.APP_VERSION;
		}

		private void onFBButtonPress()
		{
			FacebookManager.instance.logout();
		}
		
		private void onMute()
		{
			// The click sound plays only when the toggle leaves sound on, so unmuting is audible.
			// The toggle button's sound item is used for presses on either button.
			GameSettingsManager.sharedManager().toggleMute();
			if(!GameSettingsManager.sharedManager().getMuteSetting())
			{
				tk2dUIAudioManager.Instance.Play(toggleMuteButton.GetComponent<tk2dUISoundItem>().clickButtonSound);
			}
			setCorrectMuteImage();
		}
		
		private void setCorrectMuteImage()
		{
			var toggleSprite = muteButton.GetComponentInChildren<tk2dSprite>();
			var sliderBall = toggleMuteButton.GetComponentInChildren<tk2dSprite>();
			
			// Both buttons follow the same mute setting, so they always show matching on or off
			// images.
			if(GameSettingsManager.sharedManager().getMuteSetting() == true)
			{
				
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName("sound-off-button");
				sliderBall.spriteId = toggleSprite.GetSpriteIdByName("button-off");
			}
			else
			{
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName("sound-on-button");
				sliderBall.spriteId = toggleSprite.GetSpriteIdByName("button-on");
			}
			
		}

		private void OpenSupport()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", resourceRequestTag);
			GameObject obj = GameObject.Instantiate(prefab);
			ContactUsScreen ContactUsScreen = obj.GetComponent<ContactUsScreen>();
			// The Contact Us screen gets the same resource tag and the player's data for its form,
			// and opening it is logged to analytics.
			ContactUsScreen.resourceTag = resourceRequestTag;		

			ContactUsScreen.setSupportFormData(this.player);
			
			AnalyticsManager.sharedManager().logEvent("Opened Contact Us");
		}
		
		private void onPaytable()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", resourceRequestTag);
			GameObject.Instantiate(prefab);
			AnalyticsManager.sharedManager().logEvent("Info Pressed");
		}
		
		private void onClose()
		{
			// The Screen is closed before OnClose fires, so listeners see the panel already
			// closing.
			_screen.Close();
			if(this.OnClose != null)
			{
				this.OnClose();
			}
		}
		
		// Update is called once per frame
		void Update()
		{
		
		}
	}
}
