// Stand-in for UnityEngine's Mesh: holds vertices; a collider's blank mesh is the unit cube.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];

		internal static Mesh UnitCube()
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
			return new Mesh { vertices = corners };
		}
	}
}
