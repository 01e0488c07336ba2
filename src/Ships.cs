/*
 * Moves a ship along a chain of ShipsWaypoints. startNavigation places the ship at the given
 * waypoint's local position and aims it at that waypoint's successor. The navigation coroutine
 * then, each frame, turns the ship gradually toward the target, keeps it level, moves it forward,
 * and advances to the next waypoint once within 55 units. It stops at a waypoint with no
 * successor.
 */
using UnityEngine;
using System.Collections;

public class Ships : MonoBehaviour {
	private ShipsWaypoints _nextWaypoint;
	[SerializeField] private float _velocity;
	private bool _isActive;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void startNavigation(ShipsWaypoints pValue){
		transform.localPosition = pValue.transform.localPosition;
		_nextWaypoint = pValue.getNextWaypoint();

		transform.LookAt(_nextWaypoint.transform);
		_isActive = true;
		StartCoroutine(navigation());
	}

	IEnumerator navigation(){
		while(_nextWaypoint != null){
			// A temporary object at the ship's local position, under the same parent, is aimed at
			// the waypoint to get the wanted local rotation. It is destroyed before the frame
			// ends.
			GameObject vectorAux = new GameObject();
			Transform auxTransform = vectorAux.transform;
			auxTransform.parent = transform.parent;
			auxTransform.localPosition = transform.localPosition;
			auxTransform.LookAt(_nextWaypoint.transform);
			transform.localRotation = Quaternion.Lerp(transform.localRotation,auxTransform.localRotation, Time.deltaTime*_velocity*0.1f);
			// Zeroing the X angle keeps the ship from pitching up or down as it turns toward
			// waypoints at other heights.
			transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,transform.eulerAngles.z);
			transform.position = transform.position + transform.forward*_velocity*Time.deltaTime;

			if(Vector3.Distance(transform.position,_nextWaypoint.transform.position) < 55){
				_nextWaypoint = _nextWaypoint.getNextWaypoint();
			}
			Destroy(auxTransform.gameObject);
			yield return null;
		}
	}

	/// <summary>
	/// Deactivating the GameObject stops its coroutines, so re-enabling a ship that was already
	/// started resumes its navigation.
	/// </summary>
	public void OnEnable(){
		if(_isActive){
			StartCoroutine(navigation());
		}
	}
}
