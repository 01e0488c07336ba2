// Stand-in host API (engine core, not a Unity class): the Player or a test resets the engine, registers scene builders and runs frames.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Set by Application.Quit(); the host stops on it.</summary>
		public static bool Quit;
		/// <summary>Whether AddComponent and Instantiate give null serialized fields blank placeholders.</summary>
		public static bool FillPlaceholders = true;
		static bool _quitSent;

		public static int FrameCount => Time.frameCount;

		/// <summary>Destroys every object (DontDestroyOnLoad ones and prefabs too), clears the active scene, Resources registrations,
		/// time, input, physics contacts, GUI and Social state, closes the network transport, and reloads PlayerPrefs from disk. Registered scene builders stay.</summary>
		public static void Reset()
		{
			Lifecycle.Reset();
			Coroutine.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Physics.Reset();
			GUI.Reset();
			Social.Reset();
			Networking.NetworkTransport.Shutdown();
			Serialization.Reset();
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			PlayerPrefs.Load();
			Quit = _quitSent = false;
			FillPlaceholders = true;
		}

		public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

		/// <summary>Loads the scene at once, outside any frame.</summary>
		public static void LoadFirstScene(string name) => SceneManager.LoadNow(name);

		/// <summary>A prefab: an object outside the scenes whose scripts never run; Instantiate makes live copies. Parent its children to it before adding their components.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { _asset = true };

		/// <summary>Adds a component as a scene file would: init sets its inspector values, the fields still null get blanks and placeholders, then Awake and OnEnable run.</summary>
		public static T AddComponent<T>(GameObject go, Action<T> init) where T : Component => (T)go.AddComponent(typeof(T), c => init((T)c));

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			int fixedSteps = Time.BeginFrame();
			Input.BeginFrame();
			Lifecycle.RunStarts();
			for (int i = 0; i < fixedSteps; i++)
			{
				Time._inFixed = true;
				Lifecycle.Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Coroutine.Tick(Coroutine.Phase.Fixed);
				Time._inFixed = false;
			}
			Lifecycle.Broadcast("Update");
			Lifecycle.RunInvokes();
			Coroutine.Tick(Coroutine.Phase.Update);
			Lifecycle.Broadcast("LateUpdate");
			Coroutine.Tick(Coroutine.Phase.EndOfFrame);
			Lifecycle.RunDestroys();
			SceneManager.RunPending();
			if (Quit) QuitApplication();
		}

		/// <summary>One OnGUI call on every running script. When the host has typed, a first call finds the topmost script with a
		/// text field (the last to draw one): its first field has the focus and takes the text.</summary>
		public static void GuiPass()
		{
			GUI.TypeInto = GUI.LastWithField = null;
			if (GUI.HostType != null) { OnGuiPass(); GUI.TypeInto = GUI.LastWithField; }
			OnGuiPass();
			GUI.TypeInto = GUI.LastWithField = null;
		}

		static void OnGuiPass()
		{
			foreach (MonoBehaviour b in Lifecycle.Running()) { GUI.Drawing = b; Messages.Send(b, "OnGUI"); }
			GUI.Drawing = null;
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause on every running script.</summary>
		public static void ApplicationPause(bool paused) => Lifecycle.SendAll("OnApplicationPause", paused);

		/// <summary>The app quits: OnApplicationQuit once on every running script, then PlayerPrefs are written.</summary>
		public static void QuitApplication()
		{
			Quit = true;
			if (_quitSent) return;
			_quitSent = true;
			Lifecycle.SendAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
