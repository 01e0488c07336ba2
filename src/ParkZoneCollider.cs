/*
 * Marks one corner of a parking zone as touched while a solid collider on the "Car" layer overlaps
 * it. Trigger colliders on that layer are ignored.
 */
using UnityEngine;
using DebugWrapper;

public class ParkZoneCollider : MonoBehaviour {

	private bool _collided;
	public bool Collided {
		get {
			return _collided;
		}
		set {
			_collided = value;
		}
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Car") && !other.isTrigger) {
			_collided = true;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Car") && !other.isTrigger) {
			// Any qualifying collider leaving clears the flag, even if another part of the car is
			// still inside.
			_collided = false;
		}
	}
}
