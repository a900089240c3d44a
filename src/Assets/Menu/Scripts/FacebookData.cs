namespace MelriRia
{
	public class FacebookData
	{
		public static readonly string NOT_CONNECTED_STRING = "NOT_CONNECTED";
		public static readonly string FACEBOOK_ID_ENTRY_TAG = "fbid";
		public static readonly string CONNECTED_ENTRY_TAG = "didConnectToFB";

		private string _fbid = NOT_CONNECTED_STRING;
		private bool _didConnectToFB;

		public string fbid
		{
			get
			{
				return _fbid;
			}
			set
			{
				_fbid = value;
				PlayerPreferencesWriter.SetString(FACEBOOK_ID_ENTRY_TAG, _fbid);
				PlayerPreferencesWriter.Save();
			}
		}

		public bool didConnectToFB
		{
			get
			{
				return _didConnectToFB;
			}
			set
			{
				_didConnectToFB = value;
				PlayerPreferencesWriter.SetBool(CONNECTED_ENTRY_TAG, _didConnectToFB);
				PlayerPreferencesWriter.Save();
			}
		}

		public void Load()
		{
			if (PlayerPreferencesWriter.HasKey(FACEBOOK_ID_ENTRY_TAG))
			{
				_fbid = PlayerPreferencesWriter.GetString(FACEBOOK_ID_ENTRY_TAG);
			}
			_didConnectToFB = PlayerPreferencesWriter.GetBool(CONNECTED_ENTRY_TAG);
		}
	}
}
