/*
 * Runs the mission-entry panel for free ride. Access point children register with it, and when the
 * car drives into one, setMission fills the panel with that mission's text and icon and shows or
 * hides the enter button. Touches are raycast from the camera whose name contains "GUI" against
 * _LayerMask. A mission starts only when a touch both begins and ends on the enter button, and
 * only once. The panel closes when the car leaves an access point and on every paused frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionsAccessController : MonoBehaviour
{
    /// <summary>
    /// Layers the touch raycasts can hit; objects outside it cannot be pressed.
    /// </summary>
    [SerializeField]
    private LayerMask _LayerMask;
    [SerializeField]
    private GameObject _guiMissions;
    /// <summary>
    /// Replaced in Start by the active child access points, so the inspector value is discarded.
    /// </summary>
    [SerializeField]
    private MissionsAccessPoint[] _missionsAccessPoints;
    [SerializeField]
    private GameObject _btnEnter;
    [SerializeField]
    private TextMesh _txDescription;
    [SerializeField]
    private GameObject _icoArrive;
    [SerializeField]
    private GameObject _icoCheckpoint;
    [SerializeField]
    private GameObject _icoParking;
    [SerializeField]
    private GameObject _icoTruck;
    [SerializeField]
    private GameObject _icoRace;
    
    /// <summary>
    /// Last camera in Camera.allCameras whose name contains "GUI"; every touch raycast is cast from
    /// it.
    /// </summary>
    private Camera _GuiCamera;
    
    private eMission _missionType;
    /// <summary>
    /// Object under the touch when it began, compared on release so that a press and release both
    /// have to land on the enter button.
    /// </summary>
    private GameObject _btnPressed;
    private MissionManager _missionManager;
    private int _missionNumber;
    
    /// <summary>
    /// Points that registered themselves at runtime, kept apart from _missionsAccessPoints.
    /// </summary>
    private List<MissionsAccessPoint> _accessPoints;
    /// <summary>
    /// Set once a mission has been started so later taps on the enter button do nothing; it is not
    /// cleared in this class.
    /// </summary>
    private bool _pressEnter;
	
	// Use this for initialization
	void Start () 
    {
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name.Contains("GUI"))
            {
                _GuiCamera = camera; 
            }
        }
        _guiMissions.SetActive(false);
        _missionManager = FindObjectOfType<MissionManager>();
        _missionsAccessPoints = GetComponentsInChildren<MissionsAccessPoint>();
    }

    /// <summary>
    /// Created in Awake so the list exists before any access point's Start calls addAccessPoints.
    /// </summary>
    void Awake()
    {
        _accessPoints = new List<MissionsAccessPoint>();
    }

    public void addAccessPoints(MissionsAccessPoint pMissionsAccessPoints)
    {
        _accessPoints.Add(pMissionsAccessPoints);
    }

    /// <summary>
    /// Reactivates each registered point and has it recompute its mission number and position.
    /// </summary>
    public void repositionAccessPoints()
    {
        foreach (MissionsAccessPoint accessPoint in _accessPoints)
        {
            accessPoint.gameObject.SetActive(true);
            accessPoint.generateAccessMission();
        }
    }

    void Update()
    {
        UnityMobile_TouchUpdate();
        if (Game.Instance.Paused)
        {
            closeGuiMissions();
        }
        
    }

    #region Public functions
    
    /// <summary>
    /// Mouse version of the touch handler, mapping button 0 down, held and up to the same pointer
    /// calls with id 0.
    /// </summary>
    private void UnityEditor_WebPlayer_TouchUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButton(0))
        {
            OnPointerMove(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnPointerUp(Input.mousePosition, 0);
        }
        
        Update_Keyboard();
    }
    
    private void Update_Keyboard()
    {
        
    }
    
    private void UnityMobile_TouchUpdate()
    {
        // Each phase is tested separately; Stationary and Canceled touches cause no call.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerMove(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
        }
    }

    #endregion

    private void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit _hit = new RaycastHit();

        // Ray length is 20 units; a miss leaves _btnPressed at its previous value.
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer),out _hit,20,_LayerMask))
        {
            _btnPressed = _hit.transform.gameObject;
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {
        
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit _hit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out _hit, 20, _LayerMask))
        {
            GameObject btnReleased = _hit.transform.gameObject;

            if (btnReleased.Equals(_btnEnter))
            {
                if (_btnPressed == _btnEnter && !_pressEnter)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 10);
                    Game.Instance.initMissionFromFreeride(_missionType, _missionNumber);
                    GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("loading", 15), true);
                    _pressEnter = true; 
                }
            }
        }
    }

    /// <summary>
    /// Stores the type and number the enter button will start and refreshes the localized texts. It
    /// then hides every icon and shows the one for this type; types without a case get no icon and
    /// no new description.
    /// </summary>
    public void setMission(eMission pValue, int pNumber)
    {
        _missionType = pValue;
        _missionNumber = pNumber;
        _guiMissions.SetActive(true);
        _btnEnter.GetComponentInChildren<LanguageText>(true).ChangeLanguage();
        _txDescription.GetComponent<LanguageText>().ChangeLanguage();
        _icoArrive.SetActive(false);
        _icoCheckpoint.SetActive(false);
        _icoParking.SetActive(false);
        _icoTruck.SetActive(false);
        _icoRace.SetActive(false);

        switch (_missionType)
        {
            case eMission.freeride:
                _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_freeride_missions", 18);
                break;
            // Park missions in a truck and truck missions without one show a notice text instead,
            // and the check below hides the enter button for them.
            case eMission.park:
                if (!Game.Instance.CarController.IsTruck)
                {
                    _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_park_missions", 18);
                }
                else {
                    _txDescription.text = Configuration.Instance.GetLanguageValue("txt_for_this_mode_car", 18);
                }
                _icoParking.SetActive(true);
                break;
            case eMission.checkpoints:
                _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_checkpoints_missions", 18);
                _icoCheckpoint.SetActive(true);
                break;
            case eMission.arrive:
                _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_arrive_missions", 18);
                _icoArrive.SetActive(true);
                break;
            case eMission.truck:
                if (Game.Instance.CarController.IsTruck)
                {
                    _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_truck_missions", 18);
                }
                else {
                    _txDescription.text = Configuration.Instance.GetLanguageValue("txt_for_this_mode", 18);
                }
                _icoTruck.SetActive(true);
                break;
            case eMission.race:
                _txDescription.text = Configuration.Instance.GetLanguageValue("lbl_race_missions", 18);
                _icoRace.SetActive(true);
                break;
            default:
                break;
        }

        if ((_missionType == eMission.truck && !Game.Instance.CarController.IsTruck) || (_missionType == eMission.park && Game.Instance.CarController.IsTruck))
        {
            _btnEnter.SetActive(false);
        }
        else
        {
            _btnEnter.SetActive(true);
        }
    }

    public void closeGuiMissions()
    {
        _guiMissions.SetActive(false);
    }

    public MissionsAccessPoint[] getMissionsAccessPoints()
    {
        return _missionsAccessPoints;
    }

    /// <summary>
    /// Returns the first registered point of the given type, or null when none matches.
    /// </summary>
    public Transform getMissionAccesPosition(eMission pValue)
    {
        foreach(MissionsAccessPoint access in _accessPoints)
        {
            if(access.getMissionType() == pValue)
            {
                return access.transform;
            }
        }
        return null;
    }
}
