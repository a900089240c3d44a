/// <summary>
/// Stores one mute flag in player preferences as 1 or 0, and load leaves mute false when the key
/// was never saved.
/// </summary>
public class SettingsData
{
	public static readonly string MUTE_SETTING_TAG = "mute";

	public bool mute;

	public void save()
	{
		PlayerPreferencesWriter.SetInt(MUTE_SETTING_TAG, mute ? 1 : 0);
		PlayerPreferencesWriter.Save();
	}

	public void load()
	{
		if (PlayerPreferencesWriter.HasKey(MUTE_SETTING_TAG))
		{
			mute = (PlayerPreferencesWriter.GetInt(MUTE_SETTING_TAG) == 1);
		}
	}
}
