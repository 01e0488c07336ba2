/*
 * Drives an AI car along the RaceCarWayPoints route by writing steering, throttle, brake and gear
 * values into the CarController's controls each frame. Init waits for a mission instance and a
 * waypoint set, then targets the first waypoint. Once within 10 units of its target, Update moves
 * on to the next waypoint. It then drives, or, after SetFinished, brakes to a halt in neutral.
 * Driving switches between a forward mode, which brakes for sharp corners, slides and walls, and a
 * reverse-out mode entered when something blocks the nose at low speed. SetAyuda replaces corner
 * braking with extra physics forces that pull the car round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarRace : MonoBehaviour
{
    private LayerMask _layerCollidable;
    private CarControls _controls;
    private CarController _carController;
    private RaceCarWayPoints _waypoints;
    private Transform _waypoint;
    /// <summary>
    /// Distance in world units from the car to _waypoint, refreshed each active frame.
    /// </summary>
    private float _distWaypoint;
    private int _waypointIndex;

    private Transform _nextWaypoint;
    private bool _goBack;
    [SerializeField]
    private float _waypointAngle;
    /// <summary>
    /// Eased towards 0 or 1 each frame and written to the controls only when AutoReverse is on.
    /// </summary>
    private float _throttle = 1f;
    private bool _autoReverse;
    private float _brake;
    private float _steer;

    private bool _initiated;
    /// <summary>
    /// Stays false until CarController.GetCanShift returns true, and Wait is what checks it.
    /// </summary>
    private bool _active;
    private bool _finished;
    [SerializeField]
    private bool _ayuda;
    private float _timeLap;
    private CarUpgrades _carupgrades;
    /// <summary>
    /// Seconds left of braking in reverse-out mode.
    /// </summary>
    private float _backtimer;
    private float _slip;
    [SerializeField]
    private float MaxAngleFactor = 0.35f;
    [SerializeField]
    private float MaxVelFactor = 0.35f;
    [SerializeField]
    private float MaxSlipFactor = 3;
    /// <summary>
    /// Look-ahead length for obstacle checks: half the collider length plus 1, so a 4-unit-long car
    /// looks 3 units ahead.
    /// </summary>
    private float _distCarDetection;

    private void Start()
    {
        StartCoroutine(Init());
    }


    private IEnumerator Init()
    {
        // Polls once per frame; Update does nothing until _initiated is set at the end of this
        // coroutine.
        while (Game.Instance.MissionManager.MissionInstance == null)
        {
            yield return null;
        }
        _carController = GetComponent<CarController>();
        _carupgrades = GetComponent<CarUpgrades>();
        _waypoints = FindObjectOfType<RaceCarWayPoints>();
        while (FindObjectOfType<RaceCarWayPoints>() == null)
        {
            yield return null;
        }
        _waypoints = FindObjectOfType<RaceCarWayPoints>();
        // Starting at -1 makes SetNextWayPoint move to index 0 and measure its angle from a point
        // one unit behind the car.
        _waypointIndex = -1;
        SetNextWayPoint();

        // Throttle input starts at 0 and stays there until SetPrepared raises it.
        if (_controls == null)
        {
            _controls = _carController.Controls;
            _autoReverse = _carController.AutoReverse;
            _controls.throttleInput = 0;
        }
        _initiated = true;
        _distCarDetection = _carController.GetCollider().size.z*0.5f + 1;
        _layerCollidable = _carController.LayerCollidable;
    }

    public void SetRubberBandingValue(float value)
    {
        _carupgrades.SetRubberBandingValue(value);
    }

    // Update is called once per frame
    void Update()
    {
        if (_initiated)
        {
            if (_active && _waypoint != null)
            {
                _distWaypoint = Vector3.Distance(_waypoint.position, transform.position);
                // The new target is chosen before Drive runs, so steering in this frame already
                // aims at it.
                if (_distWaypoint < 10)
                {
                    SetNextWayPoint();
                }

                if (!_finished)
                {
                    Drive();
                    _timeLap += Time.deltaTime;
                }
                else
                {
                    Finish();
                }

                CheckOnTop();
            }
            else
            {
                // Wait reads _active from GetCanShift, so driving starts on the frame after
                // shifting is allowed.
                Wait();
            }
        }
    }

    public void SetPrepared()
    {
        _controls.throttleInput = 1f;
    }
    public void SetFinished()
    {
        _finished = true;
    }

    /// <summary>
    /// Brakes while the car is faster than 1 km/h, then releases the brake and keeps neutral gear.
    /// </summary>
    private void Finish()
    {
        _controls.steerInput = 0;
        _controls.throttleInput = 0;
        if (_carController.VeloKmh > 1)
            _controls.brakeInput = 1;
        else
            _controls.brakeInput = 0;
        _controls.gearInput = "N";
        // When GetCanShift turns false, Update calls Wait instead of this method.
        _active = _carController.GetCanShift();
    }

    private void Wait()
    {
        _controls.steerInput = 0;
        _controls.gearInput = "N";
        _active = _carController.GetCanShift();
    }

    private void Drive()
    {
        if (_goBack)
        {
            DriveBack();
        }
        else
        {
            DriveForward();
        }

    }

    /// <summary>
    /// Each time the look-ahead finds something, the timer is reset to 1 s and the brake is held.
    /// One second after the path clears, the throttle returns to 1. The mode ends on the first
    /// frame that the timer is 0 and speed is under 5 km/h.
    /// </summary>
    private void DriveBack()
    {
        _backtimer -= Time.deltaTime;

        if (_backtimer < 0)
        {
            _backtimer = 0;
        }

        if (_backtimer > 0)
        {
            _throttle = 0f;
            _brake = 1;
        }
        else
        {
            _throttle = 1f;
            _brake = 0;
        }

        if (CheckAnyObjectCollision(transform.position + Vector3.up * 1.25f, transform.forward, _distCarDetection))
        {
            _backtimer = 1;
        }

        if (_carController.VeloKmh < 5 && _backtimer == 0)
        {
            _goBack = false;
        }
        _controls.steerInput = 0;

        // Throttle, brake and gear are written only when the controller has AutoReverse; the
        // steering is zeroed either way.
        if (_autoReverse)
        {
            _controls.throttleInput = _throttle;
            _controls.brakeInput = _brake;
            _controls.gearInput = "D";
        }


    }

    private void DriveForward()
    {
        bool carcollision = CheckAnyObjectCollision(transform.position + Vector3.up * 1.25f, transform.forward, _distCarDetection);
        // Blocked and below 5 km/h switches to reverse-out mode. In that frame Throttle and Turn
        // are skipped, so the previous inputs stay.
        if (carcollision && _carController.VeloKmh < 5)
        {
            _goBack = true;
        }
        else
        {
            Throttle();
            Turn();
        }
    }

    private void Throttle()
    {

        Vector3 dir = new Vector3(transform.forward.x, 0, transform.forward.z);
        // The wall check reaches farther at speed: 100 km/h gives a 20-unit cast.
        bool wallcollision = CheckWallCollision(transform.position + Vector3.up * 1.25f, dir, _carController.VeloKmh * 0.2f);

        // 1 - angle/180 turns the waypoint angle into a corner factor: straight on (180°) gives 0,
        // and a 36° hairpin gives 0.8.
        float angle = 1 - (_waypointAngle / 180f);
        float velocity = Mathf.Clamp01(_carController.VeloKmh / 300);

        bool breakBool = false;
        if (!_ayuda)
        {
            // With the defaults, braking happens at waypoint angles under 117° above 105 km/h, or
            // under 54° above 52.5 km/h.
            if (angle > MaxAngleFactor && velocity > MaxVelFactor)
            {
                breakBool = true;
            }
            if (angle > MaxAngleFactor * 2 && velocity > MaxVelFactor * 0.5f)
            {
                breakBool = true;
            }
        }
        if (_ayuda)
        {

            _slip = _carController.GetLateralSlip();

            // A sideways push along the car's right axis, scaled by slip magnitude, steering input
            // and mass. It is applied only when its direction differs from the velocity direction
            // (unit vectors more than 0.5 apart) and slip and steering share a sign.
            Vector3 pullingCenterForce = transform.right * Mathf.Abs(_slip) * 10f * _controls.steerInput * _carController.CarRigidbody.mass;
            if (Vector3.Distance(pullingCenterForce.normalized, _carController.CarRigidbody.velocity.normalized) > 0.5f &&
                Mathf.Sign(_slip) == Mathf.Sign(_controls.steerInput))
            {
                _carController.CarRigidbody.AddForce(pullingCenterForce);
                Debug.DrawRay(transform.position + Vector3.up * 1.25f, pullingCenterForce * 0.1f, Color.blue);
            }

            Vector3 frontPos = transform.position + transform.forward* 5;
            // Yaw torque grows with the distance from a point 5 units ahead of the car to the
            // waypoint, times steering input and a tenth of the mass.
            Vector3 turningForce = Vector3.up * Vector3.Distance(_waypoint.position, frontPos)* _controls.steerInput*_carController.CarRigidbody.mass*0.1f;
            _carController.CarRigidbody.AddTorque(turningForce);
        }
        else
        {
            // Without the help mode, a front lateral slip above MaxSlipFactor (3 by default)
            // forces braking.
            _slip = _carController.GetFrontLateralSlip();
            if (_slip > MaxSlipFactor)
            {
                breakBool = true;
            }
        }
        if (wallcollision)
        {
            breakBool = true;
        }
        if (breakBool)
        {
            _throttle = 0;
            _brake = 1;
        }
        else
        {
            // Lerp with Time.deltaTime closes about 1/60 of the gap per frame at 60 fps, so the
            // throttle eases off during a slide of more than 1 and eases back on otherwise.
            if (Mathf.Abs(_carController.GetLateralSlip()) > 1f)
            {
                _throttle = Mathf.Lerp(_throttle, 0, Time.deltaTime);
            }
            else
            {
                _throttle = Mathf.Lerp(_throttle, 1, Time.deltaTime);
            }
            _brake = 0;
        }
        if (breakBool)
        {
            Debug.DrawRay(transform.position + Vector3.up * 1.25f, dir * _carController.VeloKmh * 0.2f, Color.red);
        }
        else
        {
            Debug.DrawRay(transform.position + Vector3.up * 1.25f, dir * _carController.VeloKmh * 0.2f, Color.white);
        }

        if (_autoReverse)
        {
            _controls.throttleInput = _throttle;
            _controls.brakeInput = _brake;
            _controls.gearInput = "D";
        }


    }

    private void Turn()
    {
        bool carcollision = CheckOtherCarCollision(transform.position + Vector3.up * 1, transform.forward, _distCarDetection);
        bool right = true;
        // Points one unit to the car's right and left are compared, and the one nearer the
        // waypoint gives the steering side.
        float waypointDistRight = Vector3.Distance(transform.position + transform.right, _waypoint.position);
        float waypointDistLeft = Vector3.Distance(transform.position - transform.right, _waypoint.position);
        if (waypointDistRight < waypointDistLeft)
        {
            right = true;
        }
        else
        {
            right = false;
        }
        // The angle runs from 0 to 180, so steer = angle/90 gives 0.5 at 45° and more than 1
        // beyond 90°.
        float angleForward = Vector3.Angle(transform.forward, Vector3.Normalize(_waypoint.position - transform.position));

        if (!carcollision)
        {
            _steer = angleForward / 90f;
        }
        else
        {
            right = Vector3.Distance(_waypoint.transform.position, _waypoint.transform.position + transform.right) > Vector3.Distance(_waypoint.transform.position, _waypoint.transform.position - transform.right);
            // With another car ahead, the angle-based value is replaced by a gentle 0.1 steer.
            _steer = 0.1f;
        }

        if (right)
        {
            // A factor of deltaTime*15 closes a quarter of the gap per frame at 60 fps.
            _controls.steerInput = Mathf.Lerp(_controls.steerInput, _steer, Time.deltaTime * 15);
        }
        else
        {
            _controls.steerInput = Mathf.Lerp(_controls.steerInput, -_steer, Time.deltaTime * 15);
        }
    }

    /// <summary>
    /// Sphere of radius 1 on the collidable layers. Triggers and objects tagged "Car" do not count,
    /// and since only the first hit is checked, a car in front hides a wall behind it.
    /// </summary>
    private bool CheckWallCollision(Vector3 pPosition, Vector3 pDir, float pDist)
    {
        bool coll = false;
        RaycastHit Hit;
        Ray ray = new Ray(pPosition, pDir);
        if (Physics.SphereCast(pPosition, 1, pDir, out Hit, pDist, _layerCollidable))
        {
            if (!Hit.collider.isTrigger && Hit.transform.tag!="Car")
            {
                coll = true;
            }
        }

        return coll;
    }
    /// <summary>
    /// Same cast as CheckWallCollision, but any non-trigger hit counts, cars included.
    /// </summary>
    private bool CheckAnyObjectCollision(Vector3 pPosition, Vector3 pDir, float pDist)
    {
        bool coll = false;
        RaycastHit Hit;
        Ray ray = new Ray(pPosition, pDir);
        if (Physics.SphereCast(pPosition, 1, pDir, out Hit, pDist, _layerCollidable))
        {
            if (!Hit.collider.isTrigger)
            {
                coll = true;
            }
        }

        return coll;
    }

    /// <summary>
    /// No layer mask, so every layer is hit. Only the first hit is checked, and it counts only if
    /// tagged "Car".
    /// </summary>
    private bool CheckOtherCarCollision(Vector3 pPosition, Vector3 pDir, float pDist)
    {
        bool coll = false;
        RaycastHit Hit;
        Ray ray = new Ray(pPosition, pDir);
        if (Physics.SphereCast(pPosition, 1, pDir, out Hit, pDist))
        {
            if (Hit.transform.tag == "Car")
            {
                coll = true;
            }
        }

        return coll;
    }

    private void CheckOnTop()
    {
        // True when the car tilts past 45° about either horizontal axis or is upside down, since a
        // negative up.y is below any absolute value.
        if (Mathf.Abs(transform.up.x) > transform.up.y ||
            Mathf.Abs(transform.up.z) > transform.up.y)
        {
            _carController.AutoRotate();
        }
    }

    private void SetNextWayPoint()
    {
        Vector3 waypointBackpos;
        // The back point is the waypoint just left, except when the old index is -1 or 0, where a
        // point one unit behind the car is used.
        if (_waypointIndex > 0)
        {
            waypointBackpos = _waypoint.position;
        }
        else
        {
            waypointBackpos = transform.position - transform.forward;
        }
        _waypointIndex++;

        // Wrapping past the last waypoint starts a new lap, so the lap timer resets.
        if (_waypointIndex >= _waypoints.GetWaypointCount())
        {
            _timeLap = 0;
            _waypointIndex = 0;
        }
        _waypoint = _waypoints.GetWaypoint(_waypointIndex);
        Vector3 waypointpos = transform.position;
        if (_waypoint != null)
        {
            waypointpos = _waypoint.position;
        }
        _nextWaypoint = _waypoints.GetWaypoint(_waypointIndex + 1);
        Vector3 waypointfwdpos = _nextWaypoint.position;

        // The angle comes from the arccos of the dot product of the two unit vectors: a straight
        // line gives 180° and a square turn gives 90°.
        _waypointAngle = Mathf.Acos(Vector3.Dot(Vector3.Normalize(waypointBackpos - waypointpos),
                                                Vector3.Normalize(waypointfwdpos - waypointpos))) * 180 / Mathf.PI;
    }

    /// <summary>
    /// Switches Throttle to its help branch; nothing in this class switches it back.
    /// </summary>
    public void SetAyuda()
    {
        _ayuda = true;
    }


}
