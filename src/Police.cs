/*
 * Drives a police car that chases the player car using wheel colliders. Update finds the player
 * through Game.Instance. Within 90 units, it moves a single target waypoint onto the player and
 * clears _farCar once the target lies ahead. Beyond that range, it resets the car once to its
 * start pose with the rear wheels braked. While chasing, FixedUpdate steers and applies torque
 * toward the waypoint and updates engine RPM and gear. It stops and brakes whenever
 * _SemaphoreState is false or _CrashWithCar is true, flags that the raycast methods set.
 */
using UnityEngine;

public class Police : MonoBehaviour
{
	[SerializeField]
	private LayerMask TrafficLightsLayer;
	
	[SerializeField]
	private Vector3 _VehicleCenterOfMass = Vector3.zero;
	
	[SerializeField]
	private WheelCollider _FrontLeftWheel;
	[SerializeField]
	private WheelCollider _FrontRightWheel;
    [SerializeField]
	private WheelCollider _RearLeftWheel;
	[SerializeField]
	private WheelCollider _RearRightWheel;
	
	[SerializeField]
	private Transform _WheelFL;
	[SerializeField]
	private Transform _WheelFR;
    [SerializeField]
	private Transform _WheelRL;
	[SerializeField]
	private Transform _WheelRR;

	[SerializeField]
	private float _SteeringSharpness = 12f;

	[SerializeField]
	private float _EngineTorque = 600.0f;
	/// <summary>
	/// One spin angle is shared by all four wheel meshes, and each WheelAlign call advances it.
	/// </summary>
	private float _RotationValue = 0.0f; 
	[SerializeField]
	private float _MaxEngineRPM = 3000.0f;
	[SerializeField]
	private float _MinEngineRPM = 1000.0f;
	/// <summary>
	/// Indexed by _CurrentGear in Engine and FrontWheels, so it needs at least one entry.
	/// </summary>
	[SerializeField]
	private float[] _GearRatio;
	[SerializeField]
	private int _CurrentGear = 0;
	[SerializeField]
	private float _BrakePower;
    [SerializeField]
    private float ElBreak;

    [SerializeField]
    private float _EngineRPM;
	private float _InputSteer;
	private float _InputTorque;
	
	/// <summary>
	/// When false, FixedUpdate stops driving and brakes, just as it does for _CrashWithCar.
	/// </summary>
	private bool _SemaphoreState = true;
	
	[SerializeField]
	private Transform _ObjetiveWayPoint;
	
	[SerializeField]
	private bool _CrashWithCar = false;

	private Rigidbody _rigidBody;
	
	/// <summary>
	/// While true, FixedUpdate does nothing and Update resets the car once. It becomes false only
	/// when the player is close and roughly ahead.
	/// </summary>
	[SerializeField]
	private bool _farCar = true;
	
	[SerializeField]
	private float _carVelocity;
	[SerializeField]
	private float _carMagnitud;
	/// <summary>
	/// The closest distance seen during the current approach. It returns to 90 when the player
	/// leaves range, so the next approach starts fresh.
	/// </summary>
	[SerializeField]
	private float _PlayerCarDistance = 100.0f;
	[SerializeField]
	private float _distance;
	
	private Vector3 _initialPosition;
	/// <summary>
	/// The waypoint assigned in the inspector. When it is null, Reset destroys any waypoint created
	/// at runtime.
	/// </summary>
	private Transform _ObjetiveStartWayPoint;
	private Quaternion _initialRotation;
	private float _mass;
	private float _angularDrag;
	/// <summary>
	/// Frame counter that triggers a waypoint refresh about every 24 frames while the player is in
	/// range.
	/// </summary>
	private int _updatePosition = 0;

	[SerializeField]
	private Transform _Car;

    public float EngineTorque
    {
        get { return this._EngineTorque; }
        set { this._EngineTorque = value; }
    }

    [SerializeField]
    public float BrakePower {
        get {
            return this._BrakePower;
        }
        set {
            _BrakePower = value;
        }
    }

    // Use this for initialization
    void Start () 
	{
        // Start requires a Rigidbody on this object.
        _rigidBody = GetComponent<Rigidbody>();
        _mass = _rigidBody.mass;
        _angularDrag = _rigidBody.angularDrag;
		_initialPosition = transform.localPosition;
		_ObjetiveStartWayPoint = _ObjetiveWayPoint;
		_initialRotation = transform.rotation;
		// If _Car is not assigned in the inspector, Update finds it later and caches its rigidbody
		// then.
		if (_Car) _plCarRig = _Car.GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// Returns the car to its start pose and stops linear motion. The very large rear brake torque
	/// holds the car in place until chasing resumes.
	/// </summary>
	public void Reset()
	{
		transform.localPosition = _initialPosition;
		transform.rotation = _initialRotation;
		_rigidBody.velocity = Vector3.zero;
		_InputTorque = 0;
		// A waypoint created at runtime is destroyed only when there was none at start, so the
		// next chase creates a new one.
		if (!_ObjetiveStartWayPoint && _ObjetiveWayPoint) Destroy(_ObjetiveWayPoint.gameObject);
		_ObjetiveWayPoint = _ObjetiveStartWayPoint;
        _FrontLeftWheel.motorTorque = 0;
        _FrontRightWheel.motorTorque = 0;
        _FrontLeftWheel.steerAngle = 0;
        _FrontRightWheel.steerAngle = 0;
        _RearLeftWheel.brakeTorque = 80000000000;
        _RearRightWheel.brakeTorque =80000000000;
	}
	
	/// <summary>
	/// Makes Reset run once per stretch of time spent far away, instead of every frame.
	/// </summary>
	bool _reset = false;
    private Rigidbody _plCarRig;
    // Update is called once per frame
    void Update () 
	{
		if(_Car == null)
		{
			// The lookup repeats every frame until the game exposes a car controller.
			var cc = Game.Instance.CarController;
            if (cc)
            {
                _Car = cc.transform;
                _plCarRig = _Car.GetComponent<Rigidbody>(); 
            }
		}
		else 
		{
			_distance = Vector3.Distance(_Car.position, transform.position);
			
            if (_distance < 90.0f)
            {
                if (_PlayerCarDistance > _distance)
                {
                    _PlayerCarDistance = _distance;
                    CrateObjectiveWaipoint();
                }
                if (_updatePosition > 22)
                {
                    CrateObjectiveWaipoint();
                    _updatePosition = 0;
                }
                else
                {
                    _updatePosition++;
                }
                // The waypoint is taken into local space at the car's own height, so x is the
                // sideways offset and z the distance ahead.
                var vector = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
                float _turnDanger = vector.x;
                float _carDanger = vector.z;

                // Example: a waypoint 20 ahead and 3 to the side starts the chase and sets forward
                // speed to 8. The kick happens only on the frame _farCar is cleared.
                if (_carDanger > 0 && Mathf.Abs(_turnDanger) < 10)
                {
                    if (_farCar)
                    {
                        _farCar = false;
                        _rigidBody.velocity = transform.forward * 8;
                    }
                }
            }
            else
            {
                _PlayerCarDistance = 90.0f;
                _farCar = true;
            }
            
            
			

			if(!_farCar)
			{
                _reset = false;
				if(_ObjetiveWayPoint) 
				{
					
					// Wheel meshes follow their colliders only while a waypoint exists.
					// _carVelocity is updated after them, so the spin uses the previous frame's
					// speed.
					WheelAlign(_FrontLeftWheel, _WheelFL);
                    WheelAlign(_FrontRightWheel, _WheelFR);
					WheelAlign(_RearLeftWheel, _WheelRL);
                    WheelAlign(_RearRightWheel, _WheelRR);
					_carVelocity = _rigidBody.velocity.magnitude;
				}
				else {
					CrateObjectiveWaipoint();
				}
					
			}
			else
			{
				if(!_reset)
				{
					Reset();
					_reset = true;
				}
			}
			
		}
		
    }

    void FixedUpdate()
    {
        if (!_farCar)
        {

            //add a drag 
            _rigidBody.drag = _rigidBody.velocity.magnitude / 250.0f;

            if (_SemaphoreState && !_CrashWithCar)
            {
                if (_ObjetiveWayPoint)
                {
                    DriveToWaypoint();
                }
                Engine();
                ShiftGears();
                FrontWheels();
                RearWheels();

            }
            else
            {
                // Stopped state: no torque, wheels straight, 5% of the velocity lost each physics
                // step, and the rear wheels locked.
                _FrontLeftWheel.motorTorque = 0;
                _FrontRightWheel.motorTorque = 0;
                _FrontLeftWheel.steerAngle = 0;
                _FrontRightWheel.steerAngle = 0;
                _rigidBody.velocity *= .95f;
                _RearLeftWheel.brakeTorque = 80000000000;
                _RearRightWheel.brakeTorque = 80000000000;
            }
        }
    }

    //VEHICULO PIVOTES 
    void SetCarPivot()
    {
        // Applies the center of mass set in the inspector to the rigidbody.
        _rigidBody.centerOfMass = _VehicleCenterOfMass;
    }
    void ShiftGears()
    {

        // Both checks read the same _EngineRPM; only one of them can fire, since max and min RPM
        // differ.
        CheckGearUp();
        CheckGearDown();

    }
    
    void Engine()
    {
        // Example: front wheels at 500 and 520 rpm with a ratio of 4 give 510 × 4 = 2040 engine
        // RPM.
        _EngineRPM = ((_FrontLeftWheel.rpm + _FrontRightWheel.rpm) / 2) * (_GearRatio[_CurrentGear]);
    }
    
    //movimiento ruedas
    void FrontWheels()
    {
        // Torque equals engine torque divided by the gear ratio, times the input. Example: 600 / 4
        // × 15 = 2250 while cornering, when the input is 15.
        _FrontLeftWheel.motorTorque = ((_EngineTorque / (_GearRatio[_CurrentGear])) * (_InputTorque));
        _FrontRightWheel.motorTorque = ((_EngineTorque / (_GearRatio[_CurrentGear])) * (_InputTorque));
        // Steer angle in degrees is sharpness times input. Example: 12 × 0.5 = 6.
        _FrontLeftWheel.steerAngle = (_SteeringSharpness * (_InputSteer));
        _FrontRightWheel.steerAngle = (_SteeringSharpness * (_InputSteer));

    }
    void RearWheels()
    {
        _RearLeftWheel.brakeTorque = BrakePower;
        _RearRightWheel.brakeTorque = BrakePower;
    }
    
    void GearUp()
    {
        int _newGear = _CurrentGear;

        // Takes the first ratio in array order that keeps the left-front rpm below the maximum. If
        // none does, the current gear stays.
        for (int i = 0; i < _GearRatio.Length; i++)
        {
            if (_FrontLeftWheel.rpm * _GearRatio[i] < _MaxEngineRPM)
            {
                _newGear = i;
                break;
            }
        }


        _CurrentGear = _newGear;
    }

    void GearDown()
    {
        int _newGear = _CurrentGear;

        // Scans from the last ratio down and takes the first that keeps the left-front rpm above
        // the minimum. If none does, the current gear stays.
        for (int i = _GearRatio.Length - 1; i >= 0; i--)
        {
            if (_FrontLeftWheel.rpm * _GearRatio[i] > _MinEngineRPM)
            {
                _newGear = i;
                break;
            }
        }


        _CurrentGear = _newGear;
    }

    void CheckGearUp()
    {
        if (_EngineRPM >= _MaxEngineRPM)
        {
            GearUp();
        }
    }

    void CheckGearDown()
    {
        if (_EngineRPM <= _MinEngineRPM)
        {
            GearDown();
        }
    }

    void DriveToWaypoint()
    {
        
        // The same height-flattened local offset used in Update.
        Vector3 _directionToWayPoint = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));

        _carMagnitud = _directionToWayPoint.magnitude;
        //girar de acuerdo a la direccion del punto
        if (_carMagnitud > 25)
        {
            // Beyond 25 units, steering is the plain sideways share x / magnitude, in the range -1
            // to 1. Closer in, the gain is 1.2 when the target is mostly ahead (|z/x| > 0.66) and
            // 2.0 otherwise.
            _InputSteer = (_directionToWayPoint.x / _directionToWayPoint.magnitude) * 1.0f;
        }
        else if (Mathf.Abs(_directionToWayPoint.z / _directionToWayPoint.x) > .66)
        {
            // Example: a local target at (5, 0, 20) has a magnitude of about 20.6, under 25, and
            // |z/x| = 4, so steering is 5 / 20.6 × 1.2 ≈ 0.29.
            _InputSteer = (_directionToWayPoint.x / _directionToWayPoint.magnitude) * 1.200f;
        }
        else
        {
            _InputSteer = (_directionToWayPoint.x / _directionToWayPoint.magnitude) * 2.00f;
        }

        //trayectoria recta
		if (Mathf.Abs (_InputSteer) < 0.25f) {
			// Near-straight driving: torque is the forward share minus twice the steer, with
			// brakes off. Example: a forward share of 0.99 and a steer of 0.1 give 0.79. A target
			// behind gives negative torque.
			_InputTorque = ((_directionToWayPoint.z / _directionToWayPoint.magnitude) - (Mathf.Abs (_InputSteer) * 2));
			BrakePower = 0;
		}
		//curvas 
		else{
			
			// In curves, a car faster than 2.5 brakes at 4000 when the target is mostly ahead
			// (|z/x| > 0.9), and otherwise coasts. Torque is fixed at 15 in either case.
			if (_carVelocity > 2.5f && (Mathf.Abs(_directionToWayPoint.z/_directionToWayPoint.x) > .9f))
			{
				BrakePower = 4000;
			}
			else
			{
				BrakePower = 0;
			}
			_InputTorque = 15;
			 
		}
		
		// Within 8 units, the waypoint jumps to the player's current position again.
		if(_directionToWayPoint.magnitude < 8)
		{
            CrateObjectiveWaipoint();
		}
		else if(_directionToWayPoint.magnitude < 8 && _carVelocity>6)
		{
			BrakePower = 6000;
		}
	
	}

    /// <summary>
    /// Casts two angled rays from half a unit up: a 9-unit ray leaning to the car's right (+x) and
    /// a 4-unit ray leaning to its left. A car or AI inside the checked zone sets _CrashWithCar;
    /// otherwise the straight forward check runs. On the first ray, a traffic light sets
    /// _SemaphoreState from its state for this car, and any other hit clears both flags.
    /// </summary>
    void RayCastChecks()
    {
        Ray fowardLeft = new Ray(transform.position + Vector3.up * .5f, (transform.forward + transform.right * 0.3f));
        Ray fowardRight = new Ray(transform.position + Vector3.up * .5f, transform.forward - transform.right * 0.3f);
        RaycastHit hit;

        if (Physics.Raycast(fowardLeft.origin, fowardLeft.direction, out hit, 9, TrafficLightsLayer))
        {
            if (hit.transform.gameObject.tag == "AI" || hit.transform.gameObject.tag == "Car")
            {
                var pointA = transform.InverseTransformPoint(hit.transform.position);
                // Example: a car at local (3, 0, 5) blocks. One at (3, 0, 2) fails z > x and goes
                // to the forward check.
                if (pointA.x > 0 && pointA.x < 6 && pointA.z > pointA.x)
                {
                    Debug.DrawRay(fowardLeft.origin, fowardLeft.direction * 9, Color.red);
                    _CrashWithCar = true;
                }
                else
                {
                    FowardRaycastCheck();
                }
                return;
            }


            var trafficLights = hit.transform.gameObject.GetComponent<TrafficLightsHandler>();
            if (trafficLights)
            {
                _SemaphoreState = trafficLights.GetSemaphoreState(transform);
                if (_SemaphoreState)
                {

                    _CrashWithCar = false;
                }

            }
            else
            {
                _CrashWithCar = false;
                _SemaphoreState = true;
            }

            
        }
        //RAYCAST LEFT
        else if (Physics.Raycast(fowardRight.origin, fowardRight.direction, out hit, 4, TrafficLightsLayer))
        {
            if (hit.transform.gameObject.tag == "AI" || hit.transform.gameObject.tag == "Car")
            {
                var pointB = transform.InverseTransformPoint(hit.transform.position);
                // Example: a car at local (-2, 0, 6) blocks, because z > 4 and x > -4.
                if (pointB.z > 4 && pointB.x > -4)
                {
                    _CrashWithCar = true;
                    Debug.DrawRay(fowardRight.origin, fowardRight.direction * 4, Color.red);
                    
                }
                else
                {
                    FowardRaycastCheck();
                }
            }
            else
            {
            }

        }
        else
        {
            FowardRaycastCheck();

        }
    }

    void FowardRaycastCheck()
    {
        Ray fowardRay = new Ray(transform.position + Vector3.up * .5f, transform.forward);
        RaycastHit[] hits;

        // With fewer than two hits, both flags are cleared. RaycastAll returns hits in no
        // guaranteed order, so unless a blocking car breaks the loop, the last hit processed
        // decides the flags.
        if ((hits = Physics.RaycastAll(fowardRay.origin, fowardRay.direction, 9, TrafficLightsLayer)).Length > 1)
        {
			foreach(RaycastHit hit in hits) {
				
				if(hit.transform.gameObject != gameObject) {
					if (hit.transform.gameObject.tag == "AI" || hit.transform.gameObject.tag == "Car")
					{
						var pointC = transform.InverseTransformPoint(hit.transform.position);
						// Example: a car at local (2, 0, 5) is inside the zone (x > -5, x < z, z >
						// -1), so this car stops.
						if (pointC.x > -5 && pointC.x < pointC.z && pointC.z > -1)
						{
							_CrashWithCar = true;
							Debug.DrawRay(fowardRay.origin, fowardRay.direction * 9, Color.red);
							break;
						}
						else
						{
							_CrashWithCar = false;
							Debug.DrawRay(fowardRay.origin, fowardRay.direction * 9, Color.blue);
							
						}
					}
					else
					{
						
					}
				} 
				else {
					_CrashWithCar = false;
					_SemaphoreState = true;
					Debug.DrawRay(fowardRay.origin, fowardRay.direction * 10, Color.green);
				}
			}

        }
        else
        {
            _CrashWithCar = false;
            _SemaphoreState = true;
            Debug.DrawRay(fowardRay.origin, fowardRay.direction * 10, Color.green);
        }

    }
    
    void WheelAlign(WheelCollider _CorrespondingCollider, Transform wheel)
    {
        // Each call adds 36 × speed × deltaTime degrees. Example: speed 10 and dt 0.02 add 7.2. A
        // single subtraction keeps the angle below 360 for steps smaller than a full turn.
        _RotationValue += .1f * 360.0f * _carVelocity * Time.deltaTime;
        if (_RotationValue > 360.0f)
        {
            _RotationValue = _RotationValue - 360.0f;
        }
        // The mesh takes the collider's orientation, plus the spin about x and the steer angle
        // about y.
        wheel.eulerAngles = _CorrespondingCollider.transform.eulerAngles + new Vector3(_RotationValue, _CorrespondingCollider.steerAngle, 0);
    }

    /// <summary>
    /// Clears linear and angular motion and centres steering. It does nothing before Start has
    /// cached the rigidbody.
    /// </summary>
    public void setVelocityZero()
    {
        if(_rigidBody) {
			_rigidBody.velocity = Vector3.zero;
			_rigidBody.angularVelocity = Vector3.zero;
			_InputSteer = 0;
			
		}
    }

    public void setFarCar(bool pValue)
    {
    }

    /// <summary>
    /// Moves the single target waypoint onto the player car's position, creating an empty
    /// GameObject for it the first time. While chasing, if the old target was more than 15 units
    /// away, the car turns to face the new one at once. On a random half of calls, it then nudges
    /// speed: +4 forward if the player is faster, or -1 forward if the old target was under 7 ahead
    /// and the player moves faster than 10.
    /// </summary>
    void CrateObjectiveWaipoint()
    {
        Vector3 _directionToWayPoint;
        
        if(_ObjetiveWayPoint) {
			// This offset is measured before the waypoint moves, so the later checks use the old
			// target.
			_directionToWayPoint = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));

			_ObjetiveWayPoint.transform.position = _Car.transform.position;
			if(!_farCar && _directionToWayPoint.magnitude > 15) {
				transform.LookAt(_ObjetiveWayPoint);
			}
		}
        else
        {
            var _go = new GameObject();
            _go.transform.position = _Car.transform.position;
            _ObjetiveWayPoint = _go.transform;
            _directionToWayPoint = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
        }


        // The integer Random.Range returns 0 or 1, so each branch runs on half of the calls.
        int rnd = Random.Range(0, 2);

        if (rnd == 1)
        {
            // Requires _plCarRig to be set, which means the player car needs a Rigidbody.
            if (_plCarRig.velocity.magnitude > _rigidBody.velocity.magnitude && !_farCar)
            {
                // The car is faster than the police so are behind him, lets catch up
                _rigidBody.velocity += transform.forward * 4;
            }
            else if (_directionToWayPoint.z < 7 && !_farCar)
            {
                //slower than the police.. looks like is stucked...
                if (_plCarRig.velocity.magnitude > 10)
                {
                    _rigidBody.velocity -= transform.forward;
                }
            }
        }

    }

}
