/*
 * Collects this object's direct children, in hierarchy order, as a race path. Lookups wrap past
 * the end once.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceCarWayPoints : MonoBehaviour
{
	
	private List<Transform> _waypoints;
	
	void Awake() 
	{
		_waypoints = new List<Transform>();
		foreach(Transform child in transform) {
			_waypoints.Add(child);
		}
		
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public Transform GetWaypoint( int index )
	{
		
		if( _waypoints.Count <= index ) 
		{
			// Subtracts the count only once. With 5 waypoints, index 5 gives 0 and index 6 gives
			// 1.
			index -= _waypoints.Count;
		}
		Transform t = _waypoints[ index ];
		
		return t;
	}

	public int GetWaypointCount() {
		return _waypoints.Count;
	}
}
