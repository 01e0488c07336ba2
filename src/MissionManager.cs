/*
 * Keeps the mission objects set in the inspector, one array per mission kind, and runs their
 * lifecycle. On Start it loads remote tuning values and restores each story mission's saved state
 * through Configuration. It also picks a new freeride set (drift, bills, velocity) when enough
 * hours have passed since the date stored in PlayerPrefs. CreateMission clones the entry matching
 * MissionInfo and keeps the clone as the running instance, and UnblockNextMission records its
 * completion and unlocks the next number. Other members look missions up by type and number and
 * give start positions, counts and a random mission type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {
	[SerializeField]
	private MissionCheckPoint[] _missionCheckPointList;

	[SerializeField]
	private MissionArrive[] _missionArriveList;

	[SerializeField]
	private MissionPark[] _missionParkList;

	[SerializeField]
	private MissionTruck[] _missionTruckList;

	[SerializeField]
	private MissionExtreme[] _missionExtremeList;

	[SerializeField]
	private MissionRace[] _missionRaceList;

	[SerializeField]
	private MissionDrift[] _missionDriftList;
	[SerializeField]
	private MissionBills[] _missionBillsList;
	[SerializeField]
	private MissionVelocity[] _missionVelocityList;
	[SerializeField]
	private int _HoursToMissionsRotation = 1;
	/// <summary>
	/// Upper bound on freeride missions switched on in one rotation; if it reaches the combined
	/// size of the three freeride arrays, all of them are switched on.
	/// </summary>
	[SerializeField]
	private int _maxMissionsFreerideActives = 2;

	/// <summary>
	/// Rebuilt from the IsActive flags by loadMissionsFreeride and getMissionsFreerideActives; it
	/// holds the freeride template entries themselves, not clones.
	/// </summary>
	private List<Mission> _missionsFreerideActives;

	/// <summary>
	/// The clone currently in play; set by instantiateMission and cleared by
	/// DeActivateCurrentMission, so it is null between missions.
	/// </summary>
	private Mission _missionInstance;
	private Mission _missionTest;
	/// <summary>
	/// Type and number of the mission to work on; CreateMission and UnblockNextMission both read
	/// it, so it must be set before either call.
	/// </summary>
	public sMissionInfo MissionInfo = new sMissionInfo();
	/// <summary>
	/// Rotation timestamp parsed from PlayerPrefs; only assigned when a stored date exists.
	/// </summary>
	private DateTime _lastDateMissionsRotation;

	private eMission _lastType;
	private int _restartedTimes;
	private bool _haveIaCars = true;
	private eDifficult _iacarDifficult;
	private bool _AccesFromFreeride = false;
	private bool _MissionPlayerDataSaved = false;

	public eMission LastType {
		get { return _lastType; }
		set { _lastType = value; }
	}

	public int RestartedTimes {
		get { return _restartedTimes; }
		set { _restartedTimes = value; }
	}

	public Mission MissionInstance {
		get { return _missionInstance; }
	}
	
	public bool getHaveIaCars () {
		return _haveIaCars;
	}
	
	public void setHaveIaCars(bool pValue) {
		_haveIaCars = pValue;
	}
	
	public eDifficult getIaCarsDifficult () {
		return _iacarDifficult;
	}
	
	public void setIaCarsDifficult(eDifficult pValue) {
		_iacarDifficult = pValue;
	}

	public bool AccesFromFreeride {
		get { return _AccesFromFreeride; }
		set { _AccesFromFreeride = value;}
	}

	public bool MissionPlayerDataSaved {
		get { return _MissionPlayerDataSaved; }
		set { _MissionPlayerDataSaved = value;}
	}

	void Start () {
		_lastType = eMission.freeride;
		_restartedTimes = 0;
		_haveIaCars = true;
		// Remote values replace the inspector defaults before LoadStates runs, so the rotation
		// check uses the remote hours and count.
		_HoursToMissionsRotation = BxLib.BxAds.BxAds.GetInstance().GetIntProperty ("HoursToMissionRotation", Common.HoursToMissionsRotation);
		_maxMissionsFreerideActives = BxLib.BxAds.BxAds.GetInstance().GetIntProperty ("MaxMissionsFreerideActives", Common.MaxMissionsFreerideActives);
		LoadStates();
	}
	
	/// <summary>
	/// Story states load before the freeride rotation; calling this again re-reads saved states and
	/// rotates again if the interval has elapsed.
	/// </summary>
	public void LoadStates () {
		loadMissionStates();
		loadMissionsFreeride ();
	}

	private void loadMissionsFreeride() {
		
		// Comprobar fecha
		string lastDate = PlayerPrefs.GetString(Common.keyLastMissionFreerideDate, string.Empty);

		// No stored date means no rotation has been saved yet, so one is done now and its date
		// written.
		if(lastDate == string.Empty) {
			activeMissionsFreeRide();

		} else {
			// The date is read in the invariant culture that ToString wrote it in.
			_lastDateMissionsRotation = DateTime.Parse(lastDate, System.Globalization.CultureInfo.InvariantCulture);
			// Example: with 1 hour configured, a date stored 90 minutes ago gives 1.5 hours, so a
			// new set is chosen; after 30 minutes the previous IsActive flags are kept.
			if((DateTime.Now - _lastDateMissionsRotation).TotalHours >= _HoursToMissionsRotation) {
				activeMissionsFreeRide();
			}
		}

		// Collects the active freeride entries and hides every freeride GameObject, active or not.
		_missionsFreerideActives = new List<Mission>();
		foreach (MissionDrift mission in _missionDriftList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
		
		foreach (MissionBills mission in _missionBillsList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
		
		foreach (MissionVelocity mission in _missionVelocityList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the IsActive flag on every freeride entry; GameObject visibility is left as it is.
	/// </summary>
	private void desactiveAllMissions() {
		foreach (MissionDrift mission in _missionDriftList) {
			mission.setIsActive(false);
		}
		
		foreach (MissionBills mission in _missionBillsList) {
			mission.setIsActive(false);
		}
		
		foreach (MissionVelocity mission in _missionVelocityList) {
			mission.setIsActive(false);
		}
	}

	private void activeAllMissions() {
		foreach (MissionDrift mission in _missionDriftList) {
			mission.setIsActive(true);
		}
		
		foreach (MissionBills mission in _missionBillsList) {
			mission.setIsActive(true);
		}
		
		foreach (MissionVelocity mission in _missionVelocityList) {
			mission.setIsActive(true);
		}
	}

	/// <summary>
	/// Clears all flags and stamps the current time in invariant culture, so loadMissionsFreeride
	/// can parse it. It then switches missions on until the configured count is reached.
	/// </summary>
	private void activeMissionsFreeRide() {
		desactiveAllMissions();
		PlayerPrefs.SetString(Common.keyLastMissionFreerideDate, DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));

		int activedMissions = 0;
		// Example: 3 drift, 2 bills and 1 velocity give 6; a limit of 6 or more switches all on,
		// while a limit of 2 goes to the random loop.
		int totalMissions = GetMaxMissionNumber(eMission.drift) + GetMaxMissionNumber(eMission.bills) + GetMaxMissionNumber(eMission.velocity);
		if(_maxMissionsFreerideActives >= totalMissions) {
			// Todas disponibles
			activeAllMissions();

		} else {

			// Because the limit is below the total, at least one entry stays off, so the loop
			// keeps drawing until the limit is met.
			int totalTypes = 3; // drift, bills, velocity
			
			while(activedMissions < _maxMissionsFreerideActives) {
				// Random.Range with ints excludes the upper bound, so this yields 0, 1 or 2 with
				// equal chance.
				int randomType = UnityEngine.Random.Range(0, totalTypes);
				switch(randomType) {
				case 0: // drift

					int randomNumber = UnityEngine.Random.Range(0, GetMaxMissionNumber(eMission.drift));
					if(! _missionDriftList[randomNumber].getIsActive()) {
						_missionDriftList[randomNumber].setIsActive(true);
						activedMissions ++;
					} else {
						// The drawn entry is already on, so the first inactive entry from index 0
						// is used instead. If every drift entry is on, nothing is counted and the
						// outer loop draws a type again.
						bool found = false;
						int number = 0;
						while(! found) {
							if(! _missionDriftList[number].getIsActive()) {
								_missionDriftList[number].setIsActive(true);
								activedMissions ++;
								found = true;
							} else {
								number ++;
								if(number == GetMaxMissionNumber(eMission.drift)) {
									found = true;
								}
							}
						}
					}
					break;

				case 1: // bills

					int randomNumber1 = UnityEngine.Random.Range(0, GetMaxMissionNumber(eMission.bills));
					if(! _missionBillsList[randomNumber1].getIsActive()) {
						_missionBillsList[randomNumber1].setIsActive(true);
						activedMissions ++;
					} else {
						bool found = false;
						int number = 0;
						while(! found) {
							if(! _missionBillsList[number].getIsActive()) {
								_missionBillsList[number].setIsActive(true);
								activedMissions ++;
								found = true;
							} else {
								number ++;
								if(number == GetMaxMissionNumber(eMission.bills)) {
									found = true;
								}
							}
						}
					}
					break;

				case 2: // velocity
					int randomNumber2 = UnityEngine.Random.Range(0, GetMaxMissionNumber(eMission.velocity));
					if(! _missionVelocityList[randomNumber2].getIsActive()) {
						_missionVelocityList[randomNumber2].setIsActive(true);
						activedMissions ++;
					} else {
						bool found = false;
						int number = 0;
						while(! found) {
							if(! _missionVelocityList[number].getIsActive()) {
								_missionVelocityList[number].setIsActive(true);
								activedMissions ++;
								found = true;
							} else {
								number ++;
								if(number == GetMaxMissionNumber(eMission.velocity)) {
									found = true;
								}
							}
						}
					}

					break;
				} // end switch
			} // end while
		} // end else
	} // end activeMissionsFreeRide

	/// <summary>
	/// Rebuilds the list the same way as loadMissionsFreeride, including hiding every freeride
	/// GameObject. It returns the field itself, which the next call replaces with a new list.
	/// </summary>
	public List<Mission> getMissionsFreerideActives() {
		_missionsFreerideActives = new List<Mission>();
		foreach (MissionDrift mission in _missionDriftList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
		
		foreach (MissionBills mission in _missionBillsList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
		
		foreach (MissionVelocity mission in _missionVelocityList) {
			if(mission.getIsActive()) {
				_missionsFreerideActives.Add(mission);
			}
			mission.gameObject.SetActive(false);
		}
		return _missionsFreerideActives;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Copies the saved state for this type and number onto the entry. Mission 0 with no saved
	/// state becomes available and is saved, so each story type's mission 0 is open on first run.
	/// </summary>
	private void setState(eMission t, Mission m) {
		m.State = Configuration.Instance.getMissionState(t, m.MissionNumber);
		if(m.MissionNumber == 0 && m.State == eMissionState.none) {
			m.State = eMissionState.available;
			Configuration.Instance.setMissionState(t, m.MissionNumber, eMissionState.available);
		}
	}

	/// <summary>
	/// Only the six story types are loaded here; freeride entries are governed by the rotation
	/// instead.
	/// </summary>
	private void loadMissionStates() {
		foreach (MissionPark m in _missionParkList) {
			setState(eMission.park, m);
		}
		
		foreach (MissionArrive m in _missionArriveList) {
			setState(eMission.arrive, m);
		}

		foreach (MissionCheckPoint m in _missionCheckPointList) {
			setState(eMission.checkpoints, m);
		}
		
		foreach (MissionTruck m in _missionTruckList) {
			setState(eMission.truck, m);
		}

		foreach (MissionExtreme m in _missionExtremeList) {
			setState(eMission.extreme, m);
		}

		foreach (MissionRace m in _missionRaceList) {
			setState(eMission.race, m);
		}


	}

	/// <summary>
	/// Hides the running clone and, when delete is true, destroys it; the reference is cleared
	/// either way, so a hidden clone is no longer tracked here.
	/// </summary>
	public void DeActivateCurrentMission(bool delete) {
		if (_missionInstance != null) {
			_missionInstance.gameObject.SetActive (false);
			if (delete) Destroy (_missionInstance.gameObject);
			_missionInstance = null;
		}
	}

	/// <summary>
	/// Replaces any running clone with a new one for MissionInfo; the entry is matched by its
	/// MissionNumber, not its array position.
	/// </summary>
	public void CreateMission() {
		DeActivateCurrentMission (true);
		sMissionInfo info = MissionInfo;

		switch(info.MissionType) {

		case eMission.park:
			foreach(MissionPark m in _missionParkList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}
			}
			break;

		case eMission.checkpoints:


			foreach(MissionCheckPoint m in _missionCheckPointList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}

			}
			break;

		case eMission.arrive:
			foreach(MissionArrive m in _missionArriveList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}
				
			}
			break;

		case eMission.truck:
			foreach(MissionTruck m in _missionTruckList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}
				
			}
			break;
			
		case eMission.race:
			foreach(MissionRace m in _missionRaceList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}
				
			}
			break;

		case eMission.extreme:
			foreach(MissionExtreme m in _missionExtremeList) {
				if( info.Number == m.MissionNumber) {
					instantiateMission( m );
				}
			}			
			break;

		case eMission.drift:
			foreach (MissionDrift mission in _missionDriftList) {
				if(info.Number == mission.MissionNumber) {
					instantiateMission(mission);
				}
			}
			break;
			
		case eMission.bills:
			foreach (MissionBills mission in _missionBillsList) {
				if(info.Number == mission.MissionNumber) {
					instantiateMission(mission);
				}
			}
			break;
			
		case eMission.velocity:
			foreach (MissionVelocity mission in _missionVelocityList) {
				if(info.Number == mission.MissionNumber) {
					instantiateMission(mission);
				}
			}
			break;

		// Types without an array, such as freeride, create no clone and only reset the traffic
		// settings to on and easy.
		default:
			setHaveIaCars(true);
			setIaCarsDifficult(eDifficult.easy);
			break;
		} // end switch
	} // end createMission

	/// <summary>
	/// Sets the rate flag from the ads library only while it is still false. The clone is Reset
	/// before being stored, and then its spawn point is found and its traffic settings are copied.
	/// </summary>
	private void instantiateMission(Mission pMission) {
		if(!Configuration.Instance.getShowRate()) {
			Configuration.Instance.setShowRate(BxLib.BxAds.BxAds.GetInstance().IsRateAvailable() != 0);
		}
		// The inspector entry serves as the template and the clone is what plays.
		Mission clone = Instantiate<Mission> (pMission).GetComponent<Mission>();
		clone.Reset();
		_missionInstance = clone;
		clone.FindPlayerSpawnPoint();
		setHaveIaCars(clone.HaveIACars);
		setIaCarsDifficult(clone.TrafficDifficult);
	}

	/// <summary>
	/// Marks the MissionInfo mission completed on both the template and the running clone, saves it
	/// and increments the finished counter. Needs a running instance and a type that GetMission
	/// handles.
	/// </summary>
	public void UnblockNextMission() {
		eMission missionType = MissionInfo.MissionType;
		int missionNumber = MissionInfo.Number;
		GetMission (missionType, missionNumber).State = eMissionState.completed;
		_missionInstance.State = eMissionState.completed;
		Configuration.Instance.setMissionState(missionType, missionNumber, eMissionState.completed);
		Configuration.Instance.setMissionsFinished(Configuration.Instance.getMissionsFinished() + 1);
		int nextMission = missionNumber + 1;
		// Numbers are compared against the array length, so they are treated as 0 to Length-1.
		// With 5 park missions, completing number 4 gives 5, which is not below 5, so nothing is
		// unlocked.
		if (nextMission < GetMaxMissionNumber (missionType)) {
			Mission next = GetMission (missionType, nextMission);
			// Only a mission in state none is unlocked, so a completed next mission is not set
			// back to available.
			if(next.State == eMissionState.none) {
				next.State = eMissionState.available;
				Configuration.Instance.setMissionState(missionType, nextMission, eMissionState.available);
			}
		} 
	}

	/// <summary>
	/// Scans the template array for the type; the last entry with a matching MissionNumber wins,
	/// and freeride types or no match give null.
	/// </summary>
	public Mission GetMission(eMission pType, int pNumber) {
		Mission missionFound = null;
		switch(pType) {
		case eMission.park:
			foreach (Mission mission in _missionParkList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}
			break;
		
		case eMission.checkpoints:
			foreach (Mission mission in _missionCheckPointList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}
			break;
		
		case eMission.arrive:
			foreach (Mission mission in _missionArriveList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}
			break;
		
		case eMission.truck:
			foreach (Mission mission in _missionTruckList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}
			break;
		
		case eMission.race:
			foreach (Mission mission in _missionRaceList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}
			break;
		
		case eMission.extreme:
			foreach (Mission mission in _missionExtremeList) {
				if(pNumber == mission.MissionNumber) {
					missionFound = mission;
				}
			}			
			break;
		
		default:
			
			break;
		} // end switch

		return missionFound;
	} // end GetMission

	/// <summary>
	/// Returns the array length for the type, or 0 for freeride and other types without an array;
	/// callers use it as the count and as the exclusive upper bound of numbers.
	/// </summary>
	public int GetMaxMissionNumber(eMission pMission) {
		int missionListLength = 0;
		switch(pMission) {
		case eMission.park:
			missionListLength = _missionParkList.Length;
			break;

		case eMission.checkpoints:
			missionListLength = _missionCheckPointList.Length;
			break;
			
		case eMission.arrive:
			missionListLength = _missionArriveList.Length;
			break;
			
		case eMission.truck:
			missionListLength = _missionTruckList.Length;
			break;
			
		case eMission.race:
			missionListLength = _missionRaceList.Length;
			break;
			
		case eMission.extreme:
			missionListLength = _missionExtremeList.Length;
			break;

		case eMission.drift:
			missionListLength = _missionDriftList.Length;
			break;

		case eMission.bills:
			missionListLength = _missionBillsList.Length;
			break;

		case eMission.velocity:
			missionListLength = _missionVelocityList.Length;
			break;

		default:
			
			break;
		}

		return missionListLength;
	} // end GetMaxMissionNumber

	/// <summary>
	/// Position of the last available story mission of the type in array order, or Vector3.zero if
	/// none is available or the type has no case here.
	/// </summary>
	public Vector3 GetMissionStartPosition(eMission pMission) {
		Vector3 startPosition = Vector3.zero;
		switch(pMission) {
		case eMission.park:
			foreach (MissionPark element in _missionParkList) {
				if(element.State == eMissionState.available) {
					startPosition = element.GetObjetivePosition();
				}
			}
			break;
			
		case eMission.checkpoints:
			
			foreach (MissionCheckPoint element in _missionCheckPointList) {
				if(element.State == eMissionState.available) {
					
					startPosition = element.GetObjetivePosition();
				}
				
			}
			break;
			
		case eMission.arrive:
			foreach (MissionArrive element in _missionArriveList) {
				if(element.State == eMissionState.available) {
					startPosition = element.GetObjetivePosition();
				}
				
			}
			break;
			
		case eMission.truck:
			foreach (MissionTruck element in _missionTruckList) {
				if(element.State == eMissionState.available) {
					startPosition = element.GetObjetivePosition();
				}
			}
			break;
			
		case eMission.race:
			foreach (MissionRace element in _missionRaceList) {
				if(element.State == eMissionState.available) {
					startPosition = element.GetObjetivePosition();
				}
			}
			break;
			
		case eMission.extreme:
			foreach (MissionExtreme element in _missionExtremeList) {
				if(element.State == eMissionState.available) {
					startPosition = element.GetObjetivePosition();
				}
			}
			break;
			
			
			
		default:
			
			break;
		} // end switch
		
		return startPosition;
	} // end GetMissionStartPosition
	
	/// <summary>
	/// Indexes by array position rather than MissionNumber, and covers the freeride types too; a
	/// pNumber outside the array throws.
	/// </summary>
	public Vector3 GetMissionStartPosition(eMission pMission, int pNumber) {
		Vector3 startPosition = Vector3.zero;
		switch(pMission) {
		
		case eMission.park:
			startPosition = _missionParkList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.checkpoints:

			startPosition = _missionCheckPointList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.arrive:

			startPosition = _missionArriveList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.truck:

			startPosition = _missionTruckList[pNumber].GetObjetivePosition();

			break;
			
		case eMission.race:
			startPosition = _missionRaceList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.extreme:
			startPosition = _missionExtremeList[pNumber].GetObjetivePosition();
			break;

		case eMission.drift:
			startPosition = _missionDriftList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.bills:
			startPosition = _missionBillsList[pNumber].GetObjetivePosition();
			break;
			
		case eMission.velocity:
			startPosition = _missionVelocityList[pNumber].GetObjetivePosition();
			break;
			
		default:
			
			break;
		} // end switch
		
		return startPosition;
	}
	
	/// <summary>
	/// Returns the lowest array index whose state is available, stopping at the first hit; with
	/// none available, or a freeride type, it returns 0.
	/// </summary>
	public int getLastMissionAvailable(eMission pValue) {
		for (int i = 0; i < GetMaxMissionNumber(pValue); i++) {
			switch(pValue) {
			case eMission.park:

				if(_missionParkList[i].State == eMissionState.available) return i;
				break;

			case eMission.checkpoints:
				
				if(_missionCheckPointList[i].State == eMissionState.available) return i;
				break;
				
			case eMission.arrive:

				if(_missionArriveList[i].State == eMissionState.available) return i;
				break;
				
			case eMission.truck:

				if(_missionTruckList[i].State == eMissionState.available) return i;
				break;
				
			case eMission.race:
	
				if(_missionRaceList[i].State == eMissionState.available) return i;
				break;
				
			case eMission.extreme:

				if(_missionExtremeList[i].State == eMissionState.available) return i;
				break;
				
			default:
				
				break;
			}
		}
		return 0;
	}
	
	private bool _isRandomMission = false;

	public bool getIsRandomMission() {
		return _isRandomMission;
	}

	public void setIsRandomMission(bool pType) {
		_isRandomMission = pType;
	}

	/// <summary>
	/// Builds the candidate list from the selected car and the game modes, then picks one
	/// uniformly. Example: a non-truck car with extreme and race off gives arrive, checkpoints and
	/// park, each with chance 1/3.
	/// </summary>
	public eMission GenerateRandomMissionType() {

		List<eMission> missionTypes = new List<eMission>();
		missionTypes.Add(eMission.arrive);
		missionTypes.Add(eMission.checkpoints);
		// Truck cars get truck missions in place of park missions, never both.
		if(checkTruckSelected()) {
			missionTypes.Add(eMission.truck);
		} else {
			missionTypes.Add(eMission.park);
		}
		
		if(Main.Instance.ModoExtreme && checkClassAS()) {
			missionTypes.Add(eMission.extreme);
		}
		if(Main.Instance.ModoRace) {
			missionTypes.Add(eMission.race);
		}
		
		return missionTypes[UnityEngine.Random.Range(0, missionTypes.Count)];
	}
	
	/// <summary>
	/// Both checks read the prefab of the configured car, not a spawned instance.
	/// </summary>
	private bool checkTruckSelected() {
		eCar carSelect = Configuration.Instance.Car.getCar();
		CarController c = PrefabsList.Instance.getCar(carSelect).GetComponent<CarController>();
		return c.IsTruck;
	}
	
	private bool checkClassAS() {
		eCar carSelect = Configuration.Instance.Car.getCar();
		CarController c = PrefabsList.Instance.getCar(carSelect).GetComponent<CarController>();
		return c.CarClass == eCarClass.A || c.CarClass == eCarClass.S;
	}
	
	/// <summary>
	/// True for plain freeride and for the three rotated freeride types.
	/// </summary>
	public bool GetIsFreeride() {
		return MissionInfo.MissionType == eMission.freeride || MissionInfo.MissionType == eMission.drift
			|| MissionInfo.MissionType == eMission.bills || MissionInfo.MissionType == eMission.velocity;
	}

} // end MisionManager
