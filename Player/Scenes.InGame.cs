// The Player's builders, part: SceneInGame (a drive: free ride or a mission) and the prefab content of its driving screens.
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>GPS corners: name, place, and the corners each one leads to (a crossing north of arrive mission 0's start).</summary>
		static readonly (string name, Vector3 at, string[] links)[] GpsCorners = {
			("Crossing", new Vector3(0, 0, 260), new[] { "North", "East", "West" }), ("North", new Vector3(0, 0, 330), new[] { "Crossing" }),
			("East", new Vector3(60, 0, 260), new[] { "Crossing" }), ("West", new Vector3(-60, 0, 260), new[] { "Crossing" }) };

		/// <summary>The GPS turn arrows: each a text naming it, so that the screen lists the one shown.</summary>
		static readonly string[] GpsArrows = { "_turnLeft", "_turnRight", "_turnfront", "_finish", "_turnLeftDiag", "_turnRightDiag" };

		/// <summary>Free-ride entries to the story missions, one per type.</summary>
		static readonly eMission[] AccessPoints = { eMission.arrive, eMission.checkpoints, eMission.park, eMission.truck, eMission.race };

		/// <summary>The race route the AI racers follow (RaceCarWayPoints' children, in order), through race mission 0's checkpoints; the race missions
		/// rank their cars along it (CarsPositionWayPoints counts a waypoint passed within 30 units: these are 40 or more apart).</summary>
		static readonly Vector3[] RaceRoute = { new Vector3(400, 0, 260), new Vector3(400, 0, 340), new Vector3(440, 0, 340), new Vector3(440, 0, 260) };

		/// <summary>Scene scripts that need nothing but an object of their own.</summary>
		static readonly Type[] InGameScripts = { typeof(FadeScreen), typeof(IaCarList) };

		/// <summary>SceneInGame, part by part (later parts add to the end). Game comes first so that its Start (Init, which sets its MissionManager)
		/// runs before the scene scripts that read it.</summary>
		static void BuildInGame()
		{
			DriveCore();
			var freeRide = MissionEntries();
			var gps = new GameObject("GPSWaypointsController");
			var corners = GpsCorners.ToDictionary(c => c.name, c => Trigger(Under(gps, c.name, c.at), new Vector3(40, 4, 40)).AddComponent<GPSWaypoint>());
			foreach (var c in GpsCorners) corners[c.name].Set("_Conections", c.links.Select(l => corners[l]).ToList());
			Script<GPSWaypointsController>(gps, GpsArrows.Select(a => (a, (object)Under(gps, a).AddComponent<TextMesh>().Set("text", a.Substring(1)).gameObject)).ToArray());
			GpsMap(freeRide);
			var route = new GameObject("RaceCarWayPoints");
			for (int i = 0; i < RaceRoute.Length; i++) Under(route, "WayPoint" + i, RaceRoute[i]);
			route.AddComponent<RaceCarWayPoints>();
			CitySecrets();
			Billboards();
			City();
		}

		/// <summary>Game with its spawn points (free ride's reads SpawnX/SpawnZ), the ground the wheels stand on and a wall to crash into, the GUI camera,
		/// the main camera with the car cameras, the rear-view camera, the texts over the car and the plain scene scripts.</summary>
		static void DriveCore()
		{
			var spawn = new GameObject("PlayerSpawnPoint");
			spawn.AddComponent<PlayerSpawnPoint>();
			var water = new GameObject("WaterSpawnPoint");
			water.transform.position = new Vector3(0, 0, -300);
			Script<Game>(new GameObject("Game"), ("_ListPlayerSpawnPoints", new[] { spawn.transform }), ("_ListPlayerWaterSpawnPoints", new[] { water.transform }));
			foreach (var (name, at, size) in new[] { ("Ground", new Vector3(0, -0.5f, 0), new Vector3(4000, 1, 4000)), ("Wall", new Vector3(-30, 1.5f, 90), new Vector3(2, 3, 40)) })
			{
				var block = new GameObject(name);
				block.transform.position = at;
				block.AddComponent<BoxCollider>().size = size;
			}
			GuiCamera();
			var cam = new GameObject("MainCamera") { tag = "MainCamera" };
			cam.AddComponent<Camera>();
			cam.AddComponent<CarCameras>();
			cam.AddComponent<CarCamerasController>();
			new GameObject("CameraRetrovisor").AddComponent<Camera>().gameObject.AddComponent<CameraRetrovisor>();
			GameInfo(new GameObject("GuiGameInfo"));
			foreach (Type t in InGameScripts) new GameObject(t.Name).AddComponent(t);
		}

		/// <summary>The free-ride challenge markers' manager (with its marker prefabs) and the story missions' entries.</summary>
		static MissionsFreeRideManager MissionEntries()
		{
			var access = new GameObject("MissionsAccessController");
			foreach (eMission t in AccessPoints)
				Engine.AddComponent<MissionsAccessPoint>(Trigger(Under(access, "Access" + t), new Vector3(6, 4, 6)), p => p.Set("_missionType", t));
			var panel = new GameObject("GuiMissionsAccess") { tag = "Gui" };
			panel.transform.position = new Vector3(0, 0, 5);
			var enter = Sprite(Button(panel, "_btnEnter", new Vector3(0, -2, 0)));
			Under(enter, "Label").AddComponent<TextMesh>().gameObject.AddComponent<LanguageText>();
			var text = Under(panel, "_txDescription").AddComponent<TextMesh>();
			text.gameObject.AddComponent<LanguageText>();
			panel.SetActive(false);
			Script<MissionsAccessController>(access, ("_guiMissions", panel), ("_btnEnter", enter), ("_txDescription", text));
			return Script<MissionsFreeRideManager>(new GameObject("MissionsFreeRideManager"), ("_accessDriftPrefab", AccessPrefab<AccessMissionDrift>()),
				("_accessBillsPrefab", AccessPrefab<AccessMissionBills>()), ("_accessVelocityPrefab", AccessPrefab<AccessMissionVelocity>()));
		}

		/// <summary>GuiGameInfo: the score texts it carries over the car (plain texts: a placeholder's box would hit the car).</summary>
		static void GameInfo(GameObject info) => Script<GuiGameInfo>(info, new[] { "_textVelocity", "_textDrift", "_textDriftPoints", "_textHangTime", "_textHangTimePoints",
			"_textOvertake", "_textOvertakePoints", "_textCrash", "_textCrashPoints", "_textCoords" }.Select(t => (t, (object)Under(info, t).AddComponent<TextMesh>()))
			.Append(("_inCarTexts", Under(info, "_inCarTexts").transform)).ToArray());

		/// <summary>A free-ride challenge marker prefab: its trigger, the sprite it spins and its script.</summary>
		static T AccessPrefab<T>() where T : Component
		{
			GameObject marker = Trigger(Engine.Prefab(typeof(T).Name), new Vector3(6, 4, 6));
			return Script<T>(marker, ("_point", Sprite(Under(marker, "_point"))));
		}

		static GameObject Sprite(GameObject go)
		{
			go.AddComponent<SpriteRenderer>();
			return go;
		}

		/// <summary>GuiJoystick: pedals and arrows on holders that the control side moves to its anchors, the steering wheel (a sphere), the gear slots and the dashboard.</summary>
		static void Joystick(GameObject gui)
		{
			Transform left = Under(gui, "LeftSide", new Vector3(-6, -3, 0)).transform, right = Under(gui, "RightSide", new Vector3(6, -3, 0)).transform;
			var pedals = Under(gui, "Pedales", right.localPosition);
			var arrows = Under(gui, "Arrows", left.localPosition);
			var wheel = Under(gui, "_SteeringWheelButton", left.localPosition);
			wheel.AddComponent<SphereCollider>();
			var gears = Under(gui, "Gears", new Vector3(3, -3, 0));
			var money = Under(gui, "_boxMoney", new Vector3(0, 4, 0));
			var moneyText = Under(money, "_textMoney").AddComponent<TextMesh>();
			var dashboard = Under(gui, "Dashboard");
			dashboard.AddComponent<GuiDashboard>();
			Engine.AddComponent<GuiJoystick>(gui, j => j.Set("_left", left).Set("_right", right).Set("_pedales", pedals).Set("_arrows", arrows)
				.Set("_SteeringWheelButton", wheel).Set("_dashboard", dashboard).Set("_boxMoney", money).Set("_textMoney", moneyText).Set("_steerFactor", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)))
				.Set("_ThrottleButton", Button(pedals, "_ThrottleButton", new Vector3(1, 0, 0))).Set("_BrakeButton", Button(pedals, "_BrakeButton", new Vector3(-1, 0, 0)))
				.Set("_HandBrakeButton", Button(pedals, "_HandBrakeButton", new Vector3(0, 1.5f, 0)))
				.Set("_leftArrow", Button(arrows, "_leftArrow", new Vector3(-1.2f, 0, 0))).Set("_rightArrow", Button(arrows, "_rightArrow", new Vector3(1.2f, 0, 0)))
				.Set("_gearPositions", new[] { "P", "R", "N", "D" }.Select((g, i) => Under(gears, g, new Vector3(0, 1.5f - i, 0)).transform).ToArray()));
		}

		/// <summary>The "GuiMission" screen is GuiMissionHud: its end-of-mission text plays a clip, its timer icon is a sprite.</summary>
		static void MissionHud(GameObject gui)
		{
			var state = Under(gui, "_textState");
			state.AddComponent<Animation>();
			Script<GuiMissionHud>(gui, ("_textState", state.AddComponent<TextMesh>()), ("_icoTimer", Sprite(Under(gui, "_icoTimer"))));
		}

		/// <summary>Map scale: world x/z times this slides a map's root (times its reposition, 8); markers on the root go at 8 times it, so each sits at its place.</summary>
		const float MapScale = 0.001f, PointerScale = 0.008f;

		/// <summary>GuiMinimap: at the top right, a holder that turns with the camera, the map root it slides against the car, the markers on it (the mission
		/// starts with their types, the objective, car sprites) and the disc they are kept inside. Its free-ride manager link is a scene object a prefab
		/// can't hold: an inactive one stands in until Start finds the scene's.</summary>
		static void Minimap(GameObject gui)
		{
			var at = new Vector3(6, 3, 0);
			var turn = Under(gui, "_transformRotationMinimap", at);
			var root = Under(turn, "_rootMinimap");
			var markers = Under(root, "_rootAccessPoints");
			var unlinked = Under(gui, "Unlinked");
			unlinked.SetActive(false);
			var links = new[] { eMission.arrive, eMission.truck, eMission.park, eMission.checkpoints, eMission.race }
				.Select(t => ("_localization" + (t == eMission.checkpoints ? "Checkpoint" : char.ToUpper(t.ToString()[0]) + t.ToString().Substring(1)),
					(object)Engine.AddComponent<MissionsLocalization>(Under(markers, "Localization" + t), l => l.MissionType = t))).ToList();
			links.AddRange(new (string, object)[] { ("_transformRotationMinimap", turn.transform), ("_rootMinimap", root.transform), ("_rootAccessPoints", markers.transform),
				("_minimap", Under(gui, "_minimap", at + new Vector3(0, 0, 0.9f)).transform), ("_arrow", Under(gui, "_arrow", at + new Vector3(0, 0, 0.8f)).transform),
				("_nextWaypoint", Under(markers, "_nextWaypoint")), ("_startWaypointRace", Under(markers, "_startWaypointRace")),
				("_iaCarSpritePrefab", Sprite(Under(markers, "_iaCarSpritePrefab"))), ("_missionsFreerideManager", unlinked.AddComponent<MissionsFreeRideManager>()),
				("_multiplicadorX", MapScale), ("_multiplicadorY", MapScale), ("_pointerMultiplicadorX", PointerScale), ("_pointerMultiplicadorY", PointerScale) });
			Script<GuiMinimap>(gui, links.ToArray());
		}

		/// <summary>The scene's Gps map, at a place of its own: the root it slides against the car with the access-point markers on it, the disc and its centre.</summary>
		static void GpsMap(MissionsFreeRideManager freeRide)
		{
			var map = new GameObject("Gps");
			map.transform.position = new Vector3(0, 2000, 0);
			var root = Under(map, "_root");
			Script<Gps>(map, ("_root", root.transform), ("_rootPointers", Under(root, "_rootPointers")), ("_minimap", Under(map, "_minimap", new Vector3(0, 0, 0.9f)).transform),
				("_rootPointersCenter", Under(map, "_rootPointersCenter", new Vector3(0, 0, 0.9f))), ("_arrow", Sprite(Under(map, "_arrow", new Vector3(0, 0, 0.8f))).transform),
				("_mpCarSpritePrefab", Sprite(Under(map, "_mpCarSpritePrefab"))), ("_missionsFreerideManager", freeRide),
				("_multiplicadorX", MapScale), ("_multiplicadorY", MapScale), ("_pointerMultiplicadorX", PointerScale), ("_pointerMultiplicadorY", PointerScale));
		}

		/// <summary>GuiPause: its draggable map's scale (world x/z to map units).</summary>
		static void Pause(GameObject gui) => Script<GuiPause>(gui, ("_multiplicadorX", 0.01f), ("_multiplicadorY", 0.01f));
	}
}
