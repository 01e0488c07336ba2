/*
 * Runs an in-app store screen with two tabs, one for currency coin1 and one for currency coin2,
 * that sells six packs of each and grants a rewarded-ad bonus. Start fades the screen in, fills
 * the amount labels, asks the store for localized prices and registers for ad callbacks. Each
 * frame, touches are raycast from the GUI camera; a button acts only when the press and the
 * release hit the same object. A purchase result arrives through one of the buy callbacks, which
 * shows a confirm dialog, grants the Common amount and refreshes the coin display. Leaving fades
 * the screen out before returning to the previous GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OnePF;
using DebugWrapper;
using BxLib.BxAds;


/// <summary>
/// Implements IBXListener so BxAds can call back here; the rewarded-ad callback is the only one
/// that does any work.
/// </summary>
public class GuiStoreIAP : MonoBehaviour, IBXListener
{
    /// <summary>
    /// Label inside the coin1 reward popup; onAdRewardedClosed writes the granted amount into it.
    /// </summary>
    [SerializeField]
    private TextMesh txtCantCoinsPlata;

    [SerializeField]
    private TextMesh txtCantCoinsOro;

    [SerializeField]
    private GameObject RewardedOro;

    [SerializeField]
    private GameObject RewardedPlata;

    /// <summary>
    /// Reward popups that onAdRewardedClosed shows; while one is active, Escape closes it instead
    /// of leaving the store.
    /// </summary>
    [SerializeField]
    private GameObject VideoOkPlata;

    [SerializeField]
    private GameObject VideoOkOro;

    [SerializeField]
    private GameObject BgPlata;

    [SerializeField]
    private GameObject BgOro;

    [SerializeField]
    private GameObject btnClosePlata;

    [SerializeField]
    private GameObject btnCloseOro;



    /// <summary>
    /// Pointer raycasts hit only colliders on these layers, so other scene objects cannot be taken
    /// for buttons.
    /// </summary>
    [SerializeField]
    private LayerMask _LayerMask;

    [SerializeField]
    private GameObject _scroll_plata;

    [SerializeField]
    private GameObject _scroll_oro;

    [SerializeField]
    private GameObject _btnPlata;

    [SerializeField]
    private GameObject _btnOro;

    [SerializeField]
    private GameObject _btnPackBillsOne;

    [SerializeField]
    private GameObject _btnPackBillsTwo;

    [SerializeField]
    private GameObject _btnPackBillsThree;

    [SerializeField]
    private GameObject _btnPackBillsFour;

    [SerializeField]
    private GameObject _btnPackBillsFive;

    [SerializeField]
    private GameObject _btnPackBillsSix;

    [SerializeField]
    private GameObject _btnPackIngotOne;

    [SerializeField]
    private GameObject _btnPackIngotTwo;

    [SerializeField]
    private GameObject _btnPackIngotThree;

    [SerializeField]
    private GameObject _btnPackIngotFour;

    [SerializeField]
    private GameObject _btnPackIngotFive;

    [SerializeField]
    private GameObject _btnPackIngotSix;

    [SerializeField]
    private GameObject _btnExit;

    [SerializeField]
    private TextMesh _CantCoins1;

    [SerializeField]
    private TextMesh _CantCoins2;

    [SerializeField]
    private TextMesh _CantCoins3;

    [SerializeField]
    private TextMesh _CantCoins4;

    [SerializeField]
    private TextMesh _CantCoins5;

    [SerializeField]
    private TextMesh _CantCoins6;

    [SerializeField]
    private TextMesh _CantGold1;

    [SerializeField]
    private TextMesh _CantGold2;

    [SerializeField]
    private TextMesh _CantGold3;

    [SerializeField]
    private TextMesh _CantGold4;

    [SerializeField]
    private TextMesh _CantGold5;

    [SerializeField]
    private TextMesh _CantGold6;


    [SerializeField]
    private TextMesh _RewardedCoins;

    [SerializeField]
    private TextMesh _RewardedGold;

    /// <summary>
    /// Price labels, each keyed by an id that ApplyProductDetail compares with the SKUs the store
    /// returns.
    /// </summary>
    [Header("DinamicPricesBill")]
    [SerializeField]
    private List<IdentificatorTextStore> _PackBillTextList;

    //flags
    private bool oro_activo;
    /// <summary>
    /// Exactly one of the tab flags is true once Start has run; the tab buttons ignore a press on
    /// the tab already shown.
    /// </summary>
    private bool plata_activo;
    /// <summary>
    /// The video flags record which reward button was pressed, so onAdRewardedClosed knows which
    /// currency to grant; closePopupOro and closePopupPlata clear them.
    /// </summary>
    private bool video_oro;
    private bool video_plata;

    //Seccion CAMARA
    private Camera _GuiCamera;

    /// <summary>
    /// Object hit when the pointer went down; OnPointerUp compares against it and then clears it.
    /// </summary>
    private GameObject _btnPressed;

    /// <summary>
    /// Its alpha is faded by the two coroutines; the color is set to white each step, so only the
    /// alpha changes.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _blackScreen;

    // Use this for initialization
    void Start()
    {
        // Fades the overlay out at 2 alpha units per second: from 1 it passes 0.02 after about
        // half a second.
        StartCoroutine(this.hideBlackScreen());

        // The reward buttons are only turned on here, so if no ad was ready at Start they stay
        // hidden for the life of this screen.
        bool ok = BxAds.GetInstance().IsRewardedAdAvailableToShow();
        if (ok)
        {
            RewardedOro.SetActive(true);
            RewardedPlata.SetActive(true);
        }
        
        SetCantidadesPacks();

        // Every camera is checked and the last one whose name contains "GUI" wins; the pointer
        // handlers need it, so at least one must exist.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.name.Contains("GUI"))
            {
                _GuiCamera = cam;
            }
        }

        actuializarCoins();
        ApplyProductDetail();

        // Must be undone in OnDestroy, or BxAds would keep calling into a destroyed screen.
        BxAds.GetInstance().AddListener(this);

        video_oro = false;
        video_plata = false;

        // SetCoin is public, so a caller that picks a tab before Start keeps its choice; otherwise
        // the coin1 tab opens.
        if (!plata_activo && !oro_activo)
        {
            SetCoin(eCurrency.coin1);
        }
    }

    /// <summary>
    /// Shows the coin1 scroll for eCurrency.coin1 and the coin2 scroll for any other value, moves
    /// it to x = 5, and grows its tab button while shrinking the other.
    /// </summary>
    public void SetCoin(eCurrency coin)
    {
        if (coin == eCurrency.coin1)
        {
            setScrollPlata(true);
            plata_activo = true;
            animarScrollPlata();
            oro_activo = false;

            _btnPlata.GetComponent<ButtonEffectStore>().agrandar();
            _btnOro.GetComponent<ButtonEffectStore>().achicar();
        }
        else
        {
            setScrollOro(true);
            oro_activo = true;
            animarScrollOro();
            plata_activo = false;
            _btnPlata.GetComponent<ButtonEffectStore>().achicar();
            _btnOro.GetComponent<ButtonEffectStore>().agrandar();
        }
    }





    void ApplyProductDetail() 
	{
        // These are the SKUs passed to BuyIAPProduct; the ids held by _PackBillTextList must match
        // them. Otherwise a pack keeps its old price text.
        string[] skuToQuery = new string[]{
				Common.PackCoinsOneName, 
				Common.PackCoinsTwoName,
				Common.PackCoinsThreeName,
				Common.PackCoinsFourName,
				Common.PackCoinsFiveName,
				Common.PackCoinsSixName,
				Common.PackIngotsOneName, 
				Common.PackIngotsTwoName,
				Common.PackIngotsThreeName,
				Common.PackIngotsFourName,
				Common.PackIngotsFiveName,
				Common.PackIngotsSixName
		};

        // The query is asynchronous; labels keep whatever text they had until the callback runs.
        MyStore.Instance.iap.QueryProductDetails(skuToQuery, delegate(SkuDetails[] details)
        {
            Debug2.Log(details.Length);

            foreach (SkuDetails d in details)
            {
                Debug2.Log(d.Sku + " " + d.PriceValue + " " + d.Price);
            }
            
            // Nested match of every label against every returned SKU; if two details share a SKU,
            // the later one sets the price.
            foreach (IdentificatorTextStore identi in _PackBillTextList)
            {
                foreach (SkuDetails d in details)
                {
                    if (identi.getId() == d.Sku)
                    {
                        identi.setPrice(d.Price);
                    }
                }
            }
        });
	}

    // Update is called once per frame
    void Update()
    {
        // Touch input only; mouse clicks are not read here.
        UnityMobile_TouchUpdate();

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is handled in order: the coin2 reward popup, then the coin1 popup, and only
            // then leaving the store.
            if (VideoOkOro.activeSelf)
            {
                //si el mensaje de que veo la pelicula esta activo lo cierro
                VideoOkOro.SetActive(false);
                HabilitarDrag(true);
            }
            else if (VideoOkPlata.activeSelf)
            {
                //si el mensaje de que veo la pelicula esta activo lo cierro
                VideoOkPlata.SetActive(false);
                HabilitarDrag(true);
            }
            else if (!CheckOtherGuis())
            {
                goMenu();
            }
        }
    }

    void OnDestroy()
    {
        BxAds.GetInstance().RemoveListener(this);
    }

    /// <summary>
    /// True when more than one active object is tagged "Gui", which makes Escape do nothing so the
    /// open dialog is not left behind.
    /// </summary>
    private bool CheckOtherGuis ()
    {
        GameObject[] guiObjects = GameObject.FindGameObjectsWithTag("Gui");
        
        return guiObjects.Length > 1;
    }

    private void mostrarVideo()
    {
        BxAds.GetInstance().ShowRewardedAd();
    }

    #region For Release

    //We need to separate touch for derktop and mobile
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
        // The fingerId is passed on but not used, so with several fingers the last one to touch
        // down replaces _btnPressed.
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
        RaycastHit hit = new RaycastHit();
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        // Rays reach at most 20 units from the GUI camera.
        if (Physics.Raycast(ray, out hit, 20, _LayerMask))
        {
            _btnPressed = hit.transform.gameObject;
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {
        GameObject btnHover = null;
        RaycastHit hit = new RaycastHit();
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        if (Physics.Raycast(ray, out hit, 20, _LayerMask))
        {
            btnHover = hit.transform.gameObject;
        }

    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        if (Physics.Raycast(ray, out hit, 20, _LayerMask))
        {
            GameObject btnPressed = hit.transform.gameObject;
            // A release counts only over the same object that was pressed, so dragging off a
            // button cancels it.
            if (btnPressed == _btnPressed)
            {
                if (btnPressed.Equals(_btnPackBillsOne))
                {
                    // The coin1 pack one and coin2 pack one buys pass no third argument, unlike
                    // the other ten packs.
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsOneName, buyPackCoinsOne);
                }
                if (btnPressed.Equals(_btnPackBillsTwo))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsTwoName, buyPackCoinsTwo, true);
                }
                if (btnPressed.Equals(_btnPackBillsThree))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsThreeName, buyPackCoinsThree, true);
                }
                if (btnPressed.Equals(_btnPackBillsFour))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsFourName, buyPackCoinsFour, true);
                }
                if (btnPressed.Equals(_btnPackBillsFive))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsFiveName, buyPackCoinsFive, true);
                }
                if (btnPressed.Equals(_btnPackBillsSix))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackCoinsSixName, buyPackCoinsSix, true);
                }
                if (btnPressed.Equals(_btnPackIngotOne))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsOneName, buyPackIngotsOne);
                }
                if (btnPressed.Equals(_btnPackIngotTwo))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsTwoName, buyPackIngotsTwo, true);
                }
                if (btnPressed.Equals(_btnPackIngotThree))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsThreeName, buyPackIngotsThree, true);
                }
                if (btnPressed.Equals(_btnPackIngotFour))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsFourName, buyPackIngotsFour, true);
                }
                if (btnPressed.Equals(_btnPackIngotFive))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsFiveName, buyPackIngotsFive, true);
                }
                if (btnPressed.Equals(_btnPackIngotSix))
                {
                    MyStore.Instance.BuyIAPProduct(Common.PackIngotsSixName, buyPackIngotsSix, true);
                }
                if (btnPressed.Equals(_btnExit))
                {
                    goMenu();
                }
                if (btnPressed.Equals(RewardedOro))
                {
                    // The store-pressed flag is raised before the ad is shown and is lowered again
                    // through HabilitarDrag when the reward popup is closed.
                    GuiManager.Instance.SetButtonStorePressed(true);
                    // Setting one video flag and clearing the other makes the next
                    // onAdRewardedClosed grant only this currency.
                    video_oro = true;
                    video_plata = false;
                    mostrarVideo();
                }
                if (btnPressed.Equals(RewardedPlata))
                {
                    GuiManager.Instance.SetButtonStorePressed(true);
                    video_oro = false;
                    video_plata = true;
                    mostrarVideo();
                }
                if (btnPressed.Equals(btnCloseOro))
                {
                    HabilitarDrag(true);
                    closePopupOro();
                }
                if (btnPressed.Equals(btnClosePlata))
                {
                    HabilitarDrag(true);
                    closePopupPlata();
                }

                // Unlike SetCoin, a tab switch here also hides the other scroll.
                if (btnPressed.Equals(_btnPlata) && !plata_activo)
                {
                    plata_activo = true;
                    oro_activo = false;
                    setScrollPlata(true);
                    setScrollOro(false);
                    animarScrollPlata();
                    _btnPlata.GetComponent<ButtonEffectStore>().agrandar();
                    _btnOro.GetComponent<ButtonEffectStore>().achicar();
                }
                if (btnPressed.Equals(_btnOro) && !oro_activo)
                {
                    plata_activo = false;
                    oro_activo = true;
                    setScrollOro(true);
                    setScrollPlata(false);
                    animarScrollOro();
                    _btnOro.GetComponent<ButtonEffectStore>().agrandar();
                    _btnPlata.GetComponent<ButtonEffectStore>().achicar();
                }
            }
        }

        // Cleared on every release, hit or miss, so a later release cannot match a stale press.
        _btnPressed = null;
    }

    private void goMenu()
    {
        // Stops hideBlackScreen if it is still running, so the two fades do not fight over the
        // alpha.
        StopAllCoroutines();
        StartCoroutine(this.showBlackScreen());
    }

    /// <summary>
    /// pValue is the purchase result from MyStore. On success the dialog is shown before the coins
    /// are granted and the counter refreshed; on failure nothing is granted.
    /// </summary>
    private void buyPackCoinsOne(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            // Each amount granted is the one SetCantidadesPacks shows, here in _CantCoins1.
            MyStore.Instance.GiveCoins(Common.PackOneCoins, eCurrency.coin1);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackCoinsTwo(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackTwoCoins, eCurrency.coin1);
            actuializarCoins();

        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackCoinsThree(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackThreeCoins, eCurrency.coin1);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackCoinsFour(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackFourCoins, eCurrency.coin1);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackCoinsFive(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackFiveCoins, eCurrency.coin1);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackCoinsSix(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackSixCoins, eCurrency.coin1);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsOne(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackOneIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsTwo(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackTwoIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsThree(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackThreeIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsFour(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackFourIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsFive(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackFiveIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

    private void buyPackIngotsSix(bool pValue)
    {
        if (pValue)
        {
            CompraExitosa();
            MyStore.Instance.GiveCoins(Common.PackSixIngots, eCurrency.coin2);
            actuializarCoins();
        }
        else
        {
            CompraNoExitosa();
        }
    }

  

    #endregion

    private void setScrollOro(bool ban)
    {
        _scroll_oro.SetActive(ban);
    }

    private void setScrollPlata(bool ban)
    {
        _scroll_plata.SetActive(ban);
    }

    public void closePopupOro()
    {
        VideoOkOro.SetActive(false);
        this.video_oro = false;
    }

    public void closePopupPlata()
    {
        VideoOkPlata.SetActive(false);
        this.video_plata = false;

    }



    private void actuializarCoins()
    {
        gameObject.GetComponentInChildren<ShowCoins>().UpdateCoins();
    }

    private void CompraExitosa()
    {
        // HabilitarDrag is the dialog's callback, so the store-pressed flag set on the next line
        // stays raised until the dialog is dismissed.
        GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(Configuration.Instance.GetLanguageValue("buy_ok"), HabilitarDrag, true);
        GuiManager.Instance.SetButtonStorePressed(true);
    }

    /// <summary>
    /// The argument is ignored; whatever the caller passes, this lowers the store-pressed flag.
    /// </summary>
    private void HabilitarDrag(bool p)
    {
        GuiManager.Instance.SetButtonStorePressed(false);
    }

    private void CompraNoExitosa()
    {
        GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(Configuration.Instance.GetLanguageValue("buy_not_ok"), HabilitarDrag, true);
        GuiManager.Instance.SetButtonStorePressed(true);
    }

    /// <summary>
    /// The labels show the same Common amounts that the buy callbacks and onAdRewardedClosed give.
    /// </summary>
    private void SetCantidadesPacks()
    {
        _CantCoins1.text = Configuration.Instance.NumberToString(Common.PackOneCoins);
        _CantCoins2.text = Configuration.Instance.NumberToString(Common.PackTwoCoins);
        _CantCoins3.text = Configuration.Instance.NumberToString(Common.PackThreeCoins);
        _CantCoins4.text = Configuration.Instance.NumberToString(Common.PackFourCoins);
        _CantCoins5.text = Configuration.Instance.NumberToString(Common.PackFiveCoins);
        _CantCoins6.text = Configuration.Instance.NumberToString(Common.PackSixCoins);
        _CantGold1.text = Configuration.Instance.NumberToString(Common.PackOneIngots);
        _CantGold2.text = Configuration.Instance.NumberToString(Common.PackTwoIngots);
        _CantGold3.text = Configuration.Instance.NumberToString(Common.PackThreeIngots);
        _CantGold4.text = Configuration.Instance.NumberToString(Common.PackFourIngots);
        _CantGold5.text = Configuration.Instance.NumberToString(Common.PackFiveIngots);
        _CantGold6.text = Configuration.Instance.NumberToString(Common.PackSixIngots);

        _RewardedCoins.text = Configuration.Instance.NumberToString(Common.PackrewardedSilver);
        _RewardedGold.text = Configuration.Instance.NumberToString(Common.PackrewardedGold);
    }

    private void animarScrollPlata()
    {
        // Puts the scroll at world x = 5 and keeps its y and z.
        Vector3 posScrollPlata = new Vector3(5, _scroll_plata.transform.position.y, _scroll_plata.transform.position.z);
        _scroll_plata.transform.position = posScrollPlata;
    }

    private void animarScrollOro()
    {
        Vector3 posScrollOro = new Vector3(5, _scroll_oro.transform.position.y, _scroll_oro.transform.position.z);
        _scroll_oro.transform.position = posScrollOro;
    }

    private void resetearScrollPlata()
    {
        Vector3 posScrollPlata = new Vector3(0, _scroll_plata.transform.position.y, _scroll_plata.transform.position.z);
        _scroll_plata.transform.position = posScrollPlata;
    }

    private void resetearScrollOro()
    {
        Vector3 posScrollOro = new Vector3(0, _scroll_oro.transform.position.y, _scroll_oro.transform.position.z);
        _scroll_oro.transform.position = posScrollOro;
    }

    public void onAdLoadClosed()
    {

    }

    public void onAdWinClosed()
    {

    }

    public void onAdLoseClosed()
    {

    }

    public void onAdExitClosed()
    {
 
    }

    /// <summary>
    /// The video flags are not cleared here, so they stay set while the popup is shown. If neither
    /// is set, nothing is granted, but storage is still saved and the counter refreshed.
    /// </summary>
    public void onAdRewardedClosed()
    {
        if (this.video_plata == true)
        {
            MyStore.Instance.Give(MyStore.Instance.FindCurrency(eCurrency.coin1), Common.PackrewardedSilver);
            VideoOkPlata.SetActive(true);
            txtCantCoinsPlata.text = Configuration.Instance.NumberToString(Common.PackrewardedSilver);
        }

        if (this.video_oro == true)
        {
            MyStore.Instance.Give(MyStore.Instance.FindCurrency(eCurrency.coin2), Common.PackrewardedGold);
            VideoOkOro.SetActive(true);
            txtCantCoinsOro.text = Configuration.Instance.NumberToString(Common.PackrewardedGold);
        }

        MyStore.Instance.SaveStorage();
        actuializarCoins();
    }

    private IEnumerator showBlackScreen()
    {
        // Raises alpha by 2 per second. From 0 it reaches 0.95 after about 0.48 s, and then the
        // previous GUI is restored.
        while (this._blackScreen.color.a < 0.95f)
        {
            Color c = new Color(1, 1, 1, this._blackScreen.color.a + Time.deltaTime * 2);
            this._blackScreen.color = c;
            yield return null;
        }

        // Restores the previous GUI only when alpha ends strictly above 0.95.
        if (this._blackScreen.color.a > 0.95f)
        {
            GuiManager.Instance.ChangePreviousGui();
        }
    }

    private IEnumerator hideBlackScreen()
    {
        // Stops once alpha is at or below 0.02 and does not force it to zero.
        while (this._blackScreen.color.a > 0.02f)
        {
            Color c = new Color(1, 1, 1, this._blackScreen.color.a - Time.deltaTime * 2);
            this._blackScreen.color = c;
            yield return null;
        }
    }
}
