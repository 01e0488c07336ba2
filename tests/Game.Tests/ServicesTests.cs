/*
 * Drives the game through GameRun, Engine and Scenes to check the online services. It covers Play
 * Games sign-in and sign-out from the social panel and from a sign-in test screen, the scores and
 * achievements reported by a finished mission, and cloud save and load from the settings screen.
 * It also checks the cross-promotion billboards, the unscaled physics that keeps running at a time
 * scale of zero, and the per-language default texts. Most tests start from GameRun.Boot, NewPlayer
 * or Start, tap buttons by name, step frames and read state back through singletons and
 * Inspector.Get. PlayGamesPlatform.HostSignInFails and environment variables steer what the
 * services answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 8: Google Play sign-in, achievements and leaderboards (J27), cloud save (J28), cross-promotion billboards (J30), BxLib's unscaled physics and default texts (J33).</summary>
	public class ServicesTests
	{
		/// <summary>
		/// Shorthand for the handler singleton that the sign-in tests read and call.
		/// </summary>
		static GooglePlayServicesHandler Gps => GooglePlayServicesHandler.Instance;

		[Fact]
		public void SocialPanelSignsOutSignsInAndOpensTheBoards()
		{
			GameRun.Boot();
			// Read before any tap, so the same icon object can be checked after signing out and in
			// again.
			var icon = (GameObject)Inspector.Get(UnityEngine.Object.FindObjectOfType<GuiSocial>(), "_icoLogged");
			// Booting leaves the player signed in, so this first tap on the login button signs
			// out, as the next two asserts show.
			GameRun.Do("tap _btnLoguin", "wait 1");
			Assert.False(Gps.Logued);
			Assert.False(icon.activeSelf);
			// Opening a board while signed out signs in first, and the captured log must show both
			// boards opened.
			string log = GameRun.Logged("tap _btnLeaderBoard", "tap _btnAchievements", "wait 1");
			Assert.True(Gps.Logued);
			Assert.True(icon.activeSelf);
			Assert.Contains("PlayGames: leaderboard UI", log);
			Assert.Contains("PlayGames: achievements UI", log);
			bool? saved = null, signedIn = null;
			// Signing out first leaves Save waiting: its callback is still unset after 400 steps
			// and gets false only after 800.
			Gps.SingOut();
			Gps.Save(v => saved = v);
			Engine.Step(400);
			Assert.Null(saved); // the timeout is 15 s
			Engine.Step(400);
			Assert.False(saved);
			// The tap signs back in, so the Login call after it answers true within two steps.
			GameRun.Do("tap _btnLoguin");
			Gps.Login(v => signedIn = v);
			Engine.Step(2);
			Assert.True(signedIn);
		}

		[Fact]
		public void RefusedSignInLeavesThePlayerSignedOutAndThePanelWorking()
		{
			GameRun.Boot();
			GameRun.Do("tap _btnLoguin");
			// Set only after the first tap has signed out, so the second tap is a refused sign-in.
			PlayGamesPlatform.HostSignInFails = true;
			GameRun.Do("tap _btnLoguin");
			Assert.False(Gps.Logued);
			// A refused sign-in must not leave the GuiFondo backdrop behind, and the panel stays
			// active.
			Assert.False(Scenes.Showing("GuiFondo"));
			Assert.True(UnityEngine.Object.FindObjectOfType<GuiSocial>().Active);
			// While signed out, the leaderboard button logs no board opening.
			Assert.DoesNotContain("leaderboard UI", GameRun.Logged("tap _btnLeaderBoard"));
		}

		[Fact]
		public void SignInTestScreenReportsEachAttempt()
		{
			GameRun.Boot();
			// The test screen is added to the booted game by hand and given the GUI camera in its
			// _cam field, so its buttons can be tapped by name.
			var screen = Engine.AddComponent<GooglePlayServicesTest>(new GameObject("GooglePlayServicesTest") { tag = "Gui" }, s => s.Set("_cam", GuiManager.Instance.GuiCamera));
			var text = (TextMesh)Inspector.Get(screen, "_text");
			GameRun.Do("tap _btnLogout");
			Assert.False(Gps.Logued);
			GameRun.Do("tap _btnLogin");
			Assert.True(Gps.Logued);
			// The screen's text ends with the result of the last attempt: success here, and
			// failure after the refused sign-in below.
			Assert.EndsWith("success", text.text);
			PlayGamesPlatform.HostSignInFails = true;
			GameRun.Do("tap _btnLogin");
			Assert.EndsWith("failure", text.text);
		}

		static float Coins => MyStore.Instance.FindCurrency(eCurrency.coin1).stock;

		[Fact]
		public void CloudLoadBringsBackTheSavedCoinsAndMissionsButKeepsTheDeviceSettings()
		{
			GameRun.NewPlayer();
			MyStore.Instance.GiveCoins(500, eCurrency.coin1);
			Configuration.Instance.setMissionState(eMission.arrive, 1, eMissionState.completed);
			Configuration.Instance.reportScore(50);
			// Coins at the time of the save; the 300 given later must be undone by the load.
			float saved = Coins;
			GameRun.Do("tap _btnConfiguration", "tap _btnCloudSubeOn", "tap _btnYes");
			Assert.Contains("_text: lblSavedToCloud", Commands.Screen());
			// Sound is switched off between save and load, and the load must leave it off.
			GameRun.Do("tap _btnOk", "tap _btnSound");
			MyStore.Instance.GiveCoins(300, eCurrency.coin1);
			Configuration.Instance.setMissionState(eMission.arrive, 1, eMissionState.available);
			// The load returns to the car selection and restores coins and the mission state,
			// while the score of 50 stays as it is.
			GameRun.Do("tap _btnCloudDescOn", "tap _btnYes", "tap _btnOk");
			Assert.True(Scenes.Showing("GuiCarSelection"));
			Assert.Equal(saved, Coins);
			Assert.Equal(eMissionState.completed, Configuration.Instance.getMissionState(eMission.arrive, 1));
			Assert.False(Configuration.Instance.getSound());
			Assert.Equal(50, Configuration.Instance.getScore());
			var sis = MyStore.Instance.GetComponent<BxLib.Store.StoreInventorySerializer>();
			MyStore.Instance.getByteSave();
			// Builds a save holding a product id the store does not know, with a car's data under
			// it, and loads it; the coin stock must come through unchanged.
			sis.SetProduct("aPartNoLongerSold", MyStore.Instance.FindCar(eCar.carGolf).Serialize());
			MyStore.Instance.setByte(sis.SerializeToByteArray());
			Assert.Equal(saved, Coins);
			// Edit opens the saved-game picker instead of saving or loading at once.
			Assert.Contains("select saved game UI", GameRun.Logged("tap _btnConfiguration", "tap _btnCloudEditOn"));
		}

		[Fact]
		public void CloudSaveWithSignInRefusedAndLoadWithNothingSavedChangeNothing()
		{
			// NewPlayer returns the data folder, used below to check that no save file appears
			// there.
			string data = GameRun.NewPlayer();
			GameRun.Do("tap _btnConfiguration");
			Gps.SingOut();
			PlayGamesPlatform.HostSignInFails = true;
			// With sign-in refused, the save tap shows neither the confirmation nor the backdrop.
			GameRun.Do("tap _btnCloudSubeOn");
			Assert.False(Scenes.Showing("GuiConfirm"));
			Assert.False(Scenes.Showing("GuiFondo"));
			PlayGamesPlatform.HostSignInFails = false;
			float coins = Coins;
			// Sign-in works again but nothing was saved, so the load reports lblNotLoadedFromCloud
			// and leaves the coins alone.
			GameRun.Do("tap _btnCloudDescOn");
			Assert.Contains("_text: lblNotLoadedFromCloud", Commands.Screen());
			Assert.False(File.Exists(Path.Combine(data, "FilenameSaved.savedgame")));
			Assert.Equal(coins, Coins);
			Gps.SingOut();
			// Starts as "nothing", so a callback that never runs fails differently from one that
			// passes null.
			string read = "nothing";
			Cloud.Instance.LoadGameData(d => read = d == null ? "null" : "data");
			Engine.Step(3);
			Assert.Equal("null", read);
		}

		[Fact]
		public void CoinsSpentAfterASaveAreNotBroughtBackByTheNextSave()
		{
			// The new player keeps 2000 coins of the gift, so 2000 + 6000 = 8000 is saved, and the
			// 8000 car then takes the stock to 0.
			GameRun.NewPlayer();
			MyStore.Instance.GiveCoins(6000, eCurrency.coin1);
			GameRun.Do("tap _btnConfiguration", "tap _btnCloudSubeOn", "tap _btnYes", "tap _btnOk");
			MyStore.Instance.BuyCar(eCar.carFiat500, 8000, eCurrency.coin1, null);
			// Saving again and then loading must give back the 0 coins and the bought car, not the
			// 8000 of the first save.
			GameRun.Do("tap _btnCloudSubeOn", "tap _btnYes", "tap _btnOk", "tap _btnCloudDescOn", "tap _btnYes", "tap _btnOk");
			Assert.Equal(0, Coins);
			Assert.True(MyStore.Instance.FindCar(eCar.carFiat500).IsBought());
		}

		/// <summary>A banner file: a PNG header giving its size (all the stand-in reads), as a file:// address.</summary>
		static string Banner(string dir, string name, int width, int height)
		{
			// Each int is split into bytes and the order reversed; on a little-endian host this
			// puts them big-endian, so 64 becomes 00 00 00 40.
			byte[] size = BitConverter.GetBytes(width).Reverse().Concat(BitConverter.GetBytes(height).Reverse()).ToArray();
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.Concat(size).ToArray());
			return "file://" + path;
		}

		/// <summary>Free ride, or the mission picked, with the control selection closed so that game time runs.</summary>
		static void FreeRide(params string[] pick)
		{
			// The mission list needs three seconds before its buttons take taps; pick holds any
			// extra taps, such as a mission choice.
			GameRun.Do("tap _btnSelectMissions", "wait 3");
			GameRun.Do(pick);
			GameRun.Do("tap _btnPlay");
			Assert.True(Scenes.RunUntil(() => Scenes.Showing("GuiControlSelection"), 500));
			// The control picker is closed after choosing steering so that game time runs.
			GameRun.Do("tap _btnSteering", "tap _btnclose");
		}

		[Fact]
		public void BillboardsShowTheDownloadedBannersInTurnEveryTenSeconds()
		{
			string data = GameRun.NewDataFolder();
			// After a leading 3 come three image and link pairs; the middle image file does not
			// exist, and only the other two banners are expected in the list.
			Environment.SetEnvironmentVariable("GAME_CROSS_PROMOTION", "3#" + Banner(data, "a.png", 64, 32) + "#https://a#file:///no/such.png#https://b#" + Banner(data, "b.png", 16, 16) + "#https://c");
			// The variable is process-wide, so finally clears it even when the boot fails.
			try
			{
				GameRun.NewPlayer(data);
				FreeRide();
			}
			finally { Environment.SetEnvironmentVariable("GAME_CROSS_PROMOTION", null); }
			Assert.Equal(2, BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().AdsList.Count);
			Assert.Contains("(-12; 150) shows a.png", Scenes.View());
			Engine.Step(500);
			Assert.Contains("(-12; 150) shows b.png", Scenes.View());
			// With two banners shown in turn, the index has wrapped back to 0.
			Assert.Equal(0, Inspector.Get(UnityEngine.Object.FindObjectOfType<CartelerasManager>(), "_index"));
			GameRun.Do("tap Cartelera0");
			Assert.NotNull(Commands.Find("Cartelera0"));
		}

		[Fact]
		public void WithNoCrossPromotionListTheBillboardsKeepTheirOwnImage()
		{
			GameRun.NewPlayer();
			FreeRide();
			// Even after as many steps as a banner change takes, the billboard still shows its
			// _defaultImage.
			Engine.Step(500);
			Assert.Contains("(-12; 150) shows _defaultImage", Scenes.View());
		}

		[Fact]
		public void FinishingAMissionUnharmedReportsItsScoresDistanceAndAchievements()
		{
			GameRun.NewPlayer();
			FreeRide("tap _btnCheckpoints", "tap _btnMission#1");
			GameRun.Do("wait 5", "press _ThrottleButton");
			Assert.True(Scenes.RunUntil(() => Configuration.Instance.getMissionState(eMission.checkpoints, 0) == eMissionState.completed, 1500));
			PlayGamesPlatform gpg = PlayGamesPlatform.Instance;
			// Each leaderboard got exactly one score, equal to the saved best score and the total
			// distance.
			Assert.Equal(Configuration.Instance.getScore(), gpg.Scores["LEADERBOARD_BEST_SCORE_ID"].Single());
			Assert.Equal(Configuration.Instance.getDistance(), gpg.Scores["LEADERBOARD_TOTAL_DISTANCE_ID"].Single());
			Assert.True(Configuration.Instance.getDistance() > 100);
			Assert.Equal(100, gpg.AchievementProgress["ACHIEVEMENT_FIRST_MISSION_ID"]);
			Assert.Equal(100, gpg.AchievementProgress["ACHIEVEMENT_NO_DAMAGE_ID"]);
		}

		/// <summary>Records the unscaled collision messages its object gets.</summary>
		public class Hits : MonoBehaviour
		{
			/// <summary>
			/// Enter keeps each collision so its other object can be checked; stay and exit are
			/// only counted.
			/// </summary>
			public List<UnscaledCollision> Enter = new List<UnscaledCollision>();
			public int Stay, Exit;
			void OnUnscaledCollisionEnter(UnscaledCollision c) => Enter.Add(c);
			void OnUnscaledCollisionStay(UnscaledCollision c) => Stay++;
			void OnUnscaledCollisionExit(UnscaledCollision c) => Exit++;
		}

		static UnscaledPhysicsObject Body<T>(string name, float x, float y) where T : Component
		{
			var go = new GameObject(name);
			go.transform.position = new Vector3(x, y, 0);
			go.AddComponent<T>();
			go.AddComponent<Hits>();
			return go.AddComponent<UnscaledPhysicsObject>();
		}

		[Fact]
		public void UnscaledPhysicsMovesAndCollidesWhileTimeIsStopped()
		{
			GameRun.Start();
			new GameObject("UnscaledPhysics").AddComponent<UnscaledPhysicsController>();
			// Both spheres have Unity's default radius of 0.5, so they overlap once their centres
			// are less than 1 apart.
			UnscaledPhysicsObject ball = Body<SphereCollider>("Ball", -2.2f, 0), wall = Body<SphereCollider>("Wall", 2, 0);
			Engine.Step();
			// Time stops after one step, so all movement below comes from the unscaled physics.
			Time.timeScale = 0;
			ball.velocity = new Vector3(25, 0, 0);
			Engine.Step(7);
			Hits hits = ball.GetComponent<Hits>();
			// Seven steps moved the ball 3.5, which is 0.5 per step (25 × 0.02). At x 0.8 the
			// centres were 1.2 apart and at 1.3 they are 0.7 apart, so the single enter came on
			// the seventh step and the wall did not stop the ball.
			Assert.Equal(1.3f, ball.transform.position.x, 3);
			Assert.Equal(wall, hits.Enter.Single().other);
			// Four more steps take the ball to 1.8, 2.3, 2.8 and 3.3; the first three still
			// overlap and count as stay, and at 3.3 the centres are 1.3 apart, giving one exit.
			Engine.Step(4);
			Assert.True(hits.Stay > 0);
			Assert.Equal(1, hits.Exit);
		}

		[Fact]
		public void ACircleOnANarrowBoxTouchesItsTop()
		{
			GameRun.Start();
			new GameObject("UnscaledPhysics").AddComponent<UnscaledPhysicsController>();
			// The circle, radius 0.5, sits at 0.9 with its bottom at 0.4, while the post is 1 tall
			// around 0, so its top is at 0.5 and they overlap.
			UnscaledPhysicsObject ball = Body<CircleCollider2D>("Ball", 0, 0.9f);
			Body<BoxCollider2D>("Post", 0, 0).GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 1);
			ball.Is3D = false;
			Engine.Step();
			UnscaledCollision hit = ball.GetComponent<Hits>().Enter.Single();
			// The contact lies on the box's top face even though the box is narrower than the
			// circle.
			Assert.Equal(Vector3.up, hit.normal);
			Assert.Equal(0.5f, hit.point.y, 3);
		}

		[Fact]
		public void DefaultTextsAnswerTheSavedLanguageOrADash()
		{
			GameRun.Start();
			PlayerPrefs.SetString("defaultLanguage", "en");
			DefaultTexts.loadTextsByLang();
			Assert.Equal("value", DefaultTexts.getTextValue("tag_name"));
			// A tag missing from the loaded language answers a dash.
			Assert.Equal("-", DefaultTexts.getTextValue("no_such_tag"));
			PlayerPrefs.SetString("defaultLanguage", "es");
			DefaultTexts.loadTextsByLang();
			// Spanish has no tag_name, so after the reload the same tag also gives the dash.
			Assert.Equal("-", DefaultTexts.getTextValue("tag_name"));
		}
	}
}
