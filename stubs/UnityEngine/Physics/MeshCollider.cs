// Stand-in for UnityEngine's MeshCollider: a unit box; its mesh is the unit cube.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		Mesh _sharedMesh;
		public Mesh sharedMesh { get => _sharedMesh ?? (_sharedMesh = Mesh.UnitCube()); set => _sharedMesh = value; }
	}
}
