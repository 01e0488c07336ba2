// Stand-in for UnityEngine's immediate-mode GUI: nothing is drawn; each control drawn in a GUI pass is recorded for the host, a button reports a click when its text is the one the host clicked, and the focused text field (the first of the topmost script, see Engine.GuiPass) takes what the host typed.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>The text of the button to click in the next GUI pass (cleared once clicked).</summary>
		public static string HostClick;

		/// <summary>Text typed into the focused text field or area (cleared once taken).</summary>
		public static string HostType;

		/// <summary>The script whose OnGUI runs; while the host has typed, the script whose first field takes it (null while finding it) and the last script that drew a field.</summary>
		internal static MonoBehaviour Drawing, TypeInto, LastWithField;

		/// <summary>The controls drawn since HostBeginPass: kind, place and text.</summary>
		public static readonly List<(string Kind, Rect Rect, string Text)> HostDrawn = new List<(string Kind, Rect Rect, string Text)>();

		/// <summary>For Engine.Reset: no click, no typing, nothing drawn.</summary>
		internal static void Reset()
		{
			HostClick = HostType = null;
			HostDrawn.Clear();
		}

		/// <summary>Starts a GUI pass: forgets the controls drawn before.</summary>
		public static void HostBeginPass() => HostDrawn.Clear();

		static void Draw(string kind, Rect position, string text) => HostDrawn.Add((kind, position, text));

		public static void Box(Rect position, string text) => Draw("Box", position, text);

		public static void Label(Rect position, string text) => Draw("Label", position, text);

		public static bool Button(Rect position, string text)
		{
			Draw("Button", position, text);
			if (text == null || HostClick != text)
				return false;
			HostClick = null;
			return true;
		}

		public static string TextField(Rect position, string text, int maxLength) => Edit("TextField", position, text, maxLength);

		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) => Edit("TextArea", position, text, maxLength);

		static string Edit(string kind, Rect position, string text, int maxLength)
		{
			if (HostType != null && TypeInto == null)
				LastWithField = Drawing;
			else if (HostType != null && TypeInto == Drawing)
			{
				text = HostType.Length > maxLength ? HostType.Substring(0, maxLength) : HostType;
				HostType = null;
			}
			Draw(kind, position, text);
			return text;
		}
	}
}
