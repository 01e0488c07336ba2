using System;
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>J17: the free-ride challenges (drift, bills, velocity), from their marker to the payout, and their rotation.</summary>
	public class ChallengeTests
	{
		static dynamic Drive => Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"));
		static CarController Car => Drive.CarController;
		static MissionManager Missions => Main.Instance.MissionManager;
		static float Coins => MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
		static string Shown => string.Concat(Object.FindObjectOfType<GuiGameOverFreeride>().GetComponentsInChildren<TextMesh>().Select(t => t.text.Replace("\n", " ") + " "));

		/// <summary>Free ride with challenge 0 of the type in the rotation: the car onto its marker, start, the tutorial closed and the light passed.</summary>
		static void Enter<T>(eMission type, string data = null) where T : Component
		{
			MissionSelectionTests.OpenPicker(data);
			PlayerPrefs.SetInt("Mission" + char.ToUpper(type.ToString()[0]) + type.ToString().Substring(1) + "0", 1);
			GameRun.Do("tap _btnFreeRide", "tap _btnPlay", "wait 2", "tap _btnArrows", "tap _btnclose");
			Car.transform.position = Object.FindObjectsOfType<T>().Single(a => ((dynamic)a).getMissionNumber() == 0).transform.position;
			GameRun.Do("wait 0.5");
			Assert.True(Scenes.Showing("GuiAccessMissionFreeride"));
			GameRun.Do("tap _btnStart", "wait 3", "tap GuiTutorialMission", "wait 3");
			Assert.Equal((type, 0, "SceneInGame", true), (Missions.MissionInfo.MissionType, Missions.MissionInstance.MissionNumber, SceneManager.GetActiveScene().name, Missions.MissionInstance.Initated));
			Assert.Same(Missions.MissionInstance.transform, Missions.MissionInstance.GetObjetiveTransform()); // no checkpoint: the challenge itself
		}

		/// <summary>A slide of 30 frames (as the driving tests make one), then standing still long enough for Game to bank it.</summary>
		static int Slide()
		{
			Rigidbody body = Car.CarRigidbody;
			for (int i = 0; i < 180; i++) { body.velocity = i < 30 ? Car.transform.rotation * new Vector3(5, 0, 20) : Vector3.zero; Engine.Step(); }
			return Drive.getDriftScore();
		}

		/// <summary>Ends the running challenge's time and waits for its result screen.</summary>
		static void TimeUp()
		{
			Missions.MissionInstance.Set("_timer", 0.01f);
			GameRun.Do("wait 8");
			Assert.True(Scenes.Showing("GuiGameOverFreeride"));
		}

		/// <summary>J17: the velocity challenge from its marker: the seconds over 60 km/h, from first reaching it until under it for half a second, pay 150 a
		/// whole second, shown and saved; continue is free ride where the car stopped, without that challenge's marker.</summary>
		[Fact]
		public void AVelocityChallengeFromItsMarkerPaysItsSecondsAndContinuesWhereTheCarStopped()
		{
			string data = GameRun.NewDataFolder();
			Enter<AccessMissionVelocity>(eMission.velocity, data);
			float coins = Coins;
			GameRun.Do("press _ThrottleButton", "wait 6", "release _ThrottleButton", "press _BrakeButton", "wait 2", "release _BrakeButton", "wait 8");
			Assert.True(Scenes.Showing("GuiGameOverFreeride"));
			float seconds = ((MissionVelocity)Missions.MissionInstance).getTimeOverMinSpeed();
			Assert.InRange(seconds, 2f, 6f);
			int pay = (int)seconds * 150;
			Assert.Contains(" " + Configuration.Instance.NumberToString(pay, 0) + " ", Shown);
			Assert.Equal(pay, Coins - coins);
			Vector3 stopped = Car.transform.position;
			GameRun.Do("tap _btnNext", "wait 3");
			Assert.Equal(eMission.freeride, Missions.MissionInfo.MissionType);
			Assert.Equal((stopped.x, stopped.z), (Car.transform.position.x, Car.transform.position.z));
			Assert.DoesNotContain(Object.FindObjectsOfType<AccessMissionVelocity>(), a => a.getMissionNumber() == 0);
			GameRun.Start(data);
			Assert.True(Scenes.Boot());
			Assert.Equal(coins + pay, Coins);
		}

		/// <summary>A drift challenge pays twice its drift score when its time ends; free ride after continue pays its own drift again on leaving.</summary>
		[Fact]
		public void ADriftChallengePaysTwiceItsDriftAndTheFreeRideAfterItIsPaidToo()
		{
			Enter<AccessMissionDrift>(eMission.drift);
			float coins = Coins;
			int drift = Slide();
			Assert.True(drift > 0);
			TimeUp();
			Assert.Contains(" " + Configuration.Instance.NumberToString(2 * drift, 0) + " ", Shown);
			Assert.Equal(2 * drift, Coins - coins);
			GameRun.Do("tap _btnNext", "wait 3");
			coins = Coins;
			drift = Slide();
			GameRun.Do("tap _btnPause", "tap _btnMenu", "wait 3");
			Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
			Assert.Equal(drift, Coins - coins);
		}

		/// <summary>The traffic the challenge removes leaves only the bills car in IaCarManager; the bills car drops bills as the car nears it; each
		/// one the car picks up while the time runs counts 100 coins, one after the end none.</summary>
		[Fact]
		public void BillsPickedUpBeforeTheTimeEndsPayAHundredEach()
		{
			Enter<AccessMissionBills>(eMission.bills);
			Assert.True(Assert.Single((List<Transform>)Inspector.Get(Object.FindObjectOfType<IaCarManager>(), "_IaCars")).GetComponent<AICarScript>().IsBillsCar);
			float coins = Coins;
			var bills = (MissionBills)Missions.MissionInstance;
			void PickUp()
			{
				Assert.True(Scenes.RunUntil(() => Object.FindObjectsOfType<BillsMission>().Any(b => Vector3.Distance(b.transform.position, Car.transform.position) > 3), 100));
				Car.transform.position = Object.FindObjectsOfType<BillsMission>().First(b => Vector3.Distance(b.transform.position, Car.transform.position) > 3).transform.position - Vector3.up;
				Engine.Step(3);
			}
			PickUp();
			PickUp();
			Assert.Equal(2, bills.getBillsCollected());
			TimeUp();
			PickUp();
			Assert.Equal(2, bills.getBillsCollected());
			Assert.Contains(" 200 ", Shown);
			Assert.Equal(200, Coins - coins);
		}

		/// <summary>The rotation rolls once and keeps its set across loads (even one the roll can't make) until its hours (the remote setting's 6) have passed;
		/// each roll turns on the remote setting's 5 challenges.</summary>
		[Fact]
		public void TheRotationIsKeptAcrossLoadsUntilItsHoursPass()
		{
			string data = GameRun.Boot();
			string[] keys = { "MissionDrift", "MissionBills", "MissionVelocity" };
			string[] Active() => keys.SelectMany(k => new[] { k + 0, k + 1 }).Where(k => PlayerPrefs.GetInt(k, 0) == 1).ToArray();
			Assert.Equal(5, Active().Length);
			foreach (string k in keys) { PlayerPrefs.SetInt(k + 0, 0); PlayerPrefs.SetInt(k + 1, k == "MissionVelocity" ? 1 : 0); }
			PlayerPrefs.SetString("LastMissionFreerideDate", DateTime.Now.AddHours(-1.5).ToString());
			PlayerPrefs.Save();
			GameRun.Boot(data);
			Assert.Equal(new[] { "velocity 1" }, Missions.getMissionsFreerideActives().Select(m => m.name));
			PlayerPrefs.SetString("LastMissionFreerideDate", DateTime.Now.AddHours(-6.5).ToString());
			PlayerPrefs.Save();
			GameRun.Boot(data);
			Assert.Equal(5, Active().Length);
			Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("LastMissionFreerideDate")), DateTime.Now.AddMinutes(-1), DateTime.Now);
		}
	}
}
