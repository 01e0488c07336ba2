using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 6: the missions, from the picker to the result.</summary>
	public class MissionTests
	{
		static CarController Car => ((dynamic)Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"))).CarController;
		static Mission Mission => Main.Instance.MissionManager.MissionInstance;

		/// <summary>Plays the picker's mode (its first mission) in that car and starts it past the tutorial and the light.</summary>
		static void Play(string mode, eCar car = eCar.carGolf)
		{
			MissionSelectionTests.OpenPicker();
			Configuration.Instance.Car.setCar(car);
			GameRun.Do("tap " + mode, "tap _btnPlay", "wait 2", "tap _btnArrows", "tap _btnclose", "tap GuiTutorialMission", "wait 3");
			Assert.True(Mission.Initated);
		}

		/// <summary>Puts the car on the mission's checkpoint (CheckPoint0, 1...) for a few frames.</summary>
		static void Reach(string checkpoint)
		{
			Car.transform.position = Mission.transform.Find(checkpoint).position;
			Engine.Step(3);
		}

		/// <summary>J14: checkpoints count only in their order; the last one in time wins gold and the result shows after the finish's slow-down.</summary>
		[Fact]
		public void CheckpointsCountInTheirOrderAndFinishingInTimeWins()
		{
			Play("_btnCheckpoints");
			Reach("CheckPoint1");
			Reach("CheckPoint0");
			Reach("CheckPoint2");
			Assert.False(Mission.Finished);
			Reach("CheckPoint1");
			Reach("CheckPoint2");
			Assert.True(Mission.Finished && !Mission.Lost);
			Assert.Equal(ePrize.gold, Mission.Prize);
			GameRun.Do("wait 7");
			Assert.True(Scenes.Showing("GuiGameOver"));
		}

		/// <summary>J15, park and truck (each with a car it takes): after the checkpoint the park camera takes over near the spot; the car stopped in the
		/// zone over all four sensors wins with the medal its time earns; away from the spot the car's camera is back.</summary>
		[Theory]
		[InlineData("_btnPark", eCar.carGolf)]
		[InlineData("_btnTruck", eCar.carMercedesTruck)]
		public void StoppingInsideTheParkZoneWinsTheParkMission(string mode, eCar car)
		{
			Play(mode, car);
			Reach("CheckPoint0");
			Transform zone = Mission.transform.Find("ParkZone");
			Assert.Same(zone, Mission.GetObjetiveTransform());
			var camera = Object.FindObjectOfType<CarCamerasController>();
			Car.transform.position = zone.position - Vector3.forward * 8;
			Engine.Step(2);
			Assert.True(camera.Parking);
			Car.transform.position = zone.position;
			Car.CarRigidbody.velocity = Vector3.zero;
			GameRun.Do("wait 1");
			Assert.True(zone.GetComponent<ParkZone>().Parked);
			Assert.True(Mission.Finished && !Mission.Lost);
			Assert.Equal(ePrize.gold, Mission.Prize);
			Car.transform.position = zone.position - Vector3.forward * 12;
			Engine.Step(2);
			Assert.False(camera.Parking);
		}

		/// <summary>J14: the arrive mission wins by its time once its checkpoints are passed; a restarted extreme mission (no light) starts only when
		/// the car moves, and a crash doesn't lose it.</summary>
		[Fact]
		public void ArriveWinsByTimeAndARestartedExtremeStartsWhenTheCarMovesAndSurvivesACrash()
		{
			Play("_btnArrive");
			Reach("CheckPoint0");
			Reach("CheckPoint1");
			Assert.Equal((true, false, ePrize.gold), (Mission.Finished, Mission.Lost, Mission.Prize));
			Play("_btnExtreme", eCar.carMustang);
			GameRun.Do("tap _btnRestart", "wait 3");
			Assert.False(Mission.Initated);
			Car.CarRigidbody.velocity = Vector3.forward * 5;
			Engine.Step(2);
			Assert.True(Mission.Initated);
			Car.Set("_collidedFactor", 1f);
			Engine.Step(3);
			Assert.False(Mission.Finished);
			Reach("CheckPoint0");
			Assert.Equal((true, false, ePrize.gold), (Mission.Finished, Mission.Lost, Mission.Prize));
		}

		/// <summary>J16: after the countdown the AI racers drive their route and rank ahead of the standing player, who leads once past more waypoints,
		/// which slows the racers behind (rubber banding 1.35, else 1).</summary>
		[Fact]
		public void AiRacersDriveAndTheRankingFollowsTheWaypointsPassed()
		{
			Play("_btnRace");
			var ai = (System.Collections.Generic.List<CarController>)((dynamic)Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"))).OpponentIaCarControllers;
			Vector3 was = ai[0].transform.position;
			GameRun.Do("wait 2");
			Assert.True(Vector3.Distance(was, ai[0].transform.position) > 5);
			var race = (MissionRace)Mission;
			Assert.Equal(3, race.getPlayerPosition());
			foreach (Transform waypoint in Mission.transform.Find("CarsPositionWayPoints"))
			{
				Car.transform.position = waypoint.position;
				Engine.Step(2);
			}
			Assert.Equal(1, race.getPlayerPosition());
			Assert.Equal(1.35f, (float)Inspector.Get(ai[0].GetComponent<CarUpgrades>(), "_rubberBandingFactor"));
		}

		/// <summary>J16: the HUD's live position counts the racers ahead on the race route: 3 behind both, then 2 and 1 as the player passes them.</summary>
		[Fact]
		public void TheLivePositionCountsTheRacersAheadOnTheRoute()
		{
			Play("_btnRace");
			var ai = (System.Collections.Generic.List<CarController>)((dynamic)Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"))).OpponentIaCarControllers;
			var shown = (TextMesh)Inspector.Get(Object.FindObjectOfType<GuiMissionHud>(), "_textActualPos");
			string DriveTo(CarController car, params float[] xz)
			{
				for (int i = 0; i < xz.Length; i += 2) { car.transform.position = new Vector3(xz[i], 0, xz[i + 1]); Engine.Step(2); }
				return shown.text;
			}
			DriveTo(ai[0], 400, 260, 400, 295);
			DriveTo(ai[1], 400, 260, 400, 337);
			Assert.Equal(new[] { "3", "2", "1" }, new[] { DriveTo(Car, 400, 260, 400, 280), DriveTo(Car, 400, 305), DriveTo(Car, 415, 340) });
		}

		/// <summary>J18: in free ride, the car on a story mission's entry shows it; a truck mission's shows no enter to a car that is no truck, and the
		/// next entry still does; enter starts that mission in SceneInGame.</summary>
		[Fact]
		public void AStoryMissionEntryInFreeRideStartsItsMission()
		{
			MissionSelectionTests.OpenPicker();
			GameRun.Do("tap _btnPlay", "wait 2", "tap _btnArrows", "tap _btnclose");
			var entries = Object.FindObjectsOfType<MissionsAccessPoint>();
			Vector3 Entry(eMission t) => entries.First(p => (eMission)Inspector.Get(p, "_missionType") == t).transform.position;
			Car.transform.position = Entry(eMission.truck);
			GameRun.Do("wait 0.5");
			Assert.True(Scenes.Showing("GuiMissionsAccess") && Commands.Find("_btnEnter") == null);
			Car.transform.position = Vector3.zero;
			GameRun.Do("wait 0.1");
			Car.transform.position = Entry(eMission.arrive);
			GameRun.Do("wait 0.5", "tap _btnEnter", "wait 3");
			Assert.Equal((eMission.arrive, 0, "SceneInGame"), (Main.Instance.MissionManager.MissionInfo.MissionType, Mission.MissionNumber, SceneManager.GetActiveScene().name));
		}

		/// <summary>J19: a win saves its medal and best time, unlocks the next mission, counts it and pays its score in coins; skipping the count-up shows the buttons,
		/// and next goes through the win ad to the next mission.</summary>
		[Fact]
		public void AWinSavesAndPaysAndNextPlaysTheNextMission()
		{
			Play("_btnCheckpoints");
			float coins = MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
			foreach (string cp in new[] { "CheckPoint0", "CheckPoint1", "CheckPoint2" }) Reach(cp);
			GameRun.Do("wait 7");
			Configuration c = Configuration.Instance;
			Assert.Equal((ePrize.gold, eMissionState.available, 1), (c.getMissionPrize(eMission.checkpoints, 0), Main.Instance.MissionManager.GetMission(eMission.checkpoints, 1).State, c.getMissionsFinished()));
			Assert.InRange(c.getMissionTime(eMission.checkpoints, 0), 0.01f, 3f);
			Assert.Equal(2300, MyStore.Instance.FindCurrency(eCurrency.coin1).stock - coins);
			GameRun.Do("tap GuiGameOver", "tap _btnNext", "wait 3");
			Assert.Equal((eMission.checkpoints, 1, "SceneInGame"), (Main.Instance.MissionManager.MissionInfo.MissionType, Mission.MissionNumber, SceneManager.GetActiveScene().name));
		}

		/// <summary>The medal follows the time taken (gold under 20 s, silver under 40 s, else bronze); running out of time or a collided factor of 1 loses.</summary>
		[Theory]
		[InlineData(35f, 0f, false, ePrize.silver)]
		[InlineData(15f, 0f, false, ePrize.bronze)]
		[InlineData(0.01f, 0f, true, ePrize.unranked)]
		[InlineData(50f, 1f, true, ePrize.unranked)]
		public void MedalsByTimeAndLosingByTimeOrCrash(float left, float collided, bool lost, ePrize prize)
		{
			Play("_btnCheckpoints");
			Reach("CheckPoint0");
			Reach("CheckPoint1");
			Mission.Set("_timer", left);
			Car.Set("_collidedFactor", collided);
			Reach("CheckPoint2");
			Assert.True(Mission.Finished);
			Assert.Equal((lost, prize), (Mission.Lost, lost ? ePrize.unranked : Mission.Prize));
		}
	}
}
