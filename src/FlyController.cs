/*
 * Flight-style handling from the keyboard. The arrows add torque about the car's right axis to
 * pitch and about its forward axis to roll. PageUp pushes forward with extra lift, and PageDown
 * pushes back.
 */
using UnityEngine;

public class FlyController : MonoBehaviour {
	private Rigidbody _rigidbody;

	[SerializeField]
	private float _force = 10000;
	
	void Start () {
		_rigidbody = GetComponent<Rigidbody>();
	}
	
	void Update () {
		if(Input.GetKey(KeyCode.DownArrow)){
			_rigidbody.AddTorque(-transform.right * _force);
		}
		if(Input.GetKey(KeyCode.UpArrow)){
			_rigidbody.AddTorque(transform.right * _force);
		}

		if(Input.GetKey(KeyCode.LeftArrow)){
			_rigidbody.AddTorque(transform.forward *_force);
		}
		if(Input.GetKey(KeyCode.RightArrow)){
			_rigidbody.AddTorque(-transform.forward * _force);
		}

		if(Input.GetKey(KeyCode.PageUp)){
			// Lift grows with speed: mass 1000 at 20 m/s adds 1000*0.1*20 = 2000 upward.
			_rigidbody.AddForce(transform.forward * _force + (Vector3.up * _rigidbody.mass * .1f * _rigidbody.velocity.magnitude));
		}
		if(Input.GetKey(KeyCode.PageDown)){
			_rigidbody.AddForce(-transform.forward * _force);
		}
	}
}
