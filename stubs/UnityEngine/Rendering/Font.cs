// Stand-in for UnityEngine's Font: holds the material text in this font is drawn with.
namespace UnityEngine
{
	public class Font : Object
	{
		Material _material;
		public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
	}
}
