// Stand-in for UnityEngine's SpriteRenderer: holds its sprite and tint colour.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
