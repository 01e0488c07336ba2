/*
 * One node in a chain of ship waypoints. Each holds a reference to the next node, which ships
 * follow. When selected in the editor, it draws a sphere and a red line to its successor.
 */
using UnityEngine;
using DebugWrapper;

public class ShipsWaypoints : MonoBehaviour {

	[SerializeField] private ShipsWaypoints _nextWaypoint;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public ShipsWaypoints getNextWaypoint(){
		return _nextWaypoint;
	}

	void OnDrawGizmosSelected(){
		Gizmos.DrawSphere(transform.position, 19.5f);
		Gizmos.DrawLine(transform.position + transform.up,transform.position - transform.up);
		Debug.DrawLine(transform.position, _nextWaypoint.transform.position,Color.red);
	}
}
