/*
 * Covers browsing cars in the showroom, buying a car, and the garage's paint and upgrade lists,
 * with each test starting from a new player. Showroom adds coins to that player and returns the
 * data folder. Coins and Car read the current stock and the displayed car for the asserts.
 * StoreTests and TutorialTests reuse Showroom and Coins.
 */
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J4-J6: the showroom, buying a car, the garage.</summary>
	public class ShowroomTests
	{
		internal static float Coins => MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
		static CarController Car => Object.FindObjectOfType<CarController>();

		/// <summary>A new player with car 0, and the coins given on top of what is left of the gift.</summary>
		internal static string Showroom(float coins = 0)
		{
			// The new player is left with 2000 coins of the gift, so Showroom(4000) gives 6000.
			string data = GameRun.NewPlayer();
			MyStore.Instance.GiveCoins(coins, eCurrency.coin1);
			return data;
		}

		[Fact]
		public void NextAndPrevShowTheCarsWithTheirSavedPartsAndSaveTheChoice()
		{
			Showroom();
			// Paint 2 and spoiler 1 are saved for the Fiat before it is shown, so Next must apply
			// them: black paint, Spoiler1 on and Spoiler0 off.
			Configuration.Instance.Car.setPaint(eCar.carFiat500, 2);
			Configuration.Instance.Car.setSpoiler(eCar.carFiat500, 1);
			GameRun.Do("tap _btnNextCar");
			Assert.Equal(eCar.carFiat500, Car.CarType);
			Assert.Equal(Color.black, Car.GetComponent<CarAccesories>().PaintMaterial.color);
			Assert.True(Car.transform.Find("Spoiler1").gameObject.activeSelf);
			Assert.False(Car.transform.Find("Spoiler0").gameObject.activeSelf);
			Assert.NotNull(Commands.Find("carFiat500"));
			Assert.Equal(eCar.carFiat500, Configuration.Instance.Car.getCar());
			// Two taps back from the Fiat pass car 0 and land on carAstonMartin, which is also
			// saved as the choice.
			GameRun.Do("tap _btnPrevCar", "tap _btnPrevCar");
			Assert.Equal(eCar.carAstonMartin, Car.CarType);
			Assert.Equal(eCar.carAstonMartin, Configuration.Instance.Car.getCar());
		}

		[Fact]
		public void BuyingACarTakesItsPriceOnlyWhenTheCoinsSuffice()
		{
			Showroom();
			// The Fiat costs 8000 and 2000 is not enough, so the insufficient-coins screen shows
			// and nothing is taken.
			GameRun.Do("tap _btnNextCar", "tap _btnBuyCar");
			Assert.True(Scenes.Showing("GuiInsufficientCoins"));
			Assert.False(MyStore.Instance.FindCar(eCar.carFiat500).IsBought());
			Assert.Equal(2000, Coins);
			// The rewarded button adds 2000; with 5000 more the stock is 9000, and the buy leaves
			// 1000.
			GameRun.Do("tap _btnRewarded");
			Assert.Equal(4000, Coins);
			MyStore.Instance.GiveCoins(5000, eCurrency.coin1);
			GameRun.Do("tap _btnX", "tap _btnBuyCar");
			Assert.Equal("8,000", Commands.Find("_textCoins").GetComponent<TextMesh>().text);
			GameRun.Do("tap _btnYes");
			Assert.False(Scenes.Showing("GuiBuyConfirm"));
			Assert.True(MyStore.Instance.FindCar(eCar.carFiat500).IsBought());
			Assert.Equal(1000, Coins);
			// Each item is stored in PlayerPrefs as "Stock#" followed by its count.
			Assert.Equal("Stock#1", PlayerPrefs.GetString("carFiat500"));
			Assert.Equal("Stock#1000", PlayerPrefs.GetString("coin1"));
		}

		[Fact]
		public void TheGarageListsPreviewsSellsAndEquips()
		{
			Showroom(4000);
			GameRun.Do("tap _btnGarage", "wait 1", "tap _btnPaints");
			Assert.Equal(4, Object.FindObjectsOfType<AccesoryItem>().Length);
			Transform strip = Commands.Find("_accesoryItemsContainer").transform;
			// Press, drag 100 to the left and release scroll the strip; the waits let it settle
			// before and after.
			GameRun.Do("wait 2", "press Item#2");
			float from = strip.localPosition.x;
			GameRun.Do("move Item#2 -100 0");
			Assert.True(strip.localPosition.x < from - 1, "the strip follows the finger");
			GameRun.Do("release Item#2", "wait 3");
			// A tap only previews: the car turns red, but the saved paint stays 0 until bought.
			GameRun.Do("tap Item#2");
			Assert.Equal(Color.red, Car.GetComponent<CarAccesories>().PaintMaterial.color);
			Assert.Equal(0, Configuration.Instance.Car.getPaint(eCar.carGolf));
			// Paint 1 costs 1500 of the 6000, leaving 4500, and is then saved as the car's paint.
			GameRun.Do("tap _btnBuy");
			Assert.Equal(4500, Coins);
			Assert.True(MyStore.Instance.FindAccesory(eCar.carGolf, eAccesory.paint, 1).IsBought());
			Assert.Equal(1, Configuration.Instance.Car.getPaint(eCar.carGolf));

			GameRun.Do("tap _btnUpgrades");
			var speed = (Transform)Inspector.Get(Inspector.Get(Object.FindObjectOfType<GuiCarStatsBars>(), "_speedBar"), "_current");
			float before = speed.localScale.x;
			// Upgrade kit 2 costs 4000, leaving 500; it lengthens the speed bar and sets the final
			// drive ratio to 3.5 × 0.95.
			GameRun.Do("tap Item#3", "tap _btnBuy");
			Assert.Equal(500, Coins);
			Assert.Equal(eUpgradeIndex.Upgrade2, Configuration.Instance.Car.getUpgrades(eCar.carGolf));
			Assert.Equal((int)eUpgradeIndex.Upgrade2, Configuration.Instance.Car.getAccesory(eCar.carGolf, eAccesory.upgradeKit));
			Assert.True(speed.localScale.x > before);
			Assert.Equal(3.5f * 0.95f, Car.GetComponent<Drivetrain>().finalDriveRatio, 3);
			// Equip on the fitted kit takes it off, and the bar goes back to its earlier length.
			GameRun.Do("tap _btnEquipUpgrade");
			Assert.Equal(eUpgradeIndex.NoUpgrades, Configuration.Instance.Car.getUpgrades(eCar.carGolf));
			Assert.Equal(before, speed.localScale.x, 3);
			GameRun.Do("tap _btnHome", "wait 1");
			Assert.True(Scenes.Showing("GuiCarSelection"));
		}
	}
}
