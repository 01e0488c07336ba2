// Stand-in for UnityEngine.SceneManagement.SceneManager (engine core): scenes are host builders, loaded at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly List<(string name, Action build)> Builders = new List<(string, Action)>();
		static Scene _active;
		static (Scene scene, AsyncOperation op)? _pending;

		public static Scene GetActiveScene() => _active;

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

		/// <summary>Queues the load for the end of this frame; null, with an error logged, for a scene no builder was registered for.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = Builders.FindIndex(b => b.name == sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var op = new AsyncOperation();
			_pending = (new Scene(sceneName, index), op);
			return op;
		}

		internal static void Register(string name, Action build)
		{
			int index = Builders.FindIndex(b => b.name == name);
			if (index < 0) Builders.Add((name, build));
			else Builders[index] = (name, build);
		}

		/// <summary>The first scene, loaded at start-up: as in Unity, no OnLevelWasLoaded follows it.</summary>
		internal static void LoadNow(string name)
		{
			if (LoadSceneAsync(name) != null) RunPending(false);
		}

		/// <summary>Destroys the roots not kept by DontDestroyOnLoad, builds the scene, then sends OnLevelWasLoaded.</summary>
		internal static void RunPending(bool notify = true)
		{
			if (_pending == null) return;
			var (scene, op) = _pending.Value;
			_pending = null;
			foreach (GameObject root in GameObject.All.Where(g => g.transform.parent == null && !g._dontDestroy && !g._asset).ToArray())
				Lifecycle.DestroyNow(root);
			_active = scene;
			Builders[scene.buildIndex].build();
			op.isDone = true;
			if (notify) Lifecycle.SendAll("OnLevelWasLoaded", scene.buildIndex);
		}

		/// <summary>No active scene and no pending load; the registered builders stay.</summary>
		internal static void Reset()
		{
			_active = default;
			_pending = null;
		}
	}

	public struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }

		public string name { get; }
		public int buildIndex { get; }
	}
}
