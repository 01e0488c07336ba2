/*
 * Drives an on-screen car control panel and passes its values to the car each frame. Start caches
 * scene objects, and Activate runs the Init coroutine, which waits for the car, resets the
 * steering, shifter and throttle state and lays out the controls. Each active Update first zeroes
 * every input. Touch handlers then raycast each pointer against the control colliders and set
 * pedal, steering and shifter state again. UpdateSteeringWheel, UpdateGear and UpdateCControls
 * turn that state into the car's control values. Lights, rear mirror, money counter and
 * speedometer follow from the same state.
 */
using UnityEngine;
using System.Collections;

public class GuiJoystick : MonoBehaviour
{
    /// <summary>
    /// Pointer raycasts in OnPointerDown, OnPointerMove and OnPointerUp only hit colliders on these
    /// layers, so every touchable control must sit on one of them.
    /// </summary>
    [Header ("Buttons Layer")]
    [SerializeField]
    LayerMask _LayerMask;
    [SerializeField]
    GameObject _contenedor;
    [SerializeField]
    GameObject _dashboard;
    [SerializeField]
    Sprite _spDashboardTruckTop;
    [SerializeField]
    Sprite _spDashboardTruckBottom;
    [SerializeField]
    Sprite _spDashboardGenericTop;
    [SerializeField]
    Sprite _spDashboardGenericBottom;
    [SerializeField]
    Sprite _spDashboardRacingTop;
    [SerializeField]
    Sprite _spDashboardRacingBottom;
    [SerializeField]
    Sprite _spDashboardClassicTop;
    [SerializeField]
    Sprite _spDashboardClassicBottom;
    [SerializeField]
    Sprite _spDashboardSportTop;
    [SerializeField]
    Sprite _spDashboardSportBottom;
    [SerializeField]
    [Header ("MENU")]
    GameObject _btnPause;
    [SerializeField]
    GameObject _btnCamera;
    [SerializeField]
    GameObject _btnSpecial;

    /// <summary>
    /// SteeringWheel Variables
    /// </summary>
    [SerializeField]
    [Header ("Steering Wheel")]
    GameObject _SteeringWheelButton;
    /// <summary>
    /// Screen position of the latest pointer over the wheel or the arrows. UpdateSteeringWheel
    /// converts it through the GUI camera each frame.
    /// </summary>
    private Vector3 _MouseReference;
    private Vector3 _MouseOffset;
    private bool _WantRotate;
    /// <summary>
    /// Wheel rotation in degrees, copied from _angle. It sets the wheel sprite's local Z rotation
    /// and feeds DegreesToSteer. Positive is counter-clockwise, which is a left turn.
    /// </summary>
    [SerializeField]
    private float _AccumRot;
    /// <summary>
    /// Clamp on the magnitude of _angle for pointer steering, and the divisor that scales the angle
    /// to -1..1 in DegreesToSteer. The default 539 allows about one and a half turns each way.
    /// </summary>
    [SerializeField]
    float _angleLimit = 539f;
    /// <summary>
    /// Multiplier on the return-to-centre speed in ReinitSteeringWheel.
    /// </summary>
    [SerializeField]
    float _releaseVelocity = 1f;
    [SerializeField]
    KeyCode _SteerenKeyLeft;
    [SerializeField]
    KeyCode _SteerenKeyRight;

    private Vector3 _direction;
    private float _angleDirection;
    private float _angleDirectionLast;
    /// <summary>
    /// When true, the next UpdateSteeringWheel call takes the current pointer angle as its
    /// baseline. The delta for that frame is then zero, so the wheel does not jump to where the
    /// finger landed.
    /// </summary>
    private bool _touchedInitial;
    private float _angleInitial;
    private float _angle;
    private float _angleDelta;
    private Vector3 _touchWorldPos;
    /// <summary>
    /// Speed in km/h, cached by UpdateCControls and read by the shifter-area check and the wheel
    /// return. It starts at 11, inside the 8–12 band of UpdateGear, so the shifter area keeps its
    /// state until a real speed arrives.
    /// </summary>
    float _carVelocity = 11f;
    /// <summary>
    /// Gates all input handling in Update. SetInactive clears it and Init sets it.
    /// </summary>
    bool _active = true;

    /// <summary>
    /// Evaluated at the absolute normalised steer and multiplied in. For example, a curve value of
    /// 0.5 at input 0.5 halves the output there.
    /// </summary>
    [SerializeField]
    AnimationCurve _steerFactor;

    [SerializeField]
    [Header ("Steer Slider")]
    private GameObject _SteerSlider;
    [SerializeField]
    private Transform _SteerSliderMax;
    [SerializeField]
    private Transform _SteerSliderMin;

    //Brake Variables
    [Header ("Brake")]
    [SerializeField]
    GameObject _BrakeButton;
    [SerializeField]
    KeyCode _BrakeKeyboard;
    private float _Brake;
    private int _BrakeFingerID;

    //HandBrake Variables
    [SerializeField]
    [Header ("HandBrake")]
    GameObject _HandBrakeButton;
    [SerializeField]
    KeyCode _HandBrakeKeyboard;
    private float _HandBrake;
    private int _HandBrakeFingerID;

    //Throttle Variables
    [Header ("Throttle")]
    [SerializeField]
    GameObject _ThrottleButton;
    [SerializeField]
    KeyCode _ThrottleKeyboard;
    [SerializeField]
    private float _Throttle;
    [SerializeField]
    bool Slider;
    [SerializeField]
    private GameObject _ThrottleSlider;
    [SerializeField]
    private Transform _ThrottleSliderMax;
    [SerializeField]
    private Transform _ThrottleSliderMin;

    //Clutch Variables
    [SerializeField]
    [Header ("Clutch")]
    private GameObject _ClutchButton;
    [SerializeField]
    private KeyCode _ClutchKeyboard;
    private float _Clutch;

    //StartEngine Variables
    [Header ("Start Engine")]
    [SerializeField]
    GameObject _StartEngineButton;
    [SerializeField]
    KeyCode _StartEngineKeyboard;
    private bool _StartEngine;
    private int _StartEngineID;

    //Gear Variables
    [SerializeField]
    [Header ("GEAR")]
    GameObject _shifter;
    [SerializeField]
    GameObject _shifterArea;
    /// <summary>
    /// Shifter detents. Each transform's name is used as the gear label, and its world y is the
    /// position the knob snaps to.
    /// </summary>
    [SerializeField]
    Transform[] _gearPositions;
    [SerializeField]
    KeyCode _shiftKeyboard;

    //Transmition Light Variables
    [SerializeField]
    [Header ("Transmision Lights")]
    GameObject _P;
    [SerializeField]
    GameObject _R;
    [SerializeField]
    GameObject _N;
    [SerializeField]
    GameObject _D;

    //Retrovisor Variables
    [Header ("RETROVISOR")]
    [SerializeField]
    GameObject _espejo;
    GameObject _cameraRetrovisor;

    //Buttons SideSelection Variables
    [Header ("Buttons Side")]
    [SerializeField]
    Transform _left;
    [SerializeField]
    Transform _right;

    //Arrows Variables
    [Header ("Arrows")]
    [SerializeField]
    GameObject _leftArrow;
    [SerializeField]
    GameObject _rightArrow;

    [Header ("Directional Buttons")]
    [SerializeField]
    GameObject _pedales;

    [SerializeField]
    GameObject _arrows;
    [SerializeField]
    GameObject _btnRotate;
    CarController _car;
    Drivetrain _carDriveTrain;
    Camera _GuiCamera;
    /// <summary>
    /// Copied from the car in Init. When true, the gear label follows the car's TargetGear, the
    /// shifter area is hidden and no gear is written to the controls.
    /// </summary>
    bool _autoReverse;
    /// <summary>
    /// The car's control object. Update resets it and then writes inputs into it each frame, and
    /// Init loops until it is non-null.
    /// </summary>
    CarControls _controls;
    float _shifterUpLimit;
    float _shifterDownLimit;
    bool _shifterPressed;
    Vector3 _shifterMousePos;
    Vector3 _shifterPosition;
    /// <summary>
    /// World y that UpdateGear moves the shifter knob toward.
    /// </summary>
    float _nearGearPos;
    /// <summary>
    /// In manual mode, marks that the snap target after a release has been chosen, so the nearest
    /// gear is computed once per release and not every frame.
    /// </summary>
    bool _nearGearFinded;
    /// <summary>
    /// Current gear label. It drives the transmission lights, the rear mirror and the manual gear
    /// input, and stays null until FindNearGear first assigns it.
    /// </summary>
    string _gear;

    [Header ("Money FreeRide")]
    [SerializeField]
    GameObject _boxMoney;
    [SerializeField]
    TextMesh _textMoney;

    [Header ("Velocimetro")]
    [SerializeField]
    TextMesh _txtVelocidad;
    [SerializeField]
    TextMesh _txtCambio;
    [SerializeField]
    GameObject velocimetro;
    [SerializeField]
    Material _velocRpmMat;
    [SerializeField]
    GameObject _velocimetroBackground;
    [SerializeField]
    GameObject _bgTimer;

    Mission _mission;

    /// <summary>
    /// Coin stock read from the store. The displayed cash is this value plus the animated amount in
    /// _sumaMoneyCont.
    /// </summary>
    int _moneyCount = 0;
    /// <summary>
    /// _sumaMoneyCont is score already added to the display, _sumaMoneyResto is score gained but
    /// not yet shown, and _sumaMoneyTotal is the last total score seen.
    /// </summary>
    float _sumaMoneyCont = 0;
    float _sumaMoneyResto = 0;
    float _sumaMoneyTotal = 0;

    /// <summary>
    /// Caches the GUI camera, rear camera and mission, and hides the mirror, handbrake button and
    /// wheel. Init reads _cameraRetrovisor from here, so Activate must come after Start has run.
    /// </summary>
    void Start ()
    {
        _moneyCount = (int)MyStore.Instance.FindCurrency (eCurrency.coin1).stock;
        _GuiCamera = GuiManager.Instance.GuiCamera;

        _cameraRetrovisor = Game.Instance.CameraRetrovisor;
        _espejo.SetActive (false);
        _cameraRetrovisor.SetActive (false);
        _HandBrakeButton.SetActive (false);
        SetSteeringActive (false);
        _mission = Game.Instance.MissionManager.MissionInstance;

    }

    /// <summary>
    /// Coroutine started by Activate. It waits for a car, binds to it, resets every input and
    /// steering value, places the controls and refreshes the cash text.
    /// </summary>
    IEnumerator Init ()
    {
        while (Game.Instance.CarController == null)
        {
            yield return null;
        }

        // Re-reads the car references every frame until the car exposes Controls, so SetDashboard
        // and later steps always run with _car assigned.
        while (_controls == null)
        {
            _car = Game.Instance.CarController;
            _carDriveTrain = _car.GetComponent<Drivetrain> ();
            SetDashboard (Configuration.Instance.Car.getCamera ());
            _autoReverse = _car.AutoReverse;
            _controls = _car.Controls;
            yield return null;

        }
        _active = true;
        // changeSteer needs _car, so it can only run after the loop above.
        this.changeSteer ();
        this.resetButtons ();
        this._touchedInitial = false;
        this._HandBrakeButton.SetActive (false);
        this.SetSteeringActive (false);
        this._espejo.SetActive (false);
        this._cameraRetrovisor.SetActive (false);
        this.InitShifter ();
        this.initThrottle ();
        InitTransmitionLights ();
        // Zeroes the steering state so each newly bound car starts with a centred wheel.
        _AccumRot = 0;
        _angle = 0;
        _angleDirection = 0;
        _angleDirectionLast = 0;
        _angleInitial = 0;
        _angle = 0;
        _angleDelta = 0;

        CreateButtons ();
        _contenedor.SetActive (true);
        int cash = 0;
        // Makes the current score the new baseline and moves any pending remainder into the
        // counter at once, so score earned before this point is not animated again.
        float totalScore = Game.Instance.getTotalScore ();
        _sumaMoneyTotal = totalScore;
        _sumaMoneyCont += _sumaMoneyResto;
        _sumaMoneyResto = 0;

        cash = (int)(MyStore.Instance.FindCurrency (eCurrency.coin1).stock + _sumaMoneyCont);
        _textMoney.text = '$' + Configuration.Instance.NumberToString (cash, 0);
    }

    public void ShowBgTimer (bool pvalue)
    {
        _bgTimer.SetActive (pvalue);
    }

    /// <summary>
    /// Turn On or ON SteerinWhell
    /// </summary>
    /// <param name="_active"></param>
    private void SetSteeringActive (bool _active)
    {
        _SteeringWheelButton.SetActive (_active);
        // The parameter shadows the _active field. With camera index 2, a hide request keeps the
        // wheel visible but shrinks its collider to 0.01 so raycasts barely hit it. Every other
        // case restores the 2.5 radius.
        if (!_active && Game.Instance.CarCamerasController.Index == 2)
        {
            _SteeringWheelButton.SetActive (true);
            _SteeringWheelButton.GetComponent<SphereCollider> ().radius = 0.01f;
        }
        else
        {
            _SteeringWheelButton.GetComponent<SphereCollider> ().radius = 2.5f;
        }
    }

    /// <summary>
    /// setea la posicion de los botones 
    /// </summary>
    public void CreateButtons ()
    {
        // Arrow controls replace the steering wheel when configured. Otherwise the wheel is shown
        // and the arrows are hidden.
        if (Configuration.Instance.getControls () == eControls.Arrows)
        {
            _arrows.SetActive (true);
            SetSteeringActive (false);
        }
        else
        {
            _arrows.SetActive (false);
            SetSteeringActive (true);
        }

        eControlSide pSelectController = Configuration.Instance.getControlSide ();
       
        _pedales.gameObject.SetActive (true);

        // The wheel and arrows share the chosen side's anchor, and the pedals always take the
        // opposite anchor.
        if (pSelectController == eControlSide.Right)
        {
            _SteeringWheelButton.transform.position = _right.position;
            _arrows.transform.position = _right.position;
            _pedales.transform.position = _left.position;
        }
        else
        {
            _SteeringWheelButton.transform.position = _left.position;
            _arrows.transform.position = _left.position;
            _pedales.transform.position = _right.position;
        }

        // The money box is shown only in free-ride missions, and Update animates it only while it
        // is active.
        if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.freeride)
        {
            _boxMoney.SetActive (false);
        }
    }

    void FixedUpdate ()
    {
        UpdateHandBrake ();
    }

    /// <summary>
    /// Order matters here. resetButtons and _controls.Reset clear the previous frame before the
    /// touch handlers set values again. A pedal therefore reads 1 only in frames where a touch is
    /// on it (Began, Moved or Stationary). Steering and gear are computed from that touch state
    /// before UpdateCControls copies them out. The speedometer updates even when inactive.
    /// </summary>
    void Update ()
    {
        if (_active)
        {
            this.resetButtons ();
            _controls.Reset ();

            if (Input.GetKeyDown (KeyCode.Escape))
            {
                goPause ();
            }
            // input common
            UnityMobile_TouchUpdate ();
            UpdateSteeringWheel ();
            UpdateGear ();
            UpdateCControls ();

            UpdateTransitionLights ();

            if (_boxMoney.activeSelf)
                UpdateMoney ();

            UpdateRetrovisor ();

        }
        UpdateVelocimetro ();

    }

    void UpdateVelocimetro ()
    {
        if (_car)
        {
            // "n0" formats the speed with no decimals and with group separators.
            _txtVelocidad.text = _car.VeloKmh.ToString ("n0");

            // Quantises the RPM fraction to steps of 1/30 for the shader. For example, 3600 of
            // 7000 rpm gives 0.514 × 30 = 15.43, which rounds to 15, giving 0.5.
            var newValue = Mathf.Round (_carDriveTrain.rpm / _carDriveTrain.maxRPM * 30) / 30;
            _velocRpmMat.SetFloat ("_Width", newValue);

            SetGearOnScreen (_car.TargetGear);
        }
    }

    /// <summary>
    /// Maps the car's gear index to a label: 0 gives "R", 1 gives "N", and higher values count
    /// forward gears from 1, so index 3 shows "2".
    /// </summary>
    private void SetGearOnScreen (int pGear)
    {
        string gear = string.Empty;

        switch (pGear)
        {
            case 0:
                {
                    gear = "R";
                    break;
                }
            case 1:
                {
                    gear = "N";
                    break;
                }
            default:
                {
                    gear = (pGear - 1).ToString ();
                    break;
                }

        }

        _txtCambio.text = gear;
    }

    /// <summary>
    /// Moves the speedometer vertically by y world units and leaves x and z unchanged.
    /// </summary>
    void ChangeYVelocimeter (float y)
    {
        Vector3 vel = new Vector3 (velocimetro.transform.position.x, velocimetro.transform.position.y + y, velocimetro.transform.position.z);
        velocimetro.transform.position = vel;
    }

    #region Money

    /// <summary>
    /// Animates the cash display. Score gains build up in a remainder, and at most 23 of it moves
    /// into the shown amount per frame. A jump of 50 shows +23, +23, then +4 over three frames.
    /// </summary>
    void UpdateMoney ()
    {
        int cash = 0;
        float ts = Game.Instance.getTotalScore ();
        _moneyCount = (int)MyStore.Instance.FindCurrency (eCurrency.coin1).stock;

        // A drop in total score makes the remainder negative. Neither branch below moves a
        // negative remainder, so it is held and offsets later gains.
        if (_sumaMoneyTotal != ts)
        {
            _sumaMoneyResto += ts - _sumaMoneyTotal;
            _sumaMoneyTotal = ts;
        }

        float min = 23;

        if (_sumaMoneyResto > min)
        {
            _sumaMoneyResto -= min;
            _sumaMoneyCont += min;
        }
        else if (_sumaMoneyResto > 0)
        {

            _sumaMoneyCont += _sumaMoneyResto;
            _sumaMoneyResto = 0;
        }
        // The store stock is re-read every frame, so purchases or rewards elsewhere show at once.
        // Only score gains are animated.
        cash = _moneyCount + (int)_sumaMoneyCont;
        _textMoney.text = '$' + Configuration.Instance.NumberToString (cash, 0);
    }

    #endregion

    //Transmit input value to CarController
    void UpdateCControls ()
    {

        // Copies this frame's panel values into the car's controls. The cached speed is refreshed
        // last, so UpdateGear and the wheel return use the previous frame's speed.
        _controls.throttleInput = GetThrottle ();
        _controls.brakeInput = GetBrake ();
        _controls.steerInput = GetSteer ();
        _controls.handbrakeInput = GetHandBrake ();

        // In auto-reverse mode the car picks its own gear, so the label is not sent.
        if (!_autoReverse)
            _controls.gearInput = GetGear ();

        _carVelocity = _car.VeloKmh;
    }

    void UpdateRetrovisor ()
    {
        // The rear camera and mirror are shown only while the gear label is "R", the car reports
        // it can shift and the panel is active. SetActive is called only when the state changes.
        if ((_gear == "R") && (_car.GetCanShift()) && (_active))
        {
            if (!_cameraRetrovisor.activeSelf)
            {
                _cameraRetrovisor.SetActive (true);
                _espejo.SetActive (true);
            }
        }
        else
        {
            if (_cameraRetrovisor.activeSelf)
            {
                _cameraRetrovisor.SetActive (false);
                _espejo.SetActive (false);
            }
        }
    }

    void UpdateHandBrake ()
    {

    }

    /// <summary>
    /// Lights start with only D on, matching InitShifter placing the knob on the "D" detent.
    /// </summary>
    void InitTransmitionLights ()
    {
        _P.SetActive (false);
        _R.SetActive (false);
        _N.SetActive (false);
        _D.SetActive (true);
    }

    /// <summary>
    /// Turns all four lights off and then lights the one matching _gear. Any other label, or null,
    /// leaves all of them off.
    /// </summary>
    void UpdateTransitionLights ()
    {
        _P.SetActive (false);
        _R.SetActive (false);
        _N.SetActive (false);
        _D.SetActive (false);
        switch (_gear)
        {
            case "P":
                {
                    _P.SetActive (true);
                    break;
                }
            case "R":
                {
                    _R.SetActive (true);
                    break;
                }
            case "N":
                {
                    _N.SetActive (true);
                    break;
                }
            case "D":
                {
                    _D.SetActive (true);
                    break;
                }
            default:
                {
                    break;
                }
        }

    }

    void ReinitSteeringWheel ()
    {
        // The return speed scales with car speed as v/50, clamped to 0..100, so a stopped or
        // reversing car (speed 0 or below) leaves the wheel where it is. At 25 km/h, with
        // _releaseVelocity 1 and a 0.02 s frame, the lerp factor is 0.01, so 100° becomes 99°.
        float velFactor = Mathf.Clamp (_carVelocity / 50, 0, 100);
        _angle = Mathf.Lerp (_angle, 0, Time.deltaTime * _releaseVelocity * velFactor);
        _AccumRot = _angle;
        _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
    }

    /// <summary>
    /// While the wheel is held, the wheel turns by the change in the pointer's angle around the
    /// wheel centre, added to _angle. When it is not held, the wheel eases back toward centre.
    /// </summary>
    void UpdateSteeringWheel ()
    {
        if (_WantRotate)
        {
            //update angle
            _touchWorldPos = _GuiCamera.ScreenToWorldPoint (_MouseReference);
            _direction = _touchWorldPos - _SteeringWheelButton.transform.position;
            _direction.z = 0;

            _angleDirectionLast = _angleDirection;
            // Vector3.Angle gives 0..180 from straight up. Negating it for pointers right of
            // centre makes clockwise negative, giving a signed angle in -180..180.
            _angleDirection = Vector3.Angle (_direction, Vector3.up);
            if (_direction.x > 0)
                _angleDirection = -_angleDirection;

            //First Instance Angle Touched
            if (_touchedInitial)
            {
                // Baseline frame: the last angle equals the current one, so the delta below is
                // zero.
                _angleDirectionLast = _angleDirection;
                _angleInitial = _angleDirection - _angle;
                _touchedInitial = false;
            }

            // Crossing the bottom of the wheel flips the signed angle between about 180 and -180.
            // For example, 179 to -179 gives a raw delta of -358, which the wrap below turns into
            // +2.
            _angleDelta = _angleDirection - _angleDirectionLast;

            ///FIX SMALL BUG
            if (_angleDelta > 180)
                _angleDelta -= 360;

            if (_angleDelta < -180)
                _angleDelta += 360;

            // The total angle can exceed 360 so multiple turns register. At the limit it is
            // clamped, and _angleInitial is shifted by the same delta.
            _angle += _angleDelta;
            if (_angle > _angleLimit)
            {
                _angleInitial += _angleDelta;
                _angle = _angleLimit;
            }
            if (_angle < -_angleLimit)
            {
                _angleInitial += _angleDelta;
                _angle = -_angleLimit;
            }

            _AccumRot = _angle;
            _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
        }
        else
        {
            CheckSteeringWheelOnTop ();
        }
    }

    void CheckSteeringWheelOnTop ()
    {
        // Unity reports localEulerAngles in 0..360, so a small negative rotation reads near 360
        // and still counts as off-centre here.
        if (_SteeringWheelButton.transform.localEulerAngles.z >= 1 || _SteeringWheelButton.transform.localEulerAngles.z <= -1)
        {
            this.ReinitSteeringWheel ();
        }
    }

    float DegreesToSteer ()
    {
        // Negated so a clockwise turn gives positive steer, then shaped by the curve. For example,
        // _AccumRot -269.5 with limit 539 gives 0.5, and a curve value of 0.5 there yields 0.25.
        // Turn clamps at ±358, so keys and arrows reach at most about 0.66 before shaping.
        float val = (_AccumRot / _angleLimit) * -1;
        val *= _steerFactor.Evaluate (Mathf.Abs (val));
        return val;
    }

    /// <summary>
    /// Picks the gear label and the knob's target y in one of three modes: finger on the shifter,
    /// auto-reverse following the car, or manual snap after release.
    /// </summary>
    void FindNearGear (bool pressed)
    {
        float ry = _GuiCamera.ScreenToWorldPoint (_shifterMousePos).y;

        // Detent 0 is the starting candidate, and the comparisons use a strict less-than, so on
        // ties the earlier detent in the array wins.
        float ty = _gearPositions [0].position.y;
        float a = Mathf.Abs (ry - ty);
        string newGear = _gearPositions [0].name;

        if (pressed)
        {

            // While pressed, the knob target is the finger's own y, so the knob tracks the finger,
            // and the label is the nearest detent. Releasing clears the flag so the manual branch
            // snaps once.
            ty = ry;
            _nearGearFinded = false;
            _nearGearPos = ty;        

            foreach (Transform gearPos in _gearPositions)
            {
                if (Mathf.Abs (ry - gearPos.position.y) < a)
                {
                    ty = gearPos.position.y;
                    a = Mathf.Abs (ry - gearPos.position.y);
                    newGear = gearPos.name;
                }
            }
            _gear = newGear;

        }
        else if (_autoReverse)
        {
            // The flag is cleared and then tested straight away, so this branch recomputes every
            // frame from the car's TargetGear: 0 gives R, 1 gives N, anything else gives D. If no
            // detent has that name, the target stays detent 0's y and _gear is not changed.
            _nearGearFinded = false;

            if (_car.TargetGear == 0)
            {
                newGear = "R";
            }
            else if (_car.TargetGear == 1)
            {
                newGear = "N";
            }
            else
            {
                newGear = "D";
            }

            if (!_nearGearFinded)
            {
                foreach (Transform gearPos in _gearPositions)
                {
                    if (newGear == gearPos.name)
                    {
                        ty = gearPos.position.y;
                        _gear = newGear;
                    }
                }

                _nearGearPos = ty;
                _nearGearFinded = true;
            }
        }
        else
        {
            // After release in manual mode, snaps to the detent nearest the last finger position,
            // computed only once until the next press.
            if (!_nearGearFinded)
            {
                foreach (Transform gearPos in _gearPositions)
                {

                    if (Mathf.Abs (ry - gearPos.position.y) < a)
                    {
                        ty = gearPos.position.y;
                        a = Mathf.Abs (ry - gearPos.position.y);
                        newGear = gearPos.name;
                    }
                }

                _nearGearPos = ty;
                _gear = newGear;
                _nearGearFinded = true;
            }
        }

    }

    /// <summary>
    /// Records the highest and lowest detent y, and starts the knob and target on the detent named
    /// "D".
    /// </summary>
    void InitShifter ()
    {
        _shifterUpLimit = _gearPositions [0].position.y;
        _shifterDownLimit = _gearPositions [0].position.y;

        foreach (Transform gearPos in _gearPositions)
        {
            if (gearPos.position.y > _shifterUpLimit)
                _shifterUpLimit = gearPos.position.y;

            if (gearPos.position.y < _shifterDownLimit)
                _shifterDownLimit = gearPos.position.y;

            if (gearPos.name == "D")
            {
                _shifterPosition = gearPos.position;
                _shifter.transform.position = _shifterPosition;
                _nearGearPos = _shifterPosition.y;
            }
        }
    }


    /// <summary>
    /// In manual mode, the shifter area is hidden above 12 km/h and shown below 8 km/h, and is left
    /// unchanged in between to avoid flicker. A hidden area cannot be hit by raycasts. Auto-reverse
    /// always hides it.
    /// </summary>
    void UpdateGear ()
    {
        if (!_car.AutoReverse)
        {
            if (Mathf.Abs (_carVelocity) > 12f)
            {
                if (_shifterArea.gameObject.activeSelf)
                    _shifterArea.gameObject.SetActive (false);
            }

            else if (Mathf.Abs (_carVelocity) < 8f)
            {
                if (!_shifterArea.gameObject.activeSelf)
                    _shifterArea.gameObject.SetActive (true);
            }
        }
        else
        {
            if (_shifterArea.gameObject.activeSelf)
                _shifterArea.gameObject.SetActive (false);
        }

        _shifterPosition = _shifter.transform.position;
        this.FindNearGear (_shifterPressed);
        // Moves the knob a fixed share of the gap each frame. At a 0.016 s frame it covers 16% of
        // the remaining distance.
        _shifterPosition.y = Mathf.Lerp (_shifterPosition.y, _nearGearPos, Time.deltaTime * 10f);
        _shifter.transform.position = _shifterPosition;
    }

    /// <summary>
    /// Only one throttle control is shown: the slider when Slider is set, the button otherwise.
    /// </summary>
    void initThrottle ()
    {
        if (Slider)
            _ThrottleButton.SetActive (false);
        else
            _ThrottleSlider.SetActive (false);
    }

    void setThrottle (Vector3 touchpos)
    {
        // Maps the touch height linearly between the slider's min and max anchors and clamps it to
        // 0..1. With min y 0 and max y 2, a touch at y 1.5 gives 0.75.
        Vector3 unpackTouchPos = _GuiCamera.ScreenToWorldPoint (touchpos);
        float val = (unpackTouchPos.y - _ThrottleSliderMin.position.y) / (_ThrottleSliderMax.position.y - _ThrottleSliderMin.position.y);
        _Throttle = Mathf.Clamp (val, 0f, 1f);
    }

    void setSteerSlider (Vector3 touchpos)
    {
        Vector3 unpackTouchPos = _GuiCamera.ScreenToWorldPoint (touchpos);
        float val = (unpackTouchPos.x - _SteerSlider.transform.position.x) / (_SteerSliderMax.position.x - _SteerSlider.transform.position.x);
        val = Mathf.Clamp (val, -1f, 1f);
    }

    /// <summary>
    /// Mouse input treated as pointer id 0. Because the branches are chained with else-if, a press
    /// frame fires only OnPointerDown, and move or up are handled from the next frame on. Keyboard
    /// input is then applied on top.
    /// </summary>
    void UnityEditor_WebPlayer_TouchUpdate ()
    {
        if (Input.GetMouseButtonDown (0))
        {
            OnPointerDown (Input.mousePosition, 0);
        }
        else
        if (Input.GetMouseButton (0))
        {
            OnPointerMove (Input.mousePosition, 0);
        }
        else
        if (Input.GetMouseButtonUp (0))
        {
            OnPointerUp (Input.mousePosition, 0);
        }

        Update_Keyboard ();
    }

    /// <summary>
    /// Held keys set their value to 1 for this frame, since Update zeroes them again. Key-up
    /// zeroing keeps the same rule when this runs without that reset.
    /// </summary>
    void Update_Keyboard ()
    {
        if (Input.GetKey (_ThrottleKeyboard))
        {

            _Throttle = 1.0f;
        }
        if (Input.GetKey (_BrakeKeyboard))
        {
            _Brake = 1.0f;
        }
        if (Input.GetKey (_HandBrakeKeyboard))
        {
            _HandBrake = 1.0f;
        }
        if (Input.GetKey (_ClutchKeyboard))
        {
            _Clutch = 1.0f;
        }
        // Each key press flips the engine state once, and holding the key does not repeat it.
        if (Input.GetKeyDown (_StartEngineKeyboard))
        {
            if (!_StartEngine)
                _StartEngine = true;
            else
                _StartEngine = false;
        }

        if (Input.GetKeyUp (_ThrottleKeyboard))
        {
            _Throttle = 0.0f;
        }
        if (Input.GetKeyUp (_BrakeKeyboard))
        {
            _Brake = 0.0f;
        }
        if (Input.GetKeyUp (_HandBrakeKeyboard))
        {
            _HandBrake = 0.0f;
        }
        if (Input.GetKeyUp (_ClutchKeyboard))
        {
            _Clutch = 0.0f;
        }

        // Left takes priority over right. Setting _touchedInitial makes UpdateSteeringWheel
        // re-baseline that frame, so the pointer path adds no second delta on top of Turn.
        if (Input.GetKey (_SteerenKeyLeft))
        {
            Turn (true);
            _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
            _touchedInitial = true;
        }
        else if (Input.GetKey (_SteerenKeyRight))
        {

            Turn (false);
            _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
            _touchedInitial = true;
        }
        // In manual mode, releasing the shift key toggles between D and R. Any other label,
        // including null, becomes D.
        if ((Input.GetKeyUp (_shiftKeyboard)) && (!_autoReverse))
        {
            if (_gear == "D")
                _gear = "R";
            else
                _gear = "D";
        }
    }

    /// <summary>
    /// Sends each touch to the handler for its phase. Stationary touches count as moves, so a held
    /// button is set again every frame after the reset. Canceled touches are not dispatched, and
    /// the handlers do not read the finger id.
    /// </summary>
    void UnityMobile_TouchUpdate ()
    {

        foreach (Touch touch in Input.touches)
        {

            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown (new Vector3 (touch.position.x, touch.position.y, 0f), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp (new Vector3 (touch.position.x, touch.position.y, 0f), touch.fingerId);
            }
            if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
            {
                OnPointerMove (new Vector3 (touch.position.x, touch.position.y, 0f), touch.fingerId);
            }

        }
    }

    /// <summary>
    /// Like the keyboard path, but throttle comes from joystick button 0 and there is no clutch or
    /// engine toggle.
    /// </summary>
    void Update_joystick ()
    {
        if (Input.GetKey (KeyCode.Joystick1Button0))
        {

            _Throttle = 1.0f;
        }
        if (Input.GetKey (_BrakeKeyboard))
        {
            _Brake = 1.0f;
        }
        if (Input.GetKey (_HandBrakeKeyboard))
        {
            _HandBrake = 1.0f;
        }

        if (Input.GetKey (_SteerenKeyLeft))
        {
            Turn (true);
            _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
            _touchedInitial = true;
        }
        else if (Input.GetKey (_SteerenKeyRight))
        {

            Turn (false);
            _SteeringWheelButton.transform.localEulerAngles = Vector3.forward * _AccumRot;
            _touchedInitial = true;
        }
        if ((Input.GetKeyUp (_shiftKeyboard)) && (!_autoReverse))
        {
            if (_gear == "D")
                _gear = "R";
            else
                _gear = "D";
        }
    }

    void OnPointerDown (Vector3 pointer, int id)
    {
        RaycastHit hit;
        hit = new RaycastHit ();

        // Raycasts from the GUI camera up to 40 units. Only the first collider hit is checked
        // against each control below.
        if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 40f, _LayerMask))
        {
            GameObject gameObject = hit.transform.gameObject;

            // Starting a wheel grab re-baselines the angle, so the wheel keeps its current
            // rotation instead of jumping to the finger.
            if (gameObject.Equals (_SteeringWheelButton))
            {
                _WantRotate = true;
                _touchedInitial = true;
                _MouseReference = pointer;
            }

            if (gameObject.Equals (_ThrottleButton))
            {
                _Throttle = 1.0f;

            }

            if (gameObject.Equals (_ThrottleSlider))
            {
                this.setThrottle (pointer);
            }

            if (gameObject.Equals (_SteerSlider))
            {
                this.setSteerSlider (pointer);
            }

            if (gameObject.Equals (_BrakeButton))
            {
                _Brake = 1.0f;

            }
            if (gameObject.Equals (_HandBrakeButton))
            {
                _HandBrake = 1.0f;
            }

            // The engine state toggles only here on press, not on move, so holding the button
            // flips it once.
            if (gameObject.Equals (_StartEngineButton))
            {
                if (_StartEngine)
                    _StartEngine = false;
                else
                    _StartEngine = true;
            }

            if (gameObject.Equals (_ClutchButton))
            {
                _Clutch = 1.0f;
            }

            // The shifter can only be grabbed in manual mode. Its pointer position feeds
            // FindNearGear.
            if ((gameObject.Equals (_shifterArea)) && (!_autoReverse))
            {
                _shifterPressed = true;
                _shifterMousePos = pointer;

            }
            // Arrow buttons step the wheel through Turn. The pointer is stored as the wheel
            // reference, and the re-baseline stops the pointer-angle path from adding a delta.
            if (gameObject.Equals (_leftArrow))
            {
                Turn (true);
                _touchedInitial = true;
                _MouseReference = pointer;
            }
            else if (gameObject.Equals (_rightArrow))
            {

                Turn (false);
                _touchedInitial = true;
                _MouseReference = pointer;
            }

            if (gameObject.Equals (_btnRotate))
            {
                // Rotate is requested while the button is pressed. Update clears the controls each
                // frame, so holding it keeps the request up.
                _controls.rotate = true;
            }
        }
    }

    /// <summary>
    /// Re-applies held controls each frame after Update's reset. Toggles and re-baselining are left
    /// to OnPointerDown. A finger that slides off the wheel stops turning it, and the wheel starts
    /// returning.
    /// </summary>
    void OnPointerMove (Vector3 pointer, int id)
    {
        RaycastHit hit;
        hit = new RaycastHit ();

        if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 40f, _LayerMask))
        {
            GameObject gameObject = hit.transform.gameObject;

            if (gameObject.Equals (_SteeringWheelButton))
            {
                _WantRotate = true;
                _MouseReference = pointer;
            }
            if (gameObject.Equals (_ThrottleButton))
            {
                _Throttle = 1.0f;
            }

            if (gameObject.Equals (_ThrottleSlider))
            {
                setThrottle (pointer);
            }

            if (gameObject.Equals (_BrakeButton))
            {
                _Brake = 1.0f;

            }
            if (gameObject.Equals (_HandBrakeButton))
            {
                _HandBrake = 1.0f;

            }

            if (gameObject.Equals (_ClutchButton))
            {
                _Clutch = 1.0f;
            }

            if ((gameObject.Equals (_shifterArea)) && (!_autoReverse))
            {
                _shifterPressed = true;
                _shifterMousePos = pointer;
            }

            if (gameObject.Equals (_leftArrow))
            {
                Turn (true);
                _MouseReference = pointer;
            }
            else if (gameObject.Equals (_rightArrow))
            {

                Turn (false);
                _MouseReference = pointer;
            }

            if (gameObject.Equals (_btnRotate))
            {
                _controls.rotate = true;
            }
        }
    }

    void OnPointerUp (Vector3 pointer, int id)
    {
        // Any pointer release ends the wheel grab, whichever finger was on the wheel.
        _touchedInitial = false;
        _WantRotate = false;
        RaycastHit hit;
        hit = new RaycastHit ();

        if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 40, _LayerMask))
        {
            GameObject gameObject = hit.transform.gameObject;
            // Menu buttons act on release, not on press.
            if (gameObject.Equals (_btnPause))
            {
                goPause ();
            }
            if (gameObject.Equals (_btnCamera))
            {
                changeCamera ();
            }
            if (gameObject.Equals (_btnSpecial))
            {
                _controls.special = true;
            }
        }
    }

    void goPause ()
    {
        // Pause opens only when no GuiControlSelection exists in the scene.
        if (GameObject.FindObjectOfType<GuiControlSelection> () == null)
        {
            GuiManager.Instance.ChangeGui ("GuiPause");
        }
    }


    /// <summary>
    /// Turns the wheel at 540°/s, that is 360 × 1.5. A 0.02 s frame adds 10.8°, and the result is
    /// clamped to ±358.
    /// </summary>
    void Turn (bool pLeft)
    {
        _WantRotate = true;

        if (pLeft)
            _angle += 360f * Time.deltaTime * 1.5f;
        else
            _angle -= 360f * Time.deltaTime * 1.5f;

        _angle = Mathf.Clamp (_angle, -358f, 358f);

        _AccumRot = _angle;
    }

    void resetButtons ()
    {
        // Zeroed at the start of every active frame, so inputs hold only while something sets them
        // again in the same frame.
        _Brake = 0;
        _Throttle = 0;
        _HandBrake = 0;
        _Clutch = 0;
        _shifterPressed = false;
        _WantRotate = false;

        // The rotate button is visible only when the current car allows rotating.
        _btnRotate.SetActive (_car.CanRotate ());
    }

    /// <summary>
    /// Get Steer
    /// </summary>
    /// <returns></returns>
    public float GetSteer ()
    {
        // Result is in -1..1, positive for a clockwise turn, scaled by _steerFactor.
        return this.DegreesToSteer ();
    }

    /// <summary>
    /// Get Brake
    /// </summary>
    /// <returns></returns>
    public float GetBrake ()
    {
        return _Brake;
    }

    /// <summary>
    /// Get Throttle
    /// </summary>
    /// <returns></returns>
    public float GetThrottle ()
    {
        return _Throttle;
    }

    /// <summary>
    /// Hand Brake
    /// </summary>
    /// <returns></returns>
    public float GetHandBrake ()
    {
        return _HandBrake;
    }

    /// <summary>
    /// Clutch
    /// </summary>
    /// <returns></returns>
    public float GetClutch ()
    {
        return _Clutch;
    }

    /// <summary>
    /// Return current selected gear
    /// Posible Values : "R","P","N","D"
    /// </summary>
    /// <returns></returns>
    public string GetGear ()
    {
        // Labels come from the detent names and from FindNearGear's "R", "N" and "D"; the value is
        // null before the first update.
        return _gear;
    }

    /// <summary>
    /// True if engine is running
    /// </summary>
    /// <returns></returns>
    public bool GetStartEngine ()
    {
        return _StartEngine;
    }

    void changeCamera ()
    {
        // Camera changes are ignored while parking. The new index is saved, and the steering
        // visibility is applied again because camera index 2 changes how SetSteeringActive hides
        // the wheel.
        CarCamerasController carCamerasController = Game.Instance.CarCamerasController;
        if (!carCamerasController.Parking)
        {
            carCamerasController.ChangeNextCamera ();
            Configuration.Instance.Car.setCamera (Game.Instance.CarCamerasController.Index);

            if (Configuration.Instance.getControls () == eControls.Arrows)
            {

                SetSteeringActive (false);

            }
            else
            {

                SetSteeringActive (true);
            }
        }
    }

    void changeSteer ()
    {
        SetSteeringActive (true);
        // Shows the wheel and gives every sprite under it the current car's steering wheel sprite.
        CarAccesories carAccesories = _car.GetComponent<CarAccesories> ();

        var steeringWheelsCount = _SteeringWheelButton.GetComponentsInChildren<SpriteRenderer> ();
        for (var i = 0; i < steeringWheelsCount.Length; i++)
        {
            steeringWheelsCount [i].sprite = carAccesories.SteeringWheel;
        }
    }

    public void SetDashboard (int index)
    {
        // Camera index 2 shows the dashboard and hides the speedometer background, and any other
        // index does the reverse.
        _dashboard.SetActive (index == 2);
        _velocimetroBackground.SetActive (!(index == 2));

        if (Configuration.Instance.getControlSide () == eControlSide.Left)
        {
            // Mirrors the dashboard by turning it 180° about Y when the controls are on the left.
            _dashboard.transform.localEulerAngles = Vector3.up * 180;
        }
        else
        {
            _dashboard.transform.localEulerAngles = Vector3.zero;
        }

        // Sprites are chosen only once a car is bound, and an unknown dashboard class keeps the
        // current sprites.
        if (_car != null)
        {
            eDashboardClass pDashboard = _car.gameObject.GetComponent<CarAccesories> ().DashboardType;
            GuiDashboard tmpDashboard = _dashboard.GetComponent<GuiDashboard> ();
            switch (pDashboard)
            {
                case eDashboardClass.Truck:
                    {
                        tmpDashboard.setSprite (_spDashboardTruckTop, _spDashboardTruckBottom);
                        break;
                    }
                case eDashboardClass.Generic:
                    {
                        tmpDashboard.setSprite (_spDashboardGenericTop, _spDashboardGenericBottom);
                        break;
                    }
                case eDashboardClass.Racing:
                    {
                        tmpDashboard.setSprite (_spDashboardRacingTop, _spDashboardRacingBottom);
                        break;
                    }
                case eDashboardClass.Classic:
                    {
                        tmpDashboard.setSprite (_spDashboardClassicTop, _spDashboardClassicBottom);
                        break;
                    }
                case eDashboardClass.Sport:
                    {
                        tmpDashboard.setSprite (_spDashboardSportTop, _spDashboardSportBottom);
                        break;
                    }
                default:
                    break;
            }
        }
    }

    public void SetInactive ()
    {
        // Stops input handling in Update and hides the mirror, rear camera and rotate button. The
        // speedometer keeps updating.
        _active = false;
        _cameraRetrovisor = Game.Instance.CameraRetrovisor;
        _cameraRetrovisor.SetActive (false);
        _espejo.SetActive (false);
        _btnRotate.SetActive (false);
    }

    public void Activate ()
    {
        // Re-binds and resets the panel through Init. Init needs state from Start and shows the
        // controls only after a car exists.
        StartCoroutine (Init ());
    }

    /// <summary>
    /// Pausa el dashboard
    /// </summary>
    public void DeactiveDashboard ()
    {
        // Hides only the dashboard object, and the speedometer background is left as it was.
        _dashboard.SetActive (false);
    }
}
