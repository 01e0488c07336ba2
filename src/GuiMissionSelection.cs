/*
 * Runs the mission selection screen. The mode buttons sit in a column; choosing one slides it to
 * the selected x, rebuilds the scrolling list of mission buttons for that mode, and writes the
 * choice into the shared MissionManager.MissionInfo. Touches are raycast from the GUI camera, and
 * an action fires only when press and release hit the same object. Before a mission can be chosen
 * or Play can start, the configured car is checked against the mode: truck missions need a truck,
 * extreme missions need class A or S, and park missions need a non-truck. When the car does not
 * fit, a popup offers a different car and Play is dimmed and blocked. Leaving the screen goes
 * through LoadScene, which plays the exit animation and fades to black before GuiManager changes
 * the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiMissionSelection : MonoBehaviour
{
    /// <summary>
    /// Every press, drag and release raycast is limited to 20 units and to colliders on these
    /// layers.
    /// </summary>
    [SerializeField][Header("Buttons Layer")]
    private LayerMask _LayerMask;

    [SerializeField]
    [Header("Buttons")]
    private GameObject _btnFreeRide;

    [SerializeField]
    private GameObject _btnCheckpoints;

    [SerializeField]
    private GameObject _btnArrive;

    [SerializeField]
    private GameObject _btnPark;

    [SerializeField]
    private GameObject _btnTruck;

    [SerializeField]
    private GameObject _btnRace;

    [SerializeField]
    private GameObject _btnExtreme;

    /// <summary>
    /// Template for the rows in the mission list. It is kept inactive except while createButtons
    /// clones it, so that the clones start active.
    /// </summary>
    [SerializeField]
    private GameObject _btnMission;

    [SerializeField]
    private GameObject _btnRandom;

    [SerializeField]
    private GameObject _btnPlay;

    [SerializeField]
    private GameObject _btnEasy;

    [SerializeField]
    private GameObject _btnMedium;

    [SerializeField]
    private GameObject _btnHard;

    [SerializeField]
    private GameObject _btnBack;
    /// <summary>
    /// Object hit by the last press that struck something. A release acts only if it hits this same
    /// object, and a press that misses leaves the old value in place.
    /// </summary>
    private GameObject _btnTouch;
    [SerializeField]
    private GameObject _missionsContainer;
    private GameObject _missionButtonsContainer;
    [SerializeField]
    private GameObject _popupGetTruck;

    [SerializeField]
    private GameObject _btnGetTruck;

    [SerializeField]
    private GameObject _popupGetCar;

    [SerializeField]
    private GameObject _btnGetCar;

    [SerializeField]
    private GameObject _popupGetClassAS;

    [SerializeField]
    private GameObject _btnGetClassAS;

    [SerializeField]
    private GameObject _popupRandomMode;

    [SerializeField]
    private GameObject _popupFreeRide;

    [SerializeField]
    private AnimationCurve _curve;
    /// <summary>
    /// Mode whose missions are listed. A mission tap uses it to pick the car rule and popup, and
    /// goIngame uses it to decide whether Play may load the game.
    /// </summary>
    private eMission _missionType;
    private MissionManager _missionManager;
    /// <summary>
    /// Screen position of the last press that hit, compared against each later move.
    /// </summary>
    private Vector3 _initTouchPosition;
    /// <summary>
    /// Mission row currently highlighted. It is deselected before another row takes its place.
    /// </summary>
    private ButtonMission _buttonMission;
    /// <summary>
    /// False while a car popup is shown, which stops the Play button from calling goIngame.
    /// </summary>
    private bool canGoIngame;
    private Camera _GuiCamera; 
    /// <summary>
    /// The inspector value is replaced in Awake by every ButtonMove in the scene, and Update
    /// searches again until it holds at least three.
    /// </summary>
    [SerializeField]
    private ButtonMove[] _buttonsMoves;
    private FadeScreen _fadeScreen;
    private eScene _nextScene;
    /// <summary>
    /// Set on each press that hits and cleared once the pointer moves more than 23 pixels, so a
    /// drag that scrolls the list does not also select a mission.
    /// </summary>
    private bool _canTouchMussion = true;
    /// <summary>
    /// The selected mode button sits at _rightPos and every other mode button at _leftPos, 0.615
    /// world units further left.
    /// </summary>
    private float _rightPos = -2.559f;
    private float _leftPos = -3.174f;
    /// <summary>
    /// Cleared by the first LoadScene call and never set back in this class, so the screen can
    /// start leaving only once.
    /// </summary>
    private bool _active = true;
    /// <summary>
    /// Counts the Play fades started; only the latest one keeps running.
    /// </summary>
    private int _hideButtonsFade;


    private void Awake()
    {
		// A disabled extreme mode gives its slot to the Random button.
		if(!Main.Instance.ModoExtreme){
			_btnExtreme.SetActive(false);
			_btnRandom.transform.position = _btnExtreme.transform.position;
		}
		// If race is disabled as well, Random ends in the race slot because this assignment runs
		// second.
		if(!Main.Instance.ModoRace){
			_btnRace.SetActive(false);
			_btnRandom.transform.position = _btnRace.transform.position;
		}
        _buttonsMoves = FindObjectsOfType<ButtonMove>();
    }

    private void Start()
    {
        GuiManager.Instance.SetGuiPosition(base.transform);
        this._fadeScreen = FindObjectOfType<FadeScreen>();
        // Fades the black screen away as the menu appears. LoadScene later fades it back in.
        this._fadeScreen.FadeOutBlack();
        this._popupGetTruck.SetActive(false);
        this._GuiCamera = GuiManager.Instance.GuiCamera;
        // The template row stays hidden until createButtons clones it.
        this._btnMission.SetActive(false);
        base.GetComponent<Animation>().PlayQueued("guiEntry", 0);
        this._missionManager = Main.Instance.MissionManager;
        canGoIngame = true;

        // During the tutorial step the selection is forced to arrive mission 0, so the switch
        // below opens the arrive panel.
        if (Configuration.Instance.GetTutorialState() == eTutorialState.goselectmission)
        {
            GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(eTutorialState.godrive, base.gameObject);
            this._missionManager.MissionInfo.MissionType = eMission.arrive;
            this._missionManager.MissionInfo.Number = 0;
        }
        SetUnselectedPopups();
        // Reopens the panel for the last stored mode. Drift, bills and velocity share the
        // free-ride panel, and createMenuFreeride then rewrites the stored type to freeride.
        switch (this._missionManager.MissionInfo.MissionType)
        {
            case eMission.freeride:
                this.createMenuFreeride();
                break;
            case eMission.park:
                this.createMenuPark();
                break;
            case eMission.checkpoints:
                this.createMenuCheckpoints();
                break;
            case eMission.arrive:
                this.createMenuArrive();
                break;
            case eMission.truck:
                this.createMenuTruck();
                break;
            case eMission.drift:
                this.createMenuFreeride();
                break;
            case eMission.bills:
                this.createMenuFreeride();
                break;
            case eMission.velocity:
                this.createMenuFreeride();
                break;
            case eMission.extreme:
                this.createMenuExtreme();
                break;
            case eMission.race:
                this.createMenuRace();
                break;
        }
    }

    private void Update()
    {
        // Input is ignored until at least three ButtonMove objects are found, and the search is
        // repeated each frame until then.
        if (_buttonsMoves.Length < 3)
        {
            _buttonsMoves = FindObjectsOfType<ButtonMove>();
            return;
        }
        // Escape goes back to the menu only while fewer than two objects carry the Gui tag.
        if (Input.GetKeyUp(KeyCode.Escape) && !CheckOtherGuis())
        {
           LoadScene(eScene.SceneMenu);
        }

        // Only the touch path runs here.
        UnityMobile_TouchUpdate();
    }

    /// <summary>
    /// Maps mouse button 0 to pointer events with id 0, and only one branch runs per frame.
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
        // Each touch is dispatched by phase, and Stationary and Canceled touches send nothing.
        // Every finger shares the single _btnTouch, and the finger id is passed on but not read.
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
    private void OnPointerDown(Vector3 pointer, int id)
    {
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        RaycastHit hitInfo = new RaycastHit();
        if(Physics.Raycast(ray, out hitInfo, 20f, _LayerMask))
        {
            _btnTouch = hitInfo.transform.gameObject;
            ButtonMove btn = _btnTouch.GetComponent<ButtonMove>();
            if (btn)
            {
                // Lets the pressed button respond to dragging right away.
                btn.setCanMove(true);
            }
            // Each press that hits starts a new tap, so an earlier drag cannot block this one.
            _canTouchMussion = true;
            _initTouchPosition = pointer;
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {
        if (_btnTouch)
        {
           // Measured in screen pixels. A finger that moves 30 pixels gives 30 > 23, so a release
           // on a mission row will not select it.
           float distance = (Vector3.Distance(_initTouchPosition, pointer));
            if(distance > 23f)
                _canTouchMussion = false;          
        }
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        RaycastHit hitInfo = new RaycastHit();
        // Only the ButtonMove under the pointer may move, and a move that hits nothing stops all
        // of them.
        if (Physics.Raycast(ray, out hitInfo, 20f, _LayerMask))
        {
            GameObject _btnHit = hitInfo.transform.gameObject;
            foreach (ButtonMove moveBtn in _buttonsMoves)
            {
                if (_btnHit == moveBtn.transform.gameObject)
                {
                    moveBtn.setCanMove(true);
                }
                else
                {
                    moveBtn.setCanMove(false);
                }
            }       
        }
        else
        {
            foreach (ButtonMove moveBtn in _buttonsMoves)
            {
                moveBtn.setCanMove(false);
            }
        }
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {

        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(ray, out hitInfo, 20f, _LayerMask))
        {
            GameObject _btnHit = hitInfo.transform.gameObject;

            // The release must hit the object that was pressed. A press on one button and release
            // on another does nothing.
            if (_btnHit == _btnTouch)
            {
                if (_btnHit.Equals(_btnFreeRide))
                {
                    _missionType = eMission.freeride;
                    createMenuFreeride();
                    // Free ride stores a fixed spawn point, x 1.3 and z 80, in PlayerPrefs, and
                    // selects number 0.
                    PlayerPrefs.SetFloat("SpawnX", 1.3f);
                    PlayerPrefs.SetFloat("SpawnZ", 80f);
                    _missionManager.MissionInfo.MissionType = _missionType;
                    _missionManager.MissionInfo.Number = 0;
                    // Clearing _btnTouch means the next release needs a fresh press. It also makes
                    // the mission-row test below fail for this release.
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnArrive))
                {
                    createMenuArrive();
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnPark))
                {
                    createMenuPark();
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnCheckpoints))
                {
                    createMenuCheckpoints();
                    _btnTouch = null;
                }
                if(_btnHit.Equals(_btnExtreme))
                {
                    createMenuExtreme();
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnRandom))
                {
                    // Random does not clear _btnTouch, unlike the other mode buttons.
                    SelectRandom();
                }
                if(_btnHit.Equals(_btnRace))
                {
                    createMenuRace();
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnTruck))
                {
                    createMenuTruck();
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnBack))
                {
                    LoadScene(eScene.SceneMenu);
                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnGetTruck))
                {
                    // Each Get button sets a car that fits its popup, stores the matching mode
                    // (truck, extreme or park), and returns to the menu scene.
                    Configuration.Instance.Car.setCar(eCar.carMercedesTruck);
                    LoadScene(eScene.SceneMenu);
                    _missionManager.MissionInfo.MissionType = eMission.truck;
                    _btnTouch = null;
                }
                if(_btnHit.Equals(_btnGetClassAS))
                {
                    Configuration.Instance.Car.setCar(eCar.carMustang);
                    LoadScene(eScene.SceneMenu);
                    _missionManager.MissionInfo.MissionType = eMission.extreme;

                    _btnTouch = null;
                }
                if (_btnHit.Equals(_btnGetCar))
                {
                    Configuration.Instance.Car.setCar(eCar.carGolf);
                    LoadScene(eScene.SceneMenu);
                    _missionManager.MissionInfo.MissionType = eMission.park;
                    _btnTouch = null;
                }
                // Play is ignored while a car popup has set canGoIngame to false.
                if (_btnHit.Equals(_btnPlay) && canGoIngame)
                {
                    this.goIngame();
                }
                // Mission rows respond only to a tap, not to a drag longer than 23 pixels.
                if (_canTouchMussion)
                {
                    ButtonMission mission = hitInfo.transform.GetComponent<ButtonMission>();
                    // The row must also be the object pressed, and hidden missions cannot be
                    // picked.
                    if ((mission != null)
                        && (mission.gameObject == _btnTouch) && mission.State != eMissionState.hiden)
                    {
                        if (_buttonMission)
                        {
                            _buttonMission.buttonSelected(false);
                        }
                        _buttonMission = mission;
                        _buttonMission.buttonSelected(true);
                        _popupGetClassAS.SetActive(false);
                        _popupGetTruck.SetActive(false);
                        _popupGetCar.SetActive(false);
                        // Applies the same car rules as createButtons. When a popup opens,
                        // MissionInfo keeps the previously committed mission even though the new
                        // row is highlighted.
                        if ((_missionType == eMission.truck) && !this.checkTruckSelected())
                        {
                            _popupGetTruck.SetActive(true);
                        }
						else if ((_missionType == eMission.extreme) && !this.checkClassASSelected())
                        {
                            _popupGetClassAS.SetActive(true);
                        }
                        else if ((_missionType == eMission.park) && this.checkTruckSelected())
                        {
                            _popupGetCar.SetActive(true);
                        }
                        else
                        {
                            // Commits the tapped mission as a normal, non-random selection that
                            // was not entered from free ride.
                            this._missionManager.MissionInfo.MissionType = this._missionType;
                            this._missionManager.MissionInfo.Number = mission.Number;
                            Main.Instance.MissionManager.AccesFromFreeride = false;
							Main.Instance.MissionManager.setIsRandomMission(false);
                        }
                    }
                }
            }
            // After a release that hits something, every ButtonMove stops moving. A release over
            // empty space skips this step.
            foreach (ButtonMove moveBtn in _buttonsMoves)
            {
                moveBtn.setCanMove(false);
            }
        }
    }

    private void SelectRandom()
    {
        // Shows the random panel, then stores a randomly chosen mode together with the last
        // available mission number for that mode.
        createMenuRandom();
        _missionType = Main.Instance.MissionManager.GenerateRandomMissionType();
        int missionNumber = _missionManager.getLastMissionAvailable(_missionType);
        _missionManager.MissionInfo.MissionType = _missionType;
        _missionManager.MissionInfo.Number = missionNumber;
        Main.Instance.MissionManager.AccesFromFreeride = false;
        Main.Instance.MissionManager.setIsRandomMission(true);
    }

    private void LoadScene(eScene name)
    {
        // Later calls from Escape, Back, Play or the Get buttons are ignored once the screen has
        // begun to leave.
        if (_active)
        {
            _active = false;
            this._nextScene = name;
            base.GetComponent<Animation>().PlayQueued("guiExit", 0);
            ButtonMove[] moves = FindObjectsOfType<ButtonMove>();
            foreach (ButtonMove btn in moves)
            {
                // Freezes every ButtonMove so the buttons stay put during the exit animation.
                btn.setStatic(true);
            }
            base.StartCoroutine(this.WaitAnimation());
            // The exit animation and the fade to black run together, and WaitAnimation waits for
            // them before changing the scene.
            this._fadeScreen.FadeInBlack();
        }
    }

    private IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds(1f);
        // After 1 s, the in-game target adds a loading overlay one unit lower in z than the fade
        // screen and waits 0.1 s more, so a game load takes 1.1 s and a menu load takes 1 s.
        if (this._nextScene == eScene.SceneInGame)
        {
            (GuiManager.Instance.AddGui("GuiIngameLoading")).transform.position = this._fadeScreen.transform.position - Vector3.forward;
            yield return new WaitForSeconds(0.1f);
        }
        GuiManager.Instance.LoadScene(this._nextScene);
    }

    private bool checkTruckSelected()
    {
        // Reads the flag from the prefab of the currently configured car, not from a spawned car.
        return PrefabsList.Instance.getCar(Configuration.Instance.Car.getCar()).GetComponent<CarController>().IsTruck;
    }

    private bool checkClassASSelected()
    {
        eCarClass currentClass = PrefabsList.Instance.getCar(Configuration.Instance.Car.getCar()).GetComponent<CarController>().CarClass;
        // Only classes A and S count, and every other class returns false.
        if (currentClass == eCarClass.A || currentClass == eCarClass.S)
            return true;
        return false;
    }

    private void createMenuFreeride()
    {
       
        canGoIngame = true;
        // Destroys every list row except the one named PonterDrag. Unity delays Destroy until the
        // end of the frame, so the children keep their indexes while this loop walks them.
        int childCount = this._missionsContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject missionButton = this._missionsContainer.transform.GetChild(i).gameObject;
            if (missionButton.name != "PonterDrag")
                Destroy(missionButton);
        }
        // Sets the stored type to freeride but leaves _missionType unchanged.
        this._missionManager.MissionInfo.MissionType = eMission.freeride;
        SetUnselectedMissionButtons();
        _btnFreeRide.transform.position = new Vector3(_rightPos,
                                                        _btnFreeRide.transform.position.y,
                                                        _btnFreeRide.transform.position.z);
        _popupFreeRide.SetActive(true);
        _btnFreeRide.GetComponent<ButtonMove>().setIsSelected(true);
        // Free ride has no car rule, so Play is faded back to full.
        this.StartCoroutine(HideButtons(false));
    }

    private void createMenuRandom()
    {
        canGoIngame = true;
        int childCount = this._missionsContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject missionButton = this._missionsContainer.transform.GetChild(i).gameObject;
            if (missionButton.name != "PonterDrag")
                Destroy(missionButton);
        }
        SetUnselectedMissionButtons();
        _btnRandom.transform.position = new Vector3(_rightPos,
                                                        _btnRandom.transform.position.y,
                                                        _btnRandom.transform.position.z);
        _popupRandomMode.SetActive(true);
        _btnRandom.GetComponent<ButtonMove>().setIsSelected(true);
        this.StartCoroutine(HideButtons(false));
    }

    /// <summary>
    /// Arrive, park, checkpoints, truck, race and extreme each store their mode in both
    /// _missionType and MissionInfo, reset every mode button, slide their own button to _rightPos,
    /// and rebuild the list through createButtons.
    /// </summary>
    private void createMenuArrive()
    {
        this._missionType = eMission.arrive;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();
        _btnArrive.transform.position = new Vector3(_rightPos,
                                                        _btnArrive.transform.position.y,
                                                        _btnArrive.transform.position.z);
        _btnArrive.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();
    }

    private void createMenuPark()
    {
        this._missionType = eMission.park;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();
        _btnPark.transform.position = new Vector3(_rightPos,
                                                        _btnPark.transform.position.y,
                                                        _btnPark.transform.position.z);
        _btnPark.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();
    }

    private void createMenuCheckpoints()
    {
        this._missionType = eMission.checkpoints;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();
        _btnCheckpoints.transform.position = new Vector3(_rightPos,
                                                        _btnCheckpoints.transform.position.y,
                                                        _btnCheckpoints.transform.position.z);
        _btnCheckpoints.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();

    }

    private void createMenuTruck()
    {
        this._missionType = eMission.truck;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();

        _btnTruck.transform.position = new Vector3(_rightPos,
                                                        _btnTruck.transform.position.y,
                                                        _btnTruck.transform.position.z);
        _btnTruck.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();
    }

    private void createMenuRace()
    {
        this._missionType = eMission.race;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();
        _btnRace.transform.position = new Vector3(_rightPos,
                                                        _btnRace.transform.position.y,
                                                        _btnRace.transform.position.z);
        _btnRace.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();
    }

    private void createMenuExtreme()
    {
        this._missionType = eMission.extreme;
        this._missionManager.MissionInfo.MissionType = this._missionType;
        SetUnselectedMissionButtons();
        _btnExtreme.transform.position = new Vector3(_rightPos,
                                                        _btnExtreme.transform.position.y,
                                                        _btnExtreme.transform.position.z);
        _btnExtreme.GetComponent<ButtonMove>().setIsSelected(true);
        this.createButtons();
    }
    private void SetUnselectedPopups()
    {
        _popupRandomMode.SetActive(false);
        _popupFreeRide.SetActive(false);
        _popupGetTruck.SetActive(false);
        _popupGetClassAS.SetActive(false);
        _popupGetCar.SetActive(false);
    }

    private void SetUnselectedMissionButtons()
    {
        // Hides all five popups, sends all eight mode buttons to _leftPos, and clears the selected
        // flag on every ButtonMove. The caller then marks one button as selected.
        SetUnselectedPopups();
        _btnFreeRide.transform.position = new Vector3(_leftPos,
                                                        _btnFreeRide.transform.position.y,
                                                        _btnFreeRide.transform.position.z);
        _btnRandom.transform.position = new Vector3(_leftPos,
                                                        _btnRandom.transform.position.y,
                                                        _btnRandom.transform.position.z);
        _btnPark.transform.position = new Vector3(_leftPos,
                                                        _btnPark.transform.position.y,
                                                        _btnPark.transform.position.z);
        _btnCheckpoints.transform.position = new Vector3(_leftPos,
                                                        _btnCheckpoints.transform.position.y,
                                                        _btnCheckpoints.transform.position.z);

        _btnTruck.transform.position = new Vector3(_leftPos,
                                                        _btnTruck.transform.position.y,
                                                        _btnTruck.transform.position.z);
        _btnArrive.transform.position = new Vector3(_leftPos,
                                                        _btnArrive.transform.position.y,
                                                        _btnArrive.transform.position.z);
        _btnExtreme.transform.position = new Vector3(_leftPos,
                                                        _btnExtreme.transform.position.y,
                                                        _btnExtreme.transform.position.z);
        _btnRace.transform.position = new Vector3(_leftPos,
                                                        _btnRace.transform.position.y,
                                                        _btnRace.transform.position.z);
        foreach (ButtonMove btn in _buttonsMoves)
        {
            btn.setIsSelected(false);
        }
       
    }
    private void createButtons()
    {
        // Hides the same five popups as SetUnselectedPopups, so a popup from the previous mode
        // never remains.
        _popupRandomMode.SetActive(false);
        _popupFreeRide.SetActive(false);
        _popupGetTruck.SetActive(false);
        _popupGetClassAS.SetActive(false);
        _popupGetCar.SetActive(false);
        float lastRowY = 0f;
        int childCount = this._missionsContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject missionButton = this._missionsContainer.transform.GetChild(i).gameObject;
            if (missionButton.name != "PonterDrag")
                Destroy(missionButton);
        }
        // Moves the list container back to world (0, -17, 0), undoing any scroll from before.
        this._missionsContainer.transform.position = new Vector3(0, -17f, 0);
        
        // Each car rule that fails shows its popup, dims Play to 25% and blocks it, and leaves the
        // list empty.
        if ((this._missionType == eMission.truck) && !this.checkTruckSelected())
        {
            _popupGetTruck.SetActive(true);
            this.StartCoroutine(HideButtons(true));
            this.canGoIngame = false;
        }
		else if ((this._missionType == eMission.extreme) && !this.checkClassASSelected())
        {
			_popupGetClassAS.SetActive(true);
            this.StartCoroutine(HideButtons(true));
            this.canGoIngame = false;
        }
        else if ((this._missionType == eMission.park) && this.checkTruckSelected())
        {
            this._popupGetCar.SetActive(true);
            this.StartCoroutine(HideButtons(true));
            this.canGoIngame = false;
        }
        else
        {
            canGoIngame = true;
            this.StartCoroutine(HideButtons(false));
            // The template is activated only while it is being cloned.
            this._btnMission.SetActive(true);
            for (int i = 0; i < this._missionManager.GetMaxMissionNumber(this._missionType); i++)
            {
                GameObject missionButton = Instantiate(this._btnMission);
                missionButton.transform.parent = this._missionsContainer.transform;
                // Rows step down by 1.18 from y 1.886: index 0 at 1.886, index 1 at 0.706, index 2
                // at -0.474.
                if (i > 0)
                {
                    missionButton.transform.localPosition = new Vector3(3.55f, lastRowY - 1.18f, 0);
                }
                else
                {
                    missionButton.transform.localPosition = new Vector3(3.55f, 1.886f, 0);
                }
                lastRowY = missionButton.transform.localPosition.y;
                missionButton.GetComponent<ButtonMission>().setMission(this._missionType, i, this._missionManager.GetMission(this._missionType, i).State);
                missionButton.GetComponent<ButtonMission>().buttonSelected(false);
                eMissionState state = this._missionManager.GetMission(this._missionType, i).State;
                // Each available mission in turn becomes the highlighted and stored selection, so
                // the last available index wins. For example, if only indexes 0 to 3 are
                // available, index 3 ends up selected. If none is available, _buttonMission and
                // MissionInfo.Number are left unchanged.
                if (state == eMissionState.available)
                {
                    if (this._buttonMission)
                    {
                        this._buttonMission.buttonSelected(false);
                    }
                    this._buttonMission = missionButton.GetComponent<ButtonMission>();
                    this._buttonMission.buttonSelected(true);
                    this._missionManager.MissionInfo.MissionType = this._missionType;
                    this._missionManager.MissionInfo.Number = this._buttonMission.Number;
                    this._missionManager.AccesFromFreeride = false;
					Main.Instance.MissionManager.setIsRandomMission(false);
                }
            }
            // Hides the template again so it cannot be raycast or tapped.
            this._btnMission.SetActive(false);
            Drag cmp = this._missionsContainer.GetComponent<Drag>();
            Vector3 pointerUpPosition = new Vector3(0f, 4.5f, 0f);
            cmp.setPointerDragUpPosition(pointerUpPosition);
            cmp.setUpPosition(-0.75f);
            // The down limit grows with the row count. With 10 missions it is 10 × 1.18 − 5 = 6.8,
            // and with 0 missions it is −5.
            cmp.setDownPosition((this._missionManager.GetMaxMissionNumber(this._missionType) * 1.18f) - 5f);
        }
    }

    public void goIngame()
    {
		// Truck missions need a truck and extreme missions need class A or S. Park missions are
		// not checked here; there the Play button is held back by canGoIngame instead.
		if ((this._missionType != eMission.truck) || this.checkTruckSelected())
        {
			if (this._missionType != eMission.extreme)
				
            {
                this.LoadScene(eScene.SceneInGame);
            }
			else if (checkClassASSelected())
			{
                this.LoadScene(eScene.SceneInGame);
			}
        }
    }

    /// <summary>
    /// Fades Play to 25% alpha or up to full at 2 alpha per second, about 0.4 s either way. A newer
    /// fade, when modes change quickly, ends the one still running.
    /// </summary>
    private IEnumerator HideButtons(bool pHide)
    {
        int fade = ++_hideButtonsFade;
        // The alpha is read once when the fade starts, so the fade continues from the current
        // value. For example, from 0.6 up to 1 takes 0.2 s.
        Color alpha = _btnPlay.GetComponent<SpriteRenderer>().material.color;
        if (pHide)
        {
            while (alpha.a > 0.25f && fade == _hideButtonsFade)
            {
                // The last step can pass the target. At 60 fps each step is about 0.033, so the
                // alpha may stop slightly below 0.25 or slightly above 1.
                alpha.a -= 2 * Time.deltaTime;
                _btnPlay.GetComponent<SpriteRenderer>().material.color = alpha;
                yield return null;
            }
        }
        else
        {
            while (alpha.a < 1f && fade == _hideButtonsFade)
            {
                alpha.a += 2 * Time.deltaTime;
                _btnPlay.GetComponent<SpriteRenderer>().material.color = alpha;
                yield return null;
            }
        }
    }

    private bool CheckOtherGuis()
    {
        // Returns true when two or more objects carry the Gui tag, which makes Update ignore
        // Escape.
        if (GameObject.FindGameObjectsWithTag("Gui").Length > 1)
            return true;
        return false;
    }
}
