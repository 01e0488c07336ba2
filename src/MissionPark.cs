/*
 * Runs a parking mission. The car must pass the child checkpoints in order, then stop inside the
 * child ParkZone and engage park before the timer runs out, without a full collision.
 */
using UnityEngine;

public class MissionPark : Mission {
	private ParkZone _parkZone;
	private int index;
	private bool _waitingParkGear;
	
	public bool WaitingParkGear {
		get { return _waitingParkGear; }
	}

	void Start () {
		FindParkZone();
	}

	void Update () {
		// The car is looked up each frame until it exists; its collider is then given to the park
		// zone, and the mission logic starts on the next frame.
		if(_car == null) {
			_car = Game.Instance.CarController;
			if(_car != null) {
				setColliders();
			}
			return;
		}

		if(Initated && !_finished) {
			
			_timer -= Time.deltaTime;
			if(_timer < 0) {
				_timer = 0;
				_finished = true;
				_lost = true;
			}

			if(! _parking) {
				if(_checkpoints[index].Passed) {
					_checkpoints[index].SetActive(false);
					setNextCheckpoint();
				}
			} else if(_parkZone.Parked) {
				_waitingParkGear = true;
				if(_car.IsParkReady) {
					_finished = true;
				
					// Prize by time used. Example: max 60 and gold 20; finishing with 45 left uses
					// 15, which is under 20, so gold.
					if(_maxTimer - _timer < _goldTime) {
						_prize = ePrize.gold;
				
					} else if (_maxTimer - _timer < _plateTime) {
						_prize = ePrize.silver;
				
					} else {
						_prize = ePrize.bronze;
				
					}
				}
			} else {
				_waitingParkGear = false;
			}

			if(_car.CollidedFactor == 1) {
				_finished = true;
				_lost = true;
			}
		}
	}
	
	private void setNextCheckpoint() {
		index++;
		if(index < _checkpoints.Count) {
			_checkpoints[index].SetActive(true);
		} else {
			_parking = true;
			_parkZone.ActivateColliders(true);
		}
	}

	public override void Reset () {
		_initated = false;
		_finished = false;
		_lost = false;
		_parking = false;
		_waitingParkGear = false;
		// Starting at -1 lets setNextCheckpoint step to 0 and show the first checkpoint; with no
		// checkpoints it goes straight to parking.
		index = -1;
		_timer = MaxTimer;
		_car = null;
		FindCheckpoints();
		setNextCheckpoint();
		setColliders();
	}

	private void setColliders() {
		if(_car != null) {
			MeshCollider carCollider = Game.Instance.CarGameObject.GetComponentInChildren<MeshCollider>();
			if(carCollider != null) {
				_parkZone.SetColliders(_car.GetComponentInChildren<MeshCollider>());
			} else {
				_parkZone.SetColliders(_car.GetCollider());
			}
		}
	}

	public override Vector3 GetObjetivePosition() {
		if(! _initated) {
			if(! PlayerSpawnPoint) {
				FindPlayerSpawnPoint();
			}
			return this.PlayerSpawnPoint.position;
		}
		if(_parking) {
			return _parkZone.transform.position;
		} else {
			return _checkpoints[index].transform.position;
		}
	}

	public override Transform GetObjetiveTransform() {
		if(! _initated) {
			if(! PlayerSpawnPoint) {
				FindPlayerSpawnPoint();
			}
			return PlayerSpawnPoint;
		}
		if(_finished) {
			return transform;
		}
		if(! _parking) {
			return _checkpoints[index].transform;
		} else {
			return _parkZone.transform;
		}
	}

	/// <summary>
	/// Takes the last direct child that carries a ParkZone.
	/// </summary>
	private void FindParkZone() {
		foreach (Transform child in this.transform) {
			ParkZone parkZone = child.GetComponent<ParkZone>();
			if(parkZone != null) {
				_parkZone = parkZone;
			}
		}
	}


} // end MissionPark
