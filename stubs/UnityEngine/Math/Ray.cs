// Stand-in for UnityEngine's Ray (engine core): an origin and a normalized direction.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 direction { get => _direction; set => _direction = value.normalized; }
	}
}
