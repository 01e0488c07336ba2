/*
 * Keeps this camera on the car's rear-view anchor, the child named Retrovisor_Camera, copying its
 * position and rotation after other updates each frame.
 */
using UnityEngine;

public class CameraRetrovisor : MonoBehaviour {
	private Transform _carCameraAnchor;

	[SerializeField] private Vector3 _pos;
	[SerializeField] private Vector3 _rot;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(_carCameraAnchor == null && Game.Instance.CarGameObject != null)
		{
			foreach (Transform t in Game.Instance.CarGameObject.GetComponentsInChildren<Transform>())
			{
				if (t.gameObject.name == "Retrovisor_Camera")
				{
					_carCameraAnchor = t;
					// On the frame the anchor is found the camera does not move yet; until then
					// the search repeats each frame.
					return;
				}
			}
		}

		if (_carCameraAnchor == null)
		{
			return;
		}

		transform.position = _carCameraAnchor.position;
		transform.rotation = _carCameraAnchor.rotation;
    }
}
