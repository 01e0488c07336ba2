/*
 * Tilts the launcher base when the car's special input fires, raising its X rotation to -45
 * degrees or lowering it back to 0 over ten seconds.
 */
using UnityEngine;

public class ScudMissile : MonoBehaviour {
	[SerializeField]
	private GameObject _missile;
	[SerializeField]
	private GameObject _base;

	private bool _up;

	private CarControls _controls;

	private float _time;
	private float _MaxAngle = 45;

	void Start () {
		_controls = ControlsManager.Instance.GetControls(GetComponent<CarController>().Id);
	}
	
	void Update () {
		float angle =  _base.transform.localEulerAngles.x;
		// Maps 350 to -10 so the lerp runs the short way.
		if(angle > 180){
			angle -= 360;
		}

		if(_controls.special){
			_up = !_up;
			_time = 1;
		}

		if(_time > 0){
			_time -= Time.deltaTime/10;

			if(_up){
				// As _time falls from 1 to 0, the angle slides from its current value to the
				// target.
				_base.transform.localEulerAngles = Vector3.Lerp(new Vector3(-_MaxAngle, 0, 0), new Vector3(angle, 0, 0), _time);
			}else{
				_base.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3( angle, 0, 0), _time);
			}

		}
	}
}
