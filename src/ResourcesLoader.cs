/*
 * Loads assets from Resources by name.
 */
using UnityEngine;

public class ResourcesLoader : MonoBehaviour {

	[SerializeField]
	private GuiResourcesLoader ProgressInterfaceAndroid;
	
	private GuiResourcesLoader _progressInterface;
	
	private int state;
	
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		state = 0;
	}
	
	
	
	// Update is called once per frame
	void Update () {
	}
	
	private void loadMusic(string pName) {
		Resources.Load(pName);
	}
	
	private void loadPrefab(string pName, bool pPersist) {
		// Instantiates the loaded prefab. It is kept only if pPersist is set: then it is renamed
		// to the load name and placed under the object named "Main". Otherwise it is destroyed
		// straight away.
		GameObject obj = (GameObject)Instantiate(Resources.Load(pName));
		if(pPersist) {
			obj.name = pName;
			obj.transform.parent = GameObject.Find("Main").transform;
		} else {
			Destroy(obj);
		}
	}
}
