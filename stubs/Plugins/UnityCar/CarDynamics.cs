// Stand-in for the UnityCar asset's CarDynamics: the car body. Each physics step it turns the throttle (through the Drivetrain), brake, handbrake and steering into the Rigidbody's velocity and turning rate in the plainest way: drive and brake change the forward speed, steering turns the heading as far as the wheels' sideways grip allows, and grip wears away the sideways speed (slowly with the handbrake on, so the car slides).
using System;
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
	public Transform centerOfMass;
	/// <summary>Brake pedal, handbrake and steering (-1 left .. 1 right), set by the car's controller.</summary>
	public float brake;
	public float handbrake;
	public float steering;
	public float maxSteerAngle = 35f;
	/// <summary>m/s² at full brake.</summary>
	public float brakeDeceleration = 9f;
	/// <summary>Heading against motion (m/s of sideways speed, + when the nose points right of the motion), at the car and at the steered front wheels.</summary>
	public float lateralSlip;
	public float frontLateralSlip;

	void FixedUpdate()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null || body.isKinematic) return;
		float dt = Time.deltaTime;
		if (dt <= 0f) return;
		Drivetrain drivetrain = GetComponent<Drivetrain>();
		Axles axles = GetComponent<Axles>();
		Wheel[] wheels = axles != null ? axles.allWheels : new Wheel[0];
		float radius = 0.34f, forwardGrip = 1f, sideGrip = 1f, wheelbase = 2.5f;
		if (wheels.Length > 0)
		{
			radius = wheels[0].radius;
			forwardGrip = sideGrip = 0f;
			foreach (Wheel w in wheels) { forwardGrip += w.forwardGripFactor / wheels.Length; sideGrip += w.sidewaysGripFactor / wheels.Length; }
			if (axles.frontAxle.leftWheel != null && axles.rearAxle.leftWheel != null)
				wheelbase = Math.Max(0.5f, Vector3.Distance(axles.frontAxle.leftWheel.transform.position, axles.rearAxle.leftWheel.transform.position));
		}

		Vector3 forward = new Vector3(transform.forward.x, 0f, transform.forward.z).normalized;
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		Vector3 velocity = body.velocity;
		float speed = Vector3.Dot(velocity, forward);
		float side = Vector3.Dot(velocity, right);

		float g = 9.81f;
		float mass = Math.Max(body.mass, 1f);
		float drive = drivetrain != null ? drivetrain.Step(speed, Math.Max(radius, 0.05f)) : 0f;
		speed += Mathf.Clamp(drive / mass, -forwardGrip * g, forwardGrip * g) * dt;
		float slowing = brake * brakeDeceleration + handbrake * brakeDeceleration * 0.5f + 0.3f + 0.0015f * speed * speed;
		speed = speed > 0f ? Math.Max(0f, speed - slowing * dt) : Math.Min(0f, speed + slowing * dt);

		float angle = Mathf.Clamp(steering, -1f, 1f) * maxSteerAngle * Mathf.Deg2Rad;
		float yaw = speed * (float)Math.Tan(angle) / wheelbase;
		float maxYaw = sideGrip * g / Math.Max(Math.Abs(speed), 1f) * (handbrake > 0f ? 3f : 1f);
		yaw = Mathf.Clamp(yaw, -maxYaw, maxYaw);
		float frontSide = side + yaw * wheelbase;
		frontLateralSlip = Math.Abs(frontSide * (float)Math.Cos(angle) - speed * (float)Math.Sin(angle));
		lateralSlip = -side;

		// The body turns by its angular velocity in the physics step, while the motion keeps its
		// direction apart from what grip takes away.
		side *= Math.Max(0f, 1f - sideGrip * (handbrake > 0f ? 1.5f : 5f) * dt);
		Vector3 motion = forward * speed + right * side;
		body.velocity = new Vector3(motion.x, velocity.y, motion.z);
		body.angularVelocity = new Vector3(0f, yaw, 0f);
	}
}
