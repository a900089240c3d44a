/*
 * Keeps the game-wide mute flag. The first sharedManager call creates the single instance, which
 * loads the saved flag and applies it to the global audio volume.
 */
using UnityEngine;

public class GameSettingsManager
{
	private SettingsData settings;

	public static GameSettingsManager instance;

	public GameSettingsManager()
	{
		settings = new SettingsData();
		settings.load();
		if (settings.mute)
		{
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
	}

	public static GameSettingsManager sharedManager()
	{
		if (instance == null)
		{
			instance = new GameSettingsManager();
		}
		return instance;
	}

	public void toggleMute()
	{
		// Saved after each toggle so that load restores it on the next launch.
		settings.mute = !settings.mute;
		if (settings.mute)
		{
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
		settings.save();
	}

	public bool getMuteSetting()
	{
		return settings.mute;
	}
}
