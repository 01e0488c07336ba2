// Stand-in for UnityEngine's Rigidbody: Physics.Simulate moves its transform by its velocity (and turns it by its angular velocity unless rotation is frozen) each fixed step; forces change those velocities by the ForceMode rules.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }

		/// <summary>The velocity change a force gives in one fixed step.</summary>
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / mass;
				default: return force;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);

		/// <summary>Plain: the force moves the body as a whole, wherever it is applied.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

		/// <summary>Pushes away from the explosion, fading to nothing at its radius (a radius of 0 reaches everywhere).</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = away.magnitude;
			if (explosionRadius > 0 && distance > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
			AddForce((distance > 0 ? away / distance : Vector3.up) * (explosionForce * falloff), mode);
		}

		internal void Step(float step)
		{
			velocity *= Mathf.Clamp01(1f - drag * step);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * step);
			transform.position += velocity * step;
			if (!freezeRotation && angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * step, angularVelocity.normalized) * transform.rotation;
		}
	}
}
