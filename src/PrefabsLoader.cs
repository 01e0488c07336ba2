using UnityEngine;

/// <summary>
/// Holds prefabs assigned in the inspector and has no behaviour of its own.
/// </summary>
public class PrefabsLoader : MonoBehaviour {
	
	[SerializeField]
	private GameObject[] List;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
