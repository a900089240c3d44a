using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace MelriRia.Tests
{
	public class AdsTests
	{
		// This player's requests to an endpoint (reports: of one tag), with one field of each.
		static List<string> Mine(string endpoint, string tag, string field = "event_tag")
		{
			string me = new Player().getDeviceId();
			// Some endpoints send the id as device_id and others as deviceId. A null tag keeps
			// every request to the endpoint.
			return World.Server.Requests(endpoint).Where(r => (tag == null || r.Field("event_tag") == tag) && (r.Field("device_id") ?? r.Field("deviceId")) == me).Select(r => r.Field(field)).ToList();
		}

		static bool Logged(string text)
		{
			// Only the end of a message must match, so a prefix before the text does not stop a
			// match.
			return LogManager.sharedManager.getRecentLogs().Any(l => l.message.EndsWith(text));
		}

		// Starts the world while the server's data files have a text replaced.
		internal static void StartWithAds(string stage, string text, string replacement)
		{
			string data = World.Server.DataFolder, copy = Directory.CreateTempSubdirectory().FullName;
			// Only the folder's top-level files are copied. A text that is not found leaves the
			// copy unchanged.
			foreach (string file in Directory.GetFiles(data))
				File.WriteAllText(Path.Combine(copy, Path.GetFileName(file)), File.ReadAllText(file).Replace(text, replacement));
			World.Server.DataFolder = copy;
			try
			{
				World.Start(stage);
			}
			finally
			{
				// This runs even if Start throws, so later tests read the unchanged data. Requests
				// after the start are answered from the original files again.
				World.Server.DataFolder = data;
			}
		}

		[Fact]
		public void InterstitialTriesTheNetworksInTurnAndShowsTheHouseAd()
		{
			World.Start("Lobby");
			Engine.Run(2);
			Assert.Equal(new[] { "CHARTBOOST", "MELRIRIA" }, Mine("reportevent", "INTERSTITIAL_CALLED", "source")); // Chartboost loads no ad; AdMob is not tried
			Assert.Equal(new[] { "Application UnPause" }, Mine("reportevent", "INTERSTITIAL_SHOWN", "placement"));
			Commands.Tap("InterstitialScreen(Clone)/ad");
			Engine.Run(0.5f);
			Assert.Equal("http://" + World.Server.Host + "/ads/interstitial_unpause", Application.OpenedURLs.Last());
			Assert.Equal(new[] { "game1" }, Mine("reportevent", "INTERSTITIAL_CLICKED", "to_app_id"));
			// Tapping the ad closes the interstitial.
			Assert.Null(Object.FindObjectOfType<InterstitialScreen>());
			// The sale promo is closed too, so that no window is open when the lobby opens the
			// downloaded machine.
			Commands.Tap("SalePromoScreen(Clone)/close");
			Engine.Run(1);
			Commands.Tap("DownloadMachine");
			Engine.Run(3);
			Assert.Equal("DownloadMachine", Object.FindObjectOfType<Machine>().getStageName()); // no window open: the lobby opens the downloaded machine
		}

		[Fact]
		public void InterstitialsStayOffWhenTheServerSaysSo()
		{
			// The text must match the data file exactly, spacing included. Otherwise the ads stay
			// on and the test no longer tests what it names.
			StartWithAds("Lobby", "\"shouldDisplayAds\": true", "\"shouldDisplayAds\": false");
			Assert.Single(Mine("getAdNetworksPriority", null)); // asked at start, before the answer came
			World.ResumeAfterFiveMinutes();
			// Still one: with ads off, the resume does not ask again. More games is fetched at
			// start and again at resume, hence 2.
			Assert.Single(Mine("getAdNetworksPriority", null));
			Assert.Equal(2, Mine("getmoregames", null).Count);
		}

		[Fact]
		public void SlidingAdEveryTwoMinutesUntilPaused()
		{
			World.Start("Lobby");
			// 120 simulated seconds bring the first sliding ad.
			Engine.Run(120);
			Assert.Equal(new[] { "5" }, Mine("reportevent", "SLIDING_OFFER_SHOWN", "duration shown"));
			Commands.Tap("IconSlider(Clone)/icon");
			Assert.Equal("http://" + World.Server.Host + "/ads/sliding", Application.OpenedURLs.Last());
			Engine.Run(1.5f);
			Assert.Single(Mine("reportevent", "SLIDING_OFFER_CLICKED"));
			Assert.Null(GameObject.Find("IconSlider(Clone)/icon")); // slid out
			AdManager.instance.PauseShowingSlidingOffers(); // as a machine's bonus does
			Engine.Run(120);
			// Pausing keeps another two minutes from fetching a second sliding ad.
			Assert.Single(Mine("getSlidingAd", null));
			string data = World.Server.DataFolder;
			World.Server.DataFolder = Directory.CreateTempSubdirectory().FullName; // an answer without its ads
			// The ads list is renamed, so the answer carries no ads.
			File.WriteAllText(Path.Combine(World.Server.DataFolder, "ads.json"), File.ReadAllText(Path.Combine(data, "ads.json")).Replace("\"ads\": [", "\"none\": ["));
			AdData slid = null;
			AdManager.instance.fetchSlidingAd(new Player(), d => slid = d);
			Engine.Run(1);
			// The folder is restored before asserting, so a failure leaves no temporary data in
			// place.
			World.Server.DataFolder = data;
			Assert.Equal("", slid?.ImageURL); // completes with no ad
		}

		[Fact]
		public void MoreGamesShowsTheTiles()
		{
			World.Start("BrameRenLobby");
			Commands.Tap("moreGames");
			Engine.Run(1);
			Assert.Equal(3, Object.FindObjectOfType<MoreGamesScreen>().GetComponentsInChildren<MoreGamesTile>().Length);
			Commands.Tap("MoreGamesTileWide(Clone)");
			Assert.Equal("http://" + World.Server.Host + "/ads/game_1", Application.OpenedURLs.Last());
			Commands.Tap("MoreGamesScreen(Clone)/close");
			Engine.Run(1);
			Assert.Equal(new[] { "True" }, Mine("reportevent", "MORE_GAMES", "isWide"));
			Assert.Null(Object.FindObjectOfType<MoreGamesScreen>());
		}

		[Fact]
		public void MoreGamesFallsBackToTheAdUrl()
		{
			// With the background name replaced, no MoreGamesScreen appears. The ad's link is
			// opened instead and reported with source "link".
			StartWithAds("BrameRenLobby", "more_games_background", "none");
			Commands.Tap("moreGames");
			Engine.Run(1);
			Assert.Null(Object.FindObjectOfType<MoreGamesScreen>());
			Assert.Equal("http://" + World.Server.Host + "/ads/more_games", Application.OpenedURLs.Last());
			Assert.Equal(new[] { "link" }, Mine("reportevent", "MORE_GAMES", "source"));
		}

		[Fact]
		public void EventsGoToTheServerAndFlurryWithTheStandardReport()
		{
			World.Start("Lobby");
			Assert.Equal(new[] { "Lobby" }, Mine("reportevent", "SESSION_START", "stage_name"));
			Assert.Equal(new[] { "melriria" }, Mine("reportevent", "SESSION_START", "app_id"));
			Assert.Contains(FlurryAgent.Logged, e => e.eventName == "Session Start");
			Commands.Pause(true);
			// A pause ends the Flurry session, and the resume starts it again with the app's key.
			Assert.Null(FlurryAgent.SessionApiKey);
			Commands.Pause(false);
			Assert.Equal("melriria-flurry", FlurryAgent.SessionApiKey);
			Debug.LogException(new System.Exception("boom"));
			Engine.Run(0.5f);
			// Contains is used because the reported message may hold more than the exception's
			// text.
			Assert.Contains("System.Exception: boom", Mine("reportevent", "ERROR_EVENT", "Message"));
		}

		[Fact]
		public void SpecialGiftAddsCoinsAndLevels()
		{
			World.Start("Lobby");
			Assert.True(Logged("A special gift for you!"));
			Assert.Equal((11000L, 2), (new Player().getBalance(), new Player().getLevel()));
		}

		[Fact]
		public void FacebookConnectIsOfferedButNeverSignsIn()
		{
			World.Start("BrameRenLobby");
			Assert.True(Logged("Tried to get FaceBook details without being connected"));
			Commands.Tap("facebook");
			Engine.Step();
			Commands.Tap("FacebookConnectRewardScreen(Clone)/connect");
			Engine.Run(1);
			Assert.True(Logged("User cancelled login"));
			Assert.Empty(Mine("reportevent", "FACEBOOK_LOGIN"));
			Assert.Empty(Mine("getfacebookdetails", null));
			Assert.Equal(11000, new Player().getBalance());
			Commands.Tap("FacebookConnectRewardScreen(Clone)/close");
			Engine.Run(1);
			Assert.Null(Object.FindObjectOfType<FacebookConnectRewardScreen>());
		}

		// At UniRate's fifth event the machine opens its RateWindow, which rates (opening the store) or declines.
		[Theory]
		[InlineData("rate", "rate was pressed")]
		[InlineData("close", "rate was declined")]
		public void TheMachinesRateWindowRatesOrDeclines(string button, string logged)
		{
			World.Start("FrogTreasure");
			MachineTests.Run(() => false, 2, "PuzzleBag(Clone)/ScreenButton"); // the screens shown at start, closed
			for (int i = 0; i < 5; i++)
				UniRate.Instance.LogEvent(true);
			Engine.Run(1);
			// Only URLs opened after the tap count, so any URL opened earlier in the stage cannot
			// pass for the rate button's.
			int opened = Application.OpenedURLs.Count;
			Commands.Tap("RateWindow(Clone)/" + button);
			Engine.Run(1);
			Assert.Null(Object.FindObjectOfType<RateWindow>());
			Assert.Contains(FlurryAgent.Logged, e => e.eventName == logged);
			Assert.Equal(button == "rate", Application.OpenedURLs.Skip(opened).Any(u => u.StartsWith("market://details?id="))); // the rate button opens the store
		}
	}
}
