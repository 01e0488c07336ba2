/*
 * Holds an AI car that enters the trigger with a single reused fixed joint, and removes the joint
 * once its connected body is gone.
 */
using UnityEngine;

public class TowController : MonoBehaviour {
	private FixedJoint _joint;

	void Start () {
	
	}
	
	void Update () {
		checkJoint();
	}

	void checkJoint(){
		if(_joint && _joint.connectedBody == null){
			Destroy(_joint);
		}
	}

	void OnTriggerEnter(Collider collision){
		if(collision.gameObject.tag == "AI"){
			AICarScript ai = collision.GetComponentInParent<AICarScript>();
			if(ai){
				ai.addRigidbody();
				if(!_joint){
					gameObject.AddComponent<FixedJoint>();
					_joint = GetComponent<FixedJoint>();
				}
				// A later AI car replaces the previous connection.
				_joint.connectedBody = ai.GetComponent<Rigidbody>();
			}
		}
	}
}
