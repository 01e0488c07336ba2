/*
 * Anti-roll bar for one axle: each physics step it compares the left and right suspension travel
 * and pushes the two wheel positions in opposite directions.
 */
using UnityEngine;

public class AntirollBar : MonoBehaviour {
	
	[SerializeField]
	private WheelCollider WheelL;
	[SerializeField]
	private WheelCollider WheelR;
	
	[SerializeField]
	private float AntiRoll = 5000.0f;

	
	void FixedUpdate () {
		WheelHit hit;
		// Travel runs from 0 (fully compressed) to 1 (fully extended); an airborne wheel counts as
		// 1 and gets no force.
		var travelL = 1.0f;
		var travelR = 1.0f;
		
		var groundedL = WheelL.GetGroundHit(out hit);
		if (groundedL)
			travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
		
		var groundedR = WheelR.GetGroundHit(out hit);
		if (groundedR)
			travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
		
		// Travel of 0.8 left and 0.4 right gives 2000: left pushed down, right pushed up.
		var antiRollForce = (travelL - travelR) * AntiRoll;
		
		if (groundedL)
			GetComponent<Rigidbody>().AddForceAtPosition(WheelL.transform.up * -antiRollForce, WheelL.transform.position);
		if (groundedR)
			GetComponent<Rigidbody>().AddForceAtPosition(WheelR.transform.up * antiRollForce, WheelR.transform.position);
	}
}
