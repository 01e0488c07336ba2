// Stand-in for UnityEngine's Physics2D and RaycastHit2D: rays in the x-y plane against every live 2D collider's box, nearest first; a layer mask of 0 counts as every layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector3 dir = new Vector3(direction.x, direction.y, 0).normalized;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.isActiveAndEnabled || (layerMask != 0 && (layerMask & (1 << c.gameObject.layer)) == 0))
					continue;
				Bounds box = c.bounds;
				Vector3 from = new Vector3(origin.x, origin.y, box.center.z);
				if (Physics.RayBox(box, from, dir, out float d, out Vector3 n) && d <= distance)
				{
					Vector3 p = from + dir * d;
					hits.Add(new RaycastHit2D { collider = c, point = new Vector2(p.x, p.y), normal = new Vector2(n.x, n.y), distance = d });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
