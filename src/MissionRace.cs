/*
 * Runs a lap race. addCarsList registers the player and AI cars with the position tracker, and
 * carPassCheckpoint moves each car through checkpoints and laps and decides the result. Update
 * counts down the timer, detects a full collision and adjusts AI speed each frame. Each car must
 * hit checkpoints in list order, and a hit on any other checkpoint is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionRace : Mission {
	[SerializeField]
	[Header("Race Info")]
	private int _maxLaps;
	[SerializeField]
	private List<RaceCarType> _raceCarList;
	
	private int _index;
	private int _playerPosition;
	private List<CarInfo> _carsList;
	private int _iaCarsFinish;
	private CarsPositionWayPoints _positionWayPoints;
	
	private List<CarInfo> CarsList {
		get { return _carsList; }
		set { _carsList = value; }
	}

	public List<RaceCarType> RaceCarList {
		get {return _raceCarList; }
	}


	/// <summary>
	/// Progress of one car; laps counts the lap in progress from 1, and nextCheckpoint is the only
	/// checkpoint that counts for that car.
	/// </summary>
	private class CarInfo {
		public CarController car;
		public bool isPlayer;
		public CarRace carRace;
		public int laps;
		public CheckPointController nextCheckpoint;
		public int checkpointsCount;
		public bool finishRace;
	}

	void Start () {
	}

	private void activeAllCheckpoints () {
		foreach (CheckPointController cp in _checkpoints) {
			cp.SetActive(true);
		}
	}

	/// <summary>
	/// The player is added first and AI cars after it. This must run before the mission is
	/// initiated, since Update walks the car list.
	/// </summary>
	public void addCarsList(List<CarController> pCarsList, CarController pUserCar) {

		activeAllCheckpoints ();
		// Añadir carro del usuario
		if(_carsList == null) {
			_carsList = new List<CarInfo>();
		}
		if(_positionWayPoints == null) {
			_positionWayPoints = GetComponentInChildren<CarsPositionWayPoints>();
		}


		CarInfo carInfo = new CarInfo();
		carInfo.car = pUserCar;
		carInfo.isPlayer = true;
		carInfo.carRace = null;
		carInfo.laps = 1;
		carInfo.nextCheckpoint = _checkpoints[0];
		carInfo.checkpointsCount = 0;
		carInfo.finishRace = false;
		_carsList.Add(carInfo);
		_index = 0;
		_positionWayPoints.addCar(carInfo.car, carInfo.isPlayer);
		// Añadir carros de la IA
		foreach (CarController c in pCarsList) {
			CarInfo car = new CarInfo();
			car.car = c;
			car.isPlayer = false;
			car.carRace = c.GetComponent<CarRace>();
			car.laps = 1;
			car.nextCheckpoint = _checkpoints[0];
			car.checkpointsCount = 0;
			car.finishRace = false;
			_carsList.Add(car);
			_positionWayPoints.addCar(car.car, car.isPlayer);
		}
		
	}
	
	/// <summary>
	/// Entries are reused, not copied, so laps and next checkpoint change on the existing CarInfo
	/// objects.
	/// </summary>
	private void resetCars() {
		List<CarInfo> _newList = new List<CarInfo>();
		foreach (CarInfo car in _carsList) {
			CarInfo c = new CarInfo();
			c = car;
			c.laps = 0;
			c.nextCheckpoint = _checkpoints[0];
			_newList.Add(c);
		}
		_carsList = _newList;
	}
	
	public void carPassCheckpoint (GameObject pCheck, CarController pCar) {
		if(!_finished) {
			CarInfo c = new CarInfo();
			int indexList = 0;
			bool carDetected = false;
			foreach (CarInfo car in _carsList) {
				// Matches by Id and by the expected checkpoint; a car passing out of order is not
				// counted.
				if(car.car.Id == pCar.Id) {
					if(car.nextCheckpoint.gameObject == pCheck.gameObject) {
						car.checkpointsCount++;
						c = car;
						carDetected = true;
						break;
					}
				}
				indexList++;
			}
			
			if(carDetected) {

				bool foundNextID = false;
				int nextCheckpointID = 0;
				for (int i = 0; i < _checkpoints.Count; i++) {
					if(_checkpoints[i].gameObject == pCheck.gameObject) {
						nextCheckpointID = i;
						foundNextID = true;
					}
				}

				if(foundNextID) {
					// Example: 3 checkpoints and _maxLaps 2. A car on lap 1 passing checkpoint 2
					// moves to lap 2 and back to checkpoint 0; passing checkpoint 2 again on lap 2
					// finishes it.
					if(nextCheckpointID + 1 == _checkpoints.Count) {
						if(c.laps == _maxLaps) {
							if(c.isPlayer) {
								_finished = true;
								// The player's prize depends on how many AI cars finished first:
								// none gives gold, one gives silver, more gives bronze.
								if(_iaCarsFinish == 0) {
									_prize = ePrize.gold;
								}else if (_iaCarsFinish == 1) {
									_prize = ePrize.silver;
								} else {
									_prize = ePrize.bronze;
								}
							} else {
								if(!c.finishRace) {
									_iaCarsFinish++;
									c.finishRace = true;
									c.carRace.SetFinished();
									// Once a third AI car finishes, the player has lost, whatever
									// their progress.
									if(_iaCarsFinish > 2) {
										_finished = true;
										_timer = 0;
										_lost = true;
									}
								}
							}
						} else {
							c.laps++;
							_carsList[indexList].laps = c.laps;
							c.nextCheckpoint = _checkpoints[0];
							if(c.isPlayer) {
								_index = 0;
							}
						}
						 
					} else {
						int nextId = nextCheckpointID + 1;
						c.nextCheckpoint = _checkpoints[nextId];
						if(c.isPlayer) {
							_index = nextId;
						}
					}
				}
			}
		}		
	}
	
	void Update () {
		if(_car == null) {
			_car = Game.Instance.CarController;
			return;
		}
		if(_initated && !_finished) {
			// The timer only counts down here; running out does not end the race.
			if(_timer > 0) {
				_timer -= Time.deltaTime;
			}
			
			if(_car.CollidedFactor == 1) {
				_finished = true;
				_lost = true;
			}
			
			// IaCars rubberBanding
			setIaCarsRubberBanding();
		}
	}


	
	/// <summary>
	/// AI cars whose tracked position is greater than the player's last read position get 1.35, and
	/// the others get 1. _playerPosition is only refreshed by getPlayerPosition.
	/// </summary>
	private void setIaCarsRubberBanding() {
		foreach (CarInfo car in _carsList) {
			if(! car.isPlayer) {
				float value = 1;
				if(_positionWayPoints.getCarPosition(car.car.Id) - _playerPosition > 0) {
					value = value + 0.35f;
				}
				car.carRace.SetRubberBandingValue(value);
			}
		}
	}
	
	public override void Reset () {
		_initated = false;
		_finished = false;
		_lost = false;
		_index = -1;
		_timer = MaxTimer;
		FindCheckpoints();
	}
	
	public override Vector3 GetObjetivePosition() {
		if(! _initated) {
			if(! PlayerSpawnPoint) {
				FindPlayerSpawnPoint();
			}
			return this.PlayerSpawnPoint.position;
		}
		if(_finished) {
			return Vector3.zero;
		}
		// While racing, the objective is always the last checkpoint in the list.
		return _checkpoints[_checkpoints.Count-1].transform.position;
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
		return _checkpoints[_checkpoints.Count-1].transform;
	}
	
	
	
	public int getPlayerLapsCompleted() {
		int laps = 0;
		foreach (CarInfo car in _carsList) {
			if(car.isPlayer) {
				laps = car.laps;
			}
		}
		return laps;
	}
	
	
	
	/// <summary>
	/// After the finish the stored position is kept rather than read again.
	/// </summary>
	public int getPlayerPosition() {
		if(! _finished) {
			_playerPosition = _positionWayPoints.getPlayerPosition();
		}
		return _playerPosition;
	}
	
	
	public int getTotalCarsCount() {
		return _carsList.Count;
	}
	
	
	public int getTotalLaps() {
		return _maxLaps;
	}
	

} // end MissionRace
