using UnityEngine;

public class Rotation : MonoBehaviour {


	[SerializeField] private float _zVelocity;
	[SerializeField] private float _yVelocity = 0.5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Euler angles are added to every frame, so the spin rate depends on frame rate.
		transform.localEulerAngles = transform.localEulerAngles + new Vector3(0,_yVelocity,-_zVelocity);
	
	}
}
