// Stand-in for Unity's script life cycle (engine core): Awake/OnEnable/OnDisable/OnDestroy, Start, per-frame messages, Invoke and Destroy.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		/// <summary>Awoken behaviours in the order they woke.</summary>
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<(MonoBehaviour target, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float time)> Doomed = new List<(Object, float)>();

		/// <summary>Brings every script under the object in line with its active state.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
				foreach (Component c in t.gameObject._components.ToArray()) Refresh(c);
		}

		/// <summary>Wakes the script when its object is live, then sends OnEnable or OnDisable when its running state changed.</summary>
		internal static void Refresh(Component c)
		{
			if (!(c is MonoBehaviour b) || b._destroyed) return;
			if (!b._awoken && b._gameObject.IsLive)
			{
				b._awoken = true;
				Behaviours.Add(b);
				Messages.Send(b, "Awake");
			}
			bool live = !b._destroyed && b._gameObject.IsLive;
			bool on = live && b._enabled;
			if (on != b._onEnabled)
			{
				b._onEnabled = on;
				Messages.Send(b, on ? "OnEnable" : "OnDisable");
			}
			if (!live) Coroutine.StopAll(b);
		}

		internal static IEnumerable<MonoBehaviour> Running() => Behaviours.ToArray().Where(b => b._onEnabled && !b._destroyed);

		/// <summary>Starts every running script not yet started, including those created by other Starts.</summary>
		internal static void RunStarts()
		{
			MonoBehaviour[] pending;
			while ((pending = Running().Where(b => !b._started).ToArray()).Length > 0)
				foreach (MonoBehaviour b in pending)
				{
					if (b._started || !b._onEnabled) continue;
					b._started = true;
					Messages.Send(b, "Start");
				}
		}

		/// <summary>Sends a per-frame message (Update, LateUpdate...) to every started, running script.</summary>
		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Running().Where(b => b._started && Messages.Has(b, message)))
				if (b._onEnabled) Messages.Send(b, message);
		}

		/// <summary>Sends a message to every running script, started or not.</summary>
		internal static void SendAll(string message, object value = null)
		{
			foreach (MonoBehaviour b in Running()) Messages.Send(b, message, value);
		}

		internal static void RunInvokes()
		{
			foreach (var call in Invokes.Where(i => i.time <= Time.time + 1e-4f).ToArray())
			{
				Invokes.Remove(call);
				if (call.target == null) continue;
				if (!Messages.Send(call.target, call.method))
					Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj != null) Doomed.Add((obj, Time.time + delay));
		}

		internal static void RunDestroys()
		{
			foreach (var d in Doomed.Where(d => d.time <= Time.time + 1e-4f).ToArray())
			{
				Doomed.Remove(d);
				DestroyNow(d.obj);
			}
		}

		/// <summary>Destroys at once: OnDisable then OnDestroy for the scripts that ran, then the object reads as null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			var gos = obj is GameObject g ? g.transform.SelfAndDescendants().Select(t => t.gameObject).ToList() : new List<GameObject>();
			var comps = obj is Component one ? new List<Component> { one } : gos.SelectMany(x => x._components).ToList();
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().Where(b => b._onEnabled))
			{
				b._onEnabled = false;
				Messages.Send(b, "OnDisable");
			}
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().Where(b => b._awoken)) Messages.Send(b, "OnDestroy");
			foreach (Component c in comps)
			{
				c._destroyed = true;
				if (obj == c) c._gameObject._components.Remove(c);
				if (c is MonoBehaviour b) Coroutine.StopAll(b);
			}
			foreach (GameObject go in gos)
			{
				go._destroyed = true;
				GameObject.All.Remove(go);
			}
			if (obj is GameObject root) root.transform.SetParentRaw(null);
			obj._destroyed = true;
			Behaviours.RemoveAll(b => b._destroyed);
			Invokes.RemoveAll(i => i.target._destroyed);
		}

		internal static void Reset()
		{
			foreach (GameObject go in GameObject.All.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			GameObject.All.Clear();
			Behaviours.Clear();
			Invokes.Clear();
			Doomed.Clear();
		}
	}
}
