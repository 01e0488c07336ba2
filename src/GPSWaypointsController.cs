/*
 * Drives an on-screen turn arrow and a distance readout that guide the car through a graph of
 * child waypoint nodes toward the current mission objective. On start it appends each active child
 * node to _waypoints, switches itself off for freeride, drift, bills, velocity and race missions,
 * and picks as finish node the one nearest the objective. Each frame it re-picks the finish node
 * when the objective moves and refreshes the distance text. Each node the car enters calls
 * OnCornerEnter, which picks the linked node whose heading best matches the objective direction
 * and lies ahead of the car, then maps that heading in the car's frame to one of six arrows.
 * showTurn and desactiveAllArrows share _showDistance, which gates the readout.
 */
using UnityEngine;
using System.Collections.Generic;

public class GPSWaypointsController : MonoBehaviour
{
    /// <summary>
    /// Compass sides used by SolveFinishTurnDirection: North and South are world +z and -z, East
    /// and West are world +x and -x.
    /// </summary>
    private enum eCardinalPoints { North, South, East, West }
    /// <summary>
    /// Arrow kinds; showTurn maps each value to exactly one arrow object.
    /// </summary>
    private enum eTurn { turnLeft, turnRight, trunFront, finish, turnLeftDiag, turnRightDiag }

    /// <summary>
    /// waypoints a dar vuelta
    /// </summary>
    [SerializeField]
    List<GPSWaypoint> _waypoints;
    [SerializeField]
    List<GPSWaypoint> _rute;
    
    /// <summary>
    /// Node nearest the mission objective. It is chosen by setFinishWaypoint() or assigned through
    /// the overload that takes a node, and each entered node is compared against it.
    /// </summary>
    [SerializeField]
    private GPSWaypoint _finishPoint;

    /// <summary>
    /// Arrow objects; showTurn activates exactly one of these six and desactiveAllArrows hides all
    /// of them.
    /// </summary>
    [SerializeField]
    private GameObject _turnRight;
    [SerializeField]
    private GameObject _turnLeft;
    [SerializeField]
    private GameObject _turnRightDiag;
    [SerializeField]
    private GameObject _turnLeftDiag;
    [SerializeField]
    private GameObject _turnfront;
    [SerializeField]
    private GameObject _finish;

    /// <summary>
    /// Start and Update reload this from Game.Instance.CarGameObject, so any inspector value is
    /// replaced.
    /// </summary>
    [SerializeField]
    private GameObject vehicle;

    //TextMesh
    [SerializeField]
    private TextMesh tx_distance;
    /// <summary>
    /// Straight-line distance from the car to nextWaypoint minus 10, recomputed each frame while
    /// the readout is on.
    /// </summary>
    private float distance;
    /// <summary>
    /// Position of the node last passed to OnCornerEnter; the readout measures to it.
    /// </summary>
    private Vector3 nextWaypoint;
    //----------------------------------
    private Vector3 _objectivePosition = Vector3.zero;   
    private bool _findRute;
    private int _cant;
    private MissionManager _missionManager;
    /// <summary>
    /// Objective transform captured on each corner entry. OnCheckpointExit uses it both as the
    /// distance origin and as the frame for the turn direction.
    /// </summary>
    private Transform _lastObjectiveTransform;
    private bool firstShowDistance = true;
    /// <summary>
    /// Last node handed to OnCornerEnter or OnCheckpointExit. Update re-solves the arrow on it when
    /// the objective moves, and the readout updates only while it is set.
    /// </summary>
    private GPSWaypoint _lastCorner;
    /// <summary>
    /// Set to each corner after its turn is solved. On the next corner, SolveTurnDirection skips it
    /// as a candidate, so the arrow does not point back toward the node just left.
    /// </summary>
    private GPSWaypoint resultWaypoint;
    /// <summary>
    /// True from showTurn until desactiveAllArrows; gates the distance text update in Update.
    /// </summary>
    private bool _showDistance;
    private int cont;
   

	// Use this for initialization
	void Start () 
    {
        // GetComponentsInChildren without arguments skips inactive children, and the nodes are
        // appended after any entries already set in the inspector.
        GPSWaypoint[] waypoints = GetComponentsInChildren<GPSWaypoint>();
        _rute = new List<GPSWaypoint>();
        foreach(GPSWaypoint waypoint in waypoints)
        {
            _waypoints.Add(waypoint);
        }

        vehicle = Game.Instance.CarGameObject;
        desactiveAllArrows();
        // Update, setFinishWaypoint and the turn solvers read _missionManager and its
        // MissionInstance without null checks, so both have to exist in these paths.
        _missionManager = FindObjectOfType<MissionManager>();

        //eliminamos el GPS para los modos tipo NFS
        switch(_missionManager.MissionInfo.MissionType)
        {
            // These modes get no GPS, and deactivating the object stops Update. Start still runs
            // to its end, where setFinishWaypoint returns without change for the same modes.
            case eMission.freeride:
            case eMission.drift:
            case eMission.bills:
            case eMission.velocity:
            case eMission.race:
                gameObject.SetActive(false);
                break;
            default:
                break;
        }

        _showDistance = false;
        firstShowDistance = false;
        cont = 0;

       setFinishWaypoint();
	}

    public void deactiveGps()
    {
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Until the car exists, a frame only retries the lookup and skips everything else.
        if (!vehicle)
        {
            vehicle = Game.Instance.CarGameObject; 
            return;
        }

        if (_missionManager.MissionInfo.MissionType != eMission.freeride && _missionManager.MissionInfo.MissionType != eMission.drift && _missionManager.MissionInfo.MissionType != eMission.bills && _missionManager.MissionInfo.MissionType != eMission.velocity && _missionManager.MissionInfo.MissionType != eMission.race)
        {
            // Without a mission instance, or once it reports Finished, the arrows are hidden every
            // frame.
            if (_missionManager.MissionInstance && !_missionManager.MissionInstance.Finished)
            {
                // A new objective position re-selects the finish node; Unity's Vector3 equality
                // uses a tiny tolerance, so only real moves count.
                if (_objectivePosition != _missionManager.MissionInstance.GetObjetivePosition())
                {
                    setFinishWaypoint();
                    // && binds tighter than ||, so this reads ((truck or park) and Finished) or
                    // (neither truck nor park). Other missions re-solve the arrow at the last
                    // corner right away, while truck and park missions do so only when the
                    // instance reports Finished.
                    if ((_missionManager.MissionInfo.MissionType == eMission.truck || _missionManager.MissionInfo.MissionType == eMission.park) && _missionManager.MissionInstance.Finished || _missionManager.MissionInfo.MissionType != eMission.truck && _missionManager.MissionInfo.MissionType != eMission.park)
                    {
                        // OnCornerEnter ignores a null corner, so before the car has entered any
                        // node nothing is shown.
                        OnCornerEnter(_lastCorner); 
                    }
                        
                }
            }
            else
            {
                desactiveAllArrows();
            }
        }

        //TextMesh
        if (_showDistance && _lastCorner)
        {
            // Example: a car 37.6 units from the node gives 27.6, and the clamp to 0–10000 plus
            // "n0" formatting shows "28 m"; any distance under 10 shows "0 m".
            distance = Vector3.Distance(vehicle.transform.position, nextWaypoint) - 10;

            // While the straight-ahead arrow is up, the text is emptied rather than its object
            // hidden.
            if (!_turnfront.activeSelf)
            {
                tx_distance.text = Mathf.Clamp(distance, 0, 10000).ToString("n0") + " m";
            }
            else
            {
                tx_distance.text = string.Empty;
            }
        }
        //---------------------
    }

    /// <summary>
    /// Clears the Visit flag on every node in _waypoints.
    /// </summary>
    private void setNoVisited()
    {
        foreach (GPSWaypoint waypoint in _waypoints)
        {
            waypoint.Visit = false;
        }
    }

    /// <summary>
    /// Returns the unit world direction from currentCorner to the linked node whose heading is
    /// closest to the heading toward _finishPoint. Only links ahead of the car (local z &gt; 0) and
    /// different from resultWaypoint count. Closeness is the length of the difference of two unit
    /// vectors: 0 for the same heading, about 1.41 at 90° and 2 when opposite. Example: objective
    /// due north, links north-east (0.77) and west (1.41), so north-east wins. With no qualifying
    /// link it returns Vector3.zero.
    /// </summary>
    private Vector3 SolveTurnDirection(Vector3 currentCorner, List<GPSWaypoint> linkedPaths)
    {
        Vector3 _destinationPosition = _finishPoint.transform.position;
        Vector3 objetiveDirection = _destinationPosition - currentCorner;
        Vector3 objetiveNormalDir = objetiveDirection.normalized;
        Vector3 nextWaypointDirection = Vector3.zero;
        // Starting at float.MaxValue lets the first qualifying link be taken.
        float magnitude = float.MaxValue;
  
        foreach (GPSWaypoint waypoint in linkedPaths)
        {
            // Both branches score links identically; this one runs when a previous turn point
            // exists and leaves it out.
            if (resultWaypoint)
            {
                if (resultWaypoint != waypoint)
                {
                    Vector3 tempNormalDir = (waypoint.transform.position - currentCorner).normalized;
                    float tempMag = (objetiveNormalDir - tempNormalDir).magnitude;
                    // The ahead test uses the car's frame, not the corner's, so links behind the
                    // car are dropped even if they face the objective.
                    Vector3 vectorToOther = vehicle.transform.InverseTransformPoint(waypoint.transform.position);

                    if (tempMag < magnitude)
                    {
                        if (vectorToOther.z > 0)
                        {
                            nextWaypointDirection = tempNormalDir;
                            magnitude = tempMag;
                        }
                    }
                }
            }
            else if (resultWaypoint != waypoint)
            {
                Vector3 tempNormalDir = (waypoint.transform.position - currentCorner).normalized;
                float tempMag = (objetiveNormalDir - tempNormalDir).magnitude;
                Vector3 vectorToOther = vehicle.transform.InverseTransformPoint(waypoint.transform.position);


                if (tempMag < magnitude)
                {
                    if (vectorToOther.z > 0)
                    {
                        nextWaypointDirection = tempNormalDir;
                        magnitude = tempMag;
                    }
                }
            }
        }
        return nextWaypointDirection;
    }

    /// <summary>
    /// Handles the car entering a node. It records the node for the readout and for later
    /// re-solving, then shows a turn arrow unless the car is within 15 units of the objective. The
    /// finish node instead gets its arrow from SolveFinishTurnDirection.
    /// </summary>
    public void OnCornerEnter(GPSWaypoint corner)
    {
        if (corner)
        {
            _lastCorner = corner;
            // Saved for OnCheckpointExit, which measures and orients from this transform.
            _lastObjectiveTransform = _missionManager.MissionInstance.GetObjetiveTransform(); 
            nextWaypoint = corner.transform.position;

            // With no finish node or no car the current arrows stay as they are.
            if (_finishPoint && vehicle)
            {    
                if (Vector3.Distance(vehicle.transform.position, _missionManager.MissionInstance.GetObjetivePosition()) > 15)
                {
                    if (corner != _finishPoint)
                    {
                        Vector3 dir = SolveTurnDirection(corner.transform.position, corner.getConections());
                        // Stored only after solving, so this corner's own turn still excludes the
                        // previous corner.
                        resultWaypoint = corner;
                        // Converts the chosen world heading into the car's frame, where +z is
                        // forward and +x is right.
                        Vector3 direction_local = vehicle.transform.InverseTransformDirection(dir);


                        // Mostly-forward headings split on a 0.35 sideways threshold. For example,
                        // local (0.5, 0, 0.87) gives the right diagonal and (0.2, 0, 0.98) gives
                        // straight ahead. A backward heading with |x| ≤ 0.35 gives plain left or
                        // right by the sign of x, and a zero vector falls through to right.
                        if (Mathf.Abs(direction_local.z) >= Mathf.Abs(direction_local.x))
                        {
                            if (direction_local.x > .35f)
                                showTurn(eTurn.turnRightDiag);
                            else if (direction_local.x < -.35f)
                                showTurn(eTurn.turnLeftDiag);
                            else if (direction_local.z > 0)
                                showTurn(eTurn.trunFront);
                            else if (direction_local.x < 0)
                                showTurn(eTurn.turnLeft);
                            else
                                showTurn(eTurn.turnRight);

                        }
                        else if (direction_local.x < 0)
                            showTurn(eTurn.turnLeft);
                        else
                            showTurn(eTurn.turnRight);


                    }
                    else
                    {
                        showTurn(SolveFinishTurnDirection(corner));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same arrow choice as OnCornerEnter, but both the 15-unit check and the local frame
    /// come from the objective transform saved at the last corner entry instead of the car. A null
    /// corner, or the finish node, goes to SolveFinishTurnDirection.
    /// </summary>
    void OnCheckpointExit(GPSWaypoint corner)
    {
        _lastCorner = corner;

        if (_lastObjectiveTransform && _finishPoint && vehicle)
        {
            // Measures from the saved transform to the current objective, so the arrow changes
            // only after the objective has moved more than 15 units away from that transform.
            if (Vector3.Distance(_lastObjectiveTransform.transform.position, _missionManager.MissionInstance.GetObjetivePosition()) > 15)
            {
                if ((corner) && corner != _finishPoint)
                {
                    Vector3 dir = SolveTurnDirection(corner.transform.position, corner.getConections());
                    resultWaypoint = corner;
                    Vector3 direction_local = _lastObjectiveTransform.transform.InverseTransformDirection(dir);

                    if (Mathf.Abs(direction_local.z) >= Mathf.Abs(direction_local.x))
                    {
                        if (direction_local.x > .35f)
                            showTurn(eTurn.turnRightDiag);
                        else if (direction_local.x < -.35f)
                            showTurn(eTurn.turnLeftDiag);
                        else if (direction_local.z > 0)
                            showTurn(eTurn.trunFront);
                        else if (direction_local.x < 0)
                            showTurn(eTurn.turnLeft);
                        else
                            showTurn(eTurn.turnRight);

                    }
                    else if (direction_local.x < 0)
                        showTurn(eTurn.turnLeft);
                    else
                        showTurn(eTurn.turnRight);
                }
                else
                {
                    showTurn(SolveFinishTurnDirection(corner));
                }
            }
        }
    }

    /// <summary>
    /// Classifies the car's side of the finish node and the objective's side into four world
    /// compass sides, each by the larger of |x| and |z|. It then maps the pair to an arrow. Sides
    /// on the same axis (both N/S or both E/W) give straight ahead. The pairs car East→objective
    /// North, North→West, West→South and South→East give right, and any other pair gives left.
    /// </summary>
    private eTurn SolveFinishTurnDirection(GPSWaypoint corner)
    {
        if (corner)
        {
            Vector3 vectorAuto = (vehicle.transform.position - corner.transform.position).normalized;
            Vector3 vectorObjetivo = (_missionManager.MissionInstance.GetObjetivePosition() - corner.transform.position).normalized;
            eCardinalPoints pointCarAccess = eCardinalPoints.North;

            // A tie between |x| and |z| is classed North or South. Example: car offset (-0.3, 0,
            // -0.95) is South, objective offset (0.9, 0, 0.4) is East, and South with East returns
            // turnRight.
            if (Mathf.Abs(vectorAuto.x) > Mathf.Abs(vectorAuto.z))
            {
                if (vectorAuto.x > 0)
                    pointCarAccess = eCardinalPoints.East;
                else
                    pointCarAccess = eCardinalPoints.West;
            }
            else
            {
                if (vectorAuto.z > 0)
                    pointCarAccess = eCardinalPoints.North;
                else
                    pointCarAccess = eCardinalPoints.South;
            }

            eCardinalPoints pointMissionAccess = eCardinalPoints.North;

            if (Mathf.Abs(vectorObjetivo.x) > Mathf.Abs(vectorObjetivo.z))
            {
                if (vectorObjetivo.x > 0)
                    pointMissionAccess = eCardinalPoints.East;
                else
                    pointMissionAccess = eCardinalPoints.West;
            }
            else
            {
                if (vectorObjetivo.z > 0)
                    pointMissionAccess = eCardinalPoints.North;
                else
                    pointMissionAccess = eCardinalPoints.South;
            }

            if ((pointMissionAccess == eCardinalPoints.North || pointMissionAccess == eCardinalPoints.South) && (pointCarAccess == eCardinalPoints.North || pointCarAccess == eCardinalPoints.South))
            {
                return eTurn.trunFront;
            }
            else if ((pointMissionAccess == eCardinalPoints.East || pointMissionAccess == eCardinalPoints.West) && (pointCarAccess == eCardinalPoints.East || pointCarAccess == eCardinalPoints.West))
            {
                return eTurn.trunFront;
            }

            else if (pointCarAccess == eCardinalPoints.East && pointMissionAccess == eCardinalPoints.North)
            {
                return eTurn.turnRight;
            }
            else if (pointCarAccess == eCardinalPoints.North && pointMissionAccess == eCardinalPoints.West)
            {
                return eTurn.turnRight;
            }
            else if (pointCarAccess == eCardinalPoints.West && pointMissionAccess == eCardinalPoints.South)
            {
                return eTurn.turnRight;
            }
            else if (pointCarAccess == eCardinalPoints.South && pointMissionAccess == eCardinalPoints.East)
            {
                return eTurn.turnRight;
            }


            return eTurn.turnLeft;
        }

        // A null corner shows the finish arrow.
        return eTurn.finish;       
    }

    /// <summary>
    /// Also called by nodes when the car passes or leaves them; it turns off the readout along with
    /// all six arrows.
    /// </summary>
    public void desactiveAllArrows()
    {
        _turnRight.SetActive(false);
        _turnLeft.SetActive(false);
        _turnfront.SetActive(false);
        _finish.SetActive(false);
        _turnLeftDiag.SetActive(false);
        _turnRightDiag.SetActive(false);
        tx_distance.gameObject.SetActive(false);
        _showDistance = false;
    }

    /// <summary>
    /// Activates only the arrow for pValue and hides the other five, then shows the distance text
    /// and enables its per-frame update.
    /// </summary>
    private void showTurn(eTurn pValue)
    {
        #region
        switch (pValue)
        {
            case eTurn.turnLeft:                
                _turnRight.SetActive(false);
                _turnLeft.SetActive(true);
                _turnfront.SetActive(false);
                _finish.SetActive(false);
                _turnLeftDiag.SetActive(false);
                _turnRightDiag.SetActive(false);
                
                break;
            case eTurn.turnRight:
                _turnRight.SetActive(true);
                _turnLeft.SetActive(false);
                _turnfront.SetActive(false);
                _finish.SetActive(false);
                _turnLeftDiag.SetActive(false);
                _turnRightDiag.SetActive(false);
                
                break;
            case eTurn.trunFront:
                _turnRight.SetActive(false);
                _turnLeft.SetActive(false);
                _turnfront.SetActive(true);
                _finish.SetActive(false);
                _turnLeftDiag.SetActive(false);
                _turnRightDiag.SetActive(false);
                
                break;
            case eTurn.finish:
                _turnRight.SetActive(false);
                _turnLeft.SetActive(false);
                _turnfront.SetActive(false);
                _finish.SetActive(true);
                _turnLeftDiag.SetActive(false);
                _turnRightDiag.SetActive(false);
                
                break;
            case eTurn.turnLeftDiag:
                _turnRight.SetActive(false);
                _turnLeft.SetActive(false);
                _turnfront.SetActive(false);
                _finish.SetActive(false);
                _turnLeftDiag.SetActive(true);
                _turnRightDiag.SetActive(false);
                break;
            case eTurn.turnRightDiag:
                _turnRight.SetActive(false);
                _turnLeft.SetActive(false);
                _turnfront.SetActive(false);
                _finish.SetActive(false);
                _turnLeftDiag.SetActive(false);
                _turnRightDiag.SetActive(true);
                break;
            default:
                break;
        }
        #endregion

        tx_distance.gameObject.SetActive(true);
        _showDistance = true;
        cont++;
    }

    /// <summary>
    /// Sets the finish node directly; the next objective move seen in Update replaces it with the
    /// nearest node again.
    /// </summary>
    public void setFinishWaypoint(GPSWaypoint pWaypoint)
    {
        _finishPoint = pWaypoint;
    }

    /// <summary>
    /// Linear scan for the node nearest the objective; on a tie the earlier node keeps the slot. An
    /// empty _waypoints list leaves _finishPoint unchanged. It also records the objective position
    /// that Update compares against.
    /// </summary>
    public void setFinishWaypoint()
    {
        if (_missionManager.MissionInfo.MissionType != eMission.freeride && _missionManager.MissionInfo.MissionType != eMission.drift && _missionManager.MissionInfo.MissionType != eMission.bills && _missionManager.MissionInfo.MissionType != eMission.velocity && _missionManager.MissionInfo.MissionType != eMission.race)
        {
            _objectivePosition = _missionManager.MissionInstance.GetObjetivePosition();

            float magnitude = float.MaxValue;
            foreach (GPSWaypoint waypoint in _waypoints)
            {
                float tempMag = Vector3.Distance(_objectivePosition, waypoint.transform.position);
                if (tempMag < magnitude)
                {
                    _finishPoint = waypoint;
                    magnitude = tempMag;
                }
            }
        }

    }

}
