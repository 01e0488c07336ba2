// Stand-in for UnityEngine's physics enums: ForceMode (how Rigidbody forces count) and RigidbodyInterpolation (held only).
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
}
