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

		/// <summary>Free-ride entries to the story missions, one per type.</summary>
		static readonly eMission[] AccessPoints = { eMission.arrive, eMission.checkpoints, eMission.park, eMission.truck, eMission.race };

		/// <summary>SceneInGame. Game comes first so that its Start (Init, which sets its MissionManager) runs before the scene scripts that read it.</summary>
		static void BuildInGame()
		{
			var spawn = new GameObject("PlayerSpawnPoint");
			spawn.AddComponent<PlayerSpawnPoint>();
			var water = new GameObject("WaterSpawnPoint");
			water.transform.position = new Vector3(0, 0, -300);
			Engine.AddComponent<Game>(new GameObject("Game"), g => g.Set("_ListPlayerSpawnPoints", new[] { spawn.transform }).Set("_ListPlayerWaterSpawnPoints", new[] { water.transform }));
			var ground = new GameObject("Ground");
			ground.transform.position = new Vector3(0, -0.5f, 0);
			ground.AddComponent<BoxCollider>().size = new Vector3(4000, 1, 4000);
			GuiCamera();
			var cam = new GameObject("MainCamera") { tag = "MainCamera" };
			cam.AddComponent<Camera>();
			cam.AddComponent<CarCameras>();
			cam.AddComponent<CarCamerasController>();
			new GameObject("CameraRetrovisor").AddComponent<Camera>().gameObject.AddComponent<CameraRetrovisor>();
			new GameObject("FadeScreen").AddComponent<FadeScreen>();
			new GameObject("GuiGameInfo").AddComponent<GuiGameInfo>();
			new GameObject("IaCarList").AddComponent<IaCarList>();
			new GameObject("PlayersManager").AddComponent<PlayersManager>();
			var freeRide = Engine.AddComponent<MissionsFreeRideManager>(new GameObject("MissionsFreeRideManager"), m => m
				.Set("_accessDriftPrefab", AccessPrefab<AccessMissionDrift>()).Set("_accessBillsPrefab", AccessPrefab<AccessMissionBills>())
				.Set("_accessVelocityPrefab", AccessPrefab<AccessMissionVelocity>()));
			var access = new GameObject("MissionsAccessController");
			foreach (eMission t in AccessPoints)
				Engine.AddComponent<MissionsAccessPoint>(Trigger(Under(access, "Access" + t), new Vector3(6, 4, 6)), p => p.Set("_missionType", t));
			access.AddComponent<MissionsAccessController>();
			var gps = new GameObject("GPSWaypointsController");
			var corners = GpsCorners.ToDictionary(c => c.name, c => Trigger(Under(gps, c.name, c.at), new Vector3(40, 4, 40)).AddComponent<GPSWaypoint>());
			foreach (var c in GpsCorners) corners[c.name].Set("_Conections", c.links.Select(l => corners[l]).ToList());
			gps.AddComponent<GPSWaypointsController>();
			var map = new GameObject("Gps");
			Engine.AddComponent<Gps>(map, g => g.Set("_missionsFreerideManager", freeRide).Set("_arrow", Sprite(Under(map, "_arrow")).transform)
				.Set("_mpCarSpritePrefab", Sprite(Under(map, "_mpCarSpritePrefab"))));
			var route = new GameObject("RaceCarWayPoints");
			foreach (var (p, i) in new[] { new Vector3(400, 0, 260), new Vector3(440, 0, 320), new Vector3(400, 0, 380), new Vector3(360, 0, 320) }.Select((p, i) => (p, i)))
				Under(route, "WayPoint" + i, p);
			route.AddComponent<RaceCarWayPoints>();
			CitySecrets();
			Billboards();
		}

		/// <summary>A free-ride challenge marker prefab: its trigger and script.</summary>
		static T AccessPrefab<T>() where T : Component => Trigger(Engine.Prefab(typeof(T).Name), new Vector3(6, 4, 6)).AddComponent<T>();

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

		/// <summary>GuiMinimap: the mission start markers with their types, and sprites for the car markers. Its free-ride manager link is a scene object
		/// a prefab can't hold: an inactive one stands in until Start finds the scene's.</summary>
		static void Minimap(GameObject gui)
		{
			var unlinked = Under(gui, "Unlinked");
			unlinked.SetActive(false);
			var manager = unlinked.AddComponent<MissionsFreeRideManager>();
			var markers = new[] { eMission.arrive, eMission.truck, eMission.park, eMission.checkpoints, eMission.race }
				.Select(t => (t, Engine.AddComponent<MissionsLocalization>(Under(gui, "Localization" + t), l => l.MissionType = t))).ToArray();
			Engine.AddComponent<GuiMinimap>(gui, m =>
			{
				m.Set("_missionsFreerideManager", manager).Set("_iaCarSpritePrefab", Sprite(Under(gui, "IaCarSprite")));
				foreach (var (t, l) in markers) m.Set("_localization" + (t == eMission.checkpoints ? "Checkpoint" : char.ToUpper(t.ToString()[0]) + t.ToString().Substring(1)), l);
			});
		}
	}
}
