// Stand-in for UnityEngine's Collider: a box in world space (the axis-aligned box around its moved, turned and scaled local box) that Physics tests and raycasts.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		/// <summary>The box in local space; anything but a box or sphere is a unit box.</summary>
		internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

		internal bool IsLive => this != null && enabled && gameObject.activeInHierarchy;

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBox;
				Vector3 e = Vector3.Scale(local.extents, transform.lossyScale);
				Quaternion r = transform.rotation;
				Vector3 x = r * new Vector3(e.x, 0, 0), y = r * new Vector3(0, e.y, 0), z = r * new Vector3(0, 0, e.z);
				Vector3 half = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				return new Bounds(transform.TransformPoint(local.center), half * 2f);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Physics.Max(b.min, Physics.Min(b.max, position));
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!Physics.RayBox(bounds, ray.origin, ray.direction, out float distance, out Vector3 normal) || distance > maxDistance)
				return false;
			hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = this };
			return true;
		}
	}
}
