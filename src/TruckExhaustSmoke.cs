/*
 * Turns on emission for both exhaust particle systems while drivetrain throttle is above 0.5, and
 * turns it off otherwise.
 */
using UnityEngine;

public class TruckExhaustSmoke : MonoBehaviour {
	[SerializeField]
	private ParticleSystem _exhaust1;
	[SerializeField]
	private ParticleSystem _exhaust2;

	private Drivetrain _drivetrain;
	
	void Start () {
		_drivetrain = GetComponent<Drivetrain>();
	}
	
	void Update () {
		_exhaust1.enableEmission = _drivetrain.throttle > 0.5;
		_exhaust2.enableEmission = _drivetrain.throttle > 0.5;
	}
}
