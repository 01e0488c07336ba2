/*
 * Marks a checkpoint as passed when the player's car enters its trigger while it is active. In
 * race missions it instead forwards each car that enters it to the race mission.
 */
using UnityEngine;
using DebugWrapper;

public class CheckPointController : MonoBehaviour {

	private bool _passed;
	private bool _active;
	
	public bool Active {
		get { return _active; }
	}

	public bool Passed
	{
		get { return _passed; }
		set { _passed = value; }
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		_active = active;
	}

	void OnTriggerEnter(Collider other)
	{
		if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.race) {
			// Only the player's car counts, and it is matched through the collider's parent
			// object.
			if (_active && other.transform.parent != null && other.transform.parent.gameObject == Game.Instance.CarGameObject) {
				_passed = true;
			}
		} else {
			CarController car = other.transform.parent.gameObject.GetComponent<CarController> ();
			if (other.gameObject.tag == "Car" && car) {
				((MissionRace)Game.Instance.MissionManager.MissionInstance).carPassCheckpoint (gameObject, car);
			}
		} 
	}
}
