// Stand-in for the UniRate plug-in: asks for a rating once the configured criteria are met, never after the user rated or declined (kept in PlayerPrefs).
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public delegate void OnPromptedForRatingDelegate();

	const string EventCountKey = "UniRateEventCount", UseCountKey = "UniRateUseCount", FirstUsedKey = "UniRateFirstUsed";
	const string RatedKey = "UniRateRated", DeclinedKey = "UniRateDeclined";

	static UniRate _instance;

	// Prompt criteria: all must be met.
	public int eventsUntilPrompt = 10;
	public int usesUntilPrompt = 10;
	public float daysUntilPrompt = 3;
	public float usesPerWeekForPrompt;
	// Days before asking again after "remind me later"; no screen of the game offers that choice.
	public float remindPeriod = 1;
	public bool promptAtLaunch = true;
	// There is no store to ask for the latest version, so this does not hold a prompt back.
	public bool onlyPromptIfLatestVersion = true;
	// The labels of the built-in prompt view; nothing is drawn here, the game's own view reads its texts.
	public bool autoLocalization = true;
	public bool useCustomizedPromptView;
	public string messageTitle, message, cancelButtonLabel, remindButtonLabel, rateButtonLabel;
	// The app's store package: Unity's bundle identifier, which the engine stand-in lacks; the rate page opened is built from it.
	public string marketPackageName;

	public event OnPromptedForRatingDelegate OnPromptedForRating;
	public event Action OnUserAttemptToRate;
	public event Action OnUserDeclinedToRate;

	public static UniRate Instance
	{
		get { return _instance != null ? _instance : Create(); }
	}

	public static bool wasDestroyed
	{
		get { return _instance == null; }
	}

	public static UniRate Create()
	{
		if (_instance == null)
		{
			_instance = new GameObject("UniRateManager").AddComponent<UniRate>();
			DontDestroyOnLoad(_instance.gameObject);
		}
		return _instance;
	}

	void Start()
	{
		if (!PlayerPrefs.HasKey(FirstUsedKey))
			PlayerPrefs.SetString(FirstUsedKey, DateTime.UtcNow.Ticks.ToString());
		PlayerPrefs.SetInt(UseCountKey, PlayerPrefs.GetInt(UseCountKey) + 1);
		if (promptAtLaunch)
			PromptIfCriteriaMet();
	}

	// Counts a significant event; may prompt when canPromptForRating.
	public void LogEvent(bool canPromptForRating)
	{
		PlayerPrefs.SetInt(EventCountKey, PlayerPrefs.GetInt(EventCountKey) + 1);
		if (canPromptForRating)
			PromptIfCriteriaMet();
	}

	void PromptIfCriteriaMet()
	{
		if (PlayerPrefs.GetInt(RatedKey) == 1 || PlayerPrefs.GetInt(DeclinedKey) == 1)
			return;
		int uses = PlayerPrefs.GetInt(UseCountKey);
		double days = (DateTime.UtcNow - new DateTime(long.Parse(PlayerPrefs.GetString(FirstUsedKey, DateTime.UtcNow.Ticks.ToString())))).TotalDays;
		if (PlayerPrefs.GetInt(EventCountKey) < eventsUntilPrompt || uses < usesUntilPrompt || days < daysUntilPrompt)
			return;
		if (usesPerWeekForPrompt > 0 && days > 0 && uses / (days / 7) < usesPerWeekForPrompt)
			return;
		if (OnPromptedForRating != null)
			OnPromptedForRating();
	}

	// Sent by the game's rate view.
	void UniRateUserWantToRate()
	{
		PlayerPrefs.SetInt(RatedKey, 1);
		if (OnUserAttemptToRate != null)
			OnUserAttemptToRate();
		Application.OpenURL("market://details?id=" + marketPackageName);
	}

	void UniRateUserDeclinedPrompt()
	{
		PlayerPrefs.SetInt(DeclinedKey, 1);
		if (OnUserDeclinedToRate != null)
			OnUserDeclinedToRate();
	}
}
