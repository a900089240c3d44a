using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace MelriRia.Tests
{
	public class LobbyTests
	{
		/// <summary>
		/// Number of requests the server has recorded for an endpoint. These counts keep growing
		/// across tests, so tests compare the change from a count taken beforehand.
		/// </summary>
		static int Count(string endpoint)
		{
			return World.Server.Requests(endpoint).Count;
		}

		[Fact]
		public void StartOpensTheFirstStageWithThePlayerAndAsksTheServer()
		{
			string[] endpoints = { "getAdUrl", "getShouldDisplayAds", "getmoregames", "specialgift", "getcoinstore" };
			// Counts are taken before the start, so only requests made by this start are measured.
			int[] before = endpoints.Select(Count).ToArray();
			int sessions = World.Server.Reports("SESSION_START").Count;
			World.Start("Lobby");
			Engine.Run(1);
			Assert.Equal("Lobby", AppEnvironment.instance.getStageName());
			Assert.Equal("11,000", World.Text("balance")); // 1,000 to start with and the special gift's 10,000 coins and 1 level
			Assert.Equal("2", World.Text("level"));
			// Each listed endpoint must be asked exactly once: one request per endpoint, no more.
			Assert.Equal(endpoints.Select(e => 1).ToArray(), endpoints.Select((e, i) => Count(e) - before[i]).ToArray());
			Assert.Equal(sessions + 1, World.Server.Reports("SESSION_START").Count);
			Assert.NotNull(GameObject.Find("collectComponent"));
		}

		[Fact]
		public void LobbyGuiButtonsReachStoreSettingsAndMachines()
		{
			World.Start("Lobby");
			Commands.Tap("store");
			Assert.Contains(FlurryAgent.Logged, e => e.eventName == "Opened Regular Coin Store");
			// Lets the store screen start before its close button is tapped.
			Engine.Step();
			Commands.Tap("CoinStoreScreen(Clone)/close"); // the coin store counts as open until closed
			Commands.Tap("settings");
			Assert.NotNull(Object.FindObjectOfType<SettingsScreen>());
			Commands.Tap("FrogTreasure");
			Assert.False(GameObject.Find("ClassicSevens").GetComponent<tk2dUIItem>().enabled); // the lobby hands over to the machine
		}

		[Fact]
		public void UnicornLobbyScrollsToAMachineShowsItsLockAndDownloads()
		{
			World.Start("UnicornLobby");
			Commands.Tap("ClassicSevens");
			Engine.Run(2);
			Assert.Equal(1 / 6f, Object.FindObjectOfType<tk2dUIScrollableArea>().Value, 2); // the second of 7 in the golden frame
			Assert.NotNull(GameObject.Find("play"));
			Commands.Tap("DownloadMachine");
			Commands.Tap("PandaJungle"); // picked while the wipe to DownloadMachine runs: wiped to at once
			// The play button is gone right after the pick and still gone once the wipe ends,
			// because PandaJungle is locked at level 2.
			Assert.Null(GameObject.Find("play"));
			Engine.Run(2);
			Assert.Null(GameObject.Find("play"));
			Assert.Equal("THIS MACHINE UNLOCKS AT LEVEL 3", World.Text("lockedText"));
			Commands.Tap("DownloadMachine");
			Engine.Run(2);
			Commands.Tap("play");
			Engine.Run(0.5f);
			Assert.NotNull(GameObject.Find("StageDownload(Clone)/group/downloading"));
		}

		[Fact]
		public void BrameRenLobbyCollectsFacebookAndChangesChapter()
		{
			World.Start("BrameRenLobby");
			Commands.Tap("collect");
			Engine.Run(0.85f);
			Assert.Contains(Engine.Objects, o => o.name == "coin_to_shoot_at_balance_object(Clone)");
			Engine.Run(2);
			Assert.Equal("11,520", World.Text("balance"));
			Commands.Tap("facebook");
			Assert.Equal("1,000", World.Text("reward")); // level 2 x 500 for a Facebook connection
			int moreGames = World.Server.Reports("MORE_GAMES_OPENED").Count;
			Commands.Tap("moreGames");
			Engine.Run(0.5f);
			Assert.Equal(moreGames + 1, World.Server.Reports("MORE_GAMES_OPENED").Count);
			Commands.Tap("nextChapter");
			Engine.Run(0.5f);
			Assert.NotNull(GameObject.Find("ChapterDownload(Clone)/group/downloading"));
			Engine.Run(5);
			Assert.Equal("BrameRenChapter2", AppEnvironment.instance.getStageName());
			Assert.Single(Object.FindObjectsOfType<Lobby>()); // the old chapter goes once the new one's entrance animation ends
			Assert.Equal(1, GameObject.Find("panda").GetComponent<AfterEffectAnimation>().opacity);
		}

		[Fact]
		public void StageDownloadReportsProgressKeepsTheVersionOrShowsTheFailedPopup()
		{
			World.Start("BrameRenLobby");
			int progressReports = 0;
			// Counts every progress callback for any stage during the rest of the test.
			ResourceManager.sharedManager.onDownloadProgressChange += (stage, progress) => progressReports++;
			// The overlay is fetched before the failure, so the same object can be checked hidden
			// after the popup and shown during the retry.
			GameObject overlay = Object.FindObjectOfType<UnicornSlotsLobbyStageDownload>()._stageDownloadGroup;
			string data = World.Server.DataFolder;
			// An empty data folder makes the download fail. It is restored in finally so that a
			// failing step cannot leave later tests without server data.
			World.Server.DataFolder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "nodata")).FullName;
			try
			{
				Commands.Tap("DownloadMachine");
				Engine.Run(1);
			}
			finally
			{
				World.Server.DataFolder = data;
			}
			Assert.Equal("Download failed", World.Text("title")); // getupdates.php answered 404
			Commands.Tap("ok");
			Engine.Run(0.1f);
			Assert.Null(Object.FindObjectOfType<LobbyDownloadFailedPopup>());
			// Dismissing the failed popup also hides the download overlay.
			Assert.False(overlay.activeSelf);

			Commands.Tap("DownloadMachine");
			Engine.Run(0.5f);
			Assert.True(overlay.activeSelf);
			Engine.Run(3);
			Assert.NotEqual(0, progressReports);
			Assert.False(overlay.activeSelf);
			// The downloaded version is kept in PlayerPrefs and sent back as stage_version in the
			// next getupdates request.
			Assert.Equal(1, PlayerPrefs.GetInt("DownloadMachineVersion"));
			Assert.Equal("1", World.Server.Requests("getupdates").Last().Field("stage_version"));
		}

		[Fact]
		public void CollectAddsCoinsRestartsTheTimerAndNotificationsWaitOnPause()
		{
			World.Start("Lobby");
			Commands.Pause(true);
			// Pausing schedules the five local notifications.
			Assert.Equal(5, ELANManager.Scheduled.Count);
			Commands.Pause(false);
			Commands.Tap("collect");
			Engine.Run(2.5f);
			Assert.Equal("11,520", World.Text("balance")); // 500 + 20 x (level 2 - 1)
			// The timer restarts at three hours. The pattern accepts 2:59:50 to 2:59:59, which
			// leaves room for the 2.5 s run after the tap.
			Assert.Matches("^2:59:5[0-9]$", World.Text("collect/time"));
			// A second tap before the time is up adds nothing.
			Commands.Tap("collect");
			Engine.Run(2.5f);
			Assert.Equal("11,520", World.Text("balance"));
			// Moving the next collect date one second into the past stands in for the three-hour
			// wait.
			GameObject.Find("collectComponent").GetComponent<CollectComponent>().setNextCollectDate(DateTime.Now.AddSeconds(-1));
			Engine.Run(2);
			Assert.NotNull(GameObject.Find("collect/collectSprite")); // "Collect" once the time is past
			Assert.Equal("", World.Text("collect/time"));
		}

		[Fact]
		public void SettingsMuteVersionContactFormAndInfo()
		{
			World.Start("Lobby");
			Commands.Tap("settings");
			Engine.Run(1);
			Assert.Equal("Version 1.319", World.Text("version"));
			Commands.Tap("mute");
			Assert.Equal(0, AudioListener.volume);
			Assert.True(new GameSettingsManager().getMuteSetting()); // kept
			Assert.Equal("sound-off-button", GameObject.Find("mute").GetComponent<tk2dSprite>().spriteName);
			Commands.Tap("mute");
			Assert.Equal(1, AudioListener.volume);
			Commands.Tap("facebookLogout");
			// Matched only at the end, so whatever precedes the text in the logged message is not
			// pinned.
			Assert.EndsWith("User loged out", LogManager.sharedManager.getRecentLogs().Last().message);

			// Counted before the form is sent, so only this send is measured.
			int sent = Count("send_form_email");
			Commands.Tap("support");
			Engine.Run(1);
			Commands.Tap("send");
			Assert.NotNull(GameObject.Find("nameInstructions")); // an empty name is refused
			Commands.Type("name", "Ann");
			Commands.Type("email", "ann@example.travel");
			Commands.Type("message", "Hello");
			Commands.Tap("send");
			Engine.Run(1);
			Assert.Equal(sent + 1, Count("send_form_email"));
			Assert.Equal("ann@example.travel", World.Server.Requests("send_form_email").Last().Field("email"));
			// The form carries the recent log lines, including ones from loading.
			Assert.Contains("AppEnvironment Finished Loading", World.Server.Requests("send_form_email").Last().Field("logs"));
			Assert.Null(Object.FindObjectOfType<ContactUsScreen>());

			Commands.Tap("info");
			Engine.Run(1);
			Commands.Tap("InfoScreen(Clone)/close");
			// Close plays an exit animation. The screen is still there after 0.1 s and gone after
			// another second.
			Engine.Run(0.1f);
			Assert.NotNull(GameObject.Find("InfoScreen(Clone)"));
			Engine.Run(1);
			Assert.Null(GameObject.Find("InfoScreen(Clone)"));
		}

		[Fact]
		public void EscapeAsksBeforeExitPausingMeanwhileAndScreensSlideIn()
		{
			World.Start("UnicornLobby");
			Commands.Tap("settings");
			Engine.Step();
			Transform settings = Object.FindObjectOfType<SettingsScreen>().transform;
			// The settings screen starts far below and slides up to y 0 within a second.
			Assert.True(settings.position.y < -600);
			Engine.Run(1);
			Assert.Equal(0, settings.position.y, 1);
			Input.PressKey(KeyCode.Escape);
			Engine.Run(0.1f);
			Assert.Equal("Are you sure you want to exit?", World.Text("Dialog(Clone)/message"));
			// While the exit dialog is up, both time and audio are paused. button2 dismisses it
			// and resumes; button1 requests the quit.
			Assert.Equal(0, Time.timeScale);
			Assert.True(AudioListener.pause);
			Commands.Tap("button2");
			Assert.Equal(1, Time.timeScale);
			Engine.Step();
			Input.PressKey(KeyCode.Escape);
			Engine.Run(0.1f);
			Commands.Tap("button1");
			Assert.True(Application.quitRequested);
			// Reset so the quit flag does not carry into later tests.
			Application.quitRequested = false;
		}

		[Fact]
		public void SystemLanguagePicksTextsAndFonts()
		{
			World.Start("BrameRenLobby");
			Assert.Equal("latin", GameObject.Find("collectText").GetComponent<TMPro.TextMeshPro>().font.name);
			CultureInfo culture = CultureInfo.CurrentUICulture;
			try
			{
				// The language is picked during this step, so the step must run while de-DE is
				// set. The culture is restored in finally either way.
				CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
				Engine.Step();
			}
			finally
			{
				CultureInfo.CurrentUICulture = culture;
			}
			// The picked language stays loaded after the culture is restored.
			Assert.Equal("de", LocalizationManager.sharedManager.LoadedLanguage);
			Assert.Equal("Einsammeln", World.Text("collectText"));
			Assert.Equal("german", GameObject.Find("collectText").GetComponent<TMPro.TextMeshPro>().font.name);
		}

		[Fact]
		public void LobbyMusicCrossesInAtStart()
		{
			World.Start("Lobby");
			// Lobby music plays looped on the secondary source while the main source stays silent.
			AudioSource music = SoundManager.sharedManager().secondarySource;
			Assert.Equal("lobby_music", music.clip.name);
			Assert.True(music.isPlaying && music.loop);
			Assert.Equal(1, music.volume);
			Assert.False(SoundManager.sharedManager().GetComponent<AudioSource>().isPlaying);
		}

		[Fact]
		public void LogRingFeedsTheContactFormAndImagesAreCached()
		{
			World.Start("Lobby");
			// After 250 lines, the ring holds exactly MAX_NUMBER_OF_LOGS entries.
			for (int i = 0; i < 250; i++)
				LogManager.sharedManager.Log("line " + i);
			Assert.Equal(LogManager.MAX_NUMBER_OF_LOGS, LogManager.sharedManager.getRecentLogs().Count);
			string url = "http://" + World.Server.Host + "/images/more_game_1.png";
			Texture2D image = null;
			CachingManager.instance.LoadImageFromCacheOrWeb(url, null, (texture, sender) => image = texture, null);
			Engine.Run(0.5f);
			// Counted after the first load, so the second load must add no download.
			int downloads = Count("images/more_game_1.png");
			image = null;
			CachingManager.instance.LoadImageFromCacheOrWeb(url, null, (texture, sender) => image = texture, null);
			Engine.Run(0.5f);
			Assert.NotNull(image);
			Assert.Equal(downloads, Count("images/more_game_1.png")); // from the file under persistentDataPath
			Assert.NotEmpty(Directory.GetFiles(Application.persistentDataPath, "asset*"));
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "asset-1702409387"), new byte[0]);
			Assert.True(CachingManager.instance.hasImageInCache("http://127.0.0.1/images/sale.png")); // its file's name is the same in every launch
		}

		[Fact]
		public void ResumeAfterFiveMinutesAsksTheServerAgain()
		{
			World.Start("Lobby");
			string[] endpoints = { "getcoinstore", "getmoregames", "getAdNetworksPriority", "getpromotionbyplacement", "specialgift" };
			int[] before = endpoints.Select(Count).ToArray();
			int sessions = World.Server.Reports("SESSION_START").Count;
			Commands.Pause(true);
			Commands.Pause(false);
			Engine.Run(1);
			// A quick pause and resume asks only specialgift again.
			Assert.Equal(new[] { 0, 0, 0, 0, 1 }, endpoints.Select((e, i) => Count(e) - before[i]).ToArray());
			World.ResumeAfterFiveMinutes();
			// Counts are still relative to before the quick pause, so specialgift's 2 is one
			// request per resume. A resume after five minutes asks every listed endpoint.
			Assert.Equal(new[] { 1, 1, 1, 1, 2 }, endpoints.Select((e, i) => Count(e) - before[i]).ToArray());
			Assert.Equal(sessions + 2, World.Server.Reports("SESSION_START").Count);
		}
	}
}
