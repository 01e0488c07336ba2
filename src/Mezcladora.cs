/*
 * Spins the mixer transform about its local Z axis. Each frame the car's special input is set
 * toggles the spin, and the speed eases toward the maximum or toward zero.
 */
using UnityEngine;

public class Mezcladora : MonoBehaviour {
	private CarControls _controls;
	private bool _active;

	[SerializeField]
	private Transform _mezcladora;
	[SerializeField]
	private CarController _CarController;

	private float _velocity;
	[SerializeField]
	private int _MaxVelocity = 10;

	void Start () {
		_controls = ControlsManager.Instance.GetControls(_CarController.Id);
	}
	
	void Update () {
		if(_controls.special){
			_active = !_active;
		}

		// Uses the previous frame's speed, in degrees per frame.
		_mezcladora.Rotate(Vector3.forward * _velocity);

		if(_active){
			_velocity = Mathf.Lerp(_velocity, _MaxVelocity, Time.deltaTime);
		}else{
			_velocity = Mathf.Lerp(_velocity, 0, Time.deltaTime);
		}
	}


}
