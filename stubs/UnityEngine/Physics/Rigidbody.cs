// Stand-in for UnityEngine's Rigidbody: Physics.Simulate moves its transform by its velocity (and turns it by its angular velocity unless rotation is frozen) each fixed step, down to the ground (y = 0) at most; forces change those velocities by the ForceMode rules, and its wheel colliders drive it.
using System;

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

		/// <summary>Plain wheels: motor torque pushes and brake torque holds back along the heading (as forces at the wheel's radius), the steered
		/// wheels turn the heading as a car of the wheels' length turns, and the wheels' grip keeps the motion on the heading.</summary>
		void Drive(WheelCollider[] wheels, float step)
		{
			float push = 0, brake = 0, steer = 0, steered = 0, front = float.MinValue, rear = float.MaxValue;
			foreach (WheelCollider w in wheels)
			{
				push += w.motorTorque / w.radius;
				brake += Math.Abs(w.brakeTorque) / w.radius;
				if (w.steerAngle != 0) { steer += w.steerAngle; steered++; }
				float z = transform.InverseTransformPoint(w.transform.position).z;
				front = Math.Max(front, z);
				rear = Math.Min(rear, z);
			}
			float speed = Vector3.Dot(velocity, transform.forward) + push / mass * step;
			speed -= Math.Sign(speed) * Math.Min(Math.Abs(speed), brake / mass * step);
			if (steered > 0)
				transform.rotation = Quaternion.AngleAxis(speed * (float)Math.Tan(steer / steered * Mathf.Deg2Rad) / Math.Max(front - rear, 0.5f) * Mathf.Rad2Deg * step, transform.up) * transform.rotation;
			velocity = transform.forward * speed;
		}

		internal void Step(float step)
		{
			velocity *= Mathf.Clamp01(1f - drag * step);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * step);
			WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();
			if (Array.Exists(wheels, w => w.motorTorque != 0 || w.steerAngle != 0 || w.brakeTorque != 0))
				Drive(wheels, step);
			Vector3 next = transform.position + velocity * step;
			if (next.y < 0 && transform.position.y >= 0)
			{
				// Onto the ground: the fall stops there.
				next.y = 0;
				velocity = new Vector3(velocity.x, 0, velocity.z);
			}
			transform.position = next;
			if (!freezeRotation && angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * step, angularVelocity.normalized) * transform.rotation;
		}
	}
}
