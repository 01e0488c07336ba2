// The Player's builders, part: SceneInGame's small city east of the free-ride spawn (a right turn from it), clear of the missions to the
// north and of the free-ride spot south of the spawn: traffic on a figure-eight crossing itself at a crossing with lights, a police car,
// pedestrians and one of each prop; and the car gadgets of the car prefabs.
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>The crossing's centre; the one-way loop's corners are offsets from it: out north round the east square (right turns),
		/// west through the crossing, round the west square (left turns), north through the crossing again.</summary>
		public static readonly Vector3 Crossing = new Vector3(150, 0, 40);
		static readonly Vector3[] Loop = { new Vector3(0, 0, 50), new Vector3(50, 0, 50), new Vector3(50, 0, 0), new Vector3(-50, 0, 0), new Vector3(-50, 0, -50), new Vector3(0, 0, -50) };

		/// <summary>Props: name, place, trigger size, script. The sea is east of the city, south of the truck missions (the water spawn point stays on land).</summary>
		static readonly (string name, Vector3 at, Vector3 size, Type script)[] Props = {
			("LampPost", new Vector3(49, 3, 85), new Vector3(1, 6, 1), typeof(LampPostController)),
			("Lake", new Vector3(85, 0.5f, 60), new Vector3(20, 1, 20), typeof(LakeController)),
			("Sea", new Vector3(300, 2, 40), new Vector3(4, 4, 300), typeof(LimitsController)) };

		/// <summary>People: spawner, place, and the half-way from each person to its limits (one pair crosses the loop's south side).</summary>
		static readonly (Vector3 at, Vector3 half)[] Walks = { (new Vector3(125, 0, -10), new Vector3(0, 0, 8)), (new Vector3(175, 0, 98), new Vector3(12, 0, 0)) };

		/// <summary>SceneInGame's city; IaCarList (already in the scene) gets the AI cars.</summary>
		static void City()
		{
			var route = new GameObject("CityWayPoints");
			WayPoint[] wps = Loop.Select((p, i) => Under(route, "WayPoint" + i, Crossing + p).AddComponent<WayPoint>()).ToArray();
			for (int i = 0; i < wps.Length; i++) wps[i].Set("_PossibleNexts", new[] { wps[(i + 1) % wps.Length] });
			var lights = Trigger(new GameObject("TrafficLights"), new Vector3(6, 3, 6));
			lights.transform.position = Crossing + Vector3.up * 1.5f;
			TrafficLights[] sems = new[] { 0, 90, 180, 270 }.Select(yaw => Semaphore(Under(lights, "Semaphore" + yaw, Quaternion.Euler(0, yaw, 0) * new Vector3(-4, 1, -4)), yaw)).ToArray();
			Engine.AddComponent<TrafficLightsHandler>(lights, h => h.Set("_Semaphores", sems));
			GameObject[] blocks = new[] { new Vector3(25, 5, 25), new Vector3(-25, 5, -25) }.Select((at, i) =>
			{
				var block = new GameObject("Block" + i) { tag = "City" };
				block.transform.position = Crossing + at;
				block.AddComponent<BoxCollider>().size = new Vector3(40, 10, 40);
				block.AddComponent<MeshRenderer>();
				return block;
			}).ToArray();
			var iaCarList = UnityEngine.Object.FindObjectOfType<IaCarList>();
			iaCarList.Set("_IaCars", Enumerable.Range(0, 4).Select(i => AiCar(i, wps[i])).ToList());
			BillsCar();
			var reposition = new GameObject("CarReposition");
			reposition.transform.position = Crossing;
			for (int i = 0; i < wps.Length; i++)
				Engine.AddComponent<IaSpawnPoint>(Under(reposition, "IaSpawnPoint" + i, Loop[(i + 1) % Loop.Length] + (Loop[i] - Loop[(i + 1) % Loop.Length]).normalized * 10), s => s.Set("_objectiveWaypoint", wps[(i + 1) % wps.Length]));
			Engine.AddComponent<CarReposition>(reposition, r => r.Set("_iaCarList", iaCarList));
			new GameObject("IaCarManager").AddComponent<IaCarManager>();
			Police(new Vector3(230, 0, -40), 300);
			Pedestrians();
			foreach (var p in Props) { var go = Trigger(new GameObject(p.name), p.size); go.transform.position = p.at; go.AddComponent(p.script); go.AddComponent<MeshRenderer>(); }
			Football(new Vector3(240, 0, 130));
			Ships();
			Engine.AddComponent<DayTime>(new GameObject("Sun"), d => d.Set("_TimeToAdvance", 1f).Set("_AdvanceFactor", 0.5f));
			var ambient = new GameObject("AmbientSounds");
			ambient.transform.position = Crossing;
			AudioSource random = Under(ambient, "Random").AddComponent<AudioSource>();
			Under(ambient, "Birds").AddComponent<AudioSource>().loop = true;
			Engine.AddComponent<AmbientSounds>(ambient, a => a.Set("_randomAudioSource", random).Set("_ambientSounds", new[] { new AudioClip { name = "Horn" }, new AudioClip { name = "Dog" } }));
			Engine.AddComponent<ActivableObjects>(new GameObject("ActivableObjects"), a => a.Set("_objects", blocks.ToList()));
			var flash = new GameObject("CrashCameraFX");
			flash.transform.parent = Camera.main.transform;
			MeshRenderer overlay = Under(flash, "Overlay").AddComponent<MeshRenderer>();
			Engine.AddComponent<CrashCameraFX>(flash, f => f.Set("_efectochoqueRenderers", new Renderer[] { overlay }));
		}

		/// <summary>One light of the crossing: its red and green lamps lit (their colours at start are the "on" ones), changing every 6 s.</summary>
		static TrafficLights Semaphore(GameObject go, int yaw)
		{
			go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
			SpriteRenderer red = Under(go, "Red").AddComponent<SpriteRenderer>(), green = Under(go, "Green").AddComponent<SpriteRenderer>();
			red.color = Color.red;
			green.color = Color.green;
			return Engine.AddComponent<TrafficLights>(go, t => t.Set("_RedLight", red).Set("_GreenLight", green).Set("_TimeToChange", 6f));
		}

		/// <summary>The bills challenge's car (not in the traffic list, which a bills challenge clears): it waits between the two bills starts, ahead of the
		/// first and just behind the second, then drives its own loop north.</summary>
		static void BillsCar()
		{
			var route = new GameObject("BillsCarWayPoints");
			WayPoint[] wps = new[] { new Vector3(-210, 0, 345), new Vector3(-210, 0, 1000), new Vector3(-250, 0, 1000), new Vector3(-250, 0, 345) }
				.Select((p, i) => Under(route, "WayPoint" + i, p).AddComponent<WayPoint>()).ToArray();
			for (int i = 0; i < wps.Length; i++) wps[i].Set("_PossibleNexts", new[] { wps[(i + 1) % wps.Length] });
			AiCar(4, wps[0]).Set("_isBillsCar", true);
		}

		/// <summary>A traffic car: a root trigger and a solid body (both tagged AI; the body's Collisionador checks for AI cars), wheels, and
		/// the Rigidbody that AICarScript takes off at start. A root of its own, as its probes read a hit collider's parent as the car.</summary>
		static AICarScript AiCar(int i, WayPoint first)
		{
			var car = new GameObject("AICar" + i) { tag = "AI" };
			car.transform.position = first.transform.position;
			car.AddComponent<Rigidbody>().mass = 900;
			Trigger(car, new Vector3(2, 1.5f, 4.5f));
			var body = Under(car, "Body", new Vector3(0, 0.75f, 0));
			body.tag = "AI";
			body.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			body.AddComponent<MeshRenderer>();
			return Engine.AddComponent<AICarScript>(car, a => a.Set("_ObjetiveWayPoint", first.transform).Set("_WheelF", Under(car, "WheelF", new Vector3(0, 0.35f, 1.4f)))
				.Set("_WheelR", Under(car, "WheelR", new Vector3(0, 0.35f, -1.4f))).Set("_collisionador", Engine.AddComponent<Collisionador>(body, c => c.Set("_aiCar", a))));
		}

		/// <summary>The police car: its body (tagged AI, as a car that is not the player's), four wheel colliders with their wheel
		/// models, gears, and the waypoint it moves onto the player. The player's car is found at run time: the scene leaves that link empty.</summary>
		static void Police(Vector3 at, float yaw)
		{
			Engine.FillPlaceholders = false;
			var police = new GameObject("Police");
			police.transform.position = at;
			police.transform.rotation = Quaternion.Euler(0, yaw, 0);
			police.AddComponent<Rigidbody>().mass = 1500;
			var body = Under(police, "Body", new Vector3(0, 0.75f, 0));
			body.tag = "AI";
			body.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.8f);
			body.AddComponent<MeshRenderer>();
			Engine.AddComponent<Police>(police, p =>
			{
				foreach (var (n, x, z) in new[] { ("FL", -0.8f, 1.5f), ("FR", 0.8f, 1.5f), ("RL", -0.8f, -1.5f), ("RR", 0.8f, -1.5f) })
					p.Set("_" + (n[0] == 'F' ? "Front" : "Rear") + (n[1] == 'L' ? "Left" : "Right") + "Wheel", Under(police, "Collider" + n, new Vector3(x, 0.35f, z)).AddComponent<WheelCollider>())
						.Set("_Wheel" + n, Under(police, "Wheel" + n, new Vector3(x, 0.35f, z)).transform);
				p.Set("_GearRatio", new[] { 3.2f, 2.1f, 1.5f, 1.1f }).Set("_ObjetiveWayPoint", new GameObject("PoliceWayPoint").transform);
			});
			Engine.FillPlaceholders = true;
		}

		/// <summary>PeopleController over two spawners, each with two people walking between their limits; PedestrianManager with its
		/// pedestrian (nothing in the game starts it).</summary>
		static void Pedestrians()
		{
			var controller = new GameObject("PeopleController");
			for (int s = 0; s < Walks.Length; s++)
			{
				var spawner = Under(controller, "PeopleSpawner" + s, Walks[s].at);
				for (int i = 0; i < 2; i++)
				{
					var person = Under(spawner, "People" + s + i, Vector3.Cross(Vector3.up, Walks[s].half).normalized * 4 * i);
					GameObject left = Under(person, "LimitLeft", -Walks[s].half), right = Under(person, "LimitRight", Walks[s].half);
					Engine.AddComponent<People>(person, p => p.Set("_limitLeft", left).Set("_limitRight", right));
				}
				spawner.AddComponent<PeopleSpawner>();
			}
			controller.AddComponent<PeopleController>();
			Engine.AddComponent<PedestrianManager>(new GameObject("PedestrianManager"), m => m.Set("_pedestrianPrefab", PeoplePrefabs()[0]));
		}

		/// <summary>The pedestrian prefabs PrefabsList hands out: a walker (Peaton, its animator and trigger capsule) over a ragdoll of two
		/// bones (AnimatorToRagdoll).</summary>
		static GameObject[] PeoplePrefabs() => new[] { "Man", "Woman" }.Select(n =>
		{
			GameObject person = Engine.Prefab(n);
			person.AddComponent<Animator>();
			person.AddComponent<CapsuleCollider>().isTrigger = true;
			person.AddComponent<MeshRenderer>();
			var ragdoll = Under(person, "Ragdoll");
			foreach (var (bone, y) in new[] { ("Hips", 0.9f), ("Head", 1.6f) })
			{
				var b = Under(ragdoll, bone, new Vector3(0, y, 0));
				b.AddComponent<Rigidbody>();
				b.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
				b.AddComponent<MeshRenderer>();
			}
			ragdoll.AddComponent<AnimatorToRagdoll>();
			person.AddComponent<Peaton>();
			return person;
		}).ToArray();

		/// <summary>PrefabsList's car shadow: a sprite.</summary>
		static GameObject ShadowPrefab()
		{
			GameObject shadow = Engine.Prefab("CarShadow");
			Under(shadow, "Sprite").AddComponent<SpriteRenderer>();
			return shadow;
		}

		/// <summary>A pitch: the ball (tagged Ball, seen) at its centre, its long sides (FootballLateral) and the goals at its ends.</summary>
		static void Football(Vector3 at)
		{
			var pitch = new GameObject("Football");
			pitch.transform.position = at;
			var ball = Under(pitch, "Ball");
			ball.tag = "Ball";
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<MeshRenderer>();
			foreach (var (name, local, size) in new[] { ("LateralNorth", new Vector3(0, 1, 10), new Vector3(30, 2, 1)), ("LateralSouth", new Vector3(0, 1, -10), new Vector3(30, 2, 1)) })
				Trigger(Under(pitch, name, local), size).AddComponent<FootballLateral>();
			foreach (var (goal, x) in new[] { (Goals.eGoal.One, -15f), (Goals.eGoal.Two, 15f) })
				Engine.AddComponent<Goals>(Trigger(Under(pitch, "Goal" + goal, new Vector3(x, 1, 0)), new Vector3(1, 2, 19)), g => g.Set("_goal", goal));
			GameObject explosion = Engine.Prefab("Explosion");
			explosion.AddComponent<ParticleSystem>();
			explosion.AddComponent<MeshRenderer>();
			Engine.AddComponent<Football>(pitch, f => f.Set("_explosionPrefab", explosion));
		}

		/// <summary>A ship sailing a ring of four waypoints out at sea.</summary>
		static void Ships()
		{
			var sea = new GameObject("Ships");
			Engine.FillPlaceholders = false;
			ShipsWaypoints[] ring = new[] { new Vector3(400, 0, -100), new Vector3(700, 0, -100), new Vector3(700, 0, 200), new Vector3(400, 0, 200) }
				.Select((p, i) => Under(sea, "ShipWayPoint" + i, p).AddComponent<ShipsWaypoints>()).ToArray();
			Engine.FillPlaceholders = true;
			for (int i = 0; i < ring.Length; i++) ring[i].Set("_nextWaypoint", ring[(i + 1) % ring.Length]);
			var ship = Under(sea, "Ship");
			ship.AddComponent<MeshRenderer>();
			Ships s = Engine.AddComponent<Ships>(ship, x => x.Set("_velocity", 20f));
			Engine.AddComponent<ShipsController>(sea, c => c.Set("_ships", new[] { s }).Set("_waypointsContainer", sea));
		}

		/// <summary>What a car prefab carries beside its drive: brake lights and the shadow on every car, and each gadget on its car.</summary>
		static void Gadgets(GameObject car, eCar type)
		{
			var backlights = Under(car, "Backlights", new Vector3(0, 0.9f, -2.3f));
			backlights.AddComponent<MeshRenderer>();
			Engine.AddComponent<CarLight>(car, l => l.Set("_Backlights", backlights));
			car.AddComponent<CarShadow>();
			bool truck = type == eCar.carScud || type == eCar.carMercedesTruck || type == eCar.carPeterbilt;
			if (truck) Engine.AddComponent<TruckExhaustSmoke>(car, t => t.Set("_exhaust1", Under(car, "Smoke1").AddComponent<ParticleSystem>()).Set("_exhaust2", Under(car, "Smoke2").AddComponent<ParticleSystem>()));
			switch (type)
			{
				case eCar.carDodgeCharger:
					GameObject siren = Engine.Prefab("Siren");
					Engine.AddComponent<PoliceLights>(car, l => l.Set("BlueLight", Under(car, "BlueLight", new Vector3(-0.4f, 1.6f, 0))).Set("RedLight", Under(car, "RedLight", new Vector3(0.4f, 1.6f, 0)))
						.Set("_siren", new AudioClip { name = "Siren" }).Set("_audioPrefab", siren.AddComponent<AudioSource>()));
					break;
				case eCar.carScud:
					var launcher = Under(car, "Launcher", new Vector3(0, 1.6f, -1));
					Engine.AddComponent<ScudMissile>(car, m => m.Set("_base", launcher).Set("_missile", Under(launcher, "Missile")));
					break;
				case eCar.carMercedesTruck:
					Engine.AddComponent<Mezcladora>(car, m => m.Set("_mezcladora", Under(car, "Drum", new Vector3(0, 2, -1)).transform).Set("_CarController", car.GetComponent<CarController>()));
					break;
				case eCar.carPeterbilt:
					Trigger(Under(car, "Hitch", new Vector3(0, 0.75f, -3)), new Vector3(1.5f, 1, 1.5f)).AddComponent<TowController>();
					break;
				case eCar.carTesla:
					var thruster = Under(car, "Thruster", new Vector3(0, 0.6f, -2.4f));
					thruster.AddComponent<AudioSource>();
					Engine.AddComponent<ThrusterMaterialControl>(thruster, t => t.Set("_carDriveTrain", car.GetComponent<Drivetrain>()));
					break;
				case eCar.carFerrari:
					Engine.AddComponent<SimpleVelocityLimiter>(car, v => v.Set("_DragStartVelocity", 20f).Set("_DragMaxVelocity", 30f).Set("_MaxVelocity", 35f));
					break;
			}
		}

		/// <summary>What the screen would draw around the player's car, nearest first: the renderers within 100 m (one with no alpha is unlit),
		/// and the image a renderer's material shows (a billboard's banner).</summary>
		public static string View()
		{
			GameObject car = Game.Instance != null ? Game.Instance.CarGameObject : null;
			if (car == null) return "";
			var near = UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.enabled && r.transform.root.tag != "Gui" && r.GetComponent<TextMesh>() == null && (r is SpriteRenderer s ? s.color : r.sharedMaterial?.color ?? Color.white).a > 0)
				.Select(r => (r.transform, d: Vector3.Distance(r.transform.position, car.transform.position), image: r.sharedMaterial?.mainTexture)).Where(x => x.d < 100).OrderBy(x => x.d).Take(12);
			return string.Concat(near.Select(x => $"  (view) {PathOf(x.transform)} {x.d:0} m ({x.transform.position.x:0}; {x.transform.position.z:0}){(x.image != null ? " shows " + x.image.name : "")}\n"));
		}

		static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
