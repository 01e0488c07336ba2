// Stand-in for UnityEngine's BoxCollider: a box of the given centre and size.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBox => new Bounds(center, size);
	}
}
