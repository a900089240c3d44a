using System;
using System.Collections.Generic;
using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MelriRia.Tests
{
	// The side experiences as their machines turn them on: the puzzle and the symbol side bar on FrogTreasure, the wild dragon on PandaJungle.
	public class SideExperienceTests
	{
		// The ad screens and win screens that pop up, the puzzle bag the first visit opens and the puzzle's collect button.
		static readonly string[] Closes = { "SalePromoScreen(Clone)/close", "InterstitialScreen(Clone)/close", "RateWindow(Clone)/close", "PuzzleBag(Clone)/ScreenButton",
			"PuzzleBag(Clone)/Frame/CollectMenu/Collect", "PandaBigWinScreen(Clone)/Collect", "PandaMegaWinScreen(Clone)/Collect", "PandaUltraWinScreen(Clone)/Collect" };
		/// <summary>
		/// Every result shown since Open. It is never cleared within a test.
		/// </summary>
		readonly List<ISpinResult> results = new List<ISpinResult>();
		int spinsEnded;

		// Opens the machine as the first stage, with the player's data kept so far (PlayerPrefs) set first.
		MachineView Open(string tag, params (string key, string value)[] kept)
		{
			// PlayerPrefs are set after the reset and before the build, so the machine reads them
			// when it loads.
			World.Fresh();
			foreach ((string key, string value) in kept)
				PlayerPrefs.SetString(key, value);
			FirstScene.Build(tag);
			Engine.Run(1);
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			view.onSpinEnd += () => spinsEnded++;
			view.onDisplayResult += r => results.Add(r);
			// Three seconds spent only closing what pops up at start.
			Until(() => false, 3);
			return view;
		}

		// Runs until the condition holds, tapping (once they have started) the buttons that close what pops up meanwhile.
		static bool Until(Func<bool> condition, float seconds = 60)
		{
			HashSet<GameObject> started = new HashSet<GameObject>();
			return Engine.RunUntil(() =>
			{
				foreach (string name in Closes)
				{
					// The name splits at the first '/'. The screen is found by name and the rest
					// of the path through its transform, so deeper paths like
					// Frame/CollectMenu/Collect work. Only active buttons are tapped.
					GameObject screen = GameObject.Find(name.Remove(name.IndexOf('/')));
					Transform button = screen == null ? null : screen.transform.Find(name.Substring(name.IndexOf('/') + 1));
					if (button != null && button.gameObject.activeInHierarchy && !started.Add(button.gameObject))
						Commands.Tap(name);
				}
				return condition();
			}, seconds);
		}

		void Spin()
		{
			int ended = spinsEnded;
			Engine.Step();
			Assert.True(Commands.Tap("SpinButton"));
			Assert.True(Until(() => spinsEnded > ended), Commands.Show());
		}

		static long WinLabel()
		{
			return long.Parse(GameObject.Find("WinLabel").GetComponent<tk2dTextMesh>().text.Replace(",", ""));
		}

		[Fact]
		public void TenPuzzlePiecesLandOnSymbolsFlyIntoTheFrameAndPayTheRewardOnce()
		{
			MachineView view = Open("FrogTreasure");
			PuzzleBag bag = UnityEngine.Object.FindObjectOfType<PuzzleBag>();
			List<int> onReels = new List<int>(), inFrame = new List<int>();
			// Counts pieces sitting under a Symbol, meaning those on the reels.
			view.onDisplayResult += r => onReels.Add(UnityEngine.Object.FindObjectsOfType<PuzzlePiece>().Count(p => p.transform.parent.GetComponentInParent<Symbol>()));
			view.onSpinEnd += () => inFrame.Add(bag.currentPieces);
			long balance = new Player().getBalance();
			for (int i = 0; i < 10; i++)
				Spin();
			Assert.Equal(Enumerable.Repeat(1, 10), onReels);
			// The frame fills from 1 to 9 and empties on the tenth piece.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 }, inFrame);
			long reward = 10 * 25 / 10; // a tenth of the bets spun while collecting
			Assert.Equal(new long[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, reward }, results.Select(r => r.sideExperincesWins));
			Assert.Equal(results.Last().lineWinAmount + reward, WinLabel());
			// Ten spins charged at 25 each.
			Assert.Equal(balance - 10 * 25 + results.Sum(r => r.winAmount), new Player().getBalance());
			Assert.Contains(World.Server.Reports("PUZZLE"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("eventType") == "COMPLETE" && r.Field("reward") == reward.ToString());
		}

		[Fact]
		public void TheWildDragonBurnsSymbolsIntoWildsThatPay()
		{
			MachineView view = Open("PandaJungle");
			List<Symbol> burnt = null;
			List<string> shown = null;
			view.onWin += w =>
			{
				WildDragonSideExperienceWin dragon = w as WildDragonSideExperienceWin;
				// Keeps the last dragon win. Sprite names are taken at win time, before the burnt
				// symbols turn wild.
				burnt = dragon == null ? burnt : dragon.getSymbolsSideExperienceData().Select(d => d.symbol).ToList();
				shown = dragon == null ? shown : burnt.Select(s => s.sprite.spriteName).ToList();
			};
			long balance;
			do
			{
				balance = new Player().getBalance();
				Spin();
			}
			while (burnt == null);
			ResultSymbolData[] turned = results.Last().resultSet.actualSymbols.SelectMany(reel => reel).Where(s => s.sideExperiences.Any()).ToArray();
			Assert.Equal(burnt.Count, turned.Length);
			Assert.All(turned, s => Assert.Equal("WILD", s.itemIdentifier));
			// At win time no burnt symbol shows the wild yet. Once the spin ends, all of them do.
			Assert.DoesNotContain("panda_wild", shown);
			Assert.All(burnt, s => Assert.Equal("panda_wild", s.sprite.spriteName));
			Assert.NotEmpty(UnityEngine.Object.FindObjectOfType<WildDragonAnimationController>()._dragonJaw.GetComponentsInChildren<ParticleSystem>(true));
			Assert.True(results.Last().lineWinAmount > 0);
			Assert.Equal(balance - 25 + results.Last().winAmount, new Player().getBalance());
		}

		[Fact]
		public void CollectedSymbolsFillTheBarKeptPerMachineAndAFullBarPaysOnce()
		{
			string tag = "FrogTreasure";
			// Counter and reward both start at 748 of 750, so collecting two more symbols fills
			// the bar.
			Open(tag, (SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + tag, "748"), (SymbolSideBarSideExperience.CURRENT_REWARD_STRING + tag, "748"));
			string target = PlayerPrefs.GetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + tag);
			Assert.Equal("748 / <color=yellow>750</color>", GameObject.Find("SymbolSideBarPrefab(Clone)/Progress").GetComponent<tk2dTextMesh>().text);
			long balance = new Player().getBalance();
			while (GameObject.Find("SymbolSideBarWinScreen(Clone)") == null)
			{
				int ended = spinsEnded;
				Engine.Step();
				Commands.Tap("SpinButton");
				// Stops on a spin end or the win screen, since the screen can appear before its
				// spin ends.
				Until(() => spinsEnded > ended || GameObject.Find("SymbolSideBarWinScreen(Clone)") != null);
			}
			long reward = results.Last().sideExperincesWins;
			Assert.Equal(748 + results.Sum(r => r.resultSet.actualSymbols.SelectMany(reel => reel).Count(s => s.sideExperiences.OfType<SymbolSideBarSideExperienceData>().Any())), reward); // ceil(1% of the bet) a symbol
			Assert.Equal(Tools.getNumericFormatString(reward), GameObject.Find("SymbolSideBarWinScreen(Clone)/Score").GetComponent<tk2dTextMesh>().text);
			Engine.Step();
			Commands.Tap("SymbolSideBarWinScreen(Clone)/Collect");
			// Waits until the spin of the last result has ended.
			Until(() => spinsEnded == results.Count);
			Assert.Equal(results.Last().lineWinAmount + reward, WinLabel());
			Assert.Equal(balance - 25 * results.Count + results.Sum(r => r.winAmount), new Player().getBalance());
			// A full bar resets the count and picks a different symbol to collect.
			Assert.Equal("0", PlayerPrefs.GetString(SymbolSideBarSideExperience.NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + tag));
			Assert.NotEqual(target, PlayerPrefs.GetString(SymbolSideBarSideExperience.CURRENT_SYMBOL_TO_COLLECT + tag));
		}
	}
}
