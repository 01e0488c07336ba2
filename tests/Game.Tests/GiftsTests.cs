/*
 * Checks what free-ride secrets give and how the game keeps each gift. Each test starts from
 * ShowroomTests.Showroom, enters free ride through FreeRide, and triggers a gift or pickup with
 * DriveOnto, which moves the car onto it and steps frames. The coin checks count from the 2,000
 * coins a new player keeps after buying car 0. The last test follows one gift from the showroom's
 * new-gift popup into the garage, where tapping the part clears the saved gift.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J9: the secret gifts and pickups of free ride, the new-gift popup and gifts in the garage.</summary>
	public class GiftsTests
	{
		/// <summary>
		/// Looked up on every use, so it finds the car of whichever scene is loaded now.
		/// </summary>
		static CarController Car => Object.FindObjectOfType<CarController>();

		/// <summary>From the showroom into free ride, past the controls picker.</summary>
		static void FreeRide()
		{
			// The waits let each scene load before the next tap, and the close tap dismisses the
			// controls picker.
			GameRun.Do("tap _btnSelectMissions", "wait 2", "tap _btnFreeRide", "tap _btnPlay", "wait 3", "tap _btnclose", "wait 1");
			Assert.True(Scenes.Showing("GuiJoystick"));
		}

		/// <summary>
		/// Moving the car onto the target and stepping two frames gives its trigger time to fire.
		/// </summary>
		static void DriveOnto(Component target)
		{
			Car.transform.position = target.transform.position;
			Engine.Step(2);
		}

		[Fact]
		public void AGiftPickedUpInFreeRidePaysWhatItsTypeSaysOnce()
		{
			ShowroomTests.Showroom();
			FreeRide();
			var gifts = Object.FindObjectOfType<SecretsGiftsManager>().getSecretGiftsActives();
			Assert.Equal(3, gifts.Count);
			SecretGift bills = gifts[0], mystery = gifts[1];
			bills.setGiftType(eGiftType.bills);
			DriveOnto(bills);
			Assert.True(Scenes.Showing("GuiSecretObject"));
			Assert.Null(Commands.Find("regalo_wheel"));
			// The second space-separated word of the description is read as the amount won. If it
			// were 500, the coins must then be 2,500.
			int won = int.Parse(Commands.Find("_giftDescription").GetComponent<TextMesh>().text.Split(' ')[1]);
			GameRun.Do("tap _btnAccept");
			Assert.Equal(2000 + won, ShowroomTests.Coins);
			// A gift that has paid is switched off, so it can't pay twice.
			Assert.False(bills.gameObject.activeSelf);

			mystery.setGiftType(eGiftType.mysteryObject);
			DriveOnto(mystery);
			GameRun.Do("wait 12", "tap _btnAccept", "wait 8");
			Assert.False(Scenes.Showing("GuiSecretObject"));
			string saved = Configuration.Instance.getGiftsForCar(eCar.carGolf);
			Assert.Single(saved.Split('#'), e => e.Length > 0);
			// The saved entry is one accessory digit followed by a two-digit index. For example,
			// "302" gives part 3 and index 02.
			var (part, index) = ((eAccesory)(saved[0] - '0'), int.Parse(saved.Substring(1, 2)));
			Assert.True(MyStore.Instance.FindAccesory(eCar.carGolf, part, index).IsBought());
		}

		[Fact]
		public void PickupsGiveTheirCoinsPaintOrCarOnce()
		{
			string data = ShowroomTests.Showroom();
			FreeRide();
			var smartPaint = MyStore.Instance.FindAccesory(eCar.carSmart, eAccesory.paint, 0);
			float smartPaintStock = smartPaint.stock;
			foreach (string name in new[] { "SecretCoins", "SecretPaint", "SecretCar" }) DriveOnto(GameObject.Find(name).transform);
			// The three pickups give 500 coins on top of the 2,000, the Golf's paint 2 and the
			// Smart itself. The Smart's paint stock must stay the same.
			Assert.Equal(2500, ShowroomTests.Coins);
			Assert.True(MyStore.Instance.FindAccesory(eCar.carGolf, eAccesory.paint, 2).IsBought());
			Assert.Equal(1, MyStore.Instance.FindAccesory(eCar.carGolf, eAccesory.paint, 2).stock);
			Assert.Equal(smartPaintStock, smartPaint.stock);
			Assert.True(MyStore.Instance.FindCar(eCar.carSmart).IsBought());
			// Rebooting on the same data folder shows whether the pickups were saved as taken: the
			// coins pickup is gone and the coins are unchanged.
			GameRun.Boot(data);
			FreeRide();
			Assert.Null(GameObject.Find("SecretCoins"));
			Assert.Equal(2500, ShowroomTests.Coins);
			Assert.Equal(1, MyStore.Instance.GiveRandomAccesory(eCar.carGolf, eAccesory.upgradeKit).stock);
		}

		[Fact]
		public void TheShowroomTellsOfNewGiftsAndTheGarageMarksAGiftedPartUntilSeen()
		{
			ShowroomTests.Showroom();
			FreeRide();
			var gifts = Object.FindObjectOfType<SecretsGiftsManager>().getSecretGiftsActives();
			Configuration.Instance.InGameTime = 61; // a minute of driving
			GameRun.Do("key Escape", "tap _btnMenu");
			Assert.True(Scenes.RunUntil(() => Scenes.Showing("GuiNewGift"), 200));
			GameRun.Do("wait 1", "tap _btnOk");
			Assert.False(Scenes.Showing("GuiNewGift"));
			Assert.All(gifts, g => Assert.False(g.gameObject.activeInHierarchy));

			MyStore.Instance.GiveAccesory(eCar.carGolf, eAccesory.wheel, 2);
			// The part is both given and recorded as a gift, so the showroom indicator and the
			// garage marks appear.
			Configuration.Instance.setGiftsForCar(eCar.carGolf, eAccesory.wheel, 2);
			GuiManager.Instance.LoadScene(eScene.SceneMenu);
			GameRun.Do("wait 1");
			Assert.NotNull(Commands.Find("_indicadorGift"));
			// Leaving the garage and coming back shows that merely visiting doesn't clear the
			// mark. Only tapping the gifted item does.
			GameRun.Do("tap _btnGarage", "wait 1", "tap _btnHome", "wait 1", "tap _btnGarage", "wait 1", "tap _btnWheels");
			AccesoryItem gifted = Object.FindObjectsOfType<AccesoryItem>().Single(i => i.Index == 2);
			Assert.True(gifted.transform.Find("Marco").gameObject.activeSelf);
			Assert.True(((GameObject)Inspector.Get(Commands.Find("_btnWheels").GetComponent<AccesoryButton>(), "_gift")).activeSelf);
			GameRun.Do("tap Item#3");
			Assert.False(GiftManager.Instance.isGift(eCar.carGolf));
			// Once the gift is seen, the car's saved gifts string is empty.
			Assert.Equal("", Configuration.Instance.getGiftsForCar(eCar.carGolf));
			GameRun.Do("tap _btnHome", "wait 1");
			Assert.Null(Commands.Find("_indicadorGift"));
		}
	}
}
