// Stand-in for UnityEngine's Sprite: holds the texture it shows.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}
}
