/*
 * Popup shown when the player lacks a currency, offering a rewarded video, the in-app store, or
 * closing. Start lays out the buttons from rewarded-ad availability and Main.Instance.StoreIAP and
 * registers with BxAds; OnDestroy unregisters. Update turns touches into pointer events, and a
 * button acts only when the same collider is hit on press and release. When a rewarded ad closes,
 * onAdRewardedClosed credits coins for _coin_type and swaps the panel for a credited popup.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiInsufficientCoins : MonoBehaviour, IBXListener {

	/// <summary>
	/// Only colliders on these layers are hit by the 20-unit button raycasts.
	/// </summary>
	[SerializeField] private LayerMask _LayerMask;

	[Header("Rewarded")]
	[SerializeField] private TextMesh cant_coins;
	[SerializeField] private GameObject _rewarded_icon_coin1;
	[SerializeField] private GameObject _rewarded_icon_coin2;
	[SerializeField] private GameObject _btnRewarded;
	[SerializeField] private GameObject _popupCoinsAcredited;

	[Header("Insufficient")]
	[SerializeField] private TextMesh _question;
	[SerializeField] private GameObject InsufficientCoins;
	[SerializeField] private GameObject _icon_coin1;
	[SerializeField] private GameObject _icon_coin2;
	[SerializeField] private GameObject _btnBack;
	[SerializeField] private GameObject _btnX;
	[SerializeField] private GameObject _btnGo;
	[SerializeField] private GameObject _btnOK;

    /// <summary>
    /// Currency id set through SetCoinType; Start reads it, so SetCoinType must run before Start,
    /// for example in the frame the popup is created.
    /// </summary>
    private string _coin_type;

	private Camera _GuiCamera;

	private GameObject _btnPressed;

	private bool active;

	void Start () {
		_GuiCamera = GuiManager.Instance.GuiCamera;

		bool isInterstitialReady = BxAds.GetInstance().IsRewardedAdAvailableToShow();

		_btnRewarded.SetActive(false);
		if (isInterstitialReady) {
			_btnRewarded.SetActive(true);
		}else{
			// Without a rewarded ad, the store button moves to world x = 0.
			Vector3 p = new Vector3(0f, _btnGo.transform.position.y, _btnGo.transform.position.z);
			_btnGo.transform.position = p;
		}

		// Without store purchases, the store button is hidden and the rewarded button is centred
		// at local x = 0.
		if (!Main.Instance.StoreIAP) {
			_btnGo.SetActive(false);	
			_btnRewarded.transform.localPosition = new Vector3(0f, _btnRewarded.transform.localPosition.y, _btnRewarded.transform.localPosition.z);
		}

		// With neither option, the question is hidden and a single OK button closes the popup.
		if (!isInterstitialReady && !Main.Instance.StoreIAP) {			
			_question.gameObject.SetActive(false);
			_btnOK.SetActive(true);
		} else {			
			_btnOK.SetActive(false);
		}

		// Neither icon is enabled if _coin_type matches no currency id.
		if (_coin_type == MyStore.Instance.FindCurrency (eCurrency.coin1).id) {
			_icon_coin1.SetActive(true);
		} else if (_coin_type == MyStore.Instance.FindCurrency (eCurrency.coin2).id) {
			_icon_coin2.SetActive(true);
		}
		BxAds.GetInstance().AddListener(this);
	}

    void Update()
    {
	    UnityMobile_TouchUpdate();

		if(Input.GetKeyUp(KeyCode.Escape)){
			DestroyGui();
		}
    }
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
        foreach(Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began)
            {
                OnPointerDown(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
            }
            if (t.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
            }
            if (t.phase == TouchPhase.Moved)
            {
                OnPointerMove(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
            }
        }       
        
    }
    private void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit hit = new RaycastHit();
        // The hit object is remembered so OnPointerUp can require the press to end on the same
        // button.
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20f, _LayerMask))
        {
            _btnPressed = hit.transform.gameObject;
        }
    }
    private void OnPointerMove(Vector3 pointer, int id)
    {
    }
    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20f, _LayerMask))
        {
            GameObject temp = hit.transform.gameObject;            
            // Releasing over a different button than the one pressed does nothing; _btnPressed is
            // cleared after every release, hit or not.
            if (temp == _btnPressed)
            {
				if (temp.Equals(_btnBack)) {
					DestroyGui();
				}
				if (temp.Equals(_btnGo)) {
					GoStore();
				}
				if (temp.Equals(_btnRewarded)) {
					GoVideo();
				}
				if (temp.Equals(_btnX) || temp.Equals(_btnOK)) {
					DestroyGui();
				}
            }
        }
        _btnPressed = null;
    }


	void DestroyGui(){
		GuiManager.Instance.DestroyGui (gameObject.name);
	}

	void GoStore(){
		GuiManager.Instance.ChangeGui ("GuiStoreIAP");
		// Matches _coin_type against the name of eCurrency.coin1; any other value opens the store
		// on coin2.
		if(_coin_type == eCurrency.coin1.ToString() ){
			GuiStoreIAP storeIap = FindObjectOfType<GuiStoreIAP> ();
			storeIap.SetCoin (eCurrency.coin1);
		} else {
			GuiStoreIAP storeIap = FindObjectOfType<GuiStoreIAP>();
			storeIap.SetCoin (eCurrency.coin2);
		}
		DestroyGui ();
	}

	void GoVideo(){
		BxAds.GetInstance ().ShowRewardedAd ();
	}

    void OnDestroy()
    {		
		BxAds.GetInstance().RemoveListener(this);
    }

	public void onAdLoadClosed() { }
	public void onAdWinClosed() { }
	public void onAdLoseClosed() { }
	public void onAdExitClosed() { }
	/// <summary>
	/// Credits 2000 coin1 or 1 coin2 depending on _coin_type, shows the amount, and for coin2
	/// shifts the text and icon 0.3 units left. If _coin_type matches neither id, no coins are
	/// given, but the credited popup still replaces the panel.
	/// </summary>
	public void onAdRewardedClosed(){		
		if (_coin_type == MyStore.Instance.FindCurrency(eCurrency.coin1).id) {			
			MyStore.Instance.GiveCoins (2000f, eCurrency.coin1);
			cant_coins.text = Configuration.Instance.NumberToString (2000,0);
			_rewarded_icon_coin1.SetActive (true);
			_rewarded_icon_coin2.SetActive (false);
		} else if (_coin_type == MyStore.Instance.FindCurrency(eCurrency.coin2).id) {			
			MyStore.Instance.GiveCoins (1f,eCurrency.coin2);
			cant_coins.text = Configuration.Instance.NumberToString (1,0);					
			_rewarded_icon_coin1.SetActive (false);
			_rewarded_icon_coin2.SetActive (true);
			cant_coins.transform.localPosition -= Vector3.right * 0.3f;
			_rewarded_icon_coin2.transform.localPosition -= Vector3.right * 0.3f;
		}
		_popupCoinsAcredited.SetActive (true);
		InsufficientCoins.SetActive(false);
	}

	public void SetCoinType (string coint){	
		_coin_type = coint;
	}
}
