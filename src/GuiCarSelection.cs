/*
 * The car-selection screen. On start it builds a fixed ordered list of car types, finds the
 * configured car's index in it, spawns that car at the GUI car position, and sets up the logo,
 * price, coins and button fading. Each frame, touches are raycast from the GUI camera against the
 * button layer. A release acts as a click only when it hits the same object that was hit on press.
 * Previous and next wrap around the list and respawn the car, while buying goes through MyStore
 * and its callback refreshes buttons and price. `_active` gates input and is cleared while a fade
 * or exit animation plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiCarSelection : MonoBehaviour
{
    //VARIAVEIS
    [Header("Buttons Layer")]
    [SerializeField]
    private LayerMask _LayerMask;
    [SerializeField]
    private GameObject _btnPrevCar;
    [SerializeField]
    private GameObject _btnNextCar;
    [SerializeField]
    private GameObject _btnConfiguration;
    [SerializeField]
    private GameObject _btnStore;
    [SerializeField]
    private GameObject _btnBuyCar;
    [SerializeField]
    private GameObject _btnSelectMissions;
    [SerializeField]
    private GameObject _btnGarage;

    private ShowCoins _textCoins;
    [SerializeField]
    private ButtonPrice _buttonPrice;
    [SerializeField]
    private GameObject _indicadorGift;

    /// <summary>
    /// Spawn point taken from the GuiCarPosition object; cars are placed 0.35 units above it.
    /// </summary>
    private Transform _carPosition;
    /// <summary>
    /// The car currently on display; it is destroyed and replaced when a different type is shown.
    /// </summary>
    private GameObject _car;
    private CarController _carController;
    /// <summary>
    /// Object hit on press; a release counts only if it hits this same object, and every release
    /// while active clears it.
    /// </summary>
    private GameObject _btnPressed;
    private List<eCar> _carTypeList;
    /// <summary>
    /// Position of the shown car in _carTypeList; setNextCar and setPrevCar keep it in range by
    /// wrapping.
    /// </summary>
    private int _carTypeIndex;


    private Animator _animator;
    private Camera _GuiCamera;
    private Camera _carCamera;
    private CarLogos _carLogos;
    private bool destroyCar = true;
    private FadeScreen _fadeScreen;
    /// <summary>
    /// Start clears it and loginCallback sets it again; btnGoGarage and btnGoMissions clear it once
    /// a transition begins, so later clicks and Escape are ignored.
    /// </summary>
    private bool _active = true;
    [SerializeField]
    private GameObject _goldCoinsContainer;
    /// <summary>
    /// Direction last requested from HideButtons; a running fade loop stops as soon as a newer call
    /// flips it.
    /// </summary>
    private bool _hideButtons;


    /// <summary>
    /// Order matters here: the logos must be initialised, the list built and the car position and
    /// camera found before InstantiateCar, and refreshPrice reads the _carController that
    /// InstantiateCar sets.
    /// </summary>
    void Start()
    {
        // Without the in-app store, the gold-coin display and the store button are hidden.
        if (!Main.Instance.StoreIAP)
        {
            _goldCoinsContainer.SetActive(false);
            _btnStore.SetActive(false);
        }

        _GuiCamera = GuiManager.Instance.GuiCamera;
        GuiManager.Instance.LastGui = name;
        _fadeScreen = FindObjectOfType<FadeScreen>();
        _carLogos = GetComponentInChildren<CarLogos>();
        _carLogos.Init();
        CreateCarList();

        _carPosition = FindObjectOfType<GuiCarPosition>().transform;
        _carCamera = _carPosition.gameObject.GetComponentInChildren<Camera>();

        eCar eCarType = Configuration.Instance.Car.getCar();

        // If the configured car is not in the list, the index keeps its default 0 while the
        // configured car is still spawned, so the next press of "next" shows the second list
        // entry.
        for (int i = 0; i < _carTypeList.Count; i++)
        {
            if (_carTypeList[i] == eCarType)
            {
                _carTypeIndex = i;
            }
        }
        GiftManager.Instance.GetGiftsFromPreferences(Configuration.Instance.Car.getCar());
        InstantiateCar(eCarType);

        _textCoins = FindObjectOfType<ShowCoins>();
        showCoins();
        refreshPrice();

        _animator = GetComponent<Animator>();
        GuiManager.Instance.SetGuiPosition(transform);

        // loginCallback is called directly with true right after, which turns input back on and
        // chooses between tutorial, rating prompt and gift.
        _active = false;

        loginCallback(true);
    }

    /// <summary>
    /// Waits a second, switches off GuiSocial, marks the login as done at start, then logs in with
    /// loginCallback as the delegate, so the same tutorial, rate or gift decision runs after login.
    /// </summary>
    IEnumerator iStartGPS()
    {
        yield return new WaitForSeconds(1);

        FindObjectOfType<GuiSocial>().Active = false;
        GuiGooglePlayServices.Instance.LoggedAtStart = true;
        GuiGooglePlayServices.Instance.Login(new LoginDelegate(loginCallback));
    }

    /// <summary>
    /// The five named tutorial states each open GuiTutorial with that state and this object. Any
    /// other state falls through to the rating or gift branch. The pValue argument is not read.
    /// </summary>
    void loginCallback(bool pValue)
    {
        _active = true;
        FindObjectOfType<GuiSocial>().Active = true;
        bool callTutor = false;

        var state = Configuration.Instance.GetTutorialState();

        switch (state)
        {
            case eTutorialState.cashbuycar:
                GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(state, gameObject);
                break;
            case eTutorialState.buycar:
                GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(state, gameObject);
                break;
            case eTutorialState.goselectmission:
                GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(state, gameObject);
                break;
            case eTutorialState.gogarage:
                GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(state, gameObject);
                break;
            case eTutorialState.readytoplay:
                GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(state, gameObject);
                break;
            default:
                callTutor = true;
                break;
        }

        if (callTutor)
        {
            // When a rating is due, only the rate prompt is shown this time and the session is
            // marked as rated.
            if (Configuration.Instance.getShowRate())
            {
                Configuration.Instance.RatedInSession = true;
                GuiGooglePlayServices.Instance.PrompRate(null, false);
            }
            else
            {
                // The secret gift appears only when fewer than two Gui-tagged objects exist and
                // in-game time is over 60. Because of the else-if, the Google+ button for a
                // finished tutorial shows only when that gift condition fails.
                if (GameObject.FindGameObjectsWithTag("Gui").Length < 2 && Configuration.Instance.InGameTime > 60 * 1)
                {
                    FindObjectOfType<SecretsGiftsManager>().ShowGift();
                }
                else if (state == eTutorialState.tutorialFinished)
                {
                    Configuration.Instance.ShowGooglePlusButton();
                }
            }
        }
    }

    /// <summary>
    /// The order here fixes the previous and next cycle: 21 types, so "next" from the last entry
    /// (index 20) returns to index 0.
    /// </summary>
    private void CreateCarList()
    {
        _carTypeList = new List<eCar>();

        _carTypeList.Add(eCar.carGolf);
        _carTypeList.Add(eCar.carFiat500);
        _carTypeList.Add(eCar.carHondaFit);
        _carTypeList.Add(eCar.carCivic);
        _carTypeList.Add(eCar.carSmart);
        _carTypeList.Add(eCar.carMercedesTruck);
        _carTypeList.Add(eCar.carF150);
        _carTypeList.Add(eCar.carVWVan);
        _carTypeList.Add(eCar.carPeterbilt);
        _carTypeList.Add(eCar.carHilux);
        _carTypeList.Add(eCar.carSprinter);
        _carTypeList.Add(eCar.carScud);
        _carTypeList.Add(eCar.carMustang);
        _carTypeList.Add(eCar.carSubaru);
        _carTypeList.Add(eCar.carCamaro);
        _carTypeList.Add(eCar.carPontiac);
        _carTypeList.Add(eCar.carBmw320);
        _carTypeList.Add(eCar.carTesla);
        _carTypeList.Add(eCar.carDodgeCharger);
        _carTypeList.Add(eCar.carFerrari);
        _carTypeList.Add(eCar.carAstonMartin);

    }

    /// <summary>
    /// Hides the Google+ button that loginCallback may have shown.
    /// </summary>
    void OnDestroy()
    {
        Configuration.Instance.HideGooglePlusButton();
    }

    void showCoins()
    {
        _textCoins.UpdateCoins();
    }

    /// <summary>
    /// Escape asks for exit confirmation only while input is active and no other Gui-tagged object
    /// is open.
    /// </summary>
    void Update()
    {
        UnityMobile_TouchUpdate();

        if (Input.GetKeyUp(KeyCode.Escape) && _active && !CheckOtherGuis())
        {
            string message = Configuration.Instance.GetLanguageValue("lbl_exit");

            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                message, ConfirmExitCallback);
        }
        if (_carController.Controls != null)
        {

            // Each frame eases steering toward -0.5 by a fraction deltaTime*5 of the remaining
            // gap. For example, with dt 0.02 and steer 0, steer becomes -0.05, so the displayed
            // wheels settle turned.
            _carController.Controls.steerInput = Mathf.Lerp(_carController.Controls.steerInput, -0.5f, Time.deltaTime * 5);
        }
    }

    void ConfirmExitCallback(bool pValue)
    {
        if (pValue)
        {
            GuiManager.Instance.Quit();
        }
        else
        {

        }
    }

    /// <summary>
    /// True when more than one Gui-tagged object exists.
    /// </summary>
    bool CheckOtherGuis()
    {
        return GameObject.FindGameObjectsWithTag("Gui").Length > 1;
    }

    #region UnityEditor_TouchUpdate

    /// <summary>
    /// Mouse version of the touch path that always uses pointer id 0; Update calls only
    /// UnityMobile_TouchUpdate.
    /// </summary>
    void UnityEditor_WebPlayer_TouchUpdate()
    {

        //WEBPLAYER && EDITOR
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

    void Update_Keyboard()
    {
    }

    /// <summary>
    /// Stationary and Canceled phases are ignored; each touch phase maps to one pointer handler and
    /// passes its fingerId.
    /// </summary>
    void UnityMobile_TouchUpdate()
    {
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

    #endregion


    void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit hit = new RaycastHit();
        // Raycasts reach at most 50 units from the GUI camera.
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 50, _LayerMask))
        {
            _btnPressed = hit.transform.gameObject;
        }
    }

    void OnPointerMove(Vector3 pointer, int id)
    {
        GameObject obj = null;

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 50, _LayerMask))
        {
            obj = hit.transform.gameObject;
        }

        // Reports whether the pointer is over any button on the layer, not whether it is still
        // over _btnPressed.
        GuiManager.Instance.SetButtonCarPressed(obj != null);
    }

    /// <summary>
    /// While inactive the whole release is ignored, including the reset of _btnPressed.
    /// </summary>
    void OnPointerUp(Vector3 pointer, int id)
    {
        if (_active)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 50, _LayerMask))
            {
                GameObject obj = hit.transform.gameObject;

                if (obj == _btnPressed)
                {

                    if (obj.Equals(_btnPrevCar))
                    {

                        setPrevCar();
                    }
                    if (obj.Equals(_btnNextCar))
                    {
                        setNextCar();
                    }

                    if (obj.Equals(_btnBuyCar))
                    {
                        BuyCar();
                    }

                    if (obj.Equals(_btnConfiguration))
                    {

                        GuiManager.Instance.ChangeGui("GuiConfiguration");
                    }

                    if (obj.Equals(_btnStore))
                    {
                        GuiManager.Instance.ChangeGui("GuiStoreIAP");
                    }

                    if (obj.Equals(_btnGarage))
                    {

                        btnGoGarage();
                    }

                    if (obj.Equals(_btnSelectMissions))
                    {

                        btnGoMissions();
                    }
                }
            }

            _btnPressed = null;
        }
    }

    /// <summary>
    /// Only an owned car may enter the garage: fade to black, stop input and play "GoGarage".
    /// Otherwise the buy button pulses to draw attention.
    /// </summary>
    public void btnGoGarage()
    {
        if (MyStore.Instance.FindCar(_carController.CarType).IsBought())
        {
            _fadeScreen.FadeInBlack();
            _active = false;
            _animator.Play("GoGarage");
        }
        else
        {
            _btnBuyCar.GetComponent<ButtonEffect>().Scale();
        }
    }

    /// <summary>
    /// Same ownership check as btnGoGarage, but plays "GuiExit".
    /// </summary>
    public void btnGoMissions()
    {
        if (MyStore.Instance.FindCar(_carController.CarType).IsBought())
        {
            _fadeScreen.FadeInBlack();
            _active = false;
            _animator.Play("GuiExit");
        }
        else
        {
            _btnBuyCar.GetComponent<ButtonEffect>().Scale();
        }
    }

    public void goMissions()
    {
        GuiManager.Instance.LoadScene(eScene.SceneMissions);
    }

    public void goGarage()
    {
        GuiManager.Instance.ChangeGui("GuiGarage");
    }


    /// <summary>
    /// If a CarController of this type is already in the scene it is reused. Otherwise any current
    /// car is destroyed and the prefab is spawned 0.35 above the position, turned 180 degrees
    /// around Y.
    /// </summary>
    private void InstantiateCar(eCar pType)
    {
        CarController c = FindObjectOfType<CarController>();

        if (!c || c.CarType != pType)
        {
            if (_car)
            {
                Destroy(_car);
            }
            _car = (GameObject)Instantiate(PrefabsList.Instance.getCar(pType), _carPosition.position + Vector3.up * 0.35f, Quaternion.Euler(0, 180, 0));

        }
        else
        {
            _car = c.gameObject;
        }

        // The selection is saved even when the car is not owned; buyCarCallback saves it again
        // after a purchase.
        Configuration.Instance.Car.setCar(pType);

        _carController = _car.GetComponent<CarController>();

        _carLogos.ShowLogo(_carController.CarType, _carController.CarClass);

        // Controls are rebuilt for this car only, and the gear is set to "P" with shifting
        // disabled, so the shown car stays parked.
        ControlsManager.Instance.ClearControls();
        ControlsManager.Instance.CreateControl(_carController.Id);

        ControlsManager.Instance.GetControls(_carController.Id).gearInput = "P";
        _carController.SetCanShift(false);



        // Applies the saved paint, wheel, spoiler and exhaust indices for this type.
        int paint = Configuration.Instance.Car.getPaint(pType);
        int wheel = Configuration.Instance.Car.getWheel(pType);
        int spoiler = Configuration.Instance.Car.getSpoiler(pType);
        int exhaust = Configuration.Instance.Car.getExhaust(pType);

        CarAccesories a = _carController.GetComponent<CarAccesories>();
        a.SetPaint(paint);
        a.SetWheel(wheel);
        a.SetSpoiler(spoiler);
        a.SetExhaust(exhaust);


        // Garage and missions buttons are reset to full alpha before HideButtons fades them; both
        // get the garage button's colour.
        Color alpha = _btnGarage.GetComponent<SpriteRenderer>().material.color;
        alpha.a = 1f;
        _btnGarage.GetComponent<SpriteRenderer>().material.color = alpha;
        _btnSelectMissions.GetComponent<SpriteRenderer>().material.color = alpha;
        if (MyStore.Instance.FindCar(pType).IsBought())
        {
            _btnBuyCar.SetActive(false);
            StartCoroutine(HideButtons(false));
            // Only owned cars create the local player in a multiplayer game.
            if (MultiplayerController.Instance.IsMultiplayerGame)
            {
                PlayersManager.Instance.CreateSelfPlayer();
            }
        }
        else
        {
            _btnBuyCar.SetActive(true);
            StartCoroutine(HideButtons(true));
        }

        _carCamera.fieldOfView = 35;
        _carController.GetComponent<SoundController>().SetVolumeOn(false);

        DragMouseOrbit d = _carCamera.GetComponent<DragMouseOrbit>();
        // Each truck type gets its own camera distance range, and a truck type not listed keeps
        // the previous range. Every other car uses 10 to 12.5, and the camera then starts at the
        // maximum.
        if (_carController.IsTruck)
        {
            switch (pType)
            {
                case eCar.carMercedesTruck:
                    d.setMaxDistance(15f);
                    d.setMinDistance(12);
                    break;
                case eCar.carPeterbilt:
                    d.setMaxDistance(17f);
                    d.setMinDistance(14);
                    break;
                case eCar.carScud:
                    d.setMaxDistance(20f);
                    d.setMinDistance(16);
                    break;

                default:
                    break;
            }
        }
        else
        {
            d.setMaxDistance(12.5f);
            d.setMinDistance(10);
        }

        d.setDistanceToMax();

        // Vertical camera offset: 1 by default, higher for the taller vehicles listed.
        switch (pType)
        {
            case eCar.carMercedesTruck:
                d.setOffsetY(1.75f);
                break;
            case eCar.carPeterbilt:
                d.setOffsetY(2f);
                break;
            case eCar.carScud:
                d.setOffsetY(2f);
                break;
            case eCar.carSprinter:
                d.setOffsetY(1.5f);
                break;
            default:
                d.setOffsetY(1f);
                break;
        }

        d.setTarget(_car.transform);

        _indicadorGift.SetActive(GiftManager.Instance.isGift(_carController.CarType));
        StartCoroutine(ShowCarInfo());

        _fadeScreen.FadeOutBlack();
    }

    /// <summary>
    /// Runs one frame later, after this frame's Start calls. It passes the same upgrade level as
    /// current and next, so the bars show no pending upgrade, then applies those upgrades to the
    /// car.
    /// </summary>
    IEnumerator ShowCarInfo()
    {
        yield return null;
        eUpgradeIndex upgrades = Configuration.Instance.Car.getUpgrades(_carController.CarType);
        GetComponentInChildren<GuiCarStatsBars>().SetCar(_carController.GetComponent<CarUpgrades>(), upgrades, upgrades);
        _carController.GetComponent<CarUpgrades>().SetUpgrades(upgrades);
    }

    /// <summary>
    /// Wraps from the last index back to 0, then respawns the car and updates the price button.
    /// </summary>
    private void setNextCar()
    {
        _carTypeIndex++;
        if (_carTypeIndex == _carTypeList.Count)
            _carTypeIndex = 0;

        InstantiateCar(_carTypeList[_carTypeIndex]);
        refreshPrice();
    }

    /// <summary>
    /// Wraps from 0 to the last index (Count - 1).
    /// </summary>
    private void setPrevCar()
    {
        _carTypeIndex--;
        if (_carTypeIndex < 0)
            _carTypeIndex = _carTypeList.Count - 1;

        InstantiateCar(_carTypeList[_carTypeIndex]);
        refreshPrice();
    }

    /// <summary>
    /// Only the first StorePrices entry is used. If the price exceeds the stock of that currency,
    /// the confirm dialog is skipped and the purchase is attempted directly, so buyCarCallback
    /// shows the insufficient-coins screen.
    /// </summary>
    void BuyCar()
    {
        if (_carController.StorePrices[0].Price > MyStore.Instance.FindCurrency(_carController.StorePrices[0].Currency).stock)
        {
            BuyConfirmCallback();
        }
        else
        {
            GuiBuyConfirm guiConfirm = GuiManager.Instance.AddGui("GuiBuyConfirm").GetComponent<GuiBuyConfirm>();
            guiConfirm.SetValues(_carController.StorePrices[0].Price, _carController.StorePrices[0].Currency, BuyConfirmCallback);
        }
    }

    void BuyConfirmCallback()
    {
        MyStore.Instance.BuyCar(_carController.CarType, _carController.StorePrices[0].Price, _carController.StorePrices[0].Currency, buyCarCallback);

    }

    /// <summary>
    /// Buys without a confirm dialog.
    /// </summary>
    public void BuyFromTutorial()
    {
        BuyConfirmCallback();
    }

    /// <summary>
    /// Success is judged by whether the car is now owned, not by pValue. On failure, t.exchange.id
    /// selects which coin type the insufficient-coins screen shows.
    /// </summary>
    public void buyCarCallback(BxLib.Store.TransactionVirtual t, bool pValue)
    {
        if (MyStore.Instance.FindCar(_carController.CarType).IsBought())
        {
            _btnBuyCar.SetActive(false);
            StartCoroutine(HideButtons(false));
            Configuration.Instance.Car.setCar(_carController.CarType);
            Configuration.Instance.BXSaveEvent("CarSelection", "BuyCar", _carController.CarType.ToString(), "N/A");
            showCoins();
            refreshPrice();
        }
        else
        {
            _btnBuyCar.SetActive(true);
            GuiManager.Instance.AddGui("GuiInsufficientCoins");
            FindObjectOfType<GuiInsufficientCoins>().SetCoinType(t.exchange.id);
        }
    }

    /// <summary>
    /// Unowned cars show their first store price; owned cars switch the price button off.
    /// </summary>
    private void refreshPrice()
    {
        ProductCar car = MyStore.Instance.FindCar(_carController.CarType);

        if (!car.IsBought())
        {
            _buttonPrice.SetPrice(_carController.StorePrices[0].Price, _carController.StorePrices[0].Currency);
        }
        else
        {
            _buttonPrice.SetInactive();
        }
    }

    /// <summary>
    /// Fades the garage and missions buttons at 2 alpha units per second: from 1 down to 0.25 takes
    /// about 0.375 s, and the reverse takes the same. Only one of the two loops runs per call.
    /// </summary>
    IEnumerator HideButtons(bool pHide)
    {
        _hideButtons = pHide;
        Color c = _btnGarage.GetComponent<SpriteRenderer>().material.color;

        while (c.a > 0.25f && _hideButtons)
        {
            c.a -= 2 * Time.deltaTime;
            _btnGarage.GetComponent<SpriteRenderer>().material.color = c;
            _btnSelectMissions.GetComponent<SpriteRenderer>().material.color = c;
            yield return null;
        }

        while (c.a < 1f && !_hideButtons)
        {
            c.a += 2 * Time.deltaTime;
            _btnGarage.GetComponent<SpriteRenderer>().material.color = c;
            _btnSelectMissions.GetComponent<SpriteRenderer>().material.color = c;
            yield return null;
        }
    }
}
