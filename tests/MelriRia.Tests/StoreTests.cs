using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using MelriRiaHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace MelriRia.Tests
{
	public class StoreTests
	{
		// The lobby after its start (the server's store layout set meanwhile), with the day's sale promo closed.
		static void Lobby(string storeType = null)
		{
			// The server is shared by all tests, so the layout is set only while the lobby starts
			// and is cleared even if the start throws. Otherwise later tests would get this
			// layout.
			World.Server.StoreType = storeType;
			try
			{
				World.Start("Lobby");
			}
			finally
			{
				World.Server.StoreType = null;
			}
			// Closed here so tests start from the bare lobby. SalePromoShowsOnceADay starts the
			// world itself to keep the promo.
			Commands.Tap("SalePromoScreen(Clone)/close");
		}

		// Taps a button that opens a screen, whose Start comes with the next frame.
		static void Open(string button)
		{
			Assert.True(Commands.Tap(button));
			// Without this step the screen's Start hasn't run and its texts and buttons aren't
			// filled in.
			Engine.Step();
		}

		// Taps a buy button, paid by the test.
		static void Buy(string buyButton)
		{
			// Without this the billing answers unpaid, as the first attempt in
			// StoreBuysThroughBilling shows.
			Unibiller.PayNextPurchaseForTest("receipt");
			Commands.Tap(buyButton);
			Engine.Run(1);
		}

		static string Source()
		{
			return World.Server.Reports("PURCHASE").Last().Field("source");
		}

		[Fact]
		public void StoreBuysThroughBillingAndAPaidPurchaseAddsCoinsReportsAndValidates()
		{
			// Counted before the lobby starts, since the shared server keeps earlier tests'
			// requests.
			int validations = World.Server.Requests("validatepurchase").Count;
			Lobby();
			Open("store");
			Assert.Equal("500,000", World.Text("pack3/total")); // getcoinstore.php's coins and free coins
			Assert.NotNull(GameObject.Find("pack3/selector")); // its default pack
			Commands.Tap("pack2");
			Commands.Tap("CoinStoreScreen(Clone)/buy"); // billing answers unpaid: an alert and no coins
			Engine.Run(0.5f);
			Assert.Equal("Please check your \ninternet connection", World.Text("Alert(Clone)/message"));
			Commands.Tap("Alert(Clone)/button1");
			// The start balance, unchanged by the unpaid attempt.
			Assert.Equal(11000, new Player().getBalance());
			Buy("CoinStoreScreen(Clone)/buy");
			// 11,000 at the start plus 1,500,000 for pack2 gives 1,511,000.
			Assert.Equal("1,511,000", World.Text("balance"));
			Request report = World.Server.Reports("PURCHASE").Last();
			Assert.Equal(("com.lanvirel.melriria.coinpack2", "1500000", "receipt"), (report.Field("packID"), report.Field("coins"), report.Field("reciept")));
			Assert.Equal(validations + 1, World.Server.Requests("validatepurchase").Count);
			Assert.Contains(("In-App-Purchase", "49.99", "USD"), AppsFlyer.Tracked); // validatepurchase.php found it valid
			Commands.Tap("CoinStoreScreen(Clone)/close");
			Assert.False(CoinStoreManager.instance.isCoinStoreOpen);
		}

		[Fact]
		public void ServerPicksTheHorizontalOffersOrOneClickLayout()
		{
			Lobby("HORIZONTAL_OFFERS_STORE_TYPE");
			Open("store");
			Assert.Equal("1,250,000", World.Text("HorizontalOffersCoinStoreScreen(Clone)/pack2/free"));
			Commands.Tap("pack2");
			Buy("HorizontalOffersCoinStoreScreen(Clone)/buy");
			Assert.Equal(1511000, new Player().getBalance());
			Assert.Equal("HORIZONTAL_OFFERS_COIN_STORE", Source());
			Commands.Tap("HorizontalOffersCoinStoreScreen(Clone)/close");

			Lobby("ONE_CLICK_STORE_TYPE");
			Open("store");
			Buy("OneClickCoinStoreScreen(Clone)/pack2"); // one tap buys
			Assert.Equal(1511000, new Player().getBalance());
			Assert.Equal("ONE_CLICK_COIN_STORE", Source());
			Commands.Tap("OneClickCoinStoreScreen(Clone)/close");
		}

		[Fact]
		public void NoMoreCoinsOfferWithAPackNotForSaleIsRefused()
		{
			Lobby();
			string data = World.Server.DataFolder;
			// The edited copy goes into this test's own fresh data path, so the shared server's
			// files stay untouched.
			World.Server.DataFolder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "data")).FullName;
			File.WriteAllText(Path.Combine(World.Server.DataFolder, "store.json"), File.ReadAllText(Path.Combine(data, "store.json")).Replace("\"pack\": \"coinpack3\"", "\"pack\": \"coinpack7\""));
			DynamicNoMoreCoins offer = new DynamicNoMoreCoins();
			try
			{
				offer.pollServer(new Player());
				Engine.Run(1);
			}
			finally
			{
				// Restored even on failure, because the server is shared by later tests.
				World.Server.DataFolder = data;
			}
			Assert.False(offer.isReadyToDisplay); // so Machine.openNoMoreCoins opens the coin store
		}

		[Fact]
		public void SinglePackPromotionOnResumeBuysItsPack()
		{
			Lobby();
			World.ResumeAfterFiveMinutes();
			Buy("SinglePackScreen(Clone)/buy");
			// 11,000 plus the pack's 300,000.
			Assert.Equal(311000, new Player().getBalance()); // getpromotionbyplacement.php's pack for "Application UnPause"
			Assert.Equal("SINGLE_PACK", Source());
			// One more frame passes before the screen is checked to be gone.
			Engine.Step();
			Assert.Null(Object.FindObjectOfType<SinglePackScreen>());
		}

		[Fact]
		public void SalePromoShowsOnceADayAndItsBuyOpensTheStore()
		{
			World.Start("Lobby");
			Open("SalePromoScreen(Clone)/buy"); // shown at start
			Assert.True(Commands.Tap("CoinStoreScreen(Clone)/close"));
			Engine.Step();
			Assert.Null(Object.FindObjectOfType<SalePromoScreen>()); // closed with the store
			// Counted after the promo closed, so only the resume's store request is added.
			int stores = World.Server.Requests("getcoinstore").Count;
			World.ResumeAfterFiveMinutes();
			Assert.Equal(stores + 1, World.Server.Requests("getcoinstore").Count);
			Assert.Null(Object.FindObjectOfType<SalePromoScreen>());
		}
	}
}
