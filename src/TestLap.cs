using UnityEngine;
using DebugWrapper;

public class TestLap : MonoBehaviour {

	private float _timer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
	}
	
	/// <summary>
	/// Logs the time since the last entry by a car-tagged object and restarts the count.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Car") {
			Debug2.Log("Lap Time: " + _timer);
			_timer = 0;
		}
	}
}
