// Stand-in for UnityEngine's TextMesh: holds the text, its colour and font; the Player prints the text. Like Unity's, it brings a MeshRenderer.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
	}
}
