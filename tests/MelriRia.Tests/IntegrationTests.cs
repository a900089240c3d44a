using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace MelriRia.Tests
{
	// Parts that cross areas, run together: stages, machines, bonus games, store and ads.
	public class IntegrationTests
	{
		static bool Reported(string tag)
		{
			return World.Server.Reports(tag).Any(r => r.Field("device_id") == new Player().getDeviceId());
		}

		static int Slides()
		{
			return World.Server.Requests("getSlidingAd").Count(r => r.Field("deviceId") == new Player().getDeviceId());
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so these start empty in each.
		/// </summary>
		ISpinResult result;
		int spins;

		// The first stage after its start, with the ad screens it shows at start closed.
		void Start(string stage, bool development = false)
		{
			World.Start(stage, development);
			Watch();
			MachineTests.Run(() => false, 2, "PuzzleBag(Clone)/ScreenButton");
		}

		// Keeps the machine's spin results and counts its spin ends.
		void Watch()
		{
			// A MachineView must exist by now, so Watch is called only once the machine is loaded.
			MachineView view = Object.FindObjectOfType<MachineView>();
			view.onDisplayResult += r => result = r;
			view.onSpinEnd += () => spins++;
		}

		// LobbyGUI swaps stage prefabs; the Unicorn lobby goes through the StageLoader, into PandaJungle's scene and back
		// to its prefab (a special gift of 2 levels unlocks PandaJungle at level 3). The machine's BACK button returns, after asking when puzzle pieces would be lost.
		[Theory]
		[InlineData("Lobby", "FrogTreasure")]
		[InlineData("UnicornLobby", "PandaJungle")]
		public void ALobbyOpensAMachineThatSpinsAndGoesBack(string lobby, string machine)
		{
			AdsTests.StartWithAds(lobby, "\"levelsgift\": \"1\"", "\"levelsgift\": \"2\"");
			Debug.isDebugBuild = true; // a development build, for the debug menu
			Commands.Tap(machine);
			Engine.Run(2);
			Commands.Tap("play"); // the Unicorn lobby's
			// RunUntil tells whether the loading screen appeared within 2 seconds. Only the
			// Unicorn lobby goes through the StageLoader.
			Assert.Equal(lobby == "UnicornLobby", Engine.RunUntil(() => Object.FindObjectOfType<LoadingScreen>() != null, 2)); // the StageLoader's
			MachineTests.Until(() => Object.FindObjectOfType<MachineView>() != null);
			Assert.Equal(machine, AppEnvironment.instance.getStageName());
			Watch();
			long balance = new Player().getBalance();
			MachineTests.Run(() => false, 2, "PuzzleBag(Clone)/ScreenButton");
			Commands.Tap("SpinButton");
			MachineTests.Until(() => spins == 1);
			// The bet is 25, so a spin that wins nothing leaves the balance 25 lower.
			Assert.Equal(balance - 25 + result.winAmount, new Player().getBalance());
			Commands.Tap("MoreGamesButton");
			Engine.Run(1);
			// Tap tells whether the button was found. Only FrogTreasure holds puzzle pieces that
			// would be lost, so only it asks.
			Assert.Equal(machine == "FrogTreasure", Commands.Tap("Dialog(Clone)/button1")); // leaving with puzzle pieces asks first
			MachineTests.Until(() => Object.FindObjectOfType<Lobby>() != null && Object.FindObjectOfType<Machine>() == null);
			Assert.Equal(lobby, AppEnvironment.instance.getStageName());
			// The lobby's label must show the balance changed by the spin.
			Assert.Equal(Tools.getNumericFormatString(new Player().getBalance()), World.Text("balance"));
			Assert.Null(Object.FindObjectOfType<DebugMenu>()); // gone with its machine
			Assert.Null(Object.FindObjectOfType<LoadingScreen>());
			Assert.Null(Object.FindObjectOfType<StageLoader>());
		}

		// BONUS symbols start FrogTreasure's bonus game, during which the sliding ad waits; its end shows WinBonusScreen
		// with the bonus win, which is added; then the sliding ad comes back.
		[Fact]
		public void BonusSymbolsStartTheBonusGameWhoseWinIsShownAndAdded()
		{
			Start("FrogTreasure", true);
			long balance = new Player().getBalance();
			int slides = Slides();
			Commands.Tap("BonusToggle");
			Commands.Tap("SpinButton");
			MachineTests.Until(() => GameObject.Find("bonus(Clone)") != null);
			Engine.Run(120);
			// No sliding ad is fetched during the bonus game, even after two minutes.
			Assert.Equal(slides, Slides());
			GameObject bonus = GameObject.Find("bonus(Clone)");
			// There are at most 100 taps, each on the first enabled button, until the bonus game
			// closes.
			for (int i = 0; i < 100 && bonus; i++)
			{
				bonus.GetComponentsInChildren<tk2dUIItem>().FirstOrDefault(b => b.enabled)?.SimulateClick();
				Engine.Run(0.5f);
			}
			MachineTests.Until(() => GameObject.Find("WinBonusScreen(Clone)") != null);
			Assert.Equal(Tools.getNumericFormatString(result.bonusResult.bonusWin), World.Text("WinBonusScreen(Clone)/BonusWin"));
			Commands.Tap("WinBonusScreen(Clone)/Close");
			MachineTests.Until(() => spins == 1, 60, "WinBigScreen(Clone)/Close");
			Assert.Equal(balance - 25 + result.winAmount, new Player().getBalance());
			Engine.Run(120);
			Assert.True(Slides() > slides);
		}

		// A spin that cannot be paid reports NO_MORE_COINS and shows getdynamicnomorecoins.php's offer and the "NoMoreCoins"
		// promotion; their packs (paid by the test) are added, and the offer's store strip opens the coin store.
		[Fact]
		public void ASpinThatCannotBePaidOffersTheServersPacks()
		{
			Start("FrogTreasure", true);
			// The taps bring the balance below the spin's cost, so the next spin cannot be paid.
			for (int i = 0; i < 70; i++)
				Commands.Tap("LoseCoins");
			long balance = new Player().getBalance();
			Commands.Tap("SpinButton");
			Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SinglePackScreen>() != null && GameObject.Find("UIItem(Clone)") != null, 10));
			Assert.True(Reported("NO_MORE_COINS"));
			Unibiller.PayNextPurchaseForTest("receipt");
			Assert.True(Commands.Tap("UIItem(Clone)#2")); // after the background and the store strip
			Engine.Run(1);
			Assert.Equal(balance + 100000, new Player().getBalance()); // 25,000 coins and 75,000 free
			Assert.Equal("DYNAMIC_NO_MORE_COINS", World.Server.Reports("PURCHASE").Last().Field("source"));
			Unibiller.PayNextPurchaseForTest("receipt");
			Commands.Tap("SinglePackScreen(Clone)/buy");
			Engine.Run(1);
			// The two packs add up: 100,000 from the first plus 125,000 from this one gives
			// 225,000.
			Assert.Equal(balance + 225000, new Player().getBalance()); // 25,000 coins and 100,000 free
			Assert.Equal("SINGLE_PACK", World.Server.Reports("PURCHASE").Last().Field("source"));
			Commands.Tap("UIItem(Clone)#1"); // the offer's store strip
			Engine.Run(1);
			Assert.True(CoinStoreManager.instance.isCoinStoreOpen);
			Commands.Tap("CoinStoreScreen(Clone)/close");
		}

		// The machine's sale promo (shown at start) opens the coin store, whose purchase (paid by the test) is added;
		// closing the store closes the promo.
		[Fact]
		public void TheMachinesSalePromoOpensTheStoreWhosePurchaseIsAdded()
		{
			World.Start("FrogTreasure");
			long balance = new Player().getBalance();
			Commands.Tap("SalePromoScreen(Clone)/buy");
			Engine.Step();
			Unibiller.PayNextPurchaseForTest("receipt");
			Commands.Tap("CoinStoreScreen(Clone)/buy"); // its default pack: 100,000 coins and 400,000 free
			Engine.Run(1);
			Assert.Equal(balance + 500000, new Player().getBalance());
			Assert.Equal(Tools.getNumericFormatString(balance + 500000), World.Text("BalanceLabel"));
			Commands.Tap("CoinStoreScreen(Clone)/close");
			Engine.Run(1);
			Assert.Null(Object.FindObjectOfType<SalePromoScreen>());
		}

		// With no lobby, the machine's MORE GAMES button shows getmoregames.php's tiles.
		[Fact]
		public void WithoutALobbyTheMachineShowsMoreGames()
		{
			Start("FrogTreasure");
			// Without a lobby the button offers more games. With one, the same button returns to
			// the lobby.
			Assert.Equal("MORE GAMES", World.Text("MoreGamesButton/Label"));
			Commands.Tap("MoreGamesButton");
			MachineTests.Until(() => Object.FindObjectOfType<MoreGamesTile>() != null);
			Assert.Equal(3, Object.FindObjectsOfType<MoreGamesTile>().Length);
		}

		// A big win is reported and logged to UniRate; at the fifth event, the machine shows its RateWindow.
		[Fact]
		public void ABigWinAfterFourRateEventsBringsTheRateWindow()
		{
			Start("FrogTreasure", true);
			int bigWins = 0;
			Object.FindObjectOfType<MachineView>().onWin += w => bigWins += w.getWinType() == WIN_TYPE.BIG_WIN ? 1 : 0;
			for (int i = 0; i < 4; i++)
				UniRate.Instance.LogEvent(true);
			Commands.Tap("WildToggle");
			MachineTests.Until(() => Object.FindObjectOfType<RateWindow>() != null, 120, "SpinButton", "WinBigScreen(Clone)/Close");
			// The window comes at the first big win, so exactly one is counted.
			Assert.Equal(1, bigWins);
			Assert.True(Reported("BIG_WIN"));
		}
	}
}
