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
		static GooglePlayServicesHandler Gps => GooglePlayServicesHandler.Instance;

		/// <summary>What the game and the stand-ins print while the action runs.</summary>
		static string Logged(Action run)
		{
			TextWriter was = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { run(); } finally { Console.SetOut(was); }
			return log.ToString();
		}

		[Fact]
		public void SocialPanelSignsOutSignsInAndOpensTheBoards()
		{
			GameRun.Boot();
			var icon = (GameObject)Inspector.Get(UnityEngine.Object.FindObjectOfType<GuiSocial>(), "_icoLogged");
			GameRun.Do("tap _btnLoguin");
			GameRun.Do("wait 1");
			Assert.False(Gps.Logued);
			Assert.False(icon.activeSelf);
			string log = Logged(() => { GameRun.Do("tap _btnLeaderBoard"); GameRun.Do("tap _btnAchievements"); GameRun.Do("wait 1"); });
			Assert.True(Gps.Logued);
			Assert.True(icon.activeSelf);
			Assert.Contains("PlayGames: leaderboard UI", log);
			Assert.Contains("PlayGames: achievements UI", log);
		}

		[Fact]
		public void RefusedSignInLeavesThePlayerSignedOutAndThePanelWorking()
		{
			GameRun.Boot();
			GameRun.Do("tap _btnLoguin");
			PlayGamesPlatform.HostSignInFails = true;
			GameRun.Do("tap _btnLoguin");
			Assert.False(Gps.Logued);
			Assert.False(Scenes.Showing("GuiFondo"));
			Assert.True(UnityEngine.Object.FindObjectOfType<GuiSocial>().Active);
			Assert.DoesNotContain("leaderboard UI", Logged(() => GameRun.Do("tap _btnLeaderBoard")));
		}

		[Fact]
		public void SignInTestScreenReportsEachAttempt()
		{
			GameRun.Boot();
			var screen = Engine.AddComponent<GooglePlayServicesTest>(new GameObject("GooglePlayServicesTest") { tag = "Gui" }, s => s.Set("_cam", GuiManager.Instance.GuiCamera));
			var text = (TextMesh)Inspector.Get(screen, "_text");
			GameRun.Do("tap _btnLogout");
			Assert.False(Gps.Logued);
			GameRun.Do("tap _btnLogin");
			Assert.True(Gps.Logued);
			Assert.EndsWith("success", text.text);
			PlayGamesPlatform.HostSignInFails = true;
			GameRun.Do("tap _btnLogin");
			Assert.EndsWith("failure", text.text);
		}

		static float Coins => MyStore.Instance.FindCurrency(eCurrency.coin1).stock;

		static void Do(params string[] commands) { foreach (string c in commands) GameRun.Do(c); }

		[Fact]
		public void CloudLoadBringsBackTheSavedCoinsAndMissionsButKeepsTheDeviceSettings()
		{
			GameRun.Boot();
			GameRun.Do("tap _btnSkip");
			MyStore.Instance.GiveCoins(500, eCurrency.coin1);
			Configuration.Instance.setMissionState(eMission.arrive, 1, eMissionState.completed);
			float saved = Coins;
			Do("tap _btnConfiguration", "tap _btnCloudSubeOn", "tap _btnYes");
			Assert.Contains("_text: lblSavedToCloud", Commands.Screen());
			Do("tap _btnOk", "tap _btnSound");
			MyStore.Instance.GiveCoins(300, eCurrency.coin1);
			Configuration.Instance.setMissionState(eMission.arrive, 1, eMissionState.available);
			Do("tap _btnCloudDescOn", "tap _btnYes", "tap _btnOk");
			Assert.True(Scenes.Showing("GuiCarSelection"));
			Assert.Equal(saved, Coins);
			Assert.Equal(eMissionState.completed, Configuration.Instance.getMissionState(eMission.arrive, 1));
			Assert.False(Configuration.Instance.getSound());
			Assert.Contains("select saved game UI", Logged(() => Do("tap _btnConfiguration", "tap _btnCloudEditOn")));
		}

		[Fact]
		public void CloudSaveWithSignInRefusedAndLoadWithNothingSavedChangeNothing()
		{
			string data = GameRun.Boot();
			Do("tap _btnSkip", "tap _btnConfiguration");
			Gps.SingOut();
			PlayGamesPlatform.HostSignInFails = true;
			GameRun.Do("tap _btnCloudSubeOn");
			Assert.False(Scenes.Showing("GuiConfirm"));
			Assert.False(Scenes.Showing("GuiFondo"));
			PlayGamesPlatform.HostSignInFails = false;
			float coins = Coins;
			Do("tap _btnCloudDescOn");
			Assert.Contains("_text: lblNotLoadedFromCloud", Commands.Screen());
			Assert.False(File.Exists(Path.Combine(data, "FilenameSaved.savedgame")));
			Assert.Equal(coins, Coins);
		}

		/// <summary>Records the unscaled collision messages its object gets.</summary>
		public class Hits : MonoBehaviour
		{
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
			UnscaledPhysicsObject ball = Body<SphereCollider>("Ball", -2.2f, 0), wall = Body<SphereCollider>("Wall", 2, 0);
			Engine.Step();
			Time.timeScale = 0;
			ball.velocity = new Vector3(25, 0, 0);
			Engine.Step(7);
			Hits hits = ball.GetComponent<Hits>();
			Assert.Equal(1.3f, ball.transform.position.x, 3);
			Assert.Equal(wall, hits.Enter.Single().other);
			Engine.Step(4);
			Assert.True(hits.Stay > 0);
			Assert.Equal(1, hits.Exit);
		}

		[Fact]
		public void ACircleOnANarrowBoxTouchesItsTop()
		{
			GameRun.Start();
			new GameObject("UnscaledPhysics").AddComponent<UnscaledPhysicsController>();
			UnscaledPhysicsObject ball = Body<CircleCollider2D>("Ball", 0, 0.9f);
			Body<BoxCollider2D>("Post", 0, 0).GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 1);
			ball.Is3D = false;
			Engine.Step();
			UnscaledCollision hit = ball.GetComponent<Hits>().Enter.Single();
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
			Assert.Equal("-", DefaultTexts.getTextValue("no_such_tag"));
			PlayerPrefs.SetString("defaultLanguage", "es");
			DefaultTexts.loadTextsByLang();
			Assert.Equal("-", DefaultTexts.getTextValue("tag_name"));
		}
	}
}
