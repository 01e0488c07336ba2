// Stand-in for UnityEngine's GUIStyle, GUIStyleState and TextClipping: hold the look an OnGUI control asks for; nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize { get; set; }
		public Font font { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
		public TextClipping clipping { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public enum TextClipping { Overflow, Clip }
}
