/*
 * Treats this object's children, in hierarchy order, as a closed loop of waypoints and tracks each
 * registered car's progress around it. The lists are built by Awake or the first addCar, Update
 * advances cars that come within 30 units of their next waypoint, and the two ranking methods
 * compare waypoints passed, breaking ties by distance to each car's own next waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarsPositionWayPoints : MonoBehaviour
{
	#region FIELDS
	List<Transform> _waypoints;
	List<CarsPosition> _carList;
	#endregion

	#region AWAKE / START / UPDATE
	/// <summary>
	/// If addCar ran first, the lists already exist, and rebuilding them here would drop the cars
	/// already registered.
	/// </summary>
	void Awake()
	{
		if (_waypoints == null){		
			createWaypointsList();
		}
	}
	
	void createWaypointsList(){
		_waypoints = new List<Transform>();
		_carList = new List<CarsPosition>();
		foreach (Transform child in transform) {
			_waypoints.Add(child);
		}
	}
	
	public Transform GetNextWaypoint(int index)
	{
		if (_waypoints.Count > index)
		{
			Transform nextWaypoint = _waypoints[index];
			return nextWaypoint;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Every car starts aimed at the first waypoint on lap 1, so at least one child waypoint must
	/// exist before a car is added.
	/// </summary>
	public void addCar(CarController pCar, bool pIsPlayerCar){
		if (_waypoints == null){		
			createWaypointsList();
		}
		
		CarsPosition carP = new CarsPosition();
		carP.car = pCar;
		carP.isPlayerCar = pIsPlayerCar;
		carP.nextWaypoint = _waypoints[0];
		carP.position = 0;		
		carP.nextWaypointRange = 0;		
		carP.waypointsCount = 0;	
		carP.laps = 1;
		_carList.Add(carP);
	}
	
	/// <summary>
	/// The first car flagged as player is the reference and must exist; its own entry adds nothing
	/// because its distances tie with themselves. Example: the player has passed 5 waypoints and
	/// car A has passed 6, giving position 2; car B has also passed 5 but is 10 units from its
	/// waypoint against the player's 20, giving position 3.
	/// </summary>
	public int getPlayerPosition(){
		int playerWaypointsCount = 0;
		Transform playerTransform = null;
		Transform playerNextWaypoint = null;
		foreach (CarsPosition carPos in _carList) {
			if (carPos.isPlayerCar){
				playerWaypointsCount = carPos.waypointsCount;
				playerTransform = carPos.car.transform;
				playerNextWaypoint = carPos.nextWaypoint;
				break;
			}
		}
		
		int pos = 1;
		foreach (CarsPosition carPos in _carList) {
			if (carPos.waypointsCount > playerWaypointsCount){
				pos ++;
			}else{
				if (carPos.waypointsCount == playerWaypointsCount){
					if (Vector3.Distance(playerTransform.position, playerNextWaypoint.position) 
					> Vector3.Distance(carPos.car.transform.position, carPos.nextWaypoint.position)){
					    pos ++;
                    }
                }
            }
        }		
		return pos;
	}
	
	/// <summary>
	/// This uses the same ranking as getPlayerPosition, with the reference car found by Id, so pId
	/// must belong to a registered car.
	/// </summary>
	public int getCarPosition(string pId){
		int carWaypointsCount = 0;
		Transform carTransform = null;
		Transform carNextWaypoint = null;
		foreach (CarsPosition carPos in _carList) {
			if (carPos.car.Id == pId){
				carWaypointsCount = carPos.waypointsCount;
				carTransform = carPos.car.transform;
				carNextWaypoint = carPos.nextWaypoint;
				break;
			}
		}
		
		int pos = 1;
		foreach (CarsPosition carPos in _carList) {
			if (carPos.waypointsCount > carWaypointsCount){
				pos ++;
			}else{
				if (carPos.waypointsCount == carWaypointsCount){
					if (Vector3.Distance(carTransform.position, carNextWaypoint.position) 
					> Vector3.Distance(carPos.car.transform.position, carPos.nextWaypoint.position)){
					    pos ++;
                    }
                }
            }
        }
		return pos;
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		actualizeNextCheckpoints();
	}
	
	void actualizeNextCheckpoints(){
	foreach (CarsPosition carPos in _carList) {
			float distance = Vector3.Distance(carPos.car.transform.position, carPos.nextWaypoint.position);
			// With 4 waypoints, index 3 becomes 4, and 4 + 1 > 4 wraps it to 0 and adds a lap.
			// waypointsCount keeps rising across laps and is the value the rankings compare.
			if (distance < 30){
				carPos.nextWaypointRange ++;
				if (carPos.nextWaypointRange + 1 > _waypoints.Count){
					carPos.nextWaypointRange = 0;
					carPos.laps ++;
				}
				carPos.nextWaypoint = _waypoints[carPos.nextWaypointRange];
				carPos.waypointsCount = carPos.waypointsCount + 1;
			}
		}
	}
	
	public class CarsPosition{
	
		public CarController car;
		public bool isPlayerCar;
		public Transform nextWaypoint;
		public int nextWaypointRange;
		public int waypointsCount;		
		public int position;
		public int laps;
	}
	#endregion
}
