// The Player's scene and prefab builders: Unity's scenes and prefabs are not in the repository, so each scene the
// code loads is built here from the game's own components, with the few inspector values a job can't run without.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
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

		/// <summary>Resets the engine and registers a builder for every scene the code loads.</summary>
		public static void Register()
		{
			Engine.Reset();
			Engine.RegisterScene(First, BuildInit);
			Engine.RegisterScene("SceneLoadResources", BuildLoadResources);
			Engine.RegisterScene("SceneMenu", BuildMenu);
			Engine.RegisterScene("SceneMissions", BuildMissions);
			Engine.RegisterScene("SceneInGame", BuildInGame);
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
			Prefabs(new GameObject("PrefabsList"));
			new GameObject("InitGame").AddComponent<InitGame>();
		}

		static void BuildLoadResources()
		{
			var main = new GameObject("Main");
			main.AddComponent<Main>().Set("_ModoExtreme", true).Set("_ModoRace", true).Set("_StoreIAP", true);
			Under(main, "GuiManager").AddComponent<GuiManager>();
			Prefabs(Under(main, "PrefabsList"));
			Under(main, "SoundManager").AddComponent<SoundManager>().Set("_songs", new[] { new AudioClip { name = "MenuSong" }, new AudioClip { name = "InGameSong" } });
			Under(main, "ControlsManager").AddComponent<ControlsManager>();
			Missions(Under(main, "MissionManager"));
			bool gps = Environment.GetEnvironmentVariable("GAME_MULTIPLAYER") == "gps"; // the Google Play build of the scene
			if (gps) Under(main, "GPSMultiplayer").AddComponent<GPSMultiplayer>();
			else Under(main, "LANMultiplayer").AddComponent<LANMultiplayer>();
			Engine.AddComponent<MultiplayerController>(Under(main, "MultiplayerController"), c => c.Set("_useGPS", gps));
			Under(main, "PlayersManager").AddComponent<PlayersManager>();
			Under(main, "Cloud").AddComponent<Cloud>();
			Gifts(Under(main, "SecretsGiftsManager")).AddComponent<SecretsGiftsManager>();
			Under(main, "CrossPromotionManager").AddComponent<BxLib.BxAds.CrossPromotion.CrossPromotionManager>();
			var ads = Under(main, "GuiShowAds"); // the tutorial's rewarded-ad offer: its clip, and the popup holding the count-down text
			ads.AddComponent<Animation>();
			var popup = Under(ads, "_container");
			Script<GuiShowAds>(ads, ("_container", popup), ("_textAdvertisment", Under(popup, "_textAdvertisment").AddComponent<TextMesh>()));
			var store = Under(main, "MyStore");
			Under(store, "StoragePlayerPrefs").AddComponent<BxLib.Store.StoragePlayerPrefs>();
			store.AddComponent<BxLib.Store.StoreInventorySerializer>();
			Under(store, "OpenIABEventManager").AddComponent<OpenIABEventManager>();
			Under(store, "StoreOpenIAB").AddComponent<BxLib.OpenIAB.StoreOpenIAB>();
			Engine.AddComponent<MyStore>(store, s => s.Set("_products", IapProducts()));
			GuiCamera();
		}

		#endregion

		#region parts
		static GameObject Under(GameObject parent, string name, Vector3 local = default(Vector3)) => Inspector.Child(parent, name, local);

		/// <summary>PrefabsList with a prefab per GUI screen and per car.</summary>
		static PrefabsList Prefabs(GameObject go) =>
			go.AddComponent<PrefabsList>().Set("Gui", GuiNames.Select(GuiPrefab).ToArray()).Set("Cars", Cars.Keys.Select(CarPrefab).ToArray())
				.Set("_Peoples", PeoplePrefabs()).Set("_carShadow", ShadowPrefab());

		/// <summary>The GUI camera: GuiManager finds it by "GUI" in its name.</summary>
		static Camera GuiCamera()
		{
			var cam = new GameObject("GUICamera").AddComponent<Camera>();
			cam.orthographic = true;
			return cam;
		}

		/// <summary>What a screen prefab holds beside its script's own placeholders, added before the script.</summary>
		static void Extras(string name, GameObject gui)
		{
			switch (name)
			{
				case "GuiCarSelection": Logos(gui); Showroom(gui); break;
				case "GuiGarage": Garage(gui); break;
				case "GuiStoreIAP": CoinStore(gui); break;
				case "GuiSecretObject": SecretObjectPopup(gui); break;
				case "GuiMissionSelection": MissionSelection(gui); break;
				case "GuiJoystick": Joystick(gui); break;
				case "GuiMinimap": Minimap(gui); break;
				case "GuiMission": MissionHud(gui); break;
				case "GuiPause": Pause(gui); break;
				case "GuiGameOver": GameOverClips(gui.AddComponent<Animator>()); break;
				case "GuiTutorial": Under(gui, "backgr-collider", new Vector3(0, 0, 1)).AddComponent<BoxCollider>().size = new Vector3(1e6f, 1e6f, 0.1f); break; // in front of the screens behind, behind its own buttons
				case "GuiSendFeedback": Script<GuiSendFeedback>(gui, ("_pointLeft", Under(gui, "_pointLeft", new Vector3(-4, 1, 0)).transform), ("_pointRight", Under(gui, "_pointRight", new Vector3(4, -1, 0)).transform)); break; // the text frame's corners
				case "GuiConfiguration": Under(gui, "Label").AddComponent<TextMesh>().gameObject.AddComponent<LanguageText>(); break;
			}
		}

		/// <summary>GuiGameOver's clips that its bonus count-up waits out, with their lengths; its animator plays on while the screen nearly stops time.</summary>
		static void GameOverClips(Animator animator)
		{
			animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			foreach (var (state, length) in new[] { ("MissionComplete", 1f), ("DriftBonus", 1.5f), ("OverTakes", 1.5f), ("HangTimeBonus", 1.5f), ("Crash", 1.5f) })
				animator.HostLength(state, length);
		}

		/// <summary>A GUI screen prefab: named like the screen, tagged Gui, carrying the script of that name when there is one.</summary>
		static GameObject GuiPrefab(string name)
		{
			GameObject go = Engine.Prefab(name);
			go.tag = "Gui";
			Extras(name, go);
			if (Inspector.ScriptType(name) is Type t && go.GetComponent(t) == null) go.AddComponent(t);
			foreach (Transform child in go.transform)
				if (child.name.StartsWith("_btn") && !child.GetComponent<SpriteRenderer>()) child.gameObject.AddComponent<SpriteRenderer>();
			return go;
		}

		#endregion
	}
}
