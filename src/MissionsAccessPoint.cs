/*
 * Places a mission entrance in the world for free ride. On start it picks which mission number of
 * its type to offer, moves to that mission's start position, and registers with the parent
 * MissionsAccessController. In any other mode it deactivates itself, and registration still
 * follows in Start. The car entering its trigger opens the controller's panel for this mission,
 * and leaving closes it.
 */
using UnityEngine;

public class MissionsAccessPoint : MonoBehaviour
{

    [SerializeField]
    private eMission _missionType;

    [SerializeField]
    private bool _Active;

    [SerializeField]
    private GameObject _minimapPointer;
    
    private MissionsAccessController _accessController;
    
    private int _missionNumber;
	// Use this for initialization
	void Start () 
    {
        generateAccessMission();
	    // Registration comes after generateAccessMission, so the controller list also holds points
	    // this call has just deactivated.
	    _accessController = GetComponentInParent<MissionsAccessController>();
        _accessController.addAccessPoints(this);
	}

    public void generateAccessMission()
    {
        _missionNumber = Game.Instance.MissionManager.getLastMissionAvailable(_missionType);
        // When the last available number is 0 and that mission is completed, a random number in
        // [0, max) is picked instead and saved through Configuration.
        if(_missionNumber == 0 && Game.Instance.MissionManager.GetMission(_missionType,_missionNumber).State == eMissionState.completed)
        {
            _missionNumber = Random.Range(0, (Game.Instance.MissionManager.GetMaxMissionNumber(_missionType)));
            Configuration.Instance.setRandomMissionNumber(_missionType, _missionNumber);
        }
        if (Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride)
        {
            setPosition();
        }
        else
        {
            gameObject.SetActive(false); 
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    void OnTriggerEnter(Collider pValue)
    {

        if (pValue.gameObject.tag == "Car")
        {
            _accessController.setMission(_missionType,_missionNumber);
        }
    }

    void OnTriggerExit(Collider pValue)
    {
        if(pValue.gameObject.tag == "Car")
        {
            _accessController.closeGuiMissions(); 
        }
    }

    public GameObject getMinimapPoint()
    {
        return _minimapPointer; 
    }

    private void setPosition()
    {
        // Without a MissionManager yet, the method retries itself every 0.1 s through Invoke.
        if (Game.Instance.MissionManager)
        {
            transform.position = Game.Instance.MissionManager.GetMissionStartPosition(_missionType, _missionNumber);    
        }
        else { Invoke("setPosition", .1f); }
    }

    public eMission getMissionType()
    {
        return _missionType; 
    }
}
