using System;
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>J23-J26: the city (Scenes.City) in free ride.</summary>
	public class CityTests
	{
		/// <summary>The scene's Game (the class shares its name with this namespace).</summary>
		static dynamic Drive => Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"));
		static List<AICarScript> Traffic => F<List<AICarScript>>(Object.FindObjectOfType<IaCarList>(), "_IaCars");
		static T F<T>(object script, string field) => (T)Inspector.Get(script, field);
		static Transform Target(AICarScript car) => F<Transform>(car, "_ObjetiveWayPoint");

		/// <summary>Free ride for a new player in the car given, from the spawn the game saved (as leaving free ride elsewhere saves it).</summary>
		static CarController FreeRide(float x, float z, eCar car = eCar.carGolf)
		{
			GameRun.NewPlayer();
			if (car != eCar.carGolf) MyStore.Instance.GiveCar(car);
			Configuration.Instance.Car.setCar(car);
			foreach (string c in new[] { "tap _btnSelectMissions", "wait 3", "tap _btnFreeRide" }) GameRun.Do(c);
			PlayerPrefs.SetFloat("SpawnX", x);
			PlayerPrefs.SetFloat("SpawnZ", z);
			GameRun.Do("tap _btnPlay");
			Assert.True(Scenes.RunUntil(() => Drive?.CarController != null, 500));
			GameRun.Do("tap _btnArrows");
			GameRun.Do("tap _btnclose");
			return Drive.CarController;
		}

		static void Frames(int n, Action each)
		{
			for (int i = 0; i < n; i++) { each(); Engine.Step(); }
		}

		/// <summary>J23: IaCarManager holds the traffic off at first; CarReposition puts cars on spawn points ahead of the player, IaCarManager
		/// turns them on, they drive from waypoint to the next, and IaCarList marks those over 125 away as far.</summary>
		[Fact]
		public void TrafficIsPlacedAheadOfThePlayerAndDrivesTheLoop()
		{
			CarController player = FreeRide(148, -70);
			Assert.All(Traffic, a => Assert.False(a.gameObject.activeSelf));
			AICarScript car = null;
			Assert.True(Scenes.RunUntil(() => (car = Traffic.FirstOrDefault(a => a.gameObject.activeSelf)) != null, 500));
			Assert.Contains(Object.FindObjectsOfType<IaSpawnPoint>(), s => s.SpawnerUsed);
			Transform first = Target(car);
			Assert.True(Scenes.RunUntil(() => Target(car) != first, 300));
			Assert.Same(first.GetComponent<WayPoint>().GetNextWaypoint(), Target(car));
			Engine.Step(7);
			foreach (AICarScript a in Traffic.Where(a => Math.Abs(Vector3.Distance(a.transform.position, player.transform.position) - 125) > 2))
				Assert.Equal(Vector3.Distance(a.transform.position, player.transform.position) > 125, F<bool>(a, "_farCar"));
		}

		/// <summary>Each light gives crossing directions opposite states; a car whose light is red stops short of the crossing.</summary>
		[Fact]
		public void ARedLightStopsTheCarsOfItsDirection()
		{
			FreeRide(148, -70);
			var lights = Object.FindObjectOfType<TrafficLightsHandler>();
			Transform north = new GameObject("North").transform, west = new GameObject("West").transform;
			west.rotation = Quaternion.Euler(0, 270, 0);
			Assert.NotEqual(lights.GetSemaphoreState(north), lights.GetSemaphoreState(west));
			AICarScript car = null;
			Assert.True(Scenes.RunUntil(() => (car = Traffic.FirstOrDefault(a => a.gameObject.activeSelf && F<bool>(a, "_CrashWithCar") && !F<bool>(a, "_SemaphoreState"))) != null, 3000));
			Assert.False(lights.GetSemaphoreState(car.transform));
			Assert.True(car.transform.InverseTransformPoint(Scenes.Crossing).z > 3);
		}

		/// <summary>A traffic car placed on a spawn point and turned on (as CarReposition and IaCarManager do) keeps to the spawn point's
		/// waypoint, the nearest ahead of it, when it first sees the player's car, not one near the player; it stops for a car parked straight ahead.</summary>
		[Fact]
		public void ATrafficCarTurnedOnAimsAtTheWaypointAheadOfItself()
		{
			FreeRide(148, -70);
			AICarScript car = Traffic.Last(a => !a.gameObject.activeSelf);
			IaSpawnPoint spawn = GameObject.Find("IaSpawnPoint2").GetComponent<IaSpawnPoint>();
			car.transform.position = spawn.transform.position;
			car.restartCar();
			car.setWayPoint(spawn.getWaypoint());
			car.gameObject.SetActive(true);
			Engine.Step(2);
			Assert.Same(spawn.getWaypoint(), Target(car));
			var parked = new GameObject("ParkedCar") { tag = "Car" }; // one collider, straight ahead: the car stops for it
			parked.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			parked.transform.position = car.transform.position + car.transform.forward * 8 + Vector3.up * 0.75f;
			Engine.Step();
			Assert.True(F<bool>(car, "_CrashWithCar"));
		}

		/// <summary>A car that hits an AI car gives it a Rigidbody and a push (and the crash flash); the ground holds the AI car, which drives on
		/// toward its waypoint 3.5 s later, also when it settled slightly tilted.</summary>
		[Fact]
		public void AHitAiCarIsPushedAndDrivesOnAfterThreeAndAHalfSeconds()
		{
			CarController player = FreeRide(148, -70);
			AICarScript car = null;
			Assert.True(Scenes.RunUntil(() => (car = Traffic.FirstOrDefault(a => a.gameObject.activeSelf && !F<bool>(a, "_farCar"))) != null, 1000));
			player.transform.position = car.transform.position - car.transform.forward * 10;
			player.transform.rotation = car.transform.rotation;
			Rigidbody body = player.CarRigidbody;
			Assert.True(Scenes.RunUntil(() => { body.velocity = player.transform.forward * 25; return player.CollidedFactor > 0; }, 50));
			Engine.Step();
			Assert.True(F<bool>(car, "InCollision") && car.GetComponent<Rigidbody>().velocity.magnitude > 0);
			Assert.NotEqual(Vector3.zero, ((CarCameras)Drive.MainCamera).Offset);
			Renderer flash = Object.FindObjectOfType<CrashCameraFX>().GetComponentInChildren<Renderer>();
			Assert.True(flash.material.color.a > 0);
			player.transform.position += Vector3.left * 20;
			body.velocity = Vector3.zero;
			car.transform.rotation *= Quaternion.Euler(0, 0, -5); // it settles slightly tilted
			Engine.Step(170);
			Assert.True(car.GetComponent<Rigidbody>() != null && car.transform.position.y == 0);
			Engine.Step(10);
			Assert.Null(car.GetComponent<Rigidbody>());
			Assert.False(F<bool>(car, "InCollision"));
			float gap = Vector3.Distance(car.transform.position, Target(car).position);
			Engine.Step(20);
			Assert.True(Vector3.Distance(car.transform.position, Target(car).position) < gap);
		}

		/// <summary>J24: within 90 units and ahead of it, the police car sets off toward the player through its wheels and turns after the
		/// player when it moves aside; once the player is out of range it is put back where it started, braked. One whose link to the player's car
		/// is set before it starts chases without errors.</summary>
		[Fact]
		public void ThePoliceChasesThePlayerInRangeAndGoesBackWhenOut()
		{
			CarController player = FreeRide(204, -25);
			Police police = Object.FindObjectOfType<Police>();
			Vector3 start = new Vector3(230, 0, -40);
			Engine.Step(10);
			Rigidbody body = police.GetComponent<Rigidbody>();
			Assert.False(F<bool>(police, "_farCar"));
			Assert.True(Vector3.Dot(body.velocity, player.transform.position - police.transform.position) > 0);
			WheelCollider wheel = F<WheelCollider>(police, "_FrontLeftWheel");
			Assert.True(wheel.motorTorque > 0);
			float gap = Vector3.Distance(player.transform.position, police.transform.position);
			Engine.Step(50);
			Assert.True(Vector3.Distance(player.transform.position, police.transform.position) < gap);
			player.transform.position = police.transform.position + police.transform.right * 30 + police.transform.forward * 10;
			Engine.Step(100);
			Assert.InRange(Vector3.Angle(body.velocity, player.transform.position - police.transform.position), 0, 30);
			player.transform.position = new Vector3(100, 0, -100);
			Engine.Step(2);
			Assert.Equal((start, Vector3.zero), (police.transform.position, body.velocity));
			Assert.True(F<WheelCollider>(police, "_RearLeftWheel").brakeTorque > 1e9f);
			player.transform.position = start + police.transform.forward * 20;
			Object.Instantiate(police.gameObject); // a police car whose link to the player's car is set before it starts, as by the inspector
			Assert.DoesNotContain("Exception", GameRun.Logged("wait 1"));
		}

		/// <summary>J25: PeopleSpawner keeps the people in the box around the player and turns off the others; people walk toward their
		/// limits; a car that hits one turns it to a ragdoll, which goes 5 s later.</summary>
		[Fact]
		public void PeopleWalkNearThePlayerAndAHitOneFallsAsARagdoll()
		{
			CarController player = FreeRide(125.5f, -60);
			Engine.Step(2);
			People[] people = Object.FindObjectsOfType<People>();
			Assert.Equal(new[] { "People00", "People01" }, people.Select(p => p.name));
			var walker = people[0];
			GameObject body = F<GameObject>(walker, "_bodyActive");
			Vector3 was = body.transform.position;
			Engine.Step(100);
			Assert.NotEqual(was, body.transform.position);
			Assert.True(Scenes.RunUntil(() => { player.CarRigidbody.velocity = Vector3.forward * 15; return !body.GetComponent<Animator>().enabled; }, 300));
			Assert.False(body.GetComponent<CapsuleCollider>().enabled);
			Assert.All(body.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
			Assert.False(F<bool>(walker, "_isActive"));
			Engine.Step(260);
			Assert.False(body);
		}

		/// <summary>J26, the props: the lake slows the car, a fast hit fells the lamp post, the car pushes the ball over a side line and into a goal (it goes
		/// back to the centre each time, the goal counts), the ship sails its ring, the sun turns, ambient sounds follow the sound setting, scenery hides while frames are slow,
		/// and the sea past the limits brings the white screen and the respawn at the water spawn point, still at free ride's half score rate.</summary>
		[Fact]
		public void PropsReactToTheCarAndTheSeaRespawnsIt()
		{
			CarController player = FreeRide(85, 35);
			Rigidbody body = player.CarRigidbody;
			body.velocity = Vector3.forward * 20;
			Engine.Step(60);
			Assert.True(body.velocity.magnitude < 8);
			player.transform.position = new Vector3(49, 0, 80);
			Frames(15, () => body.velocity = Vector3.forward * 12);
			GameObject lamp = GameObject.Find("LampPost");
			Assert.True(lamp.GetComponent<Rigidbody>() != null && !lamp.GetComponent<BoxCollider>().isTrigger);
			var pitch = Object.FindObjectOfType<Football>();
			Transform ball = GameObject.FindWithTag("Ball").transform;
			player.transform.position = new Vector3(240, 0, 125);
			player.transform.rotation = Quaternion.identity;
			Frames(10, () => body.velocity = Vector3.forward * 20);
			Assert.True(ball.localPosition.z > 0.5f);
			Engine.Step(25);
			Assert.Equal((0, Vector3.zero), (F<int>(pitch, "_goalsTwo"), ball.localPosition));
			player.transform.position = new Vector3(236, 0, 130);
			player.transform.rotation = Quaternion.Euler(0, 90, 0);
			Frames(10, () => body.velocity = Vector3.right * 20);
			Engine.Step(35);
			Assert.Equal((1, Vector3.zero), (F<int>(pitch, "_goalsTwo"), ball.localPosition));
			Assert.NotNull(GameObject.Find("Explosion(Clone)"));
			body.velocity = Vector3.zero;
			Transform ship = Object.FindObjectOfType<Ships>().transform, sun = GameObject.Find("Sun").transform;
			Vector3 shipWas = ship.position;
			Quaternion sunWas = sun.rotation;
			Configuration.Instance.setSound(false);
			Time.timeScale = 2;
			Engine.Step(150);
			Time.timeScale = 1;
			Assert.True(Vector3.Distance(shipWas, ship.position) > 50);
			Assert.Equal(12, Quaternion.Angle(sunWas, sun.rotation), 0);
			Assert.False(GameObject.Find("AmbientSounds").transform.GetChild(1).gameObject.activeSelf);
			Assert.Null(GameObject.Find("Block0"));
			Assert.False(lamp);
			Configuration.Instance.setSound(true);
			Engine.Step();
			Assert.True(GameObject.Find("AmbientSounds").transform.GetChild(1).gameObject.activeSelf);
			player.transform.position = new Vector3(290, 0, 40);
			Frames(20, () => body.velocity = Vector3.right * 20);
			Assert.True(Configuration.Instance.IsFallInWater && F<bool>(Drive, "_swimmingCar"));
			Color white = F<SpriteRenderer>(Object.FindObjectOfType<FadeScreen>(), "_whiteScreen").color;
			Assert.True(white.r == 1 && white.b == 1 && white.a > 0);
			Assert.True(Scenes.RunUntil(() => Drive.CarController != null && Drive.CarController != player, 100));
			Assert.Equal(new Vector3(0, 0, -300), Drive.CarController.transform.position);
			Assert.Equal(0.5f, F<float>(Drive, "_missionScoreMultiplier")); // free ride's half, not halved again by the respawn
		}

		/// <summary>A car of that type beside the player's, with its own controls, as Game spawns the cars it doesn't drive.</summary>
		static CarController Spawn(eCar type, float x)
		{
			var car = ((GameObject)Object.Instantiate(PrefabsList.Instance.getCar(type), new Vector3(x, 0, -70), Quaternion.identity)).GetComponent<CarController>();
			car.Id = type.ToString();
			ControlsManager.Instance.CreateControl(car.Id);
			return car;
		}

		/// <summary>J26, the car gadgets: special switches the police lights and siren (the siren goes with them), raises the Scud's launcher
		/// and spins the mixer's drum; brake lights, truck smoke and thrusters follow the controls and the Drivetrain; the shadow lies on
		/// the ground under the car; the rear-view camera follows in reverse; the tow hitch holds the AI car it touches and pulls it along; the limiter caps
		/// the speed.</summary>
		[Fact]
		public void CarGadgetsFollowTheirControls()
		{
			CarController player = FreeRide(148, -70, eCar.carDodgeCharger);
			GameObject red = player.transform.Find("RedLight").gameObject, blue = player.transform.Find("BlueLight").gameObject;
			GameRun.Do("tap _btnSpecial");
			Assert.True(red.activeSelf && !blue.activeSelf && player.GetComponentsInChildren<AudioSource>().Any(a => a.clip?.name == "Siren" && a.isPlaying));
			Engine.Step(100);
			Assert.True(blue.activeSelf && !red.activeSelf);
			GameRun.Do("tap _btnSpecial");
			Assert.False(red.activeSelf || blue.activeSelf);
			Assert.Null(player.transform.Find("Siren(Clone)"));
			GameObject backlights = player.transform.Find("Backlights").gameObject;
			SpriteRenderer shadow = player.GetComponentInChildren<SpriteRenderer>();
			Assert.True(!backlights.activeSelf && shadow.color.a == 1 && shadow.transform.position.y < 0.1f);
			foreach (string c in new[] { "press _ThrottleButton", "wait 1", "release _ThrottleButton", "press _BrakeButton" }) GameRun.Do(c);
			Assert.True(backlights.activeSelf);
			GameRun.Do("wait 2");
			Transform mirror = GameObject.Find("CameraRetrovisor").transform;
			Assert.Equal(player.transform.Find("Retrovisor_Camera").position, mirror.position);
			GameRun.Do("release _BrakeButton");
			player.transform.position += Vector3.up * 2;
			Engine.Step();
			Assert.Equal(0, shadow.color.a);
			CarController scud = Spawn(eCar.carScud, 118), mixer = Spawn(eCar.carMercedesTruck, 108), tow = Spawn(eCar.carPeterbilt, 98), tesla = Spawn(eCar.carTesla, 88), ferrari = Spawn(eCar.carFerrari, 78);
			Engine.Step();
			scud.Controls.special = mixer.Controls.special = true;
			tow.Controls.throttleInput = tesla.Controls.throttleInput = 1;
			Engine.Step();
			scud.Controls.special = mixer.Controls.special = false;
			Engine.Step(50);
			Assert.InRange(scud.transform.Find("Launcher").localEulerAngles.x, 300, 355);
			Assert.NotEqual(Quaternion.identity, mixer.transform.Find("Drum").localRotation);
			Assert.All(tow.GetComponentsInChildren<ParticleSystem>(), p => Assert.True(p.enableEmission));
			ThrusterMaterialControl thruster = tesla.GetComponentInChildren<ThrusterMaterialControl>();
			Assert.Equal(tesla.GetComponent<Drivetrain>().velo / 50, F<Material>(thruster, "_material").GetColor("_TintColor").a, 3);
			tow.Controls.throttleInput = 0;
			AICarScript ai = null;
			Assert.True(Scenes.RunUntil(() => (ai = Traffic.FirstOrDefault(a => a.gameObject.activeSelf)) != null, 1000));
			ai.transform.position = tow.transform.position - Vector3.forward * 5.5f;
			ai.transform.rotation = Quaternion.identity;
			Engine.Step(2);
			Assert.All(tow.GetComponentsInChildren<ParticleSystem>(), p => Assert.False(p.enableEmission));
			Assert.Same(ai.GetComponent<Rigidbody>(), tow.GetComponentInChildren<FixedJoint>().connectedBody);
			Vector3 was = tow.transform.position, hitch = ai.transform.position - was;
			tow.CarRigidbody.velocity = Vector3.forward * 10;
			Engine.Step(20);
			Assert.True(Vector3.Distance(was, tow.transform.position) > 1 && Vector3.Distance(hitch, ai.transform.position - tow.transform.position) < 0.01f);
			ferrari.CarRigidbody.velocity = Vector3.forward * 50;
			Engine.Step();
			Assert.InRange(ferrari.CarRigidbody.velocity.magnitude, 30, 35);
		}
	}
}
