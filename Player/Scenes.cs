// The Player's scene and prefab builders: Unity's scenes and prefabs are not in the repository, so each scene the
// code loads is built here from the game's own components, with the few inspector values a job can't run without.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static class Scenes
	{
		/// <summary>The first scene of the build (the boot scene); the code never loads it by name.</summary>
		public const string First = "SceneInit";

		/// <summary>Every GUI screen the code asks PrefabsList for.</summary>
		public static readonly string[] GuiNames = {
			"GuiAccessMissionFreeride", "GuiBuyConfirm", "GuiCarSelection", "GuiConfiguration", "GuiConfirm", "GuiControlSelection",
			"GuiFondo", "GuiGameOver", "GuiGameOverFreeride", "GuiGarage", "GuiIngameLoading", "GuiInsufficientCoins", "GuiJoystick",
			"GuiMinimap", "GuiMission", "GuiMissionDrift", "GuiMissionSelection", "GuiNewGift", "GuiPause", "GuiRate",
			"GuiRateGooglePlay", "GuiSecretObject", "GuiSemaforo", "GuiSendFeedback", "GuiSplash", "GuiStoreIAP", "GuiThanks",
			"GuiTutorial", "GuiTutorialMission" };

		/// <summary>Per car: class, truck or not, price in coin1 (the first car is free, so a new player owns it).</summary>
		static readonly Dictionary<eCar, (eCarClass cls, bool truck, int price)> Cars = new Dictionary<eCar, (eCarClass, bool, int)> {
			{ eCar.carGolf, (eCarClass.C, false, 0) }, { eCar.carFiat500, (eCarClass.C, false, 8000) },
			{ eCar.carHondaFit, (eCarClass.C, false, 10000) }, { eCar.carCivic, (eCarClass.B, false, 15000) },
			{ eCar.carSmart, (eCarClass.C, false, 9000) }, { eCar.carMercedesTruck, (eCarClass.B, true, 20000) },
			{ eCar.carF150, (eCarClass.B, false, 22000) }, { eCar.carVWVan, (eCarClass.C, false, 12000) },
			{ eCar.carPeterbilt, (eCarClass.B, true, 30000) }, { eCar.carHilux, (eCarClass.B, false, 18000) },
			{ eCar.carSprinter, (eCarClass.C, false, 14000) }, { eCar.carScud, (eCarClass.B, true, 40000) },
			{ eCar.carMustang, (eCarClass.A, false, 35000) }, { eCar.carSubaru, (eCarClass.A, false, 32000) },
			{ eCar.carCamaro, (eCarClass.A, false, 36000) }, { eCar.carPontiac, (eCarClass.B, false, 25000) },
			{ eCar.carBmw320, (eCarClass.A, false, 30000) }, { eCar.carTesla, (eCarClass.A, false, 45000) },
			{ eCar.carDodgeCharger, (eCarClass.A, false, 38000) }, { eCar.carFerrari, (eCarClass.S, false, 60000) },
			{ eCar.carAstonMartin, (eCarClass.S, false, 65000) } };

		/// <summary>Resets the engine and registers a builder for every scene the code loads.</summary>
		public static void Register()
		{
			Engine.Reset();
			Engine.RegisterScene(First, BuildInit);
			Engine.RegisterScene("SceneLoadResources", BuildLoadResources);
			Engine.RegisterScene("SceneMenu", BuildMenu);
		}

		/// <summary>Loads the boot scene and runs frames until the showroom shows (or the limit passes).</summary>
		public static bool Boot(int maxFrames = 2000)
		{
			Engine.LoadFirstScene(First);
			return RunUntil(() => Showing("GuiCarSelection"), maxFrames);
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !Engine.Quit; i++)
			{
				if (done()) return true;
				Engine.Step();
			}
			return done();
		}

		/// <summary>Whether a GUI screen of that name is open.</summary>
		public static bool Showing(string gui) => GameObject.FindGameObjectsWithTag("Gui").Any(g => g.name == gui && g.activeInHierarchy);

		#region scenes
		static void BuildInit()
		{
			new GameObject("PrefabsList").AddComponent<PrefabsList>().Set("Gui", GuiNames.Select(GuiPrefab).ToArray()).Set("Cars", Cars.Keys.Select(CarPrefab).ToArray());
			new GameObject("InitGame").AddComponent<InitGame>();
		}

		static void BuildLoadResources()
		{
			var main = new GameObject("Main");
			main.AddComponent<Main>();
			Under(main, "GuiManager").AddComponent<GuiManager>();
			Under(main, "PrefabsList").AddComponent<PrefabsList>().Set("Gui", GuiNames.Select(GuiPrefab).ToArray()).Set("Cars", Cars.Keys.Select(CarPrefab).ToArray());
			Under(main, "SoundManager").AddComponent<SoundManager>().Set("_songs", new[] { new AudioClip { name = "MenuSong" }, new AudioClip { name = "InGameSong" } });
			Under(main, "ControlsManager").AddComponent<ControlsManager>();
			Under(main, "LANMultiplayer").AddComponent<LANMultiplayer>();
			Under(main, "MultiplayerController").AddComponent<MultiplayerController>();
			var store = Under(main, "MyStore");
			Under(store, "StoragePlayerPrefs").AddComponent<BxLib.Store.StoragePlayerPrefs>();
			Under(store, "StoreInventorySerializer").AddComponent<BxLib.Store.StoreInventorySerializer>();
			Under(store, "OpenIABEventManager").AddComponent<OpenIABEventManager>();
			Under(store, "StoreOpenIAB").AddComponent<BxLib.OpenIAB.StoreOpenIAB>();
			store.AddComponent<MyStore>();
			GuiCamera();
		}

		static void BuildMenu()
		{
			GuiCamera();
			var pos = new GameObject("GuiCarPosition");
			pos.transform.position = new Vector3(0, 0, 0);
			var showroom = Under(pos, "ShowroomCamera", new Vector3(0, 2, -6));
			showroom.AddComponent<Camera>();
			showroom.AddComponent<DragMouseOrbit>();
			pos.AddComponent<GuiCarPosition>();
			new GameObject("FadeScreen").AddComponent<FadeScreen>();
			new GameObject("ShowCoins").AddComponent<ShowCoins>();
			Gifts(new GameObject("SecretsGiftsManager")).AddComponent<SecretsGiftsManager>();
			new GameObject("GuiSocial").AddComponent<GuiSocial>();
		}
		#endregion

		#region parts
		static GameObject Under(GameObject parent, string name, Vector3 local = default(Vector3)) => Inspector.Child(parent, name, local);

		/// <summary>The GUI camera: GuiManager finds it by "GUI" in its name.</summary>
		static Camera GuiCamera()
		{
			var cam = new GameObject("GUICamera").AddComponent<Camera>();
			cam.orthographic = true;
			return cam;
		}

		/// <summary>A GUI screen prefab: named like the screen, tagged Gui, carrying the script of that name when there is one.</summary>
		static GameObject GuiPrefab(string name)
		{
			GameObject go = Engine.Prefab(name);
			go.tag = "Gui";
			if (name == "GuiCarSelection") Logos(go);
			if (Inspector.ScriptType(name) is Type t) go.AddComponent(t);
			foreach (Transform child in go.transform)
				if (child.name.StartsWith("_btn") && !child.GetComponent<SpriteRenderer>()) child.gameObject.AddComponent<SpriteRenderer>();
			return go;
		}

		/// <summary>The city's secret gifts, one per zone, at places of their own.</summary>
		static GameObject Gifts(GameObject manager)
		{
			foreach (eZone z in Enum.GetValues(typeof(eZone)))
				Under(manager, "SecretGift" + z, new Vector3(100 + 20 * (int)z, 0, 100)).AddComponent<SecretGift>().Set("zone", z);
			return manager;
		}

		/// <summary>CarLogos with a "Logos" child per car and a "Class" child per class.</summary>
		static void Logos(GameObject gui)
		{
			var logos = Under(gui, "CarLogos");
			var names = Under(logos, "Logos");
			foreach (eCar c in Enum.GetValues(typeof(eCar))) Under(names, c.ToString());
			var classes = Under(logos, "Class");
			foreach (eCarClass c in Enum.GetValues(typeof(eCarClass))) Under(classes, c.ToString());
			logos.AddComponent<CarLogos>();
		}

		/// <summary>A car prefab: the UnityCar parts, the body collider tagged Car, and the game's car scripts with their type, class and prices.</summary>
		static GameObject CarPrefab(eCar type)
		{
			var (cls, truck, price) = Cars[type];
			GameObject car = Engine.Prefab(type.ToString());
			var body = Under(car, "Body", new Vector3(0, 0.75f, 0));
			body.tag = "Car";
			body.layer = LayerMask.NameToLayer("Car");
			body.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			var wheels = Under(car, "Wheels");
			foreach (var (n, x, z) in new[] { ("FL", -0.8f, 1.4f), ("FR", 0.8f, 1.4f), ("RL", -0.8f, -1.4f), ("RR", 0.8f, -1.4f) })
			{
				var w = Under(wheels, "Wheel" + n, new Vector3(x, 0.35f, z));
				w.AddComponent<Wheel>().model = Under(w, "Model");
			}
			var paint = new CarPaint();
			paint.Set("_color", Color.white).Set("_storePrices", new[] { new StorePrice(eCurrency.coin1, 0) });
			car.AddComponent<Rigidbody>().mass = 1200;
			car.AddComponent<Drivetrain>();
			car.AddComponent<Axles>();
			car.AddComponent<CarDynamics>().centerOfMass = Under(car, "CenterOfMass").transform;
			car.AddComponent<SoundController>();
			car.AddComponent<CarController>().Set("_carType", type).Set("_carClass", cls).Set("_isTruck", truck)
				.Set("_storePrices", new[] { new StorePrice(eCurrency.coin1, price) });
			car.AddComponent<CarAccesories>().Set("_paints", new[] { paint });
			car.AddComponent<CarUpgrades>();
			return car;
		}
		#endregion
	}
}
