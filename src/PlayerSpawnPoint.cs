using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour {

	void Awake () {
		// The spawn position is saved in PlayerPrefs. Without saved values it falls back to 1.3
		// and 80. Y is always 0.
		var x = PlayerPrefs.GetFloat("SpawnX", 1.3f);
		var z = PlayerPrefs.GetFloat("SpawnZ", 80);

		transform.position = new Vector3(x, 0, z);
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
