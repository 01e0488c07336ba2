/*
 * Drives the mission picker as a new player would, reaching it through OpenPicker. The tests check
 * that the picker lists saved mission results and selects a mission. They also check that a mode
 * the saved car can't drive blocks Play and sends the player to the showroom with a suitable car,
 * and that the random and back buttons work. The tests read and compare the selection through
 * Info.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>J10: the mission picker, from the showroom's missions button.</summary>
	public class MissionSelectionTests
	{
		/// <summary>A new player's way from the showroom to the picker (the tutorial skipped, car 0 bought).</summary>
		public static void OpenPicker(string data = null)
		{
			// NewPlayer restarts on the given folder, so anything saved there beforehand is what
			// the picker reads.
			GameRun.NewPlayer(data);
			GameRun.Do("tap _btnSelectMissions");
			GameRun.Do("wait 3");
			Assert.Equal("SceneMissions", SceneManager.GetActiveScene().name);
		}

		static sMissionInfo Info => Main.Instance.MissionManager.MissionInfo;

		[Fact]
		public void PickerListsTheMissionsWithTheirSavedResultsAndPlaysTheChosenOne()
		{
			string data = GameRun.Start();
			// These results are written and flushed before OpenPicker restarts the game on the
			// same folder.
			Configuration.Instance.setMissionState(eMission.arrive, 0, eMissionState.completed);
			Configuration.Instance.setMissionPrize(eMission.arrive, 0, ePrize.gold);
			Configuration.Instance.setMissionTime(eMission.arrive, 0, 83.456f);
			Configuration.Instance.setMissionState(eMission.arrive, 1, eMissionState.available);
			PlayerPrefs.Save();
			OpenPicker(data);
			GameRun.Do("tap _btnArrive");
			ButtonMission[] rows = Object.FindObjectsOfType<ButtonMission>();
			Assert.Equal(new[] { eMissionState.completed, eMissionState.available, eMissionState.hiden }, rows.Select(r => r.State));
			// A saved time of 83.456 s is shown as 1 minute, 23 seconds and 45 hundredths.
			Assert.Equal("01:23:45", ((TextMesh)Inspector.Get(rows[0], "_bestTime")).text);
			Assert.True(((GameObject)Inspector.Get(rows[0], "_gold")).activeSelf);
			// The available mission is preselected, and tapping the hidden third row leaves the
			// selection unchanged.
			Assert.Equal(1, Info.Number);
			GameRun.Do("tap _btnMission(Clone)#3");
			Assert.Equal(1, Info.Number);
			GameRun.Do("tap _btnMission(Clone)#1");
			GameRun.Do("tap _btnPlay");
			GameRun.Do("wait 2");
			Assert.Equal("SceneInGame", SceneManager.GetActiveScene().name);
			Assert.Equal((eMission.arrive, 0), (Info.MissionType, Info.Number));
		}

		/// <summary>The car gates: the wrong car shows the mode's popup and blocks Play; its button saves the car the mode needs and goes to the showroom.</summary>
		[Theory]
		[InlineData("_btnTruck", eCar.carGolf, "_btnGetTruck", eCar.carMercedesTruck, eMission.truck)]
		[InlineData("_btnExtreme", eCar.carGolf, "_btnGetClassAS", eCar.carMustang, eMission.extreme)]
		[InlineData("_btnPark", eCar.carPeterbilt, "_btnGetCar", eCar.carGolf, eMission.park)]
		public void AModeTheSavedCarCantDriveSendsThePlayerToTheShowroomWithACarItCan(string mode, eCar saved, string get, eCar given, eMission kept)
		{
			OpenPicker();
			// The car is changed after the picker is open, so the gate checks the current car.
			Configuration.Instance.Car.setCar(saved);
			GameRun.Do("tap " + mode);
			Assert.Empty(Object.FindObjectsOfType<ButtonMission>());
			GameRun.Do("tap _btnPlay");
			GameRun.Do("wait 2");
			// Play is blocked, so the scene stays on the picker.
			Assert.Equal("SceneMissions", SceneManager.GetActiveScene().name);
			GameRun.Do("tap " + get);
			GameRun.Do("wait 2");
			Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
			// The gate's button saves the needed car and keeps the chosen mode for the showroom.
			Assert.Equal((given, kept), (Configuration.Instance.Car.getCar(), Info.MissionType));
		}

		[Fact]
		public void RandomPicksAnAvailableMissionTheCarCanDriveAndBackReturnsToTheShowroom()
		{
			OpenPicker();
			GameRun.Do("tap _btnRandom");
			// With car 0 the random pick falls among these four modes.
			Assert.Contains(Info.MissionType, new[] { eMission.arrive, eMission.checkpoints, eMission.park, eMission.race });
			Assert.Equal(eMissionState.available, Main.Instance.MissionManager.GetMission(Info.MissionType, Info.Number).State);
			Assert.True(Main.Instance.MissionManager.getIsRandomMission());
			GameRun.Do("tap _btnBack");
			GameRun.Do("wait 2");
			Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
		}
	}
}
