// Stand-in for the UnityCar asset's Drivetrain: the engine and gearbox values the game reads and writes (ratios, power, torque, rpm, gear, throttle, speed) and the drive force they give at the wheels, with an automatic gearbox for the forward gears.
using System;
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	/// <summary>Index 0 is reverse, 1 neutral, 2 and up the forward gears.</summary>
	public float[] gearRatios = { -3.2f, 0f, 3.2f, 2.1f, 1.5f, 1.15f, 0.9f };
	public float finalDriveRatio = 3.5f;
	/// <summary>kW.</summary>
	public float maxPower = 150f;
	/// <summary>Nm, flat over the rev range.</summary>
	public float maxTorque = 250f;
	public float maxRPM = 7000f;
	public float minRPM = 800f;
	public int gear = 1;
	/// <summary>Throttle pedal, 0..1.</summary>
	public float throttle;
	public float rpm = 800f;
	/// <summary>Forward speed in m/s, negative backwards.</summary>
	public float velo;

	/// <summary>
	/// Works out engine speed for the forward speed (m/s) and wheel radius, shifts the forward
	/// gears up and down, and returns the drive force in newtons (negative in reverse).
	/// </summary>
	public float Step(float speed, float wheelRadius)
	{
		velo = speed;
		gear = Mathf.Clamp(gear, 0, gearRatios.Length - 1);
		float ratio = gearRatios[gear] * finalDriveRatio;
		if (ratio == 0f)
		{
			rpm = Mathf.Lerp(rpm, minRPM + throttle * (maxRPM - minRPM), 0.1f);
			return 0f;
		}
		float wheelRpm = Math.Abs(speed) / wheelRadius * 60f / (2f * Mathf.PI);
		rpm = Math.Max(minRPM, wheelRpm * Math.Abs(ratio));
		if (gear >= 2 && gear < gearRatios.Length - 1 && rpm > maxRPM * 0.9f)
			gear++;
		else if (gear > 2 && rpm * gearRatios[gear - 1] / gearRatios[gear] < maxRPM * 0.75f)
			gear--;
		ratio = gearRatios[gear] * finalDriveRatio;
		if (rpm >= maxRPM || throttle <= 0f)
			return 0f;
		float force = throttle * maxTorque * Mathf.Abs(ratio) / wheelRadius;
		force = Math.Min(force, maxPower * 1000f / Math.Max(Math.Abs(speed), 1f));
		return ratio < 0f ? -force : force;
	}
}
