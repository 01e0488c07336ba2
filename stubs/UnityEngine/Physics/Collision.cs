// Stand-in for UnityEngine's Collision and ContactPoint: what OnCollisionEnter receives about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}
}
