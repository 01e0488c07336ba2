// Stand-in for UnityEngine's Physics queries: rays, sphere casts and overlaps tested against every live collider's world box, nearest first; a layer mask of 0 counts as every layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;

		static bool InMask(Collider c, int mask) => mask == 0 || (mask & (1 << c.gameObject.layer)) != 0;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, 0f, direction, maxDistance, layerMask).ToArray();

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, radius, direction, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
				if (c.IsLive && InMask(c, layerMask) && (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius)
					found.Add(c);
			return found.ToArray();
		}

		/// <summary>What FindObjectsOfType&lt;Collider&gt; finds, in its order, testing only the objects that hold a collider.</summary>
		static IEnumerable<Collider> Colliders()
		{
			List<GameObject> all = GameObject.All;
			for (int i = 0; i < all.Count; i++)
				if (all[i]._components.Exists(c => c is Collider) && all[i].IsLive)
					foreach (Component c in all[i]._components)
						if (c is Collider collider && !c._destroyed)
							yield return collider;
		}

		/// <summary>A sphere (radius 0: a ray) swept along the direction: each box grown by the radius is hit by the centre's ray. Boxes holding the start are not hit, as in Unity.</summary>
		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders())
			{
				if (!c.IsLive || !InMask(c, mask))
					continue;
				Bounds box = c.bounds;
				box.size += Vector3.one * (2f * radius);
				if (RayBox(box, origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
					hits.Add(new RaycastHit { point = origin + dir * distance - normal * radius, normal = normal, distance = distance, collider = c });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

		/// <summary>The axis-aligned box around points.</summary>
		internal static Bounds Around(Vector3[] points)
		{
			Vector3 min = points[0], max = points[0];
			foreach (Vector3 p in points)
			{
				min = Min(min, p);
				max = Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Slab test: the distance at which a ray from outside the box enters it, and the face's normal.</summary>
		internal static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(box.min, i), hi = Axis(box.max, i);
				if (Mathf.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
					(t1, t2) = (t2, t1);
				if (t1 > near)
				{
					near = t1;
					axis = i;
				}
				far = Math.Min(far, t2);
				if (near > far)
					return false;
			}
			if (axis < 0 || near < 0f)
				return false;
			distance = near;
			float s = Axis(dir, axis) > 0 ? -1f : 1f;
			normal = axis == 0 ? new Vector3(s, 0, 0) : axis == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
			return true;
		}
	}
}
