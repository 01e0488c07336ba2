using UnityEngine;

/// <summary>
/// The car's own script. Each physics step it hands the car's CarControls (found by Id) to the
/// UnityCar parts: the gear and throttle to the Drivetrain, brake, handbrake and steering to
/// CarDynamics. It picks the gear from the gear input ("P", "R", "N", "D"; empty counts as "D"),
/// and with AutoReverse a brake held at a standstill reverses. It also keeps what the game reads
/// about the drive: speed, slip, distance driven, crash damage and parking.
/// </summary>
public class CarController : MonoBehaviour
{
	private const int ReverseGear = 0;
	private const int NeutralGear = 1;
	private const int FirstGear = 2;

	[SerializeField]
	private eCar _carType;
	[SerializeField]
	private eCarClass _carClass;
	[SerializeField]
	private bool _isTruck;
	[SerializeField]
	private StorePrice[] _storePrices;
	[SerializeField]
	private string _id;
	[SerializeField]
	private bool _autoReverse = true;
	[SerializeField]
	private LayerMask _layerCollidable;
	/// <summary>
	/// Impact speed in km/h that wrecks the car in one crash. A crash adds its speed divided by
	/// this to CollidedFactor, e.g. 60 km/h into a wall with strength 300 adds 0.2.
	/// </summary>
	[SerializeField]
	private float _strength = 300f;
	/// <summary>
	/// Acceleration rating shown in the car stats.
	/// </summary>
	[SerializeField]
	private float _acceleration = 10f;

	/// <summary>
	/// Brake applied this step, 0..1 (the brake lights read it).
	/// </summary>
	public float brake;

	private bool _canShift = true;
	private bool _parked;
	private bool _parking;
	private bool _inCollision;
	private float _lastCollisionFactor;
	private float _collidedFactor;
	private int _iaCarsCollided;
	private float _accumulatedDistance;
	private Vector3 _lastPosition;
	private Rigidbody _rigidbody;
	private BoxCollider _collider;

	public eCar CarType { get { return _carType; } }
	public eCarClass CarClass { get { return _carClass; } }
	public bool IsTruck { get { return _isTruck; } }
	public StorePrice[] StorePrices { get { return _storePrices; } }
	public string Id { get { return _id; } set { _id = value; } }
	public bool AutoReverse { get { return _autoReverse; } }
	public LayerMask LayerCollidable { get { return _layerCollidable; } }
	public float Strength { get { return _strength; } set { _strength = value; } }
	public float Acceleration { get { return _acceleration; } }
	public bool IsOpponentCar { get; set; }

	/// <summary>
	/// The inputs created for this car's Id in the ControlsManager, or null until they exist.
	/// </summary>
	public CarControls Controls
	{
		get { return ControlsManager.Instance != null ? ControlsManager.Instance.GetControls(_id) : null; }
	}

	public Rigidbody CarRigidbody
	{
		get
		{
			if (_rigidbody == null) _rigidbody = GetComponent<Rigidbody>();
			return _rigidbody;
		}
	}

	/// <summary>
	/// Forward speed in m/s, negative when rolling backwards.
	/// </summary>
	public float Velocity
	{
		get { return CarRigidbody != null ? Vector3.Dot(CarRigidbody.velocity, transform.forward) : 0f; }
	}

	public float VeloKmh { get { return Velocity * 3.6f; } }

	/// <summary>
	/// The Drivetrain gear: 0 reverse, 1 neutral, 2 and up the forward gears.
	/// </summary>
	public int TargetGear
	{
		get
		{
			Drivetrain drivetrain = GetComponent<Drivetrain>();
			return drivetrain != null ? drivetrain.gear : NeutralGear;
		}
	}

	/// <summary>
	/// True when no wheel has ground within reach.
	/// </summary>
	public bool InAir
	{
		get
		{
			Axles axles = GetComponent<Axles>();
			if (axles == null) return false;
			Wheel[] wheels = axles.allWheels;
			foreach (Wheel wheel in wheels)
			{
				if (wheel.onGround) return false;
			}
			return wheels.Length > 0;
		}
	}

	/// <summary>
	/// True only in the frame of a crash (from the physics step to the next one).
	/// </summary>
	public bool InCollision { get { return _inCollision; } }
	public float LastCollisionFactor { get { return _lastCollisionFactor; } }
	/// <summary>
	/// Damage taken so far, 0..1. At 1 the car is wrecked.
	/// </summary>
	public float CollidedFactor { get { return _collidedFactor; } }
	public int IaCarsCollided { get { return _iaCarsCollided; } }
	/// <summary>
	/// Metres driven on the ground plane. Jumps of 10 m or more in one step (teleports) do not count.
	/// </summary>
	public float AccumulatedDistance { get { return _accumulatedDistance; } }

	/// <summary>
	/// Stopped (under 1 km/h) and in park: the "P" gear, or with AutoReverse no pedal pressed.
	/// </summary>
	public bool IsParkReady
	{
		get
		{
			CarControls controls = Controls;
			if (controls == null || Mathf.Abs(VeloKmh) >= 1f) return false;
			return controls.gearInput == "P" || (_autoReverse && controls.throttleInput == 0f && controls.brakeInput == 0f);
		}
	}

	void Start()
	{
		_lastPosition = transform.position;
	}

	void FixedUpdate()
	{
		_inCollision = false;

		Vector3 step = transform.position - _lastPosition;
		step.y = 0f;
		if (step.magnitude < 10f) _accumulatedDistance += step.magnitude;
		_lastPosition = transform.position;

		float throttle = 0f, brakeInput = 0f, steer = 0f, handbrake = 0f;
		string gearInput = "D";
		CarControls controls = Controls;
		if (controls != null)
		{
			throttle = controls.throttleInput;
			brakeInput = controls.brakeInput;
			steer = controls.steerInput;
			handbrake = controls.handbrakeInput;
			if (!string.IsNullOrEmpty(controls.gearInput)) gearInput = controls.gearInput;
			if (controls.rotate && CanRotate()) AutoRotate();
		}
		if (_parked)
		{
			throttle = 0f;
			brakeInput = 1f;
			gearInput = "P";
		}

		Drivetrain drivetrain = GetComponent<Drivetrain>();
		int gear = drivetrain != null ? drivetrain.gear : NeutralGear;
		bool autoReversing = false;
		if (!_canShift || gearInput == "P" || gearInput == "N")
		{
			gear = NeutralGear;
		}
		else if (gearInput == "R")
		{
			gear = ReverseGear;
		}
		else if (_autoReverse)
		{
			// Braking at a standstill engages reverse; throttle at a standstill goes back to drive.
			float velocity = Velocity;
			if (gear == ReverseGear && throttle > 0f && velocity > -0.5f) gear = FirstGear;
			else if (gear != ReverseGear && brakeInput > 0f && throttle == 0f && velocity < 0.5f) gear = ReverseGear;
			else if (gear == NeutralGear) gear = FirstGear;
			autoReversing = gear == ReverseGear;
		}
		else if (gear < FirstGear)
		{
			gear = FirstGear;
		}
		if (autoReversing)
		{
			// In auto-reverse the brake pedal drives backwards and the throttle brakes.
			float pedal = throttle;
			throttle = brakeInput;
			brakeInput = pedal;
		}
		if (gearInput == "P") brakeInput = 1f;

		brake = Mathf.Clamp01(brakeInput);
		if (drivetrain != null)
		{
			drivetrain.gear = gear;
			drivetrain.throttle = Mathf.Clamp01(throttle);
		}
		CarDynamics dynamics = GetComponent<CarDynamics>();
		if (dynamics != null)
		{
			dynamics.brake = brake;
			dynamics.handbrake = Mathf.Clamp01(handbrake);
			dynamics.steering = Mathf.Clamp(steer, -1f, 1f);
		}
	}

	/// <summary>
	/// A crash against anything solid that stands above the car's floor (ground and kerbs are
	/// driven over). The damage is the impact speed over Strength.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		Collider other = collision.collider;
		if (other == null || other.isTrigger || other.bounds.max.y <= transform.position.y + 0.5f) return;
		_lastCollisionFactor = Mathf.Clamp01(collision.relativeVelocity.magnitude * 3.6f / _strength);
		_collidedFactor = Mathf.Clamp01(_collidedFactor + _lastCollisionFactor);
		_inCollision = true;
		if (other.GetComponentInParent<AICarScript>() != null) _iaCarsCollided++;
	}

	/// <summary>
	/// The car body: the widest and longest solid BoxCollider on the car or its children.
	/// </summary>
	public BoxCollider GetCollider()
	{
		if (_collider == null)
		{
			foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
			{
				if (!box.isTrigger && (_collider == null || box.size.x * box.size.z > _collider.size.x * _collider.size.z)) _collider = box;
			}
		}
		return _collider;
	}

	/// <summary>
	/// While shifting is off the car stays in neutral, so it can rev but not drive.
	/// </summary>
	public bool GetCanShift()
	{
		return _canShift;
	}

	public void SetCanShift(bool pValue)
	{
		_canShift = pValue;
	}

	/// <summary>
	/// Sideways speed in m/s between heading and motion, positive when the nose points right of
	/// where the car is going.
	/// </summary>
	public float GetLateralSlip()
	{
		CarDynamics dynamics = GetComponent<CarDynamics>();
		return dynamics != null ? dynamics.lateralSlip : 0f;
	}

	/// <summary>
	/// How fast the steered front wheels slide sideways, in m/s (never negative).
	/// </summary>
	public float GetFrontLateralSlip()
	{
		CarDynamics dynamics = GetComponent<CarDynamics>();
		return dynamics != null ? dynamics.frontLateralSlip : 0f;
	}

	/// <summary>
	/// Overturned (leaning more sideways than upward) and nearly stopped.
	/// </summary>
	public bool CanRotate()
	{
		Vector3 up = transform.up;
		return (Mathf.Abs(up.x) > up.y || Mathf.Abs(up.z) > up.y) && Mathf.Abs(VeloKmh) < 5f;
	}

	/// <summary>
	/// Sets the car back on its wheels where it stands, keeping its heading, and stops it.
	/// </summary>
	public void AutoRotate()
	{
		transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		if (CarRigidbody != null)
		{
			CarRigidbody.velocity = Vector3.zero;
			CarRigidbody.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// The run is over: from now on the inputs are ignored and the car brakes to a stop in park.
	/// </summary>
	public void setParked()
	{
		_parked = true;
	}

	/// <summary>
	/// The car is at (true) or has left (false) a parking spot.
	/// </summary>
	public void setParking(bool pValue)
	{
		_parking = pValue;
	}
}
