// Stand-in for UnityEngine's Input (engine core): touches, mouse, keys and axes are what the host set, seen frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		class Finger { public int id; public Vector2 pos, last; public TouchPhase phase; public bool fresh, release; }

		static readonly List<Finger> Fingers = new List<Finger>();
		static readonly List<(KeyCode key, bool press, bool tap)> KeyEvents = new List<(KeyCode, bool, bool)>();
		static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>(), ReleaseNext = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		static Touch[] _touches = new Touch[0];
		static Vector3 _mouse;

		public static Touch[] touches => (Touch[])_touches.Clone();
		public static int touchCount => _touches.Length;
		public static Touch GetTouch(int index) => _touches[index];

		/// <summary>The mouse follows the first touch.</summary>
		public static Vector3 mousePosition => _mouse;
		public static bool GetMouseButton(int button) => button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended;
		public static bool GetMouseButtonDown(int button) => button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended;

		public static bool GetKey(KeyCode key) => Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
		public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;

		/// <summary>Host: a tap at the screen point, Began next frame and Ended the frame after.</summary>
		public static void HostTouch(Vector2 position) => HostPress(position, true);

		/// <summary>Host: a finger put down at the screen point; it stays (Stationary or Moved) until HostRelease. Returns its fingerId.</summary>
		public static int HostPress(Vector2 position) => HostPress(position, false);

		static int HostPress(Vector2 position, bool tap)
		{
			int id = 0;
			while (Fingers.Any(f => f.id == id)) id++;
			Fingers.Add(new Finger { id = id, pos = position, last = position, fresh = true, release = tap });
			Fingers.Sort((a, b) => a.id.CompareTo(b.id));
			return id;
		}

		public static void HostMove(int fingerId, Vector2 position) { foreach (Finger f in Fingers.Where(f => f.id == fingerId)) f.pos = position; }

		/// <summary>Host: lifts the finger; its touch reads Ended next frame.</summary>
		public static void HostRelease(int fingerId) { foreach (Finger f in Fingers.Where(f => f.id == fingerId)) f.release = true; }

		/// <summary>Host: a key pressed next frame and released the frame after.</summary>
		public static void HostKey(KeyCode key) => KeyEvents.Add((key, true, true));

		/// <summary>Host: a key held down (true) or let go (false) from next frame on.</summary>
		public static void HostKeyHold(KeyCode key, bool held) => KeyEvents.Add((key, held, false));

		public static void HostAxis(string axisName, float value) => Axes[axisName] = value;

		internal static void BeginFrame()
		{
			Down.Clear();
			Up.Clear();
			foreach (KeyCode k in ReleaseNext) if (Held.Remove(k)) Up.Add(k);
			ReleaseNext.Clear();
			foreach (var (key, press, tap) in KeyEvents)
			{
				if (press ? Held.Add(key) : Held.Remove(key)) (press ? Down : Up).Add(key);
				if (tap) ReleaseNext.Add(key);
			}
			KeyEvents.Clear();

			Fingers.RemoveAll(f => f.phase == TouchPhase.Ended && !f.fresh);
			foreach (Finger f in Fingers)
			{
				f.phase = f.fresh ? TouchPhase.Began : f.release ? TouchPhase.Ended : f.pos != f.last ? TouchPhase.Moved : TouchPhase.Stationary;
				f.fresh = false;
			}
			_touches = Fingers.Select(f => new Touch { fingerId = f.id, position = f.pos, deltaPosition = f.pos - f.last, phase = f.phase }).ToArray();
			foreach (Finger f in Fingers) f.last = f.pos;
			if (_touches.Length > 0) _mouse = _touches[0].position;
		}

		internal static void Reset()
		{
			Fingers.Clear();
			KeyEvents.Clear();
			Held.Clear(); Down.Clear(); Up.Clear(); ReleaseNext.Clear();
			Axes.Clear();
			_touches = new Touch[0];
			_mouse = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public enum KeyCode
	{
		None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281, Joystick1Button0 = 350,
	}
}
