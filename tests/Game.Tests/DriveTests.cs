/*
 * Drives the car in SceneInGame after reaching it through the mission picker, or through free ride
 * from a saved spot. Helpers open the picker, choose a mode and a control scheme, and step the
 * engine frame by frame while a test sets the car's velocity or position. The tests then read the
 * drive's private fields and TextMesh texts through Inspector. They cover spawning, steering,
 * scoring, pausing, the minimap and the GPS.
 */
using System;
using System.Collections.Generic;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>J11-J13, J20, J22: a drive in SceneInGame, reached from the picker as a player would.</summary>
	public class DriveTests
	{
		/// <summary>The scene's Game (the class shares its name with this namespace).</summary>
		static dynamic Drive => UnityEngine.Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"));
		/// <summary>
		/// This is evaluated on each access through Drive, so it follows the car the current Game
		/// holds rather than one captured earlier.
		/// </summary>
		static CarController Car => Drive.CarController;
		static Mission Mission => Main.Instance.MissionManager.MissionInstance;

		/// <summary>Plays the mode (free ride when none) from the picker, with the controls the first run's picker offers.</summary>
		static void Play(string mode = null, string scheme = "_btnArrows", string data = null)
		{
			MissionSelectionTests.OpenPicker(data);
			if (mode != null) GameRun.Do("tap " + mode);
			// The commands run in order: play, two seconds for the drive to load, the scheme's
			// button, then the close button.
			Run("tap _btnPlay", "wait 2", "tap " + scheme, "tap _btnclose");
		}

		/// <summary>Free ride from a saved spot south-west of the town, clear of its traffic and scenery.</summary>
		static void FreeRide(string scheme = "_btnArrows")
		{
			string data = GameRun.Start();
			// The spawn is set and saved in the fresh data folder before the picker opens it, so
			// the free ride starts at (-150, 0, -200).
			PlayerPrefs.SetFloat("SpawnX", -150);
			PlayerPrefs.SetFloat("SpawnZ", -200);
			PlayerPrefs.Save();
			Play(null, scheme, data);
		}

		static void Run(params string[] commands)
		{
			// Each command goes to GameRun.Do separately and in order; callers pass several
			// gestures at once by splitting a string joined with ';'.
			foreach (string c in commands) GameRun.Do(c);
		}

		/// <summary>Frames, each after setting what a test puts on the car.</summary>
		static void Frames(int n, Action each)
		{
			// The callback runs before each step, so a velocity or position it sets holds for that
			// frame's physics and overrides what the previous frame left.
			for (int i = 0; i < n; i++) { each(); Engine.Step(); }
		}

		/// <summary>
		/// Reads a field by name through Inspector; the cast throws if the value held is of another
		/// type.
		/// </summary>
		static T Field<T>(object script, string field) => (T)Inspector.Get(script, field);
		static string Text(object script, string field) => Field<TextMesh>(script, field).text;

		[Fact]
		public void AMissionSpawnsTheSavedCarAtItsStartAndTheLightLetsItShift()
		{
			string data = GameRun.Start();
			// Paint 1 for the Golf is saved before play, so the spawned car's paint material is
			// red.
			Configuration.Instance.Car.setPaint(eCar.carGolf, 1);
			PlayerPrefs.Save();
			Play("_btnArrive", data: data);
			foreach (string gui in new[] { "GuiTutorialMission", "GuiSemaforo", "GuiMission", "GuiJoystick", "GuiMinimap" }) Assert.True(Scenes.Showing(gui), gui);
			Assert.Equal(new Vector3(0, 0, 200), Car.transform.position);
			Assert.Equal((eCar.carGolf, Color.red), (Car.CarType, Car.GetComponent<CarAccesories>().PaintMaterial.color));
			// The car cannot shift until the tutorial is closed; after a three-second wait, both
			// the mission and shifting are on.
			Assert.False(Car.GetCanShift());
			Run("tap GuiTutorialMission", "wait 3");
			Assert.True(Mission.Initated && Car.GetCanShift());
		}

		/// <summary>Each scheme's gestures: turning left, then right (the steering wheel is turned by a finger going round its rim).</summary>
		[Theory]
		[InlineData("_btnArrows", "press _leftArrow", "press _rightArrow")]
		[InlineData("_btnSteering", "press _SteeringWheelButton 0 100;move _SteeringWheelButton -100 0",
			"press _SteeringWheelButton 0 100;move _SteeringWheelButton 100 0;move _SteeringWheelButton 0 -100")]
		public void PedalsAndSteeringDriveTheCarFromItsFreeRideSpotAndTheHudFollows(string scheme, string left, string right)
		{
			FreeRide(scheme);
			Assert.Equal(new Vector3(-150, 0, -200), Car.transform.position);
			Run("press _ThrottleButton", "wait 2");
			Assert.Equal(1, Car.Controls.throttleInput);
			GuiJoystick hud = UnityEngine.Object.FindObjectOfType<GuiJoystick>();
			Assert.True(Car.VeloKmh > 30);
			Assert.Equal((Car.VeloKmh.ToString("n0"), "1"), (Text(hud, "_txtVelocidad"), Text(hud, "_txtCambio")));
			Run(("release _ThrottleButton;" + left).Split(';'));
			// A left turn shows as a yaw above 180, because Unity wraps negative headings into the
			// range 180 to 360.
			Assert.True(Car.Controls.steerInput < 0 && Car.transform.eulerAngles.y > 180);
			// left.Split(' ')[1] is the control the gesture pressed (_leftArrow or
			// _SteeringWheelButton), so the release names it; the right gesture then runs for a
			// second.
			Run(("release " + left.Split(' ')[1] + ";" + right + ";wait 1").Split(';'));
			Assert.True(Car.Controls.steerInput > 0 && Car.transform.eulerAngles.y < 180);
			float speed = Car.VeloKmh;
			Run("release " + right.Split(' ')[1], "press _BrakeButton", "wait 0.5");
			Assert.True(Car.Controls.brakeInput == 1 && Car.VeloKmh < speed - 10);
			Run("release _BrakeButton", "tap _btnCamera");
			// One tap on the camera button sets both the controller's index and the saved camera
			// setting to 1.
			Assert.Equal((1, 1), ((int)Drive.CarCamerasController.Index, Configuration.Instance.Car.getCamera()));
			Assert.True(Car.AccumulatedDistance > 20);
		}

		/// <summary>J13: a slide, a jump, a pass and a crash, each scored by Game and shown over the car; the crash shakes the camera and voids scoring for 2 s.</summary>
		[Fact]
		public void SlidesJumpsPassesAndCrashesScoreOverTheCar()
		{
			FreeRide();
			CarController car = Car;
			Rigidbody body = car.CarRigidbody;
			GuiGameInfo info = UnityEngine.Object.FindObjectOfType<GuiGameInfo>();
			// Thirty frames with a sideways 5 on a forward 20 make a slide; the HUD then shows
			// "375  X 1".
			Frames(30, () => body.velocity = new Vector3(5, 0, 20));
			Assert.Equal("375  X 1", Text(info, "_textDriftPoints"));
			// Holding the car 5 up for 50 frames keeps it in the air and shows 100 hang-time
			// points.
			Frames(50, () => { body.velocity = new Vector3(0, 0, 20); car.transform.position = new Vector3(-150, 5, car.transform.position.z); });
			Assert.True(car.InAir);
			Assert.Equal("100", Text(info, "_textHangTimePoints"));
			car.transform.position = new Vector3(-150, 0, car.transform.position.z);
			var traffic = new GameObject("AICar");
			traffic.transform.position = car.transform.position + new Vector3(2.2f, 0.75f, 8);
			traffic.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			// The traffic object's AICarScript is disabled as it is added, so the object stays put
			// while the player passes 2.2 to its side.
			Engine.AddComponent<AICarScript>(traffic, a => a.enabled = false);
			Frames(60, () => body.velocity = new Vector3(0, 0, 25));
			// The ranges allow for frame timing: the drift stays near its shown 375, the hang time
			// near half its shown 100, and the pass near 75.
			Assert.InRange((int)Drive.getDriftScore(), 370, 375);
			Assert.InRange((int)Drive.getHangTimeScore(), 49, 50);
			Assert.InRange((int)Drive.getOvertakesScore(), 74, 75);
			// The car is placed on the ground 6 behind the traffic box and driven at 20 into it,
			// which gives a collision factor of 0.24 and one AI car hit.
			car.transform.position = traffic.transform.position + new Vector3(0, -0.75f, -6);
			Frames(10, () => body.velocity = new Vector3(0, 0, 20));
			Assert.Equal((0.24f, 1), ((float)Math.Round(car.CollidedFactor, 3), car.IaCarsCollided));
			// More than 1.5 s is still left on the voiding timer ten frames after the hit, and a
			// non-zero camera offset shows the shake.
			Assert.True(Drive.CancelledScoreTimer > 1.5f && ((CarCameras)Drive.MainCamera).Offset != Vector3.zero);
		}

		[Fact]
		public void PauseFreezesAMissionAndResumeRestartAndMenuLeaveIt()
		{
			Play("_btnArrive");
			Run("key Escape");
			Assert.True(Scenes.Showing("GuiPause") && Drive.Paused);
			// Pause sets the time scale to 0.0001 rather than 0; resume sets it back to 1.
			Assert.Equal(0.0001f, Time.timeScale);
			Run("tap _btnResume");
			foreach (string gui in new[] { "GuiJoystick", "GuiMission", "GuiSemaforo", "GuiMinimap" }) Assert.True(Scenes.Showing(gui), gui);
			Assert.False(Drive.Paused || Scenes.Showing("GuiPause"));
			Assert.Equal(1, Time.timeScale);
			Run("wait 3", "press _ThrottleButton", "wait 1", "release _ThrottleButton", "tap _btnPause", "tap _btnRestart");
			Assert.True(Scenes.Showing("GuiSemaforo") && !Scenes.Showing("GuiTutorialMission"));
			// The restart is counted once, the car goes back to the mission start and the mission
			// is not started, so the light shows again without the tutorial.
			Assert.Equal((1, false, new Vector3(0, 0, 200)), ((int)Main.Instance.MissionManager.RestartedTimes, Mission.Initated, Car.transform.position));
			Run("tap _btnPause", "tap _btnMenu", "wait 2");
			Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
		}

		/// <summary>The pause screen's settings change what the showroom's do; its map shows the car and the free-ride entries.</summary>
		[Fact]
		public void PauseSettingsAndMapTab()
		{
			FreeRide();
			bool sound = Configuration.Instance.getSound(), music = Configuration.Instance.getMusic();
			Run("key Escape", "tap _btnLanguague", "tap _btnSound", "tap _btnMusic", "tap _SteeringWheel");
			// One tap each switches the language to Spanish, flips sound and music from what they
			// were, and picks the steering wheel.
			Assert.Equal((eLanguague.Es, !sound, !music, eControls.SteeringWheel),
				(Configuration.Instance.getLanguague(), Configuration.Instance.getSound(), Configuration.Instance.getMusic(), Configuration.Instance.getControls()));
			GuiPause pause = UnityEngine.Object.FindObjectOfType<GuiPause>();
			// The pause map places the pointers at fixed local positions for this free ride's car
			// and its entries.
			Assert.Equal(new Vector3(-1.5f, -2, -1), Field<GameObject>(pause, "_carPointer").transform.localPosition);
			Assert.Equal(new Vector3(0, 2, -1), Field<GameObject>(pause, "_arrivePointer").transform.localPosition);
			Assert.Equal(new Vector3(1, 2, -1), Field<GameObject>(pause, "_checkpointPointer").transform.localPosition);
		}

		/// <summary>J22: the minimap marks the mission's objective once it starts; the GPS shows the turn to it at the corner the car enters, and how far.</summary>
		[Fact]
		public void TheMapAndTheGpsPointTheWayToTheObjective()
		{
			Play("_btnArrive");
			GuiMinimap map = UnityEngine.Object.FindObjectOfType<GuiMinimap>();
			Transform next = Field<GameObject>(map, "_nextWaypoint").transform, disc = Field<Transform>(map, "_minimap");
			// Before the mission starts, the next-waypoint marker is parked at (1000, 1000, 1000),
			// off the map.
			Assert.Equal(new Vector3(1000, 1000, 1000), next.position);
			Run("tap GuiTutorialMission", "wait 3");
			// Once the mission starts, the marker sits 0.48 right and 0.48 up from the minimap's
			// centre.
			Assert.True(Vector3.Distance(next.position - disc.position, new Vector3(0.48f, 0.48f, 0)) < 0.01f);
			GPSWaypointsController gps = UnityEngine.Object.FindObjectOfType<GPSWaypointsController>();
			// At z 245 the GPS shows a right turn 5 m away; at z 300 both the arrow and the
			// distance are hidden.
			Car.transform.position = new Vector3(0, 0, 245);
			Run("wait 0.1");
			Assert.True(Field<GameObject>(gps, "_turnRight").activeSelf);
			Assert.Equal("5 m", Text(gps, "tx_distance"));
			Car.transform.position = new Vector3(0, 0, 300);
			Run("wait 0.1");
			Assert.False(Field<GameObject>(gps, "_turnRight").activeSelf || Field<TextMesh>(gps, "tx_distance").gameObject.activeSelf);
		}

		[Fact]
		public void InARaceTheMapsMarkTheOpponentsInTheirPaint()
		{
			Play("_btnRace");
			Run("tap GuiTutorialMission", "wait 3");
			var sprites = Field<List<GameObject>>(UnityEngine.Object.FindObjectOfType<GuiMinimap>(), "_iaCarSprite");
			// There are two sprites, one per race opponent, and the first is tinted in its car's
			// paint.
			Assert.Equal(2, sprites.Count);
			Assert.Equal(((List<CarController>)Drive.OpponentIaCarControllers)[0].GetComponent<CarAccesories>().PaintMaterial.color, sprites[0].GetComponent<SpriteRenderer>().color);
			Gps gps = UnityEngine.Object.FindObjectOfType<Gps>();
			((List<CarController>)Drive.OpponentIaCarControllers)[0].transform.position = Car.transform.position + new Vector3(0, 0, 10);
			Engine.Step();
			// The opponent moved 10 along z from the player shows on the Gps 0.08 above its
			// minimap's centre.
			Assert.True(Vector3.Distance(Field<List<GameObject>>(gps, "_mpCarSprite")[0].transform.position, Field<Transform>(gps, "_minimap").position + new Vector3(0, 0.08f, 0)) < 0.01f);
		}
	}
}
