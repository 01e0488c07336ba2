/*
 * Drives a rotating minimap: each frame it turns the map by the camera's yaw and shifts the map
 * root opposite to the player car's ground position. It also places marker sprites at scaled world
 * x/z positions and pins any marker farther than one unit from the minimap centre onto that
 * one-unit edge. Start reads the mission type to choose what is shown: free-ride access points and
 * mission start icons (created a second later), a single next-objective marker, opponent or bills
 * AI car sprites, and, for races, a route line built by the Ruta coroutine. Update does nothing
 * until both the car and the camera controller exist, so every marker update can rely on both
 * being set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuiMinimap : MonoBehaviour {

    /// <summary>
    /// The player car and camera transforms are looked up from Game.Instance in Update and stay
    /// null until found; Update returns early while either one is null.
    /// </summary>
    private Transform _car;
    private Transform _camera;

    [SerializeField]
    private Transform _minimap;

    [SerializeField]
    private Transform _rootMinimap;

    [SerializeField]
    private Transform _rootAccessPoints;

    [SerializeField]
    private Transform _transformRotationMinimap;

    [SerializeField]
    private Transform _arrow;

    /// <summary>
    /// Together with repositionX/Z, these scale the car's world x/z into the offset of
    /// _rootMinimap; for example, car x = 10, repositionX = 8 and _multiplicadorX = 0.01 give a
    /// root x of -0.8.
    /// </summary>
    [SerializeField]
    private float _multiplicadorX;

    [SerializeField]
    private float _multiplicadorY;

    /// <summary>
    /// These map a world x/z into a marker's local x/y: every marker is placed at (x *
    /// _pointerMultiplicadorX, z * _pointerMultiplicadorY, -0.1).
    /// </summary>
    [SerializeField]
    private float _pointerMultiplicadorX;

    [SerializeField]
    private float _pointerMultiplicadorY;

    private MissionManager _missionManager;

    [SerializeField]
    private MissionsFreeRideManager _missionsFreerideManager;

    [SerializeField]
    private GameObject _nextWaypoint;

    [SerializeField]
    private GameObject _startWaypointRace;

    /// <summary>
    /// World positions of the free-ride access points; entry i belongs to
    /// _missionFreerideAccess[i], and UpdateMissionsPoints relies on that pairing.
    /// </summary>
    [SerializeField]
    private List<Vector3> _missionFreeridePositions;
    private List<GameObject> _missionFreerideAccess;

    [SerializeField]
    private GameObject _spriteMissionsFreeride;

    [SerializeField]
    private GameObject _iaCarSpritePrefab;

    /// <summary>
    /// One sprite per opponent in _iaCars, in the same order; updateIaCars pairs the two lists by
    /// index.
    /// </summary>
    [SerializeField]
    private List<GameObject> _iaCarSprite;

    //*****BILLS MISSIONS
    private GameObject _billsCar;
    private AICarScript _iaCar;

    /// <summary>
    /// Starts empty so that the first race update builds the sprites; once filled, it refers to the
    /// list held by Game.Instance rather than a copy.
    /// </summary>
    private List<CarController> _iaCars = new List<CarController>();

    [SerializeField]
    private float repositionX = 8f;

    [SerializeField]
    private float repositionZ = 8f;

    [SerializeField]
    private List<GameObject> _cardinalPoints = new List<GameObject>();

    [SerializeField]
    private MissionsLocalization _localizationArrive;

    [SerializeField]
    private MissionsLocalization _localizationTruck;

    [SerializeField]
    private MissionsLocalization _localizationPark;

    [SerializeField]
    private MissionsLocalization _localizationCheckpoint;

    [SerializeField]
    private MissionsLocalization _localizationRace;

    [SerializeField]
    private LineRenderer _ruta;

    /// <summary>
    /// Scratch buffer for the route points, filled and emptied inside Ruta.
    /// </summary>
    [Header("RUTA")]
    private List<Vector3> _waypoints = new List<Vector3>();

    /// <summary>
    /// Route mapping: world (x, z) becomes ((x + despX) * escala, (z + despY) * escala, -0.05 *
    /// escala) on the line renderer.
    /// </summary>
    [SerializeField]
    private float escala = 0.001f;

    [SerializeField]
    private float despX;

    [SerializeField]
    private float despY;

    private void Start()
    {
        // The free-ride manager is searched for here even when one is assigned in the inspector;
        // if none is found yet, createMissionFreeridePoints keeps retrying.
        _missionManager = Game.Instance.MissionManager;
        _missionsFreerideManager = FindObjectOfType<MissionsFreeRideManager>();

        // Both waypoint markers start hidden; only the last branch below turns one of them back
        // on.
        _nextWaypoint.SetActive(false);
        _startWaypointRace.SetActive(false);

        if (_missionManager.MissionInfo.MissionType == eMission.freeride)
        {
            // Both builders run one second after Start; the free-ride one re-invokes itself every
            // second until a MissionsFreeRideManager exists.
            Invoke("createMissionFreeridePoints", 1);
            Invoke("createMissionsPoints", 1);
        }
        else if (_missionManager.MissionInfo.MissionType == eMission.drift ||
            _missionManager.MissionInfo.MissionType == eMission.bills ||
            _missionManager.MissionInfo.MissionType == eMission.velocity)
        {

        }
        else
        {
            if (_missionManager.MissionInfo.MissionType == eMission.race)
            {
                // In races the race start marker takes over the next-waypoint role, so
                // UpdateNextWaypoint moves it and the default marker stays hidden.
                _nextWaypoint = _startWaypointRace;
            }
            _nextWaypoint.SetActive(true);
        }

        if (_missionManager.MissionInfo.MissionType == eMission.bills)
        {
            // The bills AI car gets its own green copy of the AI car sprite, which updateBillsCar
            // moves once an AICarScript has been found.
            _billsCar = Instantiate(_iaCarSpritePrefab);
            // The copy takes the scale of the template's parent so it matches the template's size
            // once reparented under _rootAccessPoints.
            _billsCar.transform.localScale = _iaCarSpritePrefab.transform.parent.localScale;
            _billsCar.transform.parent = _rootAccessPoints.transform;
            _billsCar.GetComponent<SpriteRenderer>().color = Color.green;
        }

        // The coroutine builds a route only for races; for every other type it ends at once.
        StartCoroutine(Ruta());
    }

    IEnumerator Ruta()
    {
        if (Game.Instance.MissionManager.MissionInfo.MissionType == eMission.race)
        {
            RaceCarWayPoints rw = null;
            // Polls once per frame until a RaceCarWayPoints object exists in the scene.
            while (rw == null)
            {
                rw = FindObjectOfType<RaceCarWayPoints>();
                yield return null;
            }

            // Seeding lastpos 10 units from waypoint 0 makes the first waypoint pass the 5-unit
            // check, so it is always kept.
            Vector3 lastpos = rw.GetWaypoint(0).position + Vector3.forward * 10;

            for (int i = 0; i < rw.GetWaypointCount(); ++i)
            {
                Vector3 actual = rw.GetWaypoint(i).position;
                // Waypoints closer than 5 units to the last kept one are dropped; for example,
                // points at z = 0, 3, 6 and 12 keep 0, 6 and 12.
                if (Vector3.Distance(lastpos, actual) > 5f)
                {
                    lastpos = actual;
                    _waypoints.Add(new Vector3(actual.x + despX, actual.z + despY, -0.05f) * escala);
                }
            }
            // Waypoint 0 is appended again so the line closes the lap back at its start.
            _waypoints.Add(new Vector3(rw.GetWaypoint(0).position.x + despX, rw.GetWaypoint(0).position.z + despY, -0.05f) * escala);

            _ruta.SetWidth(0.05f, 0.05f);
            _ruta.SetVertexCount(_waypoints.Count);
            _ruta.SetPositions(_waypoints.ToArray());

            _waypoints.Clear();
        }
    }

    private void Update()
    {
        // Waits for the player car; because this returns even on the frame the car is found, the
        // camera lookup starts on the next frame.
        if (_car == null)
        {
            CarController _carController = Game.Instance.CarController;

            if (_carController)
            {
                _car = _carController.transform;
            }

            return;
        }

        if (_camera == null)
        {
            CarCamerasController _carCamerasController = Game.Instance.CarCamerasController;

            if (_carCamerasController)
            {
                _camera = _carCamerasController.transform;
            }
        }

        // Like the car, the camera controller is waited for: nothing runs until it is ready.
        if (_camera == null)
        {
            return;
        }

        // The map turns with the camera's yaw, and the root moves opposite to the car's scaled
        // x/z, so the map scrolls as the car drives.
        _transformRotationMinimap.localEulerAngles = new Vector3(0, 0, _camera.eulerAngles.y);
        _rootMinimap.localPosition = new Vector3(-(_car.position.x * repositionX * _multiplicadorX), -(_car.position.z * repositionZ * _multiplicadorY), 1);

        // The arrow's angle is camera yaw minus car yaw, which shows the car's heading relative to
        // the view; for example, a camera at 90 and a car at 60 give 30 degrees.
        _arrow.localEulerAngles = new Vector3(0, 0, _camera.eulerAngles.y - _car.eulerAngles.y);

        // Freeride updates the access and mission icons, drift, bills and velocity update no
        // marker here, and every other type tracks the next objective, with races also tracking
        // the opponents.
        if (_missionManager.MissionInfo.MissionType == eMission.freeride)
        {
            UpdateMissionsPoints();
        }
        else if (_missionManager.MissionInfo.MissionType == eMission.drift ||
            _missionManager.MissionInfo.MissionType == eMission.bills ||
            _missionManager.MissionInfo.MissionType == eMission.velocity)
        {

        }
        else
        {
            UpdateNextWaypoint();
            if (_missionManager.MissionInfo.MissionType == eMission.race)
            {
                updateIaCars();
            }

        }

        if (_missionManager.MissionInfo.MissionType == eMission.bills)
        {
            // The AICarScript is searched for every frame until found, and the green sprite starts
            // moving from the next frame.
            if (_iaCar)
            {
                updateBillsCar();
            }
            else
            {
                _iaCar = FindObjectOfType<AICarScript>();
            }
        }

        updateCardinalPoints();
    }

    private void updateIaCars()
    {
        // The first call only creates sprites, and positions are set from the next call on; if
        // Game.Instance has no opponents yet, the list stays empty and this repeats every frame.
        if(_iaCars.Count == 0)
        {
            _iaCars = Game.Instance.OpponentIaCarControllers;

            _iaCarSprite = new List<GameObject>();

            foreach (CarController cc in _iaCars)
            {
                GameObject _g = Instantiate(_iaCarSpritePrefab);
                _g.transform.localScale = _iaCarSpritePrefab.transform.parent.localScale;
                _g.transform.parent = _rootAccessPoints.transform;
                // Each sprite takes the opponent's paint colour from its CarAccesories component.
                Color _color = cc.GetComponent<CarAccesories>().PaintMaterial.color;
                _g.GetComponent<SpriteRenderer>().color = _color;

                _iaCarSprite.Add(_g);
            }
        }
        else
        {
            int i = 0;
            foreach (CarController cc in _iaCars)
            {
                // The sprite is placed at the car's scaled x/z and turned by the negative of the
                // car's yaw.
                _iaCarSprite[i].transform.localPosition = new Vector3(cc.transform.position.x * _pointerMultiplicadorX, cc.transform.position.z * _pointerMultiplicadorY, -0.1f);
                _iaCarSprite[i].transform.localEulerAngles = new Vector3(0, 0, -cc.transform.eulerAngles.y);

                // A sprite more than one world unit from the minimap centre is pulled back to
                // exactly one unit in the same x/y direction, with z at the minimap's z minus 0.1;
                // for example, an offset of (3, 4) becomes (0.6, 0.8).
                if (Vector3.Distance(_iaCarSprite[i].transform.position, _minimap.transform.position) > 1)
                {
                    Vector3 _aux = _minimap.transform.position - _iaCarSprite[i].transform.position;
                    _aux = -1 * _aux.normalized;

                    _iaCarSprite[i].transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
                }
                i++;
            }
        }
    }

    private void updateCardinalPoints()
    {
        foreach(GameObject g in _cardinalPoints)
        {
            // Only the z angle from LookAt is kept and the old x and y are restored, so each
            // cardinal label turns in the map plane toward the camera without tilting.
            Vector3 _euler = g.transform.eulerAngles;
            g.transform.LookAt(_camera.transform);
            g.transform.eulerAngles = new Vector3(_euler.x, _euler.y, g.transform.eulerAngles.z);
        }
    }

    private void createMissionsPoints()
    {
        // Each of the five blocks replaces its template field with the clone, so this must run
        // only once, as it does from Start; later updates move the clones.
        _localizationArrive = Instantiate(_localizationArrive);

        int _i;
        eMission _eMission = _localizationArrive.MissionType;
        _i = Game.Instance.MissionManager.getLastMissionAvailable(_eMission);
        // If the last available mission of this type is index 0 and already completed, a random
        // mission number from Configuration is shown instead.
        if (_i == 0 && Game.Instance.MissionManager.GetMission(_eMission, _i).State == eMissionState.completed)
        {
            _i = Configuration.Instance.getRandomMissionNumber(_eMission);
        }
        _localizationArrive.Position = Game.Instance.MissionManager.GetMissionStartPosition(_eMission, _i);
        _localizationArrive.transform.parent = _rootAccessPoints.transform;
        // The world rotation is reset so the icon starts unrotated whatever angle the root has at
        // that moment.
        _localizationArrive.transform.rotation = Quaternion.identity;
        _localizationArrive.transform.localPosition = new Vector3(_localizationArrive.Position.x * _pointerMultiplicadorX, _localizationArrive.Position.z * _pointerMultiplicadorY, -0.1f);

        _localizationTruck = Instantiate(_localizationTruck);

        _eMission = _localizationTruck.MissionType;
        _i = Game.Instance.MissionManager.getLastMissionAvailable(_eMission);
        if (_i == 0 && Game.Instance.MissionManager.GetMission(_eMission, _i).State == eMissionState.completed)
        {
            _i = Configuration.Instance.getRandomMissionNumber(_eMission);
        }
        _localizationTruck.Position = Game.Instance.MissionManager.GetMissionStartPosition(_eMission, _i);
        _localizationTruck.transform.parent = _rootAccessPoints.transform;
        _localizationTruck.transform.rotation = Quaternion.identity;
        _localizationTruck.transform.localPosition = new Vector3(_localizationTruck.Position.x * _pointerMultiplicadorX, _localizationTruck.Position.z * _pointerMultiplicadorY, -0.1f);

        _localizationPark = Instantiate(_localizationPark);

        _eMission = _localizationPark.MissionType;
        _i = Game.Instance.MissionManager.getLastMissionAvailable(_eMission);
        if (_i == 0 && Game.Instance.MissionManager.GetMission(_eMission, _i).State == eMissionState.completed)
        {
            _i = Configuration.Instance.getRandomMissionNumber(_eMission);
        }
        _localizationPark.Position = Game.Instance.MissionManager.GetMissionStartPosition(_eMission, _i);
        _localizationPark.transform.parent = _rootAccessPoints.transform;
        _localizationPark.transform.rotation = Quaternion.identity;
        _localizationPark.transform.localPosition = new Vector3(_localizationPark.Position.x * _pointerMultiplicadorX, _localizationPark.Position.z * _pointerMultiplicadorY, -0.1f);

        _localizationCheckpoint = Instantiate(_localizationCheckpoint);

        _eMission = _localizationCheckpoint.MissionType;
        _i = Game.Instance.MissionManager.getLastMissionAvailable(_eMission);
        if (_i == 0 && Game.Instance.MissionManager.GetMission(_eMission, _i).State == eMissionState.completed)
        {
            _i = Configuration.Instance.getRandomMissionNumber(_eMission);
        }
        _localizationCheckpoint.Position = Game.Instance.MissionManager.GetMissionStartPosition(_eMission, _i);
        _localizationCheckpoint.transform.parent = _rootAccessPoints.transform;
        _localizationCheckpoint.transform.rotation = Quaternion.identity;
        _localizationCheckpoint.transform.localPosition = new Vector3(_localizationCheckpoint.Position.x * _pointerMultiplicadorX, _localizationCheckpoint.Position.z * _pointerMultiplicadorY, -0.1f);

        _localizationRace = Instantiate(_localizationRace);

        _eMission = _localizationRace.MissionType;
        _i = Game.Instance.MissionManager.getLastMissionAvailable(_eMission);
        if (_i == 0 && Game.Instance.MissionManager.GetMission(_eMission, _i).State == eMissionState.completed)
        {
            _i = Configuration.Instance.getRandomMissionNumber(_eMission);
        }
        _localizationRace.Position = Game.Instance.MissionManager.GetMissionStartPosition(_eMission, _i);
        _localizationRace.transform.parent = _rootAccessPoints.transform;
        _localizationRace.transform.rotation = Quaternion.identity;
        _localizationRace.transform.localPosition = new Vector3(_localizationRace.Position.x * _pointerMultiplicadorX, _localizationRace.Position.z * _pointerMultiplicadorY, -0.1f);

    }

    private void createMissionFreeridePoints()
    {
        // Both lists are reset on every call, including retries, so access sprites are created
        // only once the manager has been found.
        _missionFreeridePositions = new List<Vector3>();
        _missionFreerideAccess = new List<GameObject>();

        if (_missionsFreerideManager)
        {
            _missionFreeridePositions = _missionsFreerideManager.getAccessPositions();
        }
        else
        {
            _missionsFreerideManager = FindObjectOfType<MissionsFreeRideManager>();
            // Tries again one second later without creating any sprites.
            Invoke("createMissionFreeridePoints", 1);
            return;
        }

        foreach (Vector3 v in _missionFreeridePositions)
        {
            // One sprite per access position, appended in the same order as the positions.
            GameObject _g = (GameObject)Instantiate(_spriteMissionsFreeride, Vector3.zero, Quaternion.identity);
            _g.transform.parent = _rootAccessPoints.transform;
            _g.transform.localPosition = new Vector3(v.x * _pointerMultiplicadorX, v.z * _pointerMultiplicadorY, -0.1f);

            _missionFreerideAccess.Add(_g);
        }
    }

    private void updateBillsCar()
    {
        // _billsCar exists only in bills missions; it gets the same placement and one-unit edge
        // pinning as the opponent sprites.
        if (_billsCar != null)
        {
            _billsCar.transform.localPosition = new Vector3(_iaCar.transform.position.x * _pointerMultiplicadorX, _iaCar.transform.position.z * _pointerMultiplicadorY, -0.1f);
            _billsCar.transform.localEulerAngles = new Vector3(0, 0, -_iaCar.transform.eulerAngles.y);

            if (Vector3.Distance(_billsCar.transform.position, _minimap.transform.position) > 1)
            {
                Vector3 _aux = _minimap.transform.position - _billsCar.transform.position;
                _aux = -1 * _aux.normalized;

                _billsCar.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
            }
        }
    }

    private void UpdateMissionsPoints()
    {
        int con = 0;
        // The access root takes the camera's yaw as its world rotation every frame, so the
        // markers' local positions stay fixed while their direction on the map follows the view.
        _rootAccessPoints.eulerAngles = new Vector3(0, 0, _camera.eulerAngles.y);
        // con walks _missionFreerideAccess in step with the positions, so both lists must have the
        // same length.
        foreach (Vector3 v in _missionFreeridePositions)
        {
            _missionFreerideAccess[con].transform.localPosition = new Vector3(v.x * _pointerMultiplicadorX, v.z * _pointerMultiplicadorY, -0.1f);

            if (Vector3.Distance(_missionFreerideAccess[con].transform.position, _minimap.transform.position) > 1)
            {
                Vector3 _aux = _minimap.transform.position - _missionFreerideAccess[con].transform.position;
                _aux = -1 * _aux.normalized;

                _missionFreerideAccess[con].transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
            }

            con++;
        }

        // The five mission start icons repeat the same place-then-pin-to-edge steps as the access
        // sprites.
        _localizationArrive.transform.localPosition = new Vector3(_localizationArrive.Position.x * _pointerMultiplicadorX, _localizationArrive.Position.z * _pointerMultiplicadorY, -0.1f);

        if (Vector3.Distance(_localizationArrive.transform.position, _minimap.transform.position) > 1)
        {
            Vector3 _aux = _minimap.transform.position - _localizationArrive.transform.position;
            _aux = -1 * _aux.normalized;

            _localizationArrive.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
        }

        _localizationCheckpoint.transform.localPosition = new Vector3(_localizationCheckpoint.Position.x * _pointerMultiplicadorX, _localizationCheckpoint.Position.z * _pointerMultiplicadorY, -0.1f);

        if (Vector3.Distance(_localizationCheckpoint.transform.position, _minimap.transform.position) > 1)
        {
            Vector3 _aux = _minimap.transform.position - _localizationCheckpoint.transform.position;
            _aux = -1 * _aux.normalized;

            _localizationCheckpoint.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
        }

        _localizationPark.transform.localPosition = new Vector3(_localizationPark.Position.x * _pointerMultiplicadorX, _localizationPark.Position.z * _pointerMultiplicadorY, -0.1f);

        if (Vector3.Distance(_localizationPark.transform.position, _minimap.transform.position) > 1)
        {
            Vector3 _aux = _minimap.transform.position - _localizationPark.transform.position;
            _aux = -1 * _aux.normalized;

            _localizationPark.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
        }

        _localizationTruck.transform.localPosition = new Vector3(_localizationTruck.Position.x * _pointerMultiplicadorX, _localizationTruck.Position.z * _pointerMultiplicadorY, -0.1f);

        if (Vector3.Distance(_localizationTruck.transform.position, _minimap.transform.position) > 1)
        {
            Vector3 _aux = _minimap.transform.position - _localizationTruck.transform.position;
            _aux = -1 * _aux.normalized;

            _localizationTruck.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
        }

        _localizationRace.transform.localPosition = new Vector3(_localizationRace.Position.x * _pointerMultiplicadorX, _localizationRace.Position.z * _pointerMultiplicadorY, -0.1f);

        if (Vector3.Distance(_localizationRace.transform.position, _minimap.transform.position) > 1)
        {
            Vector3 _aux = _minimap.transform.position - _localizationRace.transform.position;
            _aux = -1 * _aux.normalized;

            _localizationRace.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
        }
    }

    private void UpdateNextWaypoint()
    {
        // Nothing moves while MissionManager has no mission instance.
        if (_missionManager.MissionInstance)
        {
            if (_missionManager.MissionInstance.Initated)
            {
                Vector3 _vectorTarget = _missionManager.MissionInstance.GetObjetivePosition();

                _nextWaypoint.transform.localPosition = new Vector3(_vectorTarget.x * _pointerMultiplicadorX, _vectorTarget.z * _pointerMultiplicadorY, -0.1f);
                // The marker turns by the negative of the objective's yaw, the same convention
                // used for the car sprites.
                _nextWaypoint.transform.localEulerAngles = new Vector3(0, 0, -_missionManager.MissionInstance.GetObjetiveTransform().eulerAngles.y);

                if (Vector3.Distance(_nextWaypoint.transform.position, _minimap.transform.position) > 1)
                {
                    Vector3 _aux = _minimap.transform.position - _nextWaypoint.transform.position;
                    _aux = -1 * _aux.normalized;

                    _nextWaypoint.transform.position = _minimap.transform.position + new Vector3(_aux.x, _aux.y, -0.1f);
                }
            }
            else
            {
                // Before the mission is initiated, the marker is parked at world (1000, 1000,
                // 1000), far from the minimap.
                _nextWaypoint.transform.position = new Vector3(1000, 1000, 1000);
            }

            if (_missionManager.MissionInstance.Finished)
            {
                // Once the mission finishes the marker is hidden; in this class only Start calls
                // SetActive(true), so it stays hidden.
                _nextWaypoint.SetActive(false);
            }
        }
    }
}
