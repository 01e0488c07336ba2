/*
 * Collects every ShipsWaypoints under the container and starts each ship at a random one. Each
 * chosen waypoint is removed from the pool, so no two ships start at the same waypoint.
 */
using UnityEngine;
using System.Collections.Generic;
using DebugWrapper;

public class ShipsController : MonoBehaviour {
	[SerializeField] private Ships[] _ships;
	[SerializeField] private GameObject _waypointsContainer;
	private List<ShipsWaypoints> _shipsWaypoints;

	// Use this for initialization
	void Start () {
		_shipsWaypoints = new List<ShipsWaypoints>();
		foreach(ShipsWaypoints waypoint in _waypointsContainer.GetComponentsInChildren<ShipsWaypoints>()){
			_shipsWaypoints.Add(waypoint);
		}
		foreach(Ships ship in _ships){
			// The pool shrinks by one per ship, so there must be at least as many waypoints as
			// ships.
			int random = UnityEngine.Random.Range(0,_shipsWaypoints.Count);
			ShipsWaypoints aux = _shipsWaypoints[random];
			ship.startNavigation(aux);
			_shipsWaypoints.Remove(aux);
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
