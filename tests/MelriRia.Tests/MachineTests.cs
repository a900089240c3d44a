using System;
using System.Linq;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MelriRia.Tests
{
	public class MachineTests
	{
		int spinsEnded;

		// Opens the machine as the first stage (no lobby) and closes the sale promo and interstitial the game shows at start.
		MachineView Open(string tag)
		{
			World.Start(tag);
			MachineView view = UnityEngine.Object.FindObjectOfType<MachineView>();
			view.onSpinEnd += () => spinsEnded++;
			Run(() => false, 2);
			return view;
		}

		// Runs frames until the condition holds, closing the ad screens that pop up meanwhile.
		static bool Run(Func<bool> condition, float seconds = 30)
		{
			return Engine.RunUntil(() =>
			{
				foreach (string ad in new[] { "SalePromoScreen(Clone)/Close", "InterstitialScreen(Clone)/Close", "SinglePackScreen(Clone)/Close" })
					Commands.Tap(ad);
				return condition();
			}, seconds);
		}

		static void Tap(string name)
		{
			Assert.True(Commands.Tap(name), "nothing to tap at " + name);
		}

		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
		}

		static long Number(string name)
		{
			return long.Parse(Text(name).Replace(",", ""));
		}

		void Spin(string button = "SpinButton")
		{
			int ended = spinsEnded;
			Tap(button);
			Assert.True(Run(() => spinsEnded > ended));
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
			Assert.NotNull(GameObject.Find("DebugMenu(Clone)"));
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
			do
			{
				before = new Player().getBalance();
				linesShown = 0;
				Spin();
			}
			while (result.lineWinsList.Count < 2 || result.winAmount != result.lineWinAmount);
			Assert.All(result.lineWinsList, l => Assert.Equal(payTable.tableData[(int)l.symbolType][l.winningSymbols.Count - 1] * result.bet, l.winAmount));
			Assert.Equal(result.lineWinsList.Count, linesShown);
			Assert.Equal(result.lineWinAmount, Number("WinLabel"));
			Assert.Equal(before - 25 + result.winAmount, new Player().getBalance());
			Assert.Contains(World.Server.Reports("SPIN"), r => r.Field("device_id") == new Player().getDeviceId() && r.Field("total_bet") == "25" && r.Field("win_amount") == result.winAmount.ToString());
		}
	}
}
