/*
 * Checks the coin store against the OpenIAB billing. A pack pays only after
 * HostNextPurchaseSucceeds, an owned buy-once product fails before billing, and a restore finds
 * nothing. Coins, cars and parts must come back after quitting and booting the same data folder.
 */
using System.Linq;
using BxLib.OpenIAB;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J7 the coin store and billing, J8 what the store keeps across a restart.</summary>
	public class StoreTests
	{
		/// <summary>
		/// Takes the first non-empty text mesh under GuiConfirm as the confirmation's message.
		/// </summary>
		static string Confirm => Commands.Find("GuiConfirm").GetComponentsInChildren<TextMesh>().First(t => t.text != "").text;

		[Fact]
		public void APackEndsUnpaidUnlessTheBillingSaysPaid()
		{
			ShowroomTests.Showroom();
			GameRun.Do("tap _btnStore");
			Assert.True(Scenes.Showing("GuiStoreIAP"));
			Assert.All(Object.FindObjectsOfType<IdentificatorTextStore>(), l => Assert.Equal("", l.GetComponent<TextMesh>().text));
			GameRun.Do("tap _btnPackBillsOne");
			Assert.Equal("buy_not_ok", Confirm);
			Assert.Equal(2000, ShowroomTests.Coins);
			// Only after this does the billing report the next PackCoins1 purchase as paid; the
			// pack adds 20000 to the 2000 left.
			OnePF.OpenIAB.HostNextPurchaseSucceeds("PackCoins1");
			GameRun.Do("tap _btnOk", "tap _btnPackBillsOne");
			Assert.Equal("buy_ok", Confirm);
			Assert.Equal(22000, ShowroomTests.Coins);
			Assert.Equal("Stock#22000", PlayerPrefs.GetString("coin1"));
			int answers = 0;
			// Two queries are made, one answer is expected, and no exception may be logged while
			// they run.
			MyStore.Instance.iap.QueryProductDetails(new[] { "PackCoins1" }, d => answers++);
			MyStore.Instance.iap.QueryProductDetails(new[] { "PackCoins2" }, d => answers++);
			Assert.DoesNotContain("[Exception]", GameRun.Logged("wait 0.1"));
			Assert.Equal(1, answers);
			GameRun.Do("tap _btnOk", "key Escape", "wait 1", "tap _btnStore", "key Escape", "wait 2");
			Assert.True(Scenes.Showing("GuiCarSelection"));
			Assert.False(Scenes.Showing("GuiStoreIAP"));
		}

		[Fact]
		public void ABuyOnceProductAlreadyOwnedFailsAtOnce()
		{
			ShowroomTests.Showroom();
			var noAds = MyStore.Instance.FindProduct("removeads");
			noAds.stock = 1;
			OnePF.OpenIAB.HostNextPurchaseSucceeds("removeads");
			bool? result = null;
			// With the stock already at 1, the transaction answers false at once, before any step,
			// and the queued purchase does not raise the stock.
			new TransactionOpenIAB(noAds, 1, true).Excecute(MyStore.Instance, (t, ok) => result = ok);
			Assert.False(result);
			Engine.Step(2);
			Assert.Equal(1, noAds.stock);
		}

		[Fact]
		public void ARestoreAsksTheBillingAndReportsThatNothingWasFound()
		{
			ShowroomTests.Showroom();
			int restored = 0, done = 0;
			// done rises on completion and falls on error, so 1 means exactly one completion and
			// no error.
			MyStore.Instance.iap.RestoreTransactions(() => done++, e => done--, p => restored++);
			Engine.Step(2);
			Assert.Equal(1, done);
			Assert.Equal(0, restored);
		}

		[Fact]
		public void CoinsCarsAndPartsSurviveQuittingAndStartingAgain()
		{
			// 10000 plus the 2000 left makes 12000; the 8000 Fiat and the 2500 spoiler leave 1500
			// after the reboot.
			string data = ShowroomTests.Showroom(10000);
			GameRun.Do("tap _btnNextCar", "tap _btnBuyCar", "tap _btnYes");
			MyStore.Instance.BuyAccesory(eCar.carFiat500, eAccesory.spoiler, 1, new StorePrice(eCurrency.coin1, 2500), null);
			Engine.QuitApplication();
			GameRun.Boot(data);
			Assert.Equal(1500, ShowroomTests.Coins);
			Assert.True(MyStore.Instance.FindCar(eCar.carFiat500).IsBought());
			Assert.True(MyStore.Instance.FindAccesory(eCar.carFiat500, eAccesory.spoiler, 1).IsBought());
			Assert.False(MyStore.Instance.FindCar(eCar.carHondaFit).IsBought());
			Assert.Equal(eCar.carFiat500, Object.FindObjectOfType<CarController>().CarType);
		}
	}
}
