/*
 * Runs a timed truck mission: the player drives through an ordered list of checkpoints, then parks
 * in a child ParkZone and engages park. Reset picks the first checkpoint. Update waits until the
 * game reports a car, sizes the park zone to that car, then counts the timer down, advances
 * checkpoints and finally grades the finish time. Running out of time or a fully damaged car
 * (collision factor exactly 1) ends the mission as lost.
 */
using UnityEngine;
using DebugWrapper;

public class MissionTruck : Mission 
{
	private ParkZone _parkZone;
	
	/// <summary>
	/// Position in _checkpoints of the checkpoint being driven to. Reset sets it to -1 and then
	/// advances it to 0.
	/// </summary>
	private int index;

	private bool _waitingParkGear = false;

	public bool WaitingParkGear {
		get {
			return _waitingParkGear;
		}
	}

	// Use this for initialization
	void Start () {
		FindParkZone();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The car may not exist when the mission starts, so the lookup is retried every frame and
		// the park zone colliders are sized once, as soon as the car is found.
		if(_car == null)
		{
			_car = Game.Instance.CarController;
			if(_car != null) setColliders();
		} 
		else 
		{
			if(_initated && !_finished) {
				_timer -= Time.deltaTime;
				if(_timer < 0) {
					_timer = 0;
					_finished = true;
					_lost = true;
				}
				
				if(!_parking) {
					if(_checkpoints[index].Passed) {
						_checkpoints[index].SetActive(false);
						setNextCheckpoint();
					}
				} else {
					// Finishing needs two conditions at once: all four zone corners touched by the
					// car, and the car ready to park. Leaving the zone clears the waiting flag
					// again.
					if(_parkZone.Parked) {
						if(!_waitingParkGear)
							Debug2.Log("_waitingParkGear");
						_waitingParkGear = true;
						if(_car.IsParkReady)
						{
							_finished = true;
							// Grading uses the elapsed time, maximum time minus what remains.
							// Example: 60 s maximum with 25 s left gives 35 s elapsed. With a 30 s
							// gold limit and a 45 s silver limit that earns silver; 50 s elapsed
							// would earn bronze.
							if(_maxTimer -_timer < _goldTime)
							{
								_prize = ePrize.gold;
							} 
							else if (_maxTimer - _timer < _plateTime)
							{
								_prize = ePrize.silver;
							}
							else
							{
								_prize = ePrize.bronze;
							}

							Debug2.Log("_finished");
						}
					} else {
						if(_waitingParkGear)
							Debug2.Log("not parked");
						_waitingParkGear = false;
					}
				}
				
				//Checking Destroy
				if(_car.CollidedFactor == 1f) {
					_finished = true;
					_lost = true;
				}
			}
		}
	}
	
	private void setNextCheckpoint() {
		index++;
		// Once the last checkpoint is passed, the index runs past the end of the list, and the
		// mission switches to parking and turns on the park zone.
		if(index < _checkpoints.Count) {
			_checkpoints[index].SetActive(true);
		} else {
			_parking = true;
    		_parkZone.ActivateColliders(true);
		}
	}
	
	public override void Reset()
	{
		this._initated = false;
		this._finished = false;
		this._lost = false;
		this._parking = false;
		_waitingParkGear = false;
		this.index = -1;
		this._timer = this.MaxTimer;
		_car = null;
		FindCheckpoints();
		// Advances from -1 to 0 and shows the first checkpoint. With an empty checkpoint list, the
		// mission goes straight to parking.
		setNextCheckpoint();
	}
	
	private void setColliders() {
		if(_car != null) {
			// A MeshCollider on the car is used when present; otherwise its BoxCollider sets the
			// park zone size.
			MeshCollider pCarCollider = Game.Instance.CarGameObject.GetComponentInChildren<MeshCollider>();
			if(pCarCollider != null) {
				_parkZone.SetColliders(Game.Instance.CarGameObject.GetComponentInChildren<MeshCollider>());
			} else {
				_parkZone.SetColliders(Game.Instance.CarGameObject.GetComponentInChildren<BoxCollider>());
			}
		}
	}
	
	public override Vector3 GetObjetivePosition()
	{
		if(!_initated) {
			if(!PlayerSpawnPoint) FindPlayerSpawnPoint();
			return PlayerSpawnPoint.position;
		} else {
			if(_parking) 
			{
				return _parkZone.transform.position;
			} 
			else 
			{
				return _checkpoints[index].transform.position;
			}
		}
	}
	
	public override Transform GetObjetiveTransform()
	{
		if(!_initated) {
			if(!PlayerSpawnPoint) FindPlayerSpawnPoint();
			return PlayerSpawnPoint;
		} else {
			if(_finished) {
				return transform;
			} else if(!_parking) {
				return _checkpoints[index].transform;
			} else {
				return _parkZone.transform;
			}
		}
	}
	
	private void FindParkZone()
	{
		// Scans only direct children. If several children carry a ParkZone, the last one found is
		// kept.
		foreach(Transform child in transform) {
			ParkZone p = child.GetComponent<ParkZone>();
			if(p != null) {
				_parkZone = p;
			}
		}
	}
}
