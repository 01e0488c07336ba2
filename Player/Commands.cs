// The Player's typed commands (tap, press, move, release, key, type, click, wait, screen, quit) and its screen print-out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace GameHost
{
	public static class Commands
	{
		/// <summary>Frames run after each command so that its effect shows.</summary>
		const int Settle = 10;
		static readonly Dictionary<string, int> Held = new Dictionary<string, int>();

		/// <summary>Runs one command; false ends the run.</summary>
		public static bool Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "tap":
				case "press":
				case "move":
					// NAME, or NAME DX DY: DX, DY pixels off NAME's centre (a finger on the rim of the steering wheel); move slides the finger held on NAME there.
					string[] a = arg.Split(' ');
					float dx = 0, dy = 0;
					bool off = a.Length > 2 && float.TryParse(a[a.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
						&& float.TryParse(a[a.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy);
					string name = off ? string.Join(" ", a, 0, a.Length - 2) : arg;
					GameObject go = Find(name);
					if (go == null) { Console.WriteLine("[Player] no active object named " + name); return true; }
					Vector2 point = ScreenPoint(go);
					if (off) point = new Vector2(point.x + dx, point.y + dy);
					if (parts[0] == "tap") Input.HostTouch(point);
					else if (parts[0] == "press") Held[name] = Input.HostPress(point);
					else if (Held.TryGetValue(name, out int held)) Input.HostMove(held, point);
					break;
				case "release":
					if (Held.TryGetValue(arg, out int finger)) { Input.HostRelease(finger); Held.Remove(arg); }
					break;
				case "key":
					Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					break;
				case "type":
					GUI.HostType = arg;
					Engine.GuiPass();
					break;
				case "click":
					GUI.HostClick = arg;
					Engine.GuiPass();
					break;
				case "wait":
					Engine.Step(Math.Max(1, (int)(float.Parse(arg, CultureInfo.InvariantCulture) / 0.02f)));
					return !Engine.Quit;
				case "screen":
					Console.Write(Screen());
					return true;
				case "quit":
					return false;
				default:
					Console.WriteLine("[Player] unknown command: " + parts[0]);
					return true;
			}
			Engine.Step(Settle);
			return !Engine.Quit;
		}

		/// <summary>The active object of that name nearest the camera that shows it (GUI screens stack toward the GUI camera);
		/// NAME#k is the k-th of that name (or its copies) from the left of the screen, e.g. the items of a list.</summary>
		public static GameObject Find(string name)
		{
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k))
				return Named(name.Substring(0, hash)).OrderBy(g => ScreenPoint(g).x).Skip(k - 1).FirstOrDefault();
			return Named(name).OrderBy(g => Vector3.Distance(g.transform.position, CameraFor(g).transform.position)).FirstOrDefault();
		}

		static IEnumerable<GameObject> Named(string name) =>
			UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => (g.name == name || g.name == name + "(Clone)") && g.activeInHierarchy);

		/// <summary>GUI screens are seen through the GUI camera, everything else through the main camera.</summary>
		static Camera CameraFor(GameObject go)
		{
			Camera gui = Camera.allCameras.FirstOrDefault(c => c.name.Contains("GUI"));
			bool onGui = go.transform.root.gameObject.tag == "Gui" || Camera.main == null;
			return (onGui ? gui : Camera.main) ?? gui ?? Camera.allCameras.FirstOrDefault();
		}

		public static Vector2 ScreenPoint(GameObject go)
		{
			Vector3 p = CameraFor(go).WorldToScreenPoint(go.transform.position);
			return new Vector2(p.x, p.y);
		}

		/// <summary>The open GUI screens, front first, each with its z, with their visible texts and buttons, and what OnGUI drew.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder("[Screen] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
			foreach (GameObject gui in GameObject.FindGameObjectsWithTag("Gui").Where(g => g.activeInHierarchy).OrderBy(g => g.transform.position.z))
			{
				sb.Append("  ").Append(gui.name).Append(" (z ").Append(gui.transform.position.z.ToString("0", CultureInfo.InvariantCulture)).Append(")\n");
				foreach (TextMesh t in gui.GetComponentsInChildren<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)))
					sb.Append("    ").Append(t.name).Append(": ").Append(t.text.Replace("\n", " ")).Append('\n');
				string buttons = string.Join(" ", gui.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("_btn")).Select(t => t.name));
				if (buttons.Length > 0) sb.Append("    buttons: ").Append(buttons).Append('\n');
			}
			foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.transform.root.tag != "Gui" && !string.IsNullOrEmpty(t.text)))
				sb.Append("  (scene) ").Append(t.name).Append(": ").Append(t.text.Replace("\n", " ")).Append('\n');
			sb.Append(Scenes.View());
			GUI.HostBeginPass();
			Engine.GuiPass();
			foreach (var (kind, _, text) in GUI.HostDrawn) sb.Append("  [").Append(kind).Append("] ").Append(text).Append('\n');
			return sb.ToString();
		}
	}
}
