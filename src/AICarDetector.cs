/*
 * Each frame, finds AI cars ahead of the parent body through trigger overlap and three forward
 * raycasts, and has each car found add a rigidbody. When a car's solid collider leaves the trigger
 * and that car has not collided, an overtake is counted.
 */
using UnityEngine;

public class AICarDetector : MonoBehaviour
{
	[SerializeField]
	private LayerMask _aiCarsLayer;
	private Rigidbody _rigidbody;
	private BoxCollider _collider;

	// Use this for initialization
	void Start ()
	{
		_rigidbody = transform.parent.GetComponent<Rigidbody> ();
		_collider = GetComponent<BoxCollider> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		RaycastHit hitInfo;
		// The ray length is the distance moved this frame, e.g. 20 units/s at 0.02 s gives 0.4. At
		// rest it is zero and nothing is hit.
		Vector3 dir = _rigidbody.velocity * Time.deltaTime;
		Vector3 orig = transform.position + Vector3.up*0.5f + transform.forward*_collider.size.z*0.5f;
		Ray ray = new Ray (orig, transform.forward*dir.magnitude);

		if (Physics.Raycast (ray.origin, ray.direction, out hitInfo, dir.magnitude, _aiCarsLayer)) {
			AddAIRigidbody(hitInfo.collider);
		} else if (Physics.Raycast (ray.origin + transform.right*_collider.size.x*0.55f, ray.direction, out hitInfo, dir.magnitude, _aiCarsLayer)) {
			AddAIRigidbody(hitInfo.collider);
		} else if (Physics.Raycast (ray.origin - transform.right*_collider.size.x*0.55f, ray.direction, out hitInfo, dir.magnitude, _aiCarsLayer)) {
			AddAIRigidbody(hitInfo.collider);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		AddAIRigidbody (other);
	}

	void OnTriggerExit(Collider other)
	{
		if (!other.isTrigger) {
			AICarScript car = other.GetComponentInParent<AICarScript> ();
			if (car && !car.hasCollided()) {
				Game.Instance.AddOvertake ();
			}
		}
	}
	private void AddAIRigidbody(Collider col)
	{
		// Trigger colliders are skipped, so only a car's solid collider makes it add a rigidbody.
		if (!col.isTrigger) {
			AICarScript car = col.GetComponentInParent<AICarScript>();
			if (car) {
				car.addRigidbody();
			}
		}
	}
}
