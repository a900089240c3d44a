using System;
using System.Collections.Generic;
using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MelriRia.Tests
{
	/// <summary>
	/// Machine tests. Each opens a machine as the first stage and drives it through taps and
	/// frames.
	/// </summary>
	public class MachineTests
	{
		/// <summary>
		/// Counts onSpinEnd calls. xUnit makes a new instance for each test, so the count starts at
		/// zero.
		/// </summary>
		int spinsEnded;

		// Opens the machine as the first stage (no lobby), in a player's build or a development build (with the debug menu),
		// and closes the sale promo and interstitial the game shows at start.
		MachineView Open(string tag, bool development = false)
		{
			World.Start(tag, development);
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			view.onSpinEnd += () => spinsEnded++;
			// A run whose condition never holds, used only to spend two seconds closing the
			// startup screens and the puzzle bag.
			Run(() => false, 2, "PuzzleBag(Clone)/ScreenButton");
			return view;
		}

		// Runs frames until the condition holds, tapping (once they have started) the close buttons of the ad screens that pop up meanwhile.
		internal static bool Run(Func<bool> condition, float seconds = 30, params string[] alsoTap)
		{
			// HashSet.Add is false for a button already seen. A button is therefore tapped from
			// the second frame it is found, and again each frame while it stays.
			HashSet<GameObject> started = new HashSet<GameObject>();
			return Engine.RunUntil(() =>
			{
				foreach (string name in alsoTap.Concat(new[] { "SalePromoScreen(Clone)/close", "InterstitialScreen(Clone)/close", "SinglePackScreen(Clone)/close", "RateWindow(Clone)/close" }))
				{
					GameObject button = GameObject.Find(name);
					if (button != null && !started.Add(button))
						Commands.Tap(name);
				}
				return condition();
			}, seconds);
		}

		// Runs until the condition holds (see Run), else fails showing what is on screen.
		internal static void Until(Func<bool> condition, float seconds = 30, params string[] alsoTap)
		{
			// On failure the message shows what is on screen.
			Assert.True(Run(condition, seconds, alsoTap), Commands.Show());
		}

		// Taps as the host does, once what has just appeared has started.
		static void Tap(string name)
		{
			// One frame first, so a screen that has just appeared has started before the tap.
			Engine.Step();
			Assert.True(Commands.Tap(name), "nothing to tap at " + name);
		}

		static long Number(string name)
		{
			// Labels group thousands with commas. For example, "11,520" parses as 11520, as a long
			// so jackpots past int's range fit.
			return long.Parse(World.Text(name).Replace(",", ""));
		}

		void Spin()
		{
			int ended = spinsEnded;
			Tap("SpinButton");
			// Waits on the spin-end counter, not on a fixed time.
			Until(() => spinsEnded > ended);
		}

		[Fact]
		public void OpeningAMachineLoadsItsSettingsAndShowsAFirstGridAndTheJackpot()
		{
			Open("FrogTreasure");
			MachineSettings settings = UnityEngine.Object.FindObjectOfType<MachineSettings>();
			Assert.Equal(MachineType.VIDEO, settings.MACHINE_TYPE);
			Assert.Equal(LineQuantity.TWENTY_FIVE, settings.NUMBER_OF_LINES);
			Assert.All(UnityEngine.Object.FindObjectsOfType<Reel>().SelectMany(r => r.symbolList), s => Assert.StartsWith("frog_", s.sprite.spriteName));
			Assert.Equal(new MachineData("FrogTreasure").Jackpot, Number("JackpotLabel"));
			Assert.Null(GameObject.Find("DebugMenu(Clone)")); // a player's build
		}

		[Fact]
		public void AVideoSpinChargesBetTimesLinesPaysItsPaylinesAndShowsEachLine()
		{
			MachineView view = Open("FrogTreasure");
			ISpinResult result = null;
			int linesShown = 0;
			view.onDisplayResult += r => result = r;
			view.onWin += w => linesShown += w.getWinType() == WIN_TYPE.LINE ? 1 : 0;
			PayTable payTable = new PayTable(UnityEngine.Object.FindObjectOfType<MachineSettings>());
			long before;
			// Spins until a result has at least two line wins and nothing but line wins. Otherwise
			// the label and balance checks would mix in other pays.
			do
			{
				before = new Player().getBalance();
				linesShown = 0;
				Spin();
			}
			while (result.lineWinsList.Count < 2 || result.winAmount != result.lineWinAmount);
			// Each line pays the pay table entry for its symbol at index (matching count - 1),
			// times the bet. For example, 3 matching symbols read column 2.
			Assert.All(result.lineWinsList, l => Assert.Equal(payTable.tableData[(int)l.symbolType][l.winningSymbols.Count - 1] * result.bet, l.winAmount));
			Assert.Equal(result.lineWinsList.Count, linesShown);
			Assert.Equal(result.lineWinAmount, Number("WinLabel"));
			// One spin costs bet 1 x 25 lines = 25, the total_bet reported below.
			Assert.Equal(before - 25 + result.winAmount, new Player().getBalance());
			Assert.Contains(World.Server.Reports("SPIN"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("total_bet") == "25" && r.Field("win_amount") == result.winAmount.ToString());
		}
		[Fact]
		public void AClassicWinBlinksThePayTableAndDropsCoins()
		{
			MachineView view = Open("ClassicSevens");
			ISpinResult result = null;
			view.onDisplayResult += r => result = r;
			do
			{
				Spin();
			}
			while (result.lineWinAmount < 3 * result.bet || result.bigWinType != BIG_WIN_TYPE.NONE);
			Engine.Run(0.7f);
			// Alpha below 1 shows the pay table blinking.
			Assert.True(GameObject.Find("fg_pay_table").GetComponent<SpriteRenderer>().material.color.a < 1);
			Assert.True(GameObject.Find("coin_fall").GetComponent<AudioSource>().isPlaying);
			Assert.Equal(result.lineWinAmount, Number("WinLabel"));
		}

		[Fact]
		public void ACascadeCollapsesTheWinnersRefillsAndAddsTheWinsUp()
		{
			MachineView view = Open("CascadeCharms", true);
			Tap("SackToggle"); // each first spin holds a sack, paid when the cascade ends
			List<ISpinResult> results = new List<ISpinResult>();
			List<string[][]> grids = new List<string[][]>();
			view.onDisplayResult += r =>
			{
				results.Add(r);
				// Each grid is kept as identifiers per reel and row at the moment the result is
				// shown.
				grids.Add(r.resultSet.actualSymbols.Select(reel => reel.Select(s => s.itemIdentifier).ToArray()).ToArray());
			};
			long before;
			do
			{
				results.Clear();
				grids.Clear();
				before = new Player().getBalance();
				int ended = spinsEnded;
				Tap("SpinButton");
				Until(() => spinsEnded > ended, 30, "WinBigScreen(Clone)/Close");
			}
			while (results.Count < 2);
			for (int reel = 0; reel < 5; reel++)
			{
				// Symbols of the first grid that no winning line covers. winningSymbols holds
				// (reel, row).
				List<string> kept = grids[0][reel].Where((s, row) => !results[0].lineWinsList.Any(l => l.winningSymbols.Contains(new Vector2(reel, row)))).ToList();
				// The survivors must end the reel's next column in the same order, with the refill
				// coming before them.
				Assert.Equal(kept, grids[1][reel].Skip(grids[1][reel].Length - kept.Count));
			}
			// The win label adds up every cascade step's line wins.
			Assert.Equal(results.Sum(r => r.lineWinAmount), Number("WinLabel"));
			// The sack is paid with the last step, and the whole cascade is charged 25 once.
			Assert.True(results.Last().flyingSackWinAmount > 0);
			Assert.Equal(before - 25 + results.Last().winAmount, new Player().getBalance());
		}
		[Fact]
		public void BetsStayWithinTheLevelsBetsAutoSpinRunsUntilStoppedAndATapStopsTheReels()
		{
			Open("FrogTreasure");
			// The first spin runs its full length and is timed. The second is stopped by a tap 0.5
			// s in and must end sooner.
			float started = Time.time;
			Spin();
			float spinTime = Time.time - started;
			started = Time.time;
			Tap("SpinButton");
			Engine.Run(0.5f);
			Tap("SpinButton");
			Until(() => spinsEnded == 2);
			Assert.True(Time.time - started < spinTime);

			// Level 2 offers bets 1 and 5: 5 is the top (5 x 25 = 125), one step down is 1, and
			// the max bet is index 1.
			Assert.Equal(2, new Player().getLevel());
			Tap("BetUpButton");
			Assert.False(Commands.Tap("BetUpButton")); // level 2's top bet: the button ignores the tap
			Assert.Equal("5", World.Text("BetLabel"));
			Assert.Equal("125", World.Text("TotalBetLabel"));
			Tap("BetDownButton");
			Assert.Equal("1", World.Text("BetLabel"));
			Tap("MaxBetButton");
			Assert.Equal(1, new Player().getLastBetIndex());

			// Holding the spin button 1.1 s starts auto spin, which runs until the button is
			// tapped again.
			tk2dUIItem spinButton = GameObject.Find("SpinButton").GetComponent<tk2dUIItem>();
			spinButton.SimulateDown();
			Engine.Run(1.1f);
			spinButton.SimulateUp();
			Until(() => spinsEnded >= 5);
			Tap("SpinButton");
			int ended = spinsEnded;
			Run(() => false, 10);
			// After the stop, at most the spin already running may still end.
			Assert.InRange(spinsEnded, ended, ended + 1);
		}
		[Fact]
		public void AScatterWinsFreeSpinsThatAreNotCharged()
		{
			MachineView view = Open("FrogTreasure", true);
			List<ISpinResult> results = new List<ISpinResult>();
			view.onDisplayResult += r => results.Add(r);
			Tap("ScatterToggle");
			// SpinButton is passed as a button to keep tapping, so spins go on until the scatter
			// screen shows.
			Until(() => GameObject.Find("WinScatterScreen(Clone)") != null, 60, "SpinButton");
			// Toggled off so the free spins are not forced to scatter again.
			Tap("ScatterToggle");
			// Keeps only the scatter spin's result.
			results.RemoveRange(0, results.Count - 1);
			Assert.Equal(results[0].freeSpins.ToString(), World.Text("WinScatterScreen(Clone)/FreeSpins"));
			Assert.Equal(results[0].freeSpins.ToString(), World.Text("FreeSpins/Amount"));
			// A missing object converts to false, so the spin button is gone during free spins.
			Assert.False(GameObject.Find("SpinButton"));
			long balance = new Player().getBalance();
			Tap("WinScatterScreen(Clone)/Close");
			// Results 1 and 2 are free spins. They only add their wins and are reported with
			// total_bet "0".
			Until(() => results.Count == 3, 60, "WinBigScreen(Clone)/Close");
			Assert.Equal(balance + results[1].winAmount + results[2].winAmount, new Player().getBalance());
			Assert.Equal(2, World.Server.Reports("SPIN").Count(r => r.Field("device_id") == new Player().getDeviceId() && r.Field("total_bet") == "0"));
			Assert.Contains(World.Server.Reports("SCATTER"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("free_spins") == results[0].freeSpins.ToString());
		}

		[Fact]
		public void WildsStickDuringFreeSpins()
		{
			MachineView view = Open("FrogTreasure", true);
			Machine machine = UnityEngine.Object.FindObjectOfType<Machine>();
			List<ISpinResult> results = new List<ISpinResult>();
			int stuck = 0;
			view.onDisplayResult += r =>
			{
				results.Add(r);
				// Largest number of stuck wilds seen at any result display.
				stuck = Math.Max(stuck, machine.StickyWildSymbols.Count);
			};
			Tap("ScatterToggle");
			Tap("WildToggle");
			Tap("SpinButton");
			Until(() => GameObject.Find("WinScatterScreen(Clone)") != null);
			Tap("ScatterToggle");
			Tap("WildToggle");
			Tap("WinScatterScreen(Clone)/Close");
			Until(() => results.Count == 4, 120, "WinBigScreen(Clone)/Close");
			// Wild positions in the first three rows of each reel. Non-wilds map to (-1, -1) and
			// are dropped.
			Func<ISpinResult, IEnumerable<Vector2>> wilds = r => r.resultSet.actualSymbols.SelectMany((reel, x) => reel.Take(3).Select((s, y) => s.symbolIdentifier == (int)OddsData.SYMBOLS.WILD ? new Vector2(x, y) : new Vector2(-1, -1))).Where(v => v.x >= 0);
			// Every wild of one free spin is still a wild in the next.
			for (int i = 1; i + 1 < results.Count; i++)
				Assert.Empty(wilds(results[i]).Except(wilds(results[i + 1])));
			Assert.True(stuck > 0);
		}
		[Fact]
		public void ABigWinShowsThePandaScreenOfItsSizeThenTheReelsGoOn()
		{
			MachineView view = Open("PandaJungle", true);
			ISpinResult result = null;
			view.onDisplayResult += r => result = r;
			Tap("WildToggle");
			Until(() => result != null && result.bigWinType != BIG_WIN_TYPE.NONE, 120, "SpinButton");
			WinScreensDefinitions screens = UnityEngine.Object.FindObjectOfType<MachineSettings>().WIN_SCREENS_DEFINITIONS;
			// Any big win type other than BIG_WIN and MEGA_WIN picks the ultra screen.
			string screen = (result.bigWinType == BIG_WIN_TYPE.BIG_WIN ? screens.bigWinScreen : result.bigWinType == BIG_WIN_TYPE.MEGA_WIN ? screens.megaWinScreen : screens.ultraWinScreen).mainPrefab + "(Clone)";
			Assert.StartsWith("Panda", screen);
			Until(() => GameObject.Find(screen) != null);
			// Gives the amount's count-up time to finish before the text is compared.
			Engine.Run(7.5f);
			Assert.Equal(Tools.getNumericFormatString(result.winAmount), GameObject.Find(screen + "/WinAmount").GetComponent<TMPro.TextMeshPro>().text);
			Tap(screen + "/Collect");
			Until(() => spinsEnded > 0);
		}
		[Fact]
		public void TheJackpotRisesIsKeptAndAJackpotWinPaysItAndResetsIt()
		{
			// The jackpot is stored before the machine is built, so loading must read it back
			// without losing range.
			World.Fresh(true);
			new MachineData("FrogTreasure").Jackpot = 3000000000; // kept from earlier play, past int's range
			FirstScene.Build("FrogTreasure");
			Engine.Run(1);
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			view.onSpinEnd += () => spinsEnded++;
			Run(() => false, 2, "PuzzleBag(Clone)/ScreenButton");
			ISpinResult result = null;
			view.onDisplayResult += r => result = r;
			long jackpot = Number("JackpotLabel");
			// Over three seconds the jackpot rises, and the shown value is written back to the
			// machine data.
			Engine.Run(3);
			Assert.True(Number("JackpotLabel") > jackpot);
			Assert.Equal(Number("JackpotLabel"), new MachineData("FrogTreasure").Jackpot);
			long balance = new Player().getBalance();
			Tap("JackpotToggle");
			Tap("SpinButton");
			Until(() => GameObject.Find("JackpotWinScreen(Clone)") != null);
			// A jackpot win resets the stored jackpot to 50000.
			Assert.Equal(50000, new MachineData("FrogTreasure").Jackpot);
			Engine.Run(1);
			Assert.Equal(Tools.getNumericFormatString(result.jackpotWin), World.Text("JackpotWinScreen(Clone)/WinAmount"));
			Until(() => spinsEnded == 1, 60, "JackpotWinScreen(Clone)/Close", "WinBigScreen(Clone)/Close");
			Assert.Equal(balance - 25 + result.winAmount, new Player().getBalance());
			// The paid jackpot exceeds the value read earlier because it kept rising.
			Assert.True(result.winAmount >= result.jackpotWin && result.jackpotWin > jackpot);
		}
		[Fact]
		public void ALevelUpFliesXpStarsShowsItsScreenPaysTheBonusAndUnlocksABet()
		{
			Open("FrogTreasure", true);
			int level = new Player().getLevel();
			Tap("LevelUp");
			Tap("SpinButton");
			Assert.NotNull(GameObject.Find("ExperienceGainStar(Clone)"));
			Until(() => GameObject.Find("LevelUpScreen(Clone)") != null);
			long balance = new Player().getBalance();
			Tap("LevelUpScreen(Clone)");
			Assert.Equal(Tools.getNumericFormatString(LevelComponent.getLevelUpBonus(level)), World.Text("LevelUpScreen(Clone)/Bonus"));
			Tap("LevelUpScreen(Clone)/Close");
			Until(() => spinsEnded == 1);
			Assert.Contains(World.Server.Reports("LEVEL_UP"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("level") == level.ToString());
			Until(() => World.Server.Reports("INTERSTITIAL_SHOWN").Any(r => r.Field("device_id") == new Player().getDeviceId() && r.Field("placement") == "Level Up"));
			Assert.Contains(World.Server.Requests("getpromotionbyplacement"), r => r.Field("deviceId") == new Player().getDeviceId() && r.Field("placement") == "Level Up");
			Assert.Equal(level + 1, new Player().getLevel());
			Assert.Equal(balance + LevelComponent.getLevelUpBonus(level), new Player().getBalance());
			Assert.Equal((level + 1).ToString(), World.Text("LevelLabel"));
			Assert.NotNull(GameObject.Find("SparkelsOnBetUp(Clone)"));
			Tap("MaxBetButton");
			Assert.Equal(LevelComponent.getMaxBetForLevel(level + 1).ToString(), World.Text("BetLabel"));
		}
		[Fact]
		public void AFlyingSackIsCaughtAndItsWinAdded()
		{
			MachineView view = Open("FrogTreasure", true);
			ISpinResult result = null;
			view.onDisplayResult += r => result = r;
			long balance = new Player().getBalance();
			Tap("SackToggle");
			Tap("SpinButton");
			Until(() => GameObject.Find("flyingSackScreen(Clone)") != null);
			Tap("flyingSackScreen(Clone)/Sack"); // before it flies: no catch yet
			Tap("SackToggle");
			// After two seconds the sack flies, and a tap catches it.
			Engine.Run(2);
			Tap("flyingSackScreen(Clone)/Sack");
			Until(() => spinsEnded == 1, 30, "WinBigScreen(Clone)/Close");
			Assert.True(result.flyingSackWinAmount > 0);
			Assert.Equal(result.lineWinAmount + result.flyingSackWinAmount, Number("WinLabel"));
			Assert.Contains(World.Server.Reports("FLYING_SACK"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("win") == result.flyingSackWinAmount.ToString());
			Assert.Equal(balance - 25 + result.winAmount, new Player().getBalance());
		}

		[Fact]
		public void TheDebugMenuGivesAndTakesCoinsFillsTheLevelAndForcesABonus()
		{
			MachineView view = Open("FrogTreasure", true);
			ISpinResult result = null;
			view.onDisplayResult += r => result = r;
			long balance = new Player().getBalance();
			Tap("MoreCoins");
			// MoreCoins adds a quarter and LoseCoins takes a tenth, both with integer division.
			// For example, 1,000 becomes 1,250, then 1,125.
			Assert.Equal(balance + balance / 4, new Player().getBalance());
			balance = new Player().getBalance();
			Tap("LoseCoins");
			Assert.Equal(balance - balance / 10, new Player().getBalance());
			Tap("LevelUp");
			Assert.True(LevelComponent.shouldLevelUp(new Player()));
			Tap("BonusToggle");
			Tap("SpinButton");
			Until(() => result != null);
			Assert.True(result.hasBonus);
			// Bonus win = score x multiplier x bet.
			Assert.Equal(result.bonusResult.bonusScore * result.bonusResult.bonusMultiplier * result.bet, result.bonusResult.bonusWin);
			Until(() => World.Server.Reports("BONUS").Any(r => r.Field("device_id") == new Player().getDeviceId()));
			Until(() => GameObject.Find("SkipBonus") != null);
			Tap("SkipBonus");
			Assert.Equal(Tools.getNumericFormatString(result.bonusResult.bonusWin), World.Text("WinBonusScreen(Clone)/BonusWin"));
		}

		[Fact]
		public void OddsStayBuiltInWhenTheServerFailsAndComeFromItsGameConstantsOtherwise()
		{
			World.Start("FrogTreasure");
			OddService odds = new OddService(true, MachineTableType.TABLE_3X5, MachineType.VIDEO, false, false, UnityEngine.Object.FindObjectOfType<MachineSettings>().HEIGHT_CONFIGURATION);
			SpinCounters freeSpins = new SpinCounters { CurrentFreeSpins = 1 };
			// Probability of the wild in the first odds table while one free spin is current.
			Func<int> freeSpinWildOdds = () => odds.getCurrentOdds(freeSpins).Odds[0].odds.Find(o => o.symbolType == OddsData.SYMBOLS.WILD).probability;
			string dataFolder = World.Server.DataFolder;
			// With the request failing, the built-in DEFAULT odds stay, with a wild weight of 16.
			World.Server.DataFolder = "/nonexistent";
			odds.pollOdds(new Player(), 25);
			Engine.Run(1);
			World.Server.DataFolder = dataFolder;
			Assert.Equal("DEFAULT", odds.getOddsId());
			Assert.Equal(16, freeSpinWildOdds());
			// A good answer switches to the server's odds id and its wild weight of 24.
			odds.pollOdds(new Player(), 25);
			Engine.Run(1);
			Assert.Equal("standin_VIDEO_TABLE_3X5", odds.getOddsId());
			Assert.Equal(24, freeSpinWildOdds());
			// An answer with a cut-short weight list is dropped entirely, and even after server
			// odds were in use the odds fall back to DEFAULT.
			World.Server.DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName; // an answer whose free spins' weights are cut short
			System.IO.File.WriteAllText(System.IO.Path.Combine(World.Server.DataFolder, "odds.json"), System.IO.File.ReadAllText(System.IO.Path.Combine(dataFolder, "odds.json")).Replace("15, 15, 24, 5]", "15]"));
			odds.pollOdds(new Player(), 25);
			Engine.Run(1);
			World.Server.DataFolder = dataFolder;
			Assert.Equal("DEFAULT", odds.getOddsId());
			Assert.Equal(16, freeSpinWildOdds());
			// The odds request carries the table type and the line count.
			Assert.Contains(World.Server.Requests("getgameconstants"), r => r.Field("machineTableType") == "TABLE_3X5" && r.Field("lines") == "25");
		}
		/// <summary>
		/// Each machine's close button and the time its animation needs before that button works.
		/// </summary>
		[Theory]
		[InlineData("FrogTreasure", "WinBigScreen(Clone)/Close", 12)]
		[InlineData("PandaJungle", "PandaUltraWinScreen(Clone)/Collect", 7.5f)]
		public void AMegaOrUltraWinScreenGoesOnThroughItsAnimationEventsAndCloses(string tag, string close, float seconds)
		{
			Open(tag);
			bool closed = false;
			// Shows an ultra win of 5000 directly, so the callback must fire only through the
			// close tap.
			BigWinScreenFactory.Create(UnityEngine.Object.FindObjectOfType<MachineSettings>(), BIG_WIN_TYPE.ULTRA_WIN, 5000, GameObject.Find("stage(Clone)")).Show(() => closed = true);
			Engine.Run(seconds);
			Tap(close);
			Assert.True(closed);
		}
	}
}
