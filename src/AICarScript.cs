/*
 * Drives one traffic car along a chain of WayPoint transforms and moves it between three modes.
 * Until a crash it has no Rigidbody and is moved by setting its transform. Near the player it
 * steers and brakes every frame from raycast probes; as a far car it jumps forward once every
 * sixteen frames. setCollision or addRigidbody attach a Rigidbody for crash physics, and after the
 * recovery timer in Update, restartCar removes it again. CarSpawner and CarReposition call Reset,
 * restartCar and setWayPoint to recycle the car, and hasCollided reports each car-to-car hit once.
 */
using UnityEngine;


public class AICarScript : MonoBehaviour {
	
	/// <summary>
	/// Mask for every probe except checkFrontWalls; the probes that look for "AI" tagged hits can
	/// only find them on layers in this mask.
	/// </summary>
	[SerializeField]
	private LayerMask TrafficLightsLayer;
	
	/// <summary>
	/// Wheel meshes that WheelAlign spins to match the distance travelled.
	/// </summary>
	[SerializeField]
	private GameObject _WheelF;
	[SerializeField]
	private GameObject _WheelR;
	
	/// <summary>
	/// Current target. moveTheCar steers toward it and replaces it with GetNextWaypoint once it is
	/// within reach.
	/// </summary>
	[SerializeField]
	private Transform _ObjetiveWayPoint;
	/// <summary>
	/// Holds a Rigidbody only while crash physics run: Start destroys the one on the object, and
	/// setCollision or addRigidbody create a new one.
	/// </summary>
	private Rigidbody _rigidBody;
	
	[SerializeField]
    private float _carMagnitud;
	
	[SerializeField]
    private float _velocityMultiplier = 1.0f;
	
	[SerializeField]
    private float _turnMultiplier = 4f;

    [SerializeField]
    private bool _CrashWithCar;

    [SerializeField]
    private bool _CrashWithWall;
	
	[SerializeField]
	private float _carMagnitudX , _carMagnitudZ;
	
	/// <summary>
	/// Captured in Start, together with the rotation and first waypoint below, so that Reset can
	/// return the car to its spawn.
	/// </summary>
	private Vector3 _initialPosition;

    private Transform _ObjetiveStartWayPoint;
	private GameObject _WaypointContainer;
    private Quaternion _initialRotation;
    private CarSpawner _carManager;
    /// <summary>
    /// Angular drag of the Rigidbody destroyed in Start, reapplied to each Rigidbody added later.
    /// </summary>
    private float _angularDrag;

    [SerializeField]
    private bool _isBillsCar;
    /// <summary>
    /// Set by moveAwey; blocks far-mode movement until restartCar clears it.
    /// </summary>
    private bool _farCrash;
    private bool _SemaphoreState = true;
    private Vector3 _lastPos;
    private Transform _shadow;
	
	public bool IsBillsCar
	{
		get { return _isBillsCar; }
		set { _isBillsCar = value; }
	}
	
	
	
	// Use this for initialization
	void Start () {
		_rigidBody = GetComponent<Rigidbody>();
	  	// The drag is read before the Rigidbody is removed because it is lost with the component;
	  	// without a Rigidbody the car is driven by its transform alone.
	  	_angularDrag = _rigidBody.angularDrag;
		Destroy(_rigidBody);
		_initialPosition = transform.localPosition;
		 _ObjetiveStartWayPoint = _ObjetiveWayPoint;
        _initialRotation = transform.rotation;
		if (_ObjetiveWayPoint)
		{
                // Requires the start waypoint to have a parent.
                _WaypointContainer = _ObjetiveWayPoint.transform.parent.gameObject;
		}

        // The aux copies are the live speed and turn rates that braking and acceleration change;
        // the serialized values stay as the targets.
        _auxVelocityMultiplier = _velocityMultiplier;
        _auxTurnMultiplier = _turnMultiplier;

        _collisionWithCar = false;


    }

        /// <summary>
        /// Searches every WayPoint in the scene for the nearest one ahead. A candidate must be
        /// closer than the best so far, starting at 100. In car space its z must be positive and
        /// greater than its x, so points off to the right at a shallow angle are skipped. The first
        /// accepted one under 40 away ends the search; for example, a waypoint 30 ahead ends it at
        /// once. If none qualifies, the current waypoint stays.
        /// </summary>
        void getWaypoint()
    {
        WayPoint[] waypoints = FindObjectsOfType<WayPoint>();

        float lastDistance = 100;
        foreach (var myWaypoint in waypoints)
        {
            float distance =Vector3.Distance(transform.position, myWaypoint.transform.position);
            if (distance < lastDistance)
            {
                Vector3 relativePoint =
                    transform.InverseTransformPoint(myWaypoint.transform.position);

                if (relativePoint.z > relativePoint.x && relativePoint.z > 0)
                {
                    _ObjetiveWayPoint = myWaypoint.transform;
                    lastDistance = distance;
                    if (lastDistance < 40)
                        return;
                }
            }
        }
    }
	
    /// <summary>
    /// Restores the spawn pose and first waypoint, then slides the car along its forward axis by a
    /// random -5.5 to 10. If the start waypoint is then more than 90 ahead, the car backs up
    /// another 10; if it lies behind, it backs up 5. The wall stop and collision timer are cleared,
    /// while InCollision and any Rigidbody stay as they are.
    /// </summary>
    public void Reset()
    {
        transform.localPosition = _initialPosition;
        transform.rotation = _initialRotation;
		_ObjetiveWayPoint = _ObjetiveStartWayPoint;
        transform.position = transform.position + transform.forward * Random.Range(-5.5f, 10f); 
        Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
		if( targetPosition.z > 90)
		{
			transform.position = transform.position + transform.forward * -10f;
		}
		else if( targetPosition.z < 0 )
		{
			transform.position = transform.position + transform.forward * -5f;
		}

        _CrashWithWall = false ;
        
        InCollisionTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
		// The car stays idle until the player's CarController exists. On first finding it, the car
		// enters near mode and picks the closest waypoint ahead.
		if(_Car == null)
		{
			CarController ccar = Game.Instance.CarController;
			if(ccar)
			{
				_Car = ccar.transform;
				setFarCar(false);
				getWaypoint();
			}
			
		}
		else
		{
		
			// Time nearly paused or a wall hit from checkFrontWalls freezes the car; only Reset or
			// restartCar clear the wall flag.
			if (Time.timeScale > 0.1f && !_CrashWithWall)
			{
				if (!InCollision)
				{
						if (!_farCar)
						{
							// During prevention the probes are skipped, so the car can drive past
							// whatever stopped it.
							if (!_inPrevention)
							{
								RayCastChecks();
								checkFrontWalls();
							}


							// Braking: the live speed falls 10% per frame and snaps to 0 below
							// 0.1. From 1.0 it reaches 0 on the 22nd frame, since 0.9^22 ≈ 0.098.
							// The prevention timer only runs while the car is stopped.
							if (_CrashWithCar)
							{
								_auxVelocityMultiplier *= 0.9f;
                                if(_auxVelocityMultiplier < 0.1)
                                {
                                    _auxVelocityMultiplier = 0;
                                }
								_inPreventionTimer += Time.deltaTime;

							// After 2 seconds stopped, the right-hand probe decides. An "AI" car
							// on the right keeps the stop and ends prevention. Any other hit, with
							// the waypoint still ahead, releases the stop and enters prevention. A
							// miss changes nothing.
							if(_inPreventionTimer > 2)
							{
                                    RaycastHit hit;
									
									Ray ray = new Ray(transform.position + Vector3.up*0.5f, transform.forward + transform.right*0.3f);
									if (Physics.Raycast (ray.origin, ray.direction,out hit, 7, TrafficLightsLayer.value)) 
									{
										if(hit.transform.gameObject.tag == "AI" )
										{
											if(transform.InverseTransformPoint (hit.transform.position).x > 0)
											{
												Debug.DrawRay (ray.origin, ray.direction * 7 , Color.grey);
												_CrashWithCar = true;
												if(_inPrevention)
                                                {
													_inPrevention = false;
													_inPreventionTimer = 0;
												}
												
											} else {
												Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
                                                if ( targetPosition.z > 0)
												{
													_CrashWithCar = false;
													_inPrevention = true;
												}
												Debug.DrawRay (ray.origin, ray.direction * 7 , Color.magenta);
                                                _inPreventionTimer = 0;
                                            }
										} else {
											Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
											if( targetPosition.z > 0)
											{
												_CrashWithCar = false;
												_inPrevention = true;
												Debug.DrawRay (ray.origin, ray.direction * 7 , Color.magenta);
                                                _inPreventionTimer = 0;
                                            }
										}
									}
									// After 5 seconds stopped, the stop is released whenever the
									// waypoint is still ahead, whatever the probe saw.
									if(_inPreventionTimer > 5)
									{
										Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
										if( targetPosition.z > 0)
										{
											_inPrevention = false;
                                            _inPreventionTimer = 0;
                                            _CrashWithCar = false;
											
										}
										
									}
							}
						}
						else if (!_isBillsCar)
						{
                            // Acceleration for normal cars. From 0 the speed restarts at 0.05 and
                            // grows 1.5% per frame, capped at _velocityMultiplier. Going from 0.05
                            // to 1.0 takes about 202 frames (ln 20 / ln 1.015), so the time taken
                            // depends on frame rate.
                            if (_auxVelocityMultiplier < _velocityMultiplier)
							{
								if (_auxVelocityMultiplier == 0)
							{
									_auxVelocityMultiplier = 0.05f;
							}
								_auxVelocityMultiplier *= 1.015f;
							}
							else if (_auxVelocityMultiplier > _velocityMultiplier)
							{
								_auxVelocityMultiplier = _velocityMultiplier;
							}
						}
						else
						{
							// The bills car takes its target speed at once; moveTheCar sets that
							// target from the player distance.
							_auxVelocityMultiplier = _velocityMultiplier;
                            
                        }
                    }
					else
					{
                        // Far cars only count frames here; moveTheCar acts on the count.
                        _updatePosition ++;
					}
						
						moveTheCar();

					}
					else
					{
						// While InCollision is set, all driving is suspended and this timer drives
						// recovery.
						InCollisionTimer += Time.deltaTime;
						
						// After 3.5 seconds of crash physics the car returns to driving if it is
						// over 170 from the player or its Z tilt is under 10 degrees either way (Euler
						// angles run 0 to 360, so a tilt of -5 reads 355).
						if (InCollisionTimer > 3.5)
						{
							
							if (Vector3.Distance(transform.position, _Car.transform.position) > 170)
							{
								restartCar();
							}
							else if (transform.eulerAngles.z < 10 || transform.eulerAngles.z > 350)
							{
								
								if (transform.eulerAngles.z > -10)
								{
									restartCar();
								}
							}
							// The timer restarts whether or not the car recovered, so a car still
							// tipped over goes through settling again and is rechecked 3.5 seconds
							// later.
							InCollisionTimer = 0;
							if(_inPrevention)
							{
								_inPreventionTimer = 0;
								_inPrevention = false;
							}
						}
						else if (InCollisionTimer > 1)
						{
							
							
							// Between 1 and 3.5 seconds the car is pushed to settle. Horizontal
							// velocity loses 10% per frame, upward velocity is almost cancelled,
							// and downward velocity grows 25% per frame.
							if (_rigidBody.velocity.y > 0)
							{
								_rigidBody.velocity = new Vector3(_rigidBody.velocity.x * 0.9f, _rigidBody.velocity.y * 0.001f, _rigidBody.velocity.z * 0.9f);
							}
							else
							{
								_rigidBody.velocity = new Vector3(_rigidBody.velocity.x * 0.9f, _rigidBody.velocity.y * 1.25f, _rigidBody.velocity.z * 0.9f);
							}
							
						}
					}
				}
				
		}
	}
	
	
	
	private void moveTheCar(){
		
		if(_farCar)
		{
			// Far mode moves in one jump every 16 frames. The car faces the waypoint and advances
			// 156.25 times this frame's delta time. At a steady frame rate that averages 156.25 /
			// 16 ≈ 9.8 units per second, close to the 10 per second of near mode at speed 1.
			if( _updatePosition > 15 && _ObjetiveWayPoint && !_farCrash)
			{
				Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));
				
				transform.LookAt(_ObjetiveWayPoint);
				
				transform.localPosition = transform.localPosition + transform.forward * 156.25f * Time.deltaTime;
                
                // The distance was measured before the jump, so the waypoint advances when it was
                // under 3 away at the start of this step.
                if(targetPosition.magnitude < 3  )
                {
                    _ObjetiveWayPoint = _ObjetiveWayPoint.GetComponent<WayPoint>().GetNextWaypoint();
                    transform.LookAt(_ObjetiveWayPoint);
                }
				_updatePosition = 0;
				
				// A far car that lands within 3.5 of another "AI" or "Car" object, less than 2 to
				// either side, is sent away by moveAwey; the object of its own Collisionador is
				// excluded.
				Collider[] colliders = Physics.OverlapSphere(transform.position , 3.5f);
				foreach (var collision in colliders)
				{
					if(collision.gameObject != _collisionador.gameObject && !collision.isTrigger)
					{
						if(collision.transform.gameObject.tag == "AI" || collision.transform.gameObject.tag == "Car")
						{
							Vector3 targetDirecction = Vector3.zero;
							targetDirecction = transform.InverseTransformPoint(collision.transform.position);
							if(Mathf.Abs(targetDirecction.x) < 2f  )
							{
								
								moveAwey();
								break;
							}
						}
					}
				}
			}
		}
		else
		{
			if( _ObjetiveWayPoint)
			{
    
            Vector3 targetPosition = transform.InverseTransformPoint(new Vector3(_ObjetiveWayPoint.position.x, transform.position.y, _ObjetiveWayPoint.position.z));

		    // Turning is scaled by the live speed, so a stopped car does not rotate. With turn 4,
		    // speed 1 and 0.02 s frames, each frame closes 8% of the remaining angle.
		    float step = _auxTurnMultiplier * Time.deltaTime;

            Vector3 vectorToTarget = _ObjetiveWayPoint.position - transform.position;
            Quaternion targetRotation = Quaternion.LookRotation(vectorToTarget);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, step * _auxVelocityMultiplier);
			
			// Forward speed is 10 units per second times the live speed.
			transform.Translate(Vector3.forward * (10* _auxVelocityMultiplier) * Time.deltaTime);
            // A waypoint within 4 on the flat plane advances the target. A waypoint that has
            // fallen behind without being reached stops the car, and the 2 and 5 second release
            // steps in Update take over.
            if (targetPosition.magnitude < 4)
            {
				_ObjetiveWayPoint = _ObjetiveWayPoint.GetComponent<WayPoint>().GetNextWaypoint();
			}
            else if(targetPosition.z < 0)
            {
                _CrashWithCar = true;
            }
            WheelAlign();
        }
		}
		// Bills car target speed from distance d to the player. Over 100 it is 0.01; above 5 up to
		// 100 it is 3 - d/100 (d = 50 gives 2.5); at 5 or less it is 8 - d (d = 2 gives 6).
		if(_isBillsCar)
		{
			float distance = Vector3.Distance(transform.position , _Car.transform.position);
			if(distance > 100f)
			{
				_velocityMultiplier = 0.01f;
			}
			else if(distance > 5)
			{
				_velocityMultiplier = 3- distance / 100;
			}
			else
			{
				_velocityMultiplier = 8- distance;
			}
		}
	}
	
	private void FixedUpdate()
	{
	}
	
	private void GetWayPoints()
	{
        Transform[] objs = _WaypointContainer.GetComponentsInChildren<Transform>();
		int init =0;
        int i=0;
        for (; init < objs.Length; init++)
        {
			Transform myTransform = objs[init];
            if ( myTransform != _WaypointContainer.transform)
			{
                if (i==0) _ObjetiveWayPoint = objs[init];
                i++;
            }
        }
    }

    /// <summary>
    /// Two angled probes start 0.5 above the car: one 7 long aimed right of forward, and one 3 long
    /// aimed left that is cast only if the right probe misses. An "AI" car inside the right probe's
    /// box (x 0.75 to 5.5, z over 1.5) or the left probe's box (x -1 to -0.5, z over 4.2) stops the
    /// car. Other "AI" hits fall through to the forward probe. On the right probe a traffic light
    /// sets the stop and any other hit clears it; a non-"AI" hit on the left changes nothing.
    /// </summary>
    void RayCastChecks()
    {
        RaycastHit hit;

		Ray ray = new Ray(transform.position + Vector3.up*0.5f, transform.forward + transform.right*0.3f);
        Ray ray2 = new Ray(transform.position + Vector3.up*0.5f, transform.forward - transform.right*0.3f);

		if (Physics.Raycast (ray.origin, ray.direction,out hit, 7, TrafficLightsLayer.value)) 
		{
			if(hit.transform.gameObject.tag == "AI" )
			{
				Vector3 targetPoint = transform.InverseTransformPoint(hit.transform.position);
				if(targetPoint.x > 0.75f && targetPoint.x < 5.5f && targetPoint.z > 1.5f)
				{
					Debug.DrawRay (ray.origin, ray.direction * 7 , Color.red);
					_CrashWithCar = true;
				}
				else
				{
					FowardRaycastCheck();
				}
				
			} 
			else if( hit.transform.gameObject.GetComponent<TrafficLightsHandler>() )
			{
				_SemaphoreState = hit.transform.gameObject.GetComponent<TrafficLightsHandler>().GetSemaphoreState(transform);
				// A red light stops the car as a car ahead would; a green light clears the stop.
				_CrashWithCar = !_SemaphoreState;
				
			}
			else
			{
				_CrashWithCar = false;
				_SemaphoreState = true;
			}
		} 
		else if (Physics.Raycast (ray2.origin, ray2.direction, out hit , 3, TrafficLightsLayer.value))
		{
			if(hit.transform.gameObject.tag == "AI" )
			{
				
				Vector3 targetPoint = transform.InverseTransformPoint(hit.transform.position);
				if(targetPoint.z > 4.2f && targetPoint.x < -0.5f && targetPoint.x > -1f )
				{
					Debug.DrawRay (ray2.origin, ray2.direction * 3 , Color.red);
					_CrashWithCar = true;
				}
				else
				{
					FowardRaycastCheck();
				}
			}
		}
		else
		{
            FowardRaycastCheck();
        }
    }

    /// <summary>
    /// Straight probe starting 2 units ahead of the car, so it starts inside or ahead of the car's
    /// own collider and does not hit it; a single hit is already another object.
    /// </summary>
    void FowardRaycastCheck()
    {
        RaycastHit[] hits;

        Ray ray = new Ray(transform.position + Vector3.up*0.5f + transform.forward*2, transform.forward );
		hits = Physics.RaycastAll(ray.origin,ray.direction ,7, TrafficLightsLayer.value);

		if (hits.Length > 0)
		{
			foreach (RaycastHit hit2 in hits)
			{
				if( hit2.transform.gameObject != gameObject)
				{

					// Hits with other tags leave the stop flag unchanged. For these tags the test
					// uses the parent's position and heading when the hit has a parent.
					if(hit2.transform.gameObject.tag == "AI" ||
						hit2.transform.gameObject.tag == "Car" ||
						hit2.transform.gameObject.tag == "ParkCollider")
					{
						
						// angularDirecction is the difference of two unit forward vectors: about 0
						// for the same heading, about 1.41 at right angles and 2 when opposite.
						Vector3 targetAGPoint = Vector3.zero, angularDirecction = Vector3.zero;
						if(hit2.transform.parent) {
							targetAGPoint = transform.InverseTransformPoint(hit2.transform.parent.position);
							angularDirecction = transform.forward - hit2.transform.parent.forward;
						}
						else
						{
							targetAGPoint = transform.InverseTransformPoint(hit2.transform.position);
							angularDirecction = transform.forward - hit2.transform.forward;
						}
						// A target anywhere ahead, or up to 2 behind the car's origin, stops the
						// car; the break keeps later hits from clearing that stop.
						if(targetAGPoint.z > -2)
						{

							_CrashWithCar = true;

							Debug.DrawRay (ray.origin, ray.direction * 7 , Color.red);
							float dis = Vector3.Distance(targetAGPoint , transform.position);
							if(dis < 2 )
							{

								_auxVelocityMultiplier =0;
							}
							break;
						}else
						{
							HIT = angularDirecction.magnitude;
							if( HIT > 0.45 && targetAGPoint.z > -1 && (Mathf.Abs(targetAGPoint.x)) < 1.5f ) {
								_CrashWithCar = true;
								
								Debug.DrawRay (ray.origin, ray.direction * 7 , Color.cyan);
								_auxVelocityMultiplier =0;
							}
						}
					}
				} else {
					// A hit on the car's own object clears the stop.
					_CrashWithCar = false;
					_SemaphoreState = true;
                    Debug.DrawRay (ray.origin, ray.direction * 7 , Color.green);
                }
			}
			
		}
		else
		{
			// Nothing within 7 ahead: the way is clear.
			_CrashWithCar = false;
			_SemaphoreState = true;
            Debug.DrawRay (ray.origin, ray.direction * 7 , Color.green);
        }

	}

    /// <summary>
    /// Live speed and turn multipliers, seeded in Start from the serialized targets.
    /// </summary>
    private float _auxVelocityMultiplier;
    private float _auxTurnMultiplier;

    [SerializeField]
    private float HIT;

    /// <summary>
    /// True while crash physics run; Update then skips all driving.
    /// </summary>
    [SerializeField]
    private bool InCollision;
    private float InCollisionTimer;

    /// <summary>
    /// Frames counted in far mode since the last far jump.
    /// </summary>
    private int _updatePosition = 0;
    private CarController _playerCar;

    private Vector3 _impulso;

    [SerializeField]
    private Collisionador _collisionador;
    private Vector3 nextPosition;

    /// <summary>
    /// Seconds spent stopped, which drive the 2 and 5 second release steps; while _inPrevention is
    /// set, the stop probes are skipped.
    /// </summary>
    [SerializeField]
    private float _inPreventionTimer;

    [SerializeField]
    private bool _inPrevention;

    /// <summary>
    /// Casts on every layer, 7 units straight ahead from 2 in front. A "City" hit sets the wall
    /// flag, which freezes the car in Update until Reset or restartCar.
    /// </summary>
    private void checkFrontWalls()
    {
        RaycastHit[] hits;

        Ray ray = new Ray(transform.position + Vector3.up * 0.5f + transform.forward * 2, transform.forward);
        hits = Physics.RaycastAll(ray.origin, ray.direction, 7);

        if (hits.Length > 0)
        {
            foreach (RaycastHit hit2 in hits)
            {
                if (hit2.transform.gameObject != gameObject && hit2.transform.tag == "City")
                {
                    _CrashWithWall = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Spins both wheels 90 degrees per unit moved since the last call (360 × 0.25); for example,
    /// 0.2 units gives 18 degrees.
    /// </summary>
    private void WheelAlign()
    {
        float pos = 360 * Vector3.Distance(transform.position, _lastPos) * 0.25f;
        _WheelF.transform.Rotate(Vector3.right, pos);
        _WheelR.transform.Rotate(Vector3.right, pos);
        _lastPos = transform.position;
    }

    /// <summary>
    /// Sets the target, takes its parent as the waypoint container and turns the car to face it; a
    /// parent is required.
    /// </summary>
    public void setWayPoint(Transform pObjectiveWaypoint)
    {
        _ObjetiveWayPoint = pObjectiveWaypoint;
        _WaypointContainer = _ObjetiveWayPoint.transform.parent.gameObject;

        transform.LookAt(pObjectiveWaypoint.position);
    }
    /// <summary>
    /// Cars start in far mode; Update switches to near mode once the player exists.
    /// </summary>
    bool _farCar = true;
    Transform _Car;
    /// <summary>
    /// Keeps the Collisionador in step with the mode.
    /// </summary>
    public void setFarCar(bool pValue)
    {
        _farCar = pValue;
        _collisionador.isFarCar(pValue);
    }
	
	/// <summary>
	/// Starts crash physics for a near, non-bills car that is not already colliding. A Rigidbody is
	/// added if missing. It gets mass 900, the cached angular drag and interpolation, and an
	/// explosion force of pForce centred on the car itself with radius 1.5. The AI is then
	/// suspended with its speed at zero.
	/// </summary>
	public void setCollision(Vector3 pPosition, float pForce){
		if(!_isBillsCar && !_farCar && !InCollision )
		{
			if( !_rigidBody)
			{
				gameObject.AddComponent<Rigidbody>();
				_rigidBody = GetComponent<Rigidbody>();
				if(_isBillsCar)
				{
					_rigidBody.mass = 3000f;		
				}else{
					_rigidBody.mass = 900f;
				}
				_rigidBody.angularDrag = _angularDrag;
				_rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
				_rigidBody.AddExplosionForce(pForce, transform.position,1.5f);
				
				InCollision = true;
				_auxVelocityMultiplier =0;
			}
			else
			{
				if(_isBillsCar)
				{
					_rigidBody.mass = 3000f;		
				}else{
					_rigidBody.mass = 900f;
				}
				_rigidBody.angularDrag = _angularDrag;
				_rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
				_rigidBody.AddExplosionForce(pForce, transform.position,1.5f);
				
				InCollision = true;
				_auxVelocityMultiplier =0;
			}
		}
    }

    /// <summary>
    /// Like setCollision without the push: attaches a 900-mass Rigidbody and suspends the AI. It
    /// returns at once for the bills car or when a Rigidbody already exists.
    /// </summary>
    public void addRigidbody()
    {
        if (_isBillsCar || _rigidBody ) return;
        gameObject.AddComponent<Rigidbody>();
        _rigidBody = GetComponent<Rigidbody>();
		if(_isBillsCar)
		{
			_rigidBody.mass = 3000f;		
		}else{
			_rigidBody.mass = 900f;
		}
        _rigidBody.angularDrag = _angularDrag;
        _rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		_auxVelocityMultiplier = 0;
        InCollision = true;
    }
	
	/// <summary>
	/// Starting at 1 skips straight to the settling phase in Update, with the recovery check 2.5
	/// seconds later.
	/// </summary>
	public void setInCollisionTimer()
	{
		InCollisionTimer = 1;
		InCollision = true;
	}

    /// <summary>
    /// Returns the car to transform-driven AI. The Rigidbody is removed, which Unity completes at
    /// the end of the frame, and the collision, prevention, stop, wall and far-crash flags are
    /// cleared.
    /// </summary>
    public void restartCar()
    {
        Destroy(_rigidBody);
        InCollision = false;
        InCollisionTimer = 0;
        _inPrevention = false;
        _CrashWithCar = false;
        _CrashWithWall = false;
        _farCrash = false;
    }

    /// <summary>
    /// Unity raises this only when a Rigidbody takes part. For a non-bills car hit by a "Car"
    /// object, a car with a Rigidbody gets an extra push of 3000 times the relative speed from the
    /// first contact point, radius 7. The flag read by hasCollided is raised in either case.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag =="Car" && !_isBillsCar   )
        {
            if (_rigidBody)
                _rigidBody.AddExplosionForce(collision.relativeVelocity.magnitude * 3000, collision.contacts[0].point, 7);
            _collisionWithCar = true;
		}
    }

    /// <summary>
    /// Places the car at y = -100 with a random integer x and z from -500 to 499, and sets
    /// _farCrash so that far-mode movement stops until restartCar.
    /// </summary>
    public void moveAwey()
    {
        transform.position = new Vector3(Random.Range(-500, 500), -100, Random.Range(-500, 500));
        _farCrash = true;
    }

    private bool _collisionWithCar;
    /// <summary>
    /// Read-and-clear: a hit reported by OnCollisionEnter returns true on the first call only.
    /// </summary>
    public bool hasCollided()
    {
        bool collision = _collisionWithCar;
        _collisionWithCar = false;
        return collision;
    }

    /// <summary>
    /// Parents a CarShadow prefab instance 0.05 above the car's origin. It is sized from the last
    /// non-trigger BoxCollider found in the hierarchy: 1.25 times its x size and 0.95 times its z
    /// size.
    /// </summary>
    private void CreateShadow()
    {
        BoxCollider carCollider = null;
        _shadow = Instantiate<GameObject>(PrefabsList.Instance.CarShadow).transform;
        foreach (BoxCollider boxCollider in GetComponentsInChildren<BoxCollider>())
        {
            if (!boxCollider.isTrigger)
            {
                carCollider = boxCollider;
            }
        }
        _shadow.parent = transform;
        _shadow.localRotation = Quaternion.identity;
        _shadow.localPosition = new Vector3(0, 0.05f, 0);
        _shadow.localScale = new Vector3(carCollider.size.x * 1.25f, 1, carCollider.size.z * 0.95f);
    }
	
}
