using UnityEngine;

/// <summary>
/// Sets up a chosen mission and car when a scene is run on its own; a MissionManager must be
/// present.
/// </summary>
public class MissionTest : MonoBehaviour {

	[SerializeField] private eMission _type;
	[SerializeField] private int _number;
	[SerializeField] private eCar _car;

	// Use this for initialization
	void Start () {
		MissionManager m = FindObjectOfType<MissionManager>();

		m.MissionInfo.Number = _number;
		m.MissionInfo.MissionType = _type;
		Configuration.Instance.Car.setCar(_car);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
