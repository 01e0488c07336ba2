/*
 * Places map markers for freeride missions that can be entered. Start creates them only in
 * freeride mode and only when the ad service reports a rewarded ad ready to show. Each marker is
 * spawned from a prefab that matches the mission's component type, becomes a child of this object,
 * sits at the mission's objective position and is told the mission number. reactiveMissionsAccess
 * later shows or hides all the markers by the current mission type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BxLib.BxAds;

public class MissionsFreeRideManager : MonoBehaviour {

	private DateTime _lastDateMissionsRotation;
	
	[SerializeField]
	private int _HoursToMissionsRotation = 1;
	
	[SerializeField]
	private AccessMissionDrift _accessDriftPrefab;
	
	[SerializeField]
	private AccessMissionBills _accessBillsPrefab;

	[SerializeField]
	private AccessMissionVelocity _accessVelocityPrefab;

	/// <summary>
	/// Positions of the spawned markers, in creation order, returned to callers as the live list.
	/// The list stays empty when Start created no markers.
	/// </summary>
	private List<Vector3> _accessPositions;
	/// <summary>
	/// Spawned marker objects kept so they can be shown or hidden together. Destroying a marker
	/// elsewhere leaves a destroyed reference in this list.
	/// </summary>
	private List<GameObject> _accessEvents;
	

	// Use this for initialization
	void Start () {

		_accessPositions = new List<Vector3>();
		_accessEvents = new List<GameObject>();
		if((Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride) && (BxAds.GetInstance().IsRewardedAdAvailableToShow())) {
			activeMissionsAccessPoints();
		}
	}

	//Launch Individual position access
	public void activeMissionsAccessPoints () {
		// Each call spawns a new set of markers and adds to both lists. Calling it twice therefore
		// places duplicate markers at the same positions.
		List<Mission> _missionsActives = Game.Instance.MissionManager.getMissionsFreerideActives();
		foreach(Mission m in _missionsActives) {
			// Components are checked in a fixed order: drift, then bills, then velocity. A mission
			// with none of the three gets no marker.
			if(m.GetComponent<MissionDrift>()) {
				AccessMissionDrift _access = (AccessMissionDrift) Instantiate(_accessDriftPrefab);
				_accessEvents.Add(_access.gameObject);
				_access.transform.parent = this.transform;
				// The objective position is used before the mission starts, so for these missions
				// it is usually the player spawn point.
				_access.transform.position = m.GetObjetivePosition();
				_accessPositions.Add(_access.transform.position);

				_access.setMissionNumber(m.MissionNumber);
			} else if(m.GetComponent<MissionBills>()) {
				AccessMissionBills _access = (AccessMissionBills) Instantiate(_accessBillsPrefab);
				_accessEvents.Add(_access.gameObject);
				_access.transform.parent = this.transform;
				_access.transform.position = m.GetObjetivePosition();
				_accessPositions.Add(_access.transform.position);	

				_access.setMissionNumber(m.MissionNumber);
			} else if(m.GetComponent<MissionVelocity>()) {
				AccessMissionVelocity _access = (AccessMissionVelocity) Instantiate(_accessVelocityPrefab);
				_accessEvents.Add(_access.gameObject);
				_access.transform.parent = this.transform;
				_access.transform.position = m.GetObjetivePosition();
				_accessPositions.Add(_access.transform.position);	

				_access.setMissionNumber(m.MissionNumber);
			}
		}
	}

	public List<Vector3> getAccessPositions()
	{
		return _accessPositions;
	}

	public void reactiveMissionsAccess () {
		if(_accessEvents != null) {
			foreach(GameObject _g in _accessEvents) {
				// Markers are visible only while the current mission type is freeride, and are
				// hidden in every other mode.
				_g.SetActive(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	private void ActiveMission(eMission pType, int pNumber)
	{
		Mission mission = Game.Instance.MissionManager.GetMission(pType, UnityEngine.Random.Range(0, Game.Instance.MissionManager.GetMaxMissionNumber(pType)));
	}
}
