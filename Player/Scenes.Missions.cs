// The Player's builders, part: SceneMissions (the mission picker), its screen's prefab content, and the MissionManager with
// its mission prefabs (kept under Main, where Main finds it).
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static void BuildMissions()
		{
			GuiCamera();
			new GameObject("FadeScreen").AddComponent<FadeScreen>();
			new GameObject("CreateGui").AddComponent<CreateGui>();
		}

		/// <summary>Mode buttons of the picker, top to bottom (their field names).</summary>
		static readonly string[] ModeButtons = { "_btnFreeRide", "_btnArrive", "_btnCheckpoints", "_btnPark", "_btnTruck", "_btnRace", "_btnExtreme", "_btnRandom" };

		/// <summary>GuiMissionSelection: its clips, the mode buttons one under another (each a ButtonMove), the car popups with their buttons, the scrolling
		/// list and the mission button it copies into it.</summary>
		static void MissionSelection(GameObject gui)
		{
			var fields = ModeButtons.Select((b, i) => (b, (object)Button(gui, b, new Vector3(-3.174f, 3.5f - i, 0)).AddComponent<ButtonMove>().gameObject)).ToList();
			gui.AddComponent<Animation>();
			var list = Under(gui, "MissionsContainer");
			Engine.AddComponent<Drag>(list, d => d.Set("_VerticalSlider", true));
			var row = Button(gui, "_btnMission", new Vector3(3.55f, 0, 0));
			row.AddComponent<ButtonMission>();
			foreach (string kind in new[] { "GetTruck", "GetCar", "GetClassAS" })
			{
				var popup = Under(gui, "_popup" + kind);
				fields.Add(("_popup" + kind, popup));
				fields.Add(("_btn" + kind, Button(popup, "_btn" + kind, new Vector3(0, -1, 0))));
			}
			fields.Add(("_missionsContainer", list));
			fields.Add(("_btnMission", row));
			Script<GuiMissionSelection>(gui, fields.ToArray());
		}

		/// <summary>A touchable child: a unit box at its own place.</summary>
		static GameObject Button(GameObject parent, string name, Vector3 local)
		{
			var b = Under(parent, name, local);
			b.AddComponent<BoxCollider>();
			return b;
		}

		#region missions
		/// <summary>Per mission type: its script, how many, the first one's start point (the next ones 200 further north), and its checkpoints
		/// (x, z off the start, in order).</summary>
		static readonly (eMission type, Type script, int count, Vector3 start, (float x, float z)[] checkpoints)[] MissionTable = {
			(eMission.arrive, typeof(MissionArrive), 3, new Vector3(0, 0, 200), new[] { (60f, 60f), (60f, 130f) }),
			(eMission.checkpoints, typeof(MissionCheckPoint), 3, new Vector3(100, 0, 200), new[] { (0f, 40f), (0f, 80f), (0f, 120f) }),
			(eMission.park, typeof(MissionPark), 3, new Vector3(200, 0, 200), new[] { (0f, 50f) }),
			(eMission.truck, typeof(MissionTruck), 3, new Vector3(300, 0, 200), new[] { (0f, 50f) }),
			(eMission.race, typeof(MissionRace), 2, new Vector3(400, 0, 200), new[] { (0f, 60f), (0f, 120f) }),
			(eMission.extreme, typeof(MissionExtreme), 2, new Vector3(500, 0, 200), new[] { (0f, 80f) }),
			(eMission.drift, typeof(MissionDrift), 2, new Vector3(-100, 0, 200), new (float, float)[0]),
			(eMission.bills, typeof(MissionBills), 2, new Vector3(-200, 0, 200), new (float, float)[0]),
			(eMission.velocity, typeof(MissionVelocity), 2, new Vector3(-300, 0, 200), new (float, float)[0]) };

		/// <summary>The list field MissionManager keeps each type in.</summary>
		static string ListField(eMission t) => t == eMission.checkpoints ? "_missionCheckPointList" : "_mission" + char.ToUpper(t.ToString()[0]) + t.ToString().Substring(1) + "List";

		static MissionManager Missions(GameObject go) => Engine.AddComponent<MissionManager>(go, m =>
		{
			foreach (var row in MissionTable)
			{
				Array list = Array.CreateInstance(row.script, row.count);
				for (int n = 0; n < row.count; n++) list.SetValue(MissionPrefab(row, n), n);
				m.Set(ListField(row.type), list);
			}
		});

		/// <summary>A mission prefab: the start point tagged SpawnPoint, the checkpoints in order, the park zone, then the script with its number and times.
		/// A race ranks its cars along the race route (moved with its start).
		/// (Active: MissionRace finds its CarsPositionWayPoints as soon as the cars spawn; MissionManager itself hides the free-ride ones.)</summary>
		static Mission MissionPrefab((eMission type, Type script, int count, Vector3 start, (float x, float z)[] checkpoints) row, int n)
		{
			GameObject go = Engine.Prefab(row.type + " " + n);
			Vector3 start = row.start + new Vector3(0, 0, 200 * n);
			Under(go, "SpawnPoint", start).tag = "SpawnPoint";
			for (int i = 0; i < row.checkpoints.Length; i++)
			{
				var cp = Under(go, "CheckPoint" + i, start + new Vector3(row.checkpoints[i].x, 0, row.checkpoints[i].z));
				Trigger(cp, new Vector3(12, 4, 2));
				cp.AddComponent<CheckPointController>();
			}
			if (row.type == eMission.park || row.type == eMission.truck) ParkZoneAt(Under(go, "ParkZone", start + Vector3.forward * 90));
			if (row.type == eMission.race)
			{
				var ranks = Under(go, "CarsPositionWayPoints");
				foreach (Vector3 p in RaceRoute) Under(ranks, "WayPoint", p + start - row.start);
				ranks.AddComponent<CarsPositionWayPoints>();
			}
			var mission = (Mission)go.AddComponent(row.script);
			mission.Set("_missionNumber", n).Set("_maxTimer", 60f).Set("_goldTime", 20f).Set("_plateTime", 40f);
			if (row.type == eMission.race)
				mission.Set("_maxLaps", 1).Set("_raceCarList", new[] { eCar.carCivic, eCar.carF150 }.Select(c => new RaceCarType().Set("_carType", c)).ToList());
			if (row.type == eMission.velocity) mission.Set("_velocity", 60);
			if (row.type == eMission.bills) mission.Set("_bill", BillPrefab());
			return mission;
		}

		/// <summary>The bill the bills challenge drops over its car: a trigger tagged Coin.</summary>
		static GameObject BillPrefab()
		{
			GameObject bill = Trigger(Engine.Prefab("Bill"), new Vector3(2, 2, 2));
			bill.tag = "Coin";
			return bill.AddComponent<BillsMission>().gameObject;
		}

		/// <summary>A park zone: its area, the four corner sensors that SetColliders lays out to the car, and the park camera's spot. Hidden until the
		/// mission shows it after the checkpoints (the camera spot's Start reads the car).</summary>
		static void ParkZoneAt(GameObject zone)
		{
			var sensors = Enumerable.Range(0, 4).Select(i => Trigger(Under(zone, "Sensor" + i), Vector3.one).AddComponent<ParkZoneCollider>()).ToArray();
			var area = Under(zone, "Zone").transform;
			Engine.AddComponent<ParkZone>(zone, z => z.Set("_colliders", sensors).Set("_zone", area));
			Under(zone, "ParkCamera").AddComponent<ParkCameraCollider>();
			zone.SetActive(false);
		}

		static GameObject Trigger(GameObject go, Vector3 size)
		{
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return go;
		}
		#endregion
	}
}
