using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class GooglePlusButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy() {
		
	}
	
}
