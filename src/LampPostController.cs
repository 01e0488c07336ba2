/*
 * Turns a lamp post into a physics object when a car hits it fast enough, removing it five seconds
 * later; slower hits make it solid for five seconds, after which it goes back to being a trigger.
 */
using UnityEngine;

public class LampPostController : MonoBehaviour {

	/// <summary>
	/// Set once, by the first fast hit, so later car contacts are ignored while the knocked post
	/// waits to be destroyed.
	/// </summary>
	private bool _collided;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider collider) {
		if(!_collided && collider.gameObject.tag == "Car") {
			// The speed is read from the Rigidbody on the car collider's parent, so a car collider
			// without a parent or parent Rigidbody cannot be checked. A speed of 9 knocks the post
			// over; 8 or less only blocks the car.
			if(collider.transform.parent.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 8) {
				Rigidbody rb = gameObject.AddComponent<Rigidbody>();
				_collided = true;
				Invoke("destroy", 5f);
				GetComponent<BoxCollider>().isTrigger = false;

			} else {
				GetComponent<BoxCollider>().isTrigger = false;
				Invoke("setTrigger", 5f);
			}
		}
	}

	private void destroy() {
		Destroy(this.gameObject);
	}

	private void setTrigger() {
		GetComponent<BoxCollider>().isTrigger = true;
	}

}
