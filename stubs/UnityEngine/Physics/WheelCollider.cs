// Stand-in for UnityEngine's WheelCollider: holds the torque, brake and steer it is given; the ground is found by a ray down from the wheel, its rpm from the body's speed.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;

		public float rpm
		{
			get
			{
				Rigidbody body = attachedRigidbody;
				return body ? Vector3.Dot(body.velocity, transform.forward) / (2 * Mathf.PI * radius) * 60f : 0f;
			}
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!Physics.Raycast(transform.position, -transform.up, out RaycastHit ground, radius + suspensionDistance))
				return false;
			hit = new WheelHit { point = ground.point };
			return true;
		}
	}

	public struct WheelHit
	{
		public Vector3 point;
	}
}
