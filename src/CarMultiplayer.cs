/*
 * Keeps one car in step across a networked match by exchanging '/'-separated text messages through
 * MultiplayerController. In a multiplayer game, Start registers the component as a listener and
 * picks its role: a client that owns the car sends its steering, throttle and brake to the server,
 * and the server broadcasts the car's pose and velocities, each about every tenth of a second. The
 * server writes received controls into the shared CarControls object. Clients take each newer
 * pose, extrapolate it with an acceleration estimated from the time between messages, and then
 * ease the car toward that target every frame in LerpTransform.
 */
using UnityEngine;

public class CarMultiplayer : MonoBehaviour, IMultiplayerSync
{
    CarController _carController;

    CarControls _controls;

    bool _sendControls;

    bool _sendTransforms;

    [SerializeField]
    bool _showDebug;

    /// <summary>
    /// Seconds between the two most recent incoming messages; it starts at 1 so it is already
    /// positive before any interval has been measured.
    /// </summary>
    float _lastDtRecivedPacket = 1;

    float _sendTimer;

    /// <summary>
    /// Sequence number written into each transform message; only the sending server increments it.
    /// </summary>
    int _tick;

    /// <summary>
    /// Highest tick a client has applied; transform messages with this tick or an older one are
    /// ignored.
    /// </summary>
    int _lastReceivedTick;

    /// <summary>
    /// Time since the last incoming message; Update grows it and OnMessageReceived resets it.
    /// </summary>
    float _dtRecivedPacket;

    /// <summary>
    /// Set by the first valid transform message; until then a client leaves the car wherever its
    /// own physics puts it.
    /// </summary>
    bool _lerp;

    Vector3 _targetPosition;

    Quaternion _targetRotation;

    Vector3 _acceleration;

    Vector3 _accelerationAngular;

    void Start()
    {
        _carController = GetComponent<CarController>();

        if(MultiplayerController.Instance.IsMultiplayerGame)
        {
            MultiplayerController.Instance.AddListener(this);

            // Input object looked up by car id; on the server, received control messages overwrite
            // its fields.
            _controls = ControlsManager.Instance.GetControls(_carController.Id);

            if (!MultiplayerController.Instance.IsServer && _carController.Id == MultiplayerController.Instance.GetSelfID())
            {
                _sendControls = true;
            }

            if (MultiplayerController.Instance.IsServer)
            {
                _sendTransforms = true;
            }
        }
    }

    void Update()
    {
        _sendTimer += Time.unscaledDeltaTime;

        // Unscaled time keeps the send rate independent of Time.timeScale; resetting to 0 rather
        // than subtracting 0.1 drops the overshoot, so real intervals run slightly over 0.1 s.
        if (_sendTimer > 0.1f)
        {
            _sendTimer = 0;
            if (_sendControls)
            {
                MultiplayerController.Instance.SendPacketToServer(CreateMessageControls());
            }

            if (_sendTransforms)
            {
                // Incremented before the message is built, so the first message carries tick 1 and
                // beats the initial _lastReceivedTick of 0 on clients.
                _tick++;
                MultiplayerController.Instance.SendPacket(CreateMessageTransform());
            }
        }

        if (!MultiplayerController.Instance.IsServer && _lerp)
        {
            LerpTransform();
        }

        _dtRecivedPacket += Time.deltaTime;
    }

    void OnDestroy()
    {
        if (MultiplayerController.Instance)
        {
            MultiplayerController.Instance.RemoveListener(this);
        }
    }

    /// <summary>
    /// Position moves only when the target lies more than 1 unit ahead along the car's local z
    /// axis, so a target beside or behind the car leaves position to physics. The lerp factor is
    /// distance times deltaTime: 5 units at 0.02 s gives 0.1, a tenth of the gap, so farther
    /// targets close faster.
    /// </summary>
    void LerpTransform()
    {
        float distance = Vector3.Distance(transform.position, _targetPosition);

        if (_lastDtRecivedPacket > 0)
        {
            if (transform.InverseTransformPoint(_targetPosition).z > 1)
            {
                transform.position = Vector3.Lerp(transform.position, _targetPosition, distance * Time.deltaTime);
            }

            transform.rotation = Quaternion.Slerp(transform.rotation, _targetRotation, Time.deltaTime);
        }
    }

    #region IMultiplayerSync

    public void OnMessageReceived(string[] dataReceived)
    {
        // The interval is measured across every incoming message, whichever car or type it belongs
        // to, because this runs before the id check.
        if (_dtRecivedPacket > 0)
        {
            _lastDtRecivedPacket = _dtRecivedPacket;
        }
        _dtRecivedPacket = 0;

        if (dataReceived.Length > 1 && dataReceived[1] == GetID())
        {
            //Controls
            if (dataReceived[0] == "Cc" && MultiplayerController.Instance.IsServer)
            {
                float[] controlValues = new float[3];
                // "Cc/id/steer/throttle/brake/" splits so that the three control values sit at
                // indices 2 to 4.
                if (TryParseFloats(dataReceived, 2, controlValues))
                {
                    _controls.steerInput = controlValues[0];
                    _controls.throttleInput = controlValues[1];
                    _controls.brakeInput = controlValues[2];
                }
            }

            //Transform

            if (dataReceived[0] == "Ct" && !MultiplayerController.Instance.IsServer)
            {
                int commandTick;
                float[] values = new float[13];
                // A transform message splits into 17 parts, the last one empty: floats at indices
                // 2 to 14 (position, rotation quaternion, velocity, angular velocity) and the tick
                // at 15. A short or unparsable message is dropped whole.
                if (dataReceived.Length <= 15 || !int.TryParse(dataReceived[15], out commandTick) || !TryParseFloats(dataReceived, 2, values))
                {
                    return;
                }

                _lerp = true;

                // Ticks that are not newer are discarded, so a message that arrives out of order
                // cannot pull the car back to an older pose.
                if (commandTick > _lastReceivedTick)
                {
                    _lastReceivedTick = commandTick;

                    {
                        _targetPosition = new Vector3(values[0], values[1], values[2]);
                        _targetRotation = new Quaternion(values[3], values[4], values[5], values[6]);

                        // Velocities are saved before they are overwritten, so the acceleration
                        // can be estimated from the change.
                        Vector3 lastVelocity = _carController.CarRigidbody.velocity;
                        Vector3 lastAngular = _carController.CarRigidbody.angularVelocity;

                        _carController.CarRigidbody.velocity = new Vector3(values[7], values[8], values[9]);
                        _carController.CarRigidbody.angularVelocity = new Vector3(values[10], values[11], values[12]);

                        if (_lastDtRecivedPacket > 0)
                        {
                            // Example: with 0.1 s between messages, an old z velocity of 10 and a
                            // received 12 give an acceleration of 20; the next line raises
                            // velocity to 14.
                            _acceleration = (_carController.CarRigidbody.velocity - lastVelocity) / _lastDtRecivedPacket;
                            _accelerationAngular = (_carController.CarRigidbody.angularVelocity - lastAngular) / _lastDtRecivedPacket;

                            _carController.CarRigidbody.velocity = _carController.CarRigidbody.velocity + _acceleration * _lastDtRecivedPacket;
                            _carController.CarRigidbody.angularVelocity = _carController.CarRigidbody.angularVelocity + _accelerationAngular * _lastDtRecivedPacket;

                            // Constant-acceleration extrapolation over one message interval: with
                            // 0.1 s, velocity 14 and acceleration 20, the target moves 14*0.1 +
                            // 0.5*20*0.01 = 1.5 units.
                            _targetPosition = _targetPosition + _carController.CarRigidbody.velocity * _lastDtRecivedPacket + 0.5f * _acceleration * Mathf.Pow(_lastDtRecivedPacket, 2f);
                            // Angular velocity and acceleration are in radians, so the rotation
                            // step is converted to degrees before it is added to the Euler angles.
                            _targetRotation.eulerAngles += ((_carController.CarRigidbody.angularVelocity * _lastDtRecivedPacket) + 0.5f * _accelerationAngular * Mathf.Pow(_lastDtRecivedPacket, 2f)) * Mathf.Rad2Deg;

                            // Takes one easing step immediately; LerpTransform continues the
                            // approach on later frames.
                            transform.position = Vector3.Lerp(transform.position, _targetPosition, Vector3.Distance(transform.position, _targetPosition) * Time.deltaTime);
                            transform.rotation = Quaternion.Slerp(transform.rotation, _targetRotation, Time.deltaTime);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills values from data starting at index start. It returns false when there are too few
    /// elements or any entry fails to parse or is NaN or infinite; entries before the failure may
    /// already be written, so callers use the array only on true.
    /// </summary>
    static bool TryParseFloats(string[] data, int start, float[] values)
    {
        if (data.Length < start + values.Length)
        {
            return false;
        }

        for (int i = 0; i < values.Length; i++)
        {
            if (!float.TryParse(data[start + i], out values[i]) || float.IsNaN(values[i]) || float.IsInfinity(values[i]))
            {
                return false;
            }
        }

        return true;
    }

    string CreateMessageControls()
    {
        string message = string.Empty;

        // "n2" rounds each value to two decimals (0.756 becomes "0.76"), and the trailing slash
        // leaves an empty last element after splitting.
        message = "Cc" + "/" + _carController.Id + "/" +
        _controls.steerInput.ToString("n2") + "/" +
        _controls.throttleInput.ToString("n2") + "/" +
        _controls.brakeInput.ToString("n2") + "/";

        return (message);
    }

    string CreateMessageTransform()
    {
        string message = string.Empty;

        // The field order here fixes the indices OnMessageReceived reads: position 2-4, rotation
        // 5-8, velocity 9-11, angular velocity 12-14, tick 15.
        message = "Ct" + "/" + _carController.Id + "/" +
           transform.position.x.ToString("n2") + "/" +
           transform.position.y.ToString("n2") + "/" +
           transform.position.z.ToString("n2") + "/" +
           transform.rotation.x.ToString("n2") + "/" +
           transform.rotation.y.ToString("n2") + "/" +
           transform.rotation.z.ToString("n2") + "/" +
           transform.rotation.w.ToString("n2") + "/" +

           _carController.CarRigidbody.velocity.x.ToString("n2") + "/" +
           _carController.CarRigidbody.velocity.y.ToString("n2") + "/" +
           _carController.CarRigidbody.velocity.z.ToString("n2") + "/" +

           _carController.CarRigidbody.angularVelocity.x.ToString("n2") + "/" +
           _carController.CarRigidbody.angularVelocity.y.ToString("n2") + "/" +
           _carController.CarRigidbody.angularVelocity.z.ToString("n2") + "/" +

           _tick + "/";

        return (message);
    }

    public string GetID()
    {
        return _carController.Id;
    }


    #endregion

    #region IMultiplayerSync implementation

    /// <summary>
    /// The explicit interface member forwards to Unity's Component.SendMessage, which calls the
    /// method with that name on the scripts of this GameObject.
    /// </summary>
    void IMultiplayerSync.SendMessage(string message)
    {
        this.SendMessage(message);
    }

    #endregion
}
