using UnityEngine;

/// <summary>
/// Inspector data pairing a mission type with a position.
/// </summary>
public class MissionsLocalization : MonoBehaviour {
	[SerializeField] private eMission _missionType;
	[SerializeField] private Vector3 _position;

	public eMission MissionType {
		get {
			return _missionType;
		}
		set {
			_missionType = value;
		}
	}

	public Vector3 Position {
		get {
			return _position;
		}
		set {
			_position = value;
		}
	}

	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
