using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// HUD for the running mission, shown on the GUI camera and refreshed every frame from the global
/// Game instance. Start chooses once which panels are visible for the mission type. Update then
/// redraws the timer, damage, distance, event or race figures until the mission finishes, shows the
/// win or lose text, and turns taps on the restart button into an in-game restart.
/// </summary>
public class GuiMissionHud : MonoBehaviour
{
    [Header("Buttons Layer")]
    [SerializeField] LayerMask _LayerMask;

    [Header("Arrows")]
    [SerializeField] GameObject _hud;

    [Header("Texts")] 
    [SerializeField] TextMesh _textState;
    [SerializeField] TextMesh _textSeconds;
    [SerializeField] TextMesh _textTotalSeconds;
    [SerializeField] TextMesh _textDistance;
    [SerializeField] GameObject _distanceContainer;
    [SerializeField] GameObject _icoTimer;

    GameObject _carCamera;
    Transform _car;
    CarController _carController;
    GameObject _flechaDisp;
    Camera _guiCamera;

    /// <summary>
    /// Copied from the mission info in Start and used every frame to pick which HUD branch to
    /// update.
    /// </summary>
    eMission _currentMissiontype;
    Mission _mission;

    [Header("Damage Colors")]
    [SerializeField] SpriteRenderer _green;
    [SerializeField] SpriteRenderer _yellow;
    [SerializeField] SpriteRenderer _orange;
    [SerializeField] SpriteRenderer _red;
    [SerializeField] GameObject _damageContainer;
    [SerializeField] Animator _timerAnimator;
    [SerializeField] GameObject _timeContainer;

    [Header("Events HUD")]
    [SerializeField] GameObject _eventsHUD;
    [SerializeField] TextMesh _textDescription;
    [SerializeField] TextMesh _textInfoEvent;
    [SerializeField] GameObject _moneyContainer;
    [SerializeField] TextMesh _textMonyCount;

    [Header("Race UI")]
    [SerializeField] GameObject _raceUI;
    [SerializeField] TextMesh _textTotalLaps;
    [SerializeField] TextMesh _textActualLap;
    [SerializeField] TextMesh _textTotalPos;
    [SerializeField] TextMesh _textActualPos;

    MissionBills _missionBills;
    MissionVelocity _missionVelocity;

    [Header("Containers Win/Lose")]
    [SerializeField] GameObject _containerWin;
    [SerializeField] GameObject _containerLose;

    /// <summary>
    /// True only for bills, drift and velocity missions, which show the events panel instead of
    /// damage and distance.
    /// </summary>
    bool _isEvent;

    [SerializeField] GameObject _btnRestart;

    void Start() 
    {
        // Every camera whose name contains "GUI" is assigned in turn, so the last match is the one
        // OnPointerUp raycasts from.
        foreach (Camera cam in Camera.allCameras)
        {
            if(cam.name.Contains("GUI"))
            {
                
                _guiCamera = cam;
            }
                
        }

        _btnRestart.SetActive(!(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride));

        _flechaDisp = new GameObject("ReferenciaFlecha");
        _flechaDisp.transform.parent = this.transform;
        _currentMissiontype = Game.Instance.MissionManager.MissionInfo.MissionType;

        _moneyContainer.SetActive(false);

        // Only these three types count as events, and only velocity also shows the money counter;
        // bills caches its MissionBills component for updateEventHUD.
        if ( _currentMissiontype == eMission.bills || _currentMissiontype == eMission.drift || _currentMissiontype ==eMission.velocity )
        {
            _isEvent = true;
            switch (_currentMissiontype)
            {
                case eMission.drift:
                    _textDescription.text = Configuration.Instance.GetLanguageValue("lbl_drift"); 
                    break;
                case eMission.bills:
                    _textDescription.text = Configuration.Instance.GetLanguageValue("lbl_coins");
                    _missionBills = Game.Instance.MissionManager.MissionInstance.GetComponent<MissionBills>();
                    break;
                case eMission.velocity:
                    _textDescription.text = Configuration.Instance.GetLanguageValue("lbl_min_speed"); 
                    _moneyContainer.SetActive(true);
                    _missionVelocity = Game.Instance.MissionManager.MissionInstance.GetComponent<MissionVelocity>();
                    break;
                default:break;
            }
        }else
        {
            _isEvent = false;
        }

        // Both branches set the restart button again, so its final state comes from here rather
        // than from the freeride check above. The race branch hides the timer and never touches
        // _raceUI, which keeps whatever state it has in the scene.
        if(_currentMissiontype != eMission.race)
        {
            _eventsHUD.SetActive(_isEvent);
            _damageContainer.SetActive(!_isEvent);
            _distanceContainer.SetActive(!_isEvent);
            _btnRestart.SetActive(!_isEvent);
            _raceUI.SetActive(false);
        }else
        {
            _eventsHUD.SetActive(false);
            _damageContainer.SetActive(true);
            _distanceContainer.SetActive(false);
            _btnRestart.SetActive(true);
            _timeContainer.SetActive(false);
        }

        _carController = Game.Instance.CarController;
        _mission = Game.Instance.MissionManager.MissionInstance;
        _textState.text = string.Empty;
        _textState.gameObject.SetActive (false);

        FindObjectOfType<GuiJoystick> ().ShowBgTimer (true);
    }

    void Update() 
    {
        // References are refreshed every frame because the car may not exist yet; nothing below
        // runs until checkNulls finds it and sets _initiated.
        checkNulls();

        //Update de la mision
        if (_initiated) {
            if (_isEvent) {
                updateEventHUD ();
            } else if (_currentMissiontype != eMission.race) {
                updateCarDamage ();
                // Straight-line distance from the car to the mission objective, rounded with "n0"
                // to whole meters; for example 1234.6 shows as 1,235m, with the group separator
                // taken from the current culture.
                _textDistance.text = Vector3.Distance (_mission.GetObjetivePosition (), _car.position).ToString ("n0") + "m";

            } else {
                updateCarDamage ();
                updateRaceUI ();
            }

            // Runs on every frame after the mission finishes. Because _hud is turned off inside
            // the check, the HUD is hidden and the completion animation is queued only on the
            // first such frame.
            if (_mission.Finished) {
                GuiManager.Instance.DestroyGui ("GuiMinimap");
                FindObjectOfType<GuiJoystick> ().ShowBgTimer (false);
                _textState.gameObject.SetActive (true);
                if (_hud.activeSelf) {
                    _hud.SetActive (false);
                    _textState.GetComponent<Animation> ().PlayQueued ("TextMissionComplete");
                }

                _containerLose.SetActive (_mission.Lost);
                _containerWin.SetActive (!_mission.Lost);

                if (_mission.Lost) {
                    // An exact CollidedFactor of 1 is read as the car being wrecked and takes
                    // priority over the time-up and race-lost messages.
                    if (Game.Instance.CarController.CollidedFactor == 1f) {
                        _textState.text = Configuration.Instance.GetLanguageValue ("lbl_wrecked");
                    } else if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.race) {
                        _textState.text = Configuration.Instance.GetLanguageValue ("lbl_timeisup");
                    } else {
                        _textState.text = Configuration.Instance.GetLanguageValue ("lbl_race_lost_min");
                    }
                    _textState.color = Color.red;
                } else {
                    if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.race) {
                        _textState.text = Configuration.Instance.GetLanguageValue ("lbl_good_work");
                    } else {
                        // The winning text joins the position to an ordinal suffix key; position 2
                        // gives "2" followed by the value of "lbl_pos_ord2".
                        int posi = ((MissionRace)_mission).getPlayerPosition ();
                        _textState.text = posi + Configuration.Instance.GetLanguageValue ("lbl_pos_ord" + posi);
                    }
                    _textState.color = Color.green;

                }

                _textDistance.text = string.Empty;
            } else {
                
                // Both labels pass through ConvertirTiempo, which expects the "n2" form with
                // exactly two digits after a dot.
                _textSeconds.text = ConvertirTiempo ((_mission.MaxTimer - _mission.Timer).ToString ("n2"));
                _textTotalSeconds.text = ConvertirTiempo( (_mission.MaxTimer).ToString ("n2"));
               
                // The flag keeps the warning coroutine from being started again on later frames
                // once the timer value is below 10.
                if (!_startAnimationTimeColor && _mission.Timer < 10) {
                    timeColor ();
                }
            }

            // Touch input is read only while the mission is initiated, so the restart button does
            // nothing before the car exists.
            UnityMobile_TouchUpdate ();
        } else {

           
        }
    }
    /// <summary>
    /// Casts _mission to MissionRace each time, so it is only called from the race branch of
    /// Update.
    /// </summary>
    private void updateRaceUI(){
        _textActualLap.text = ((MissionRace)_mission).getPlayerLapsCompleted ().ToString ();
        _textTotalLaps.text = ((MissionRace)_mission).getTotalLaps ().ToString ();
        _textTotalPos.text = ((MissionRace)_mission).getTotalCarsCount ().ToString ();
        _textActualPos.text = ((MissionRace)_mission).getPlayerPosition ().ToString ();
    }
    /// <summary>
    /// Splits "seconds.hundredths" text into minutes, seconds and hundredths. For example, "75.30"
    /// gives posPunto 2, decimas "30", and 75 seconds, which becomes 1 minute and 15 seconds and
    /// returns "01:15:30". "8.50" stays under 60 and returns "00:08:50". The text must contain a
    /// dot followed by at least two characters, or Substring throws.
    /// </summary>
    public string ConvertirTiempo(string tiempo)
    {
        string hh;
        string decimas;
        string ss;
        int segundos;
        int minutos;

        int posPunto = tiempo.IndexOf (".");
        decimas = tiempo.Substring (posPunto + 1,2);

        ss = tiempo.Substring(0,posPunto );
        segundos = int.Parse (ss);
        // Formatting with "00" and parsing again leaves the value unchanged, but ss is now padded,
        // so a value under 60 is still returned with two digits.
        ss = segundos.ToString ("00");
        int totalSeconds = int.Parse (ss);
        hh = "00";
        if (totalSeconds > 59) {
            segundos = totalSeconds % 60;
            minutos = totalSeconds / 60;
            hh = minutos.ToString ("00");
            ss = segundos.ToString ("00");
        }

        return hh+":"+ ss+":"+decimas;
    }
    private void updateEventHUD()
    {
        switch (_currentMissiontype)
        {
            case eMission.drift: 
                
                // The drift score is shown with a literal " x 2" after it. The displayed score
                // itself is not multiplied here.
                _textInfoEvent.text = Configuration.Instance.NumberToString(Game.Instance.getDriftScore()) + " x 2";
                break;
            case eMission.bills:
                _textInfoEvent.text = Configuration.Instance.NumberToString(_missionBills.getBillsCollected());
                break;
            case eMission.velocity:
                // The cast applies to the time alone, before the multiplication, so 3.7 seconds
                // over the minimum speed counts as 3 times Common.MissionVelocityTimeMultiplier.
                _textMonyCount.text = Configuration.Instance.NumberToString((int)_missionVelocity.getTimeOverMinSpeed() * Common.MissionVelocityTimeMultiplier);
                _textInfoEvent.text = Configuration.Instance.NumberToString(_missionVelocity.getMinVelocity()) + " "+Configuration.Instance.GetLanguageValue("lbl_KMPH");
                break;
            default: break;
        }
    }
    /// <summary>
    /// Cross-fades the four damage sprites over CollidedFactor, a quarter at a time. At 0.1, green
    /// alpha is 0.6 and yellow 0.4. At 0.3, yellow is 0.8 and orange 0.2. At 0.6, orange is 0.6
    /// and red 0.4, and red reaches full alpha at 0.75.
    /// </summary>
    private void updateCarDamage()
    {
        float damage = _carController.CollidedFactor;
        
        if (damage < 0.25f)
        {
            _green.color = new Color(1, 1, 1, 1 - damage / 0.25f);
            _yellow.color = new Color(1, 1, 1,  damage / 0.25f);
            _orange.color = new Color(1, 1, 1, 0);
            _red.color = new Color(1, 1, 1, 0);
        }else if (damage < 0.5f)
        {
            _green.color = new Color(1, 1, 1, 0);
            _yellow.color = new Color(1, 1, 1, 1 - (damage - 0.25f) / 0.25f);
            _orange.color = new Color(1, 1, 1, (damage - 0.25f) / 0.25f);
            _red.color = new Color(1, 1, 1, 0);
        }
        else
        {
            _green.color = new Color(1, 1, 1, 0);
            _yellow.color = new Color(1, 1, 1, 0);
            _orange.color = new Color(1, 1, 1, 1 - (damage - 0.5f) / 0.25f);
            _red.color = new Color(1, 1, 1, (damage - 0.5f) / 0.25f);
        }
        
        
    }

    /// <summary>
    /// Only set to true in timeColor and never reset, so the warning animation starts at most once
    /// per HUD instance.
    /// </summary>
    bool _startAnimationTimeColor;
    void timeColor()
    {
        _startAnimationTimeColor = true;
        StartCoroutine (timeOutAnimation ());
    }

    /// <summary>
    /// Runs once per frame until _mission.Timer is no longer above 0, with four independent
    /// back-and-forth effects. The icon rocks between about -4 and +4 degrees at 60 degrees per
    /// second. Its scale moves between 1 and 1.1 at 0.2 per second. The seconds text scale moves
    /// between 0.075 and 0.08.
    /// </summary>
    IEnumerator timeOutAnimation()
    {
        bool icoDatosTimeRoteZPos = true;
        _icoTimer.transform.eulerAngles = Vector3.zero;
        float zAngle = 0;

        bool icoDatosTimeScaleBig = true;

        SpriteRenderer _icoTimerSR = _icoTimer.GetComponent<SpriteRenderer>();
        _icoTimerSR.color = Color.white;
        bool icoDatosTimeColorGoRed = true;

        bool textSecondsScaleBig = true;

        while (_mission.Timer > 0) {
            if (icoDatosTimeRoteZPos)
            {
                zAngle += Time.deltaTime * 60;
                _icoTimer.transform.eulerAngles = new Vector3 (_icoTimer.transform.eulerAngles.x, _icoTimer.transform.eulerAngles.y, zAngle);
                if(zAngle >= 4)
                    icoDatosTimeRoteZPos = false;
            }
            else 
            {
                zAngle -= Time.deltaTime * 60;
                _icoTimer.transform.eulerAngles = new Vector3 (_icoTimer.transform.eulerAngles.x, _icoTimer.transform.eulerAngles.y, zAngle);
                if(zAngle <= -4)
                    icoDatosTimeRoteZPos = true;
            }
            if (icoDatosTimeScaleBig)
            {
                _icoTimer.transform.localScale = new Vector3(_icoTimer.transform.localScale.x + Time.deltaTime * 0.2f,_icoTimer.transform.localScale.y + Time.deltaTime * 0.2f,_icoTimer.transform.localScale.z + Time.deltaTime * 0.2f);
                if(_icoTimer.transform.localScale.x >= 1.1f)
                    icoDatosTimeScaleBig = false;
            }
            else
            {
                _icoTimer.transform.localScale = new Vector3(_icoTimer.transform.localScale.x - Time.deltaTime * 0.2f,_icoTimer.transform.localScale.y - Time.deltaTime * 0.2f,_icoTimer.transform.localScale.z - Time.deltaTime * 0.2f);
                if(_icoTimer.transform.localScale.x <= 1f)
                    icoDatosTimeScaleBig = true;
            }
            // Green falls 1.2 per second and blue 1 per second until green reaches 0, then both
            // rise again until green is back to 1. The seconds text copies the icon colour every
            // frame, so the two pulse red together.
            if (icoDatosTimeColorGoRed)
            {
                _icoTimerSR.color = new Color(1,_icoTimerSR.color.g - Time.deltaTime * 1.2f,_icoTimerSR.color.b - Time.deltaTime);
                _textSeconds.color = _icoTimerSR.color;
                if(_icoTimerSR.color.g <= 0f)
                    icoDatosTimeColorGoRed = false;
            }
            else
            {
                _icoTimerSR.color = new Color(1,_icoTimerSR.color.g + Time.deltaTime * 1.2f,_icoTimerSR.color.b + Time.deltaTime);
                _textSeconds.color = _icoTimerSR.color;
                if(_icoTimerSR.color.g >= 1f)
                    icoDatosTimeColorGoRed = true;
            }
            if (textSecondsScaleBig)
            {
                _textSeconds.transform.localScale = new Vector3(_textSeconds.transform.localScale.x + Time.deltaTime * 0.02f,_textSeconds.transform.localScale.y + Time.deltaTime * 0.02f,_textSeconds.transform.localScale.z + Time.deltaTime * 0.02f);
                if(_textSeconds.transform.localScale.x >= 0.08f)
                    textSecondsScaleBig = false;
            }
            else
            {
                _textSeconds.transform.localScale = new Vector3(_textSeconds.transform.localScale.x - Time.deltaTime * 0.02f,_textSeconds.transform.localScale.y - Time.deltaTime * 0.02f,_textSeconds.transform.localScale.z - Time.deltaTime * 0.02f);
                if(_textSeconds.transform.localScale.x <= 0.075f)
                    textSecondsScaleBig = true;
            }

            yield return null;
        }
    }

    /*
     * Revisa si Exoiste la referencia de los objetos declarados como globales
     **/
    bool _initiated;
    /// <summary>
    /// Returns true when the car is missing, but Update ignores the result and reads _initiated
    /// instead. Each call with a car present reassigns the camera, car transform, controller and
    /// mission from Game.Instance.
    /// </summary>
    private bool checkNulls()
    {
        if(Game.Instance.CarGameObject == null)
        {
            _initiated = false;
            return true;
        }

        _carCamera = Game.Instance.CarCamerasController.gameObject;
        _car = Game.Instance.CarGameObject.transform;        
        _carController = Game.Instance.CarController;
        _mission = Game.Instance.MissionManager.MissionInstance;
       

        _initiated = true;
        return false;
    }


    /// <summary>
    /// Cleared once a restart is requested, so further taps are ignored while the restart proceeds.
    /// </summary>
    bool _active = true;
    void UnityEditor_WebPlayer_TouchUpdate()
    {
        if (Input.GetMouseButtonUp (0))
        {
            OnPointerUp (Input.mousePosition);
        }

        Update_Keyboard ();
    }
    void Update_Keyboard ()
    {
    }
    /// <summary>
    /// Acts only on touches ending this frame, so each tap on the button is handled once, when the
    /// finger lifts.
    /// </summary>
    void UnityMobile_TouchUpdate()
    {
        foreach (Touch touch in Input.touches) 
        {
            if(touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0f));
            }
        }
    }
    void OnPointerUp(Vector3 pointer)
    {
        if(_active)
        {
            
            RaycastHit objetivo = new RaycastHit();            

            // The ray comes from the GUI camera, not the car camera, and only hits colliders
            // within 50 units on _LayerMask.
            if (Physics.Raycast(_guiCamera.ScreenPointToRay(pointer), out objetivo, 50, _LayerMask))
            {
                GameObject goObjetivo = objetivo.transform.gameObject;
                if(goObjetivo.Equals (_btnRestart)) {
                    if(_mission.Initated)
                    {
                        // A restart is allowed while the mission is still running, or after it
                        // ends in a loss. A finished, won mission ignores the button.
                        if(!_mission.Finished || _mission.Lost)
                        {
                            _active = false;
                            Game.Instance.RestartInGame();
                        }
                    }
                }
            }
        }
    }
}
