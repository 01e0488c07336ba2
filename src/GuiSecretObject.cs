using UnityEngine;
using BxLib.BxAds;
using System.Collections;
using DebugWrapper;

public enum eGiftType 
{
	bills, ingots ,mysteryObject
}
public class GuiSecretObject : MonoBehaviour ,IBXListener
{
	[SerializeField]
	private LayerMask _LayerMask;


	private CarAccesories _carAccesories;

	[SerializeField] private TextMesh _giftDescription;
	[SerializeField] private GameObject _buttons;
	[SerializeField] private GameObject _btnAccept;
	[SerializeField] private GameObject _btnDuplicate;

	[SerializeField] private GameObject _ico_gift;
	[SerializeField] private GameObject _ico_oro;
	[SerializeField] private GameObject _ico_plata;

	[SerializeField] private GameObject _ico_paint;
	[SerializeField] private GameObject _ico_spoiler;
	[SerializeField] private GameObject _ico_exhaust;
	[SerializeField] private GameObject _ico_wheel;

	[SerializeField] private GameObject regalo_paint;
	[SerializeField] private GameObject regalo_spoiler;
	[SerializeField] private GameObject regalo_exhaust;
	[SerializeField] private GameObject regalo_wheel;



	[SerializeField] private SpriteRenderer _accesorySprite;

	private eGiftType _giftType;
	private eAccesory _accesoryType;
	private int _rewardedCount;

	private bool _pressDuplicate;

	private Camera _GuiCamera;
	private GameObject _btnPressed;


	private bool _acrediteCoins;

	// Use this for initialization
	void Start () {	
		BxAds.GetInstance ().AddListener (this);
		foreach(Camera cam in Camera.allCameras)
		{
			if(cam.name.Contains("GUI"))
			{
				_GuiCamera = cam;
			}
		}


		alphacero (_ico_paint);
		alphacero (_ico_spoiler);
		alphacero (_ico_wheel);
		alphacero (_ico_exhaust);

		alphacero (regalo_paint);
		alphacero (regalo_spoiler);
		alphacero (regalo_wheel);
		alphacero (regalo_exhaust);

		Vector3 pos0 = new Vector3 ((transform.position.x-1.0f),(transform.position.y+2.85f),(transform.position.z));
		transform.position = pos0;

		Invoke ("pressAccept",15.0f);
		Game.Instance.canGoPause (false);



	}
		
	public void alphacero (GameObject objeto)
	{
			
		Color newColor = new Color (1f, 1f, 1f, 0f);
		objeto.GetComponentInChildren<Renderer> ().material.color = newColor;
		objeto.GetComponent<Renderer> ().material.color = newColor;
		objeto.SetActive (false);
	}


	public void setGiftType(eGiftType pValue)
	{
		_giftType = pValue;
		int _spawnAccessory = Random.Range (0, 2);
		_rewardedCount = 0;
		bool _btnDuplicateCondition = BxAds.GetInstance().IsRewardedAdAvailableToShow();

		if (!_btnDuplicateCondition) {
			//Acomoda el botón principal para que este al centro
			_btnAccept.transform.position = new Vector3((_btnDuplicate.transform.position.x - _btnAccept.transform.position.x)/2  + _btnAccept.transform.position.x, _btnAccept.transform.position.y,_btnAccept.transform.position.z);
		}

		switch (pValue) {
		case eGiftType.bills:
			_rewardedCount = Random.Range(1, 16) * 100; //entre 100 y 1500
			_btnDuplicate.SetActive (_btnDuplicateCondition);
			_ico_plata.SetActive (true);
			break;
		case eGiftType.ingots:
			//Lingotes
			_rewardedCount = Random.Range(1, 11); //entre 1 y 10
			_btnDuplicate.SetActive (BxAds.GetInstance().IsRewardedAdAvailableToShow());
			_ico_oro.SetActive (true);
			break;
		case eGiftType.mysteryObject:
			_ico_gift.SetActive (true);
			_btnDuplicate.SetActive (false);
			Vector3 pos1 = new Vector3 (1.5f, _btnAccept.transform.position.y,_btnAccept.transform.position.z);
			_btnAccept.transform.position = pos1;
			//Objeto de coleccion
			_rewardedCount = 1; //entre 1 y 1
			int random = Random.Range (0, 4);

			switch (random) {
			case 0:
				_accesoryType = eAccesory.paint;
				
				break;
			case 1:
				_accesoryType = eAccesory.spoiler;
				break;
			case 2:
				_accesoryType = eAccesory.exhaust;
				break;
			case 3:
				_accesoryType = eAccesory.wheel;
				break;
			default:
				break;
			}
				
			break;
		default:
			break;
		}
		BXSaveEvent ("N/A", "Gift",_giftType.ToString(), "N/A");
		setTexts ();
	}

	private void setTexts ()
	{

		switch (_giftType) {
		case eGiftType.bills:
			_giftDescription.gameObject.SetActive (true);
			_giftDescription.text = Configuration.Instance.GetLanguageValue ("lbl_you_win") + " " + _rewardedCount + " " +  Configuration.Instance.GetLanguageValue ("lbl_bills");

			break;
		case eGiftType.ingots:
			_giftDescription.gameObject.SetActive (true);
			if (_rewardedCount > 1) {
				_giftDescription.text = Configuration.Instance.GetLanguageValue ("lbl_you_win") + " " + _rewardedCount + " " + Configuration.Instance.GetLanguageValue ("lbl_ingots");
			} else {
				_giftDescription.text = Configuration.Instance.GetLanguageValue ("lbl_you_win") + " " + _rewardedCount +" " + Configuration.Instance.GetLanguageValue ("lbl_ingot");
			}
			break;
		case eGiftType.mysteryObject:

			string part = string.Empty;

			switch (_accesoryType) {
			case eAccesory.paint:
				part = Configuration.Instance.GetLanguageValue ("lbl_paint");
				break;
			case eAccesory.spoiler:
				part = Configuration.Instance.GetLanguageValue ("lbl_spoiler");
				break;
			case eAccesory.exhaust:
				part = Configuration.Instance.GetLanguageValue ("lbl_exhaust");
				break;
			case eAccesory.wheel:
				part = Configuration.Instance.GetLanguageValue ("lbl_wheel");
				break;
			default:
				break;
			}
				
			_giftDescription.text = Configuration.Instance.GetLanguageValue ("lbl_win_object") +" "+ part;

			break;
		default:
			break;
		}
	}

	// Update is called once per frame
	void Update () {


		#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_WEBGL
		UnityEditor_WebPlayer_TouchUpdate ();
		#else
		UnityMobile_TouchUpdate ();
		#endif


		if (Game.Instance.Paused) {
			pressAccept ();
		}
	}

	private void UnityEditor_WebPlayer_TouchUpdate ()
	{

		if (Input.GetMouseButtonDown (0)) {
			OnPointerDown (Input.mousePosition, 0);
		} else if (Input.GetMouseButton (0)) {
			OnPointerMove (Input.mousePosition, 0);
		} else if (Input.GetMouseButtonUp (0)) {
			OnPointerUp (Input.mousePosition, 0);
		}

		Update_Keyboard ();

	}
		
	private void Update_Keyboard ()
	{

	}

	private void UnityMobile_TouchUpdate ()
	{


		foreach (Touch pTouch in Input.touches) {
			if (pTouch.phase == TouchPhase.Began) {

				OnPointerDown (new Vector3 (pTouch.position.x, pTouch.position.y, 0), pTouch.fingerId);
			}

			if (pTouch.phase == TouchPhase.Ended) {

				OnPointerUp (new Vector3 (pTouch.position.x, pTouch.position.y, 0), pTouch.fingerId);
			}

			if (pTouch.phase == TouchPhase.Moved) {
				OnPointerMove (new Vector3 (pTouch.position.x, pTouch.position.y, 0), pTouch.fingerId);
			}

		}	

	}

	private void OnPointerDown (Vector3 pointer, int id)
	{
		//mira a ver que objeto se quiere precionar 
		//raycast para objetos 3d
		RaycastHit pHitInfo = new RaycastHit ();
		if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out pHitInfo, 20, _LayerMask)) {
			_btnPressed = pHitInfo.transform.gameObject;
		}
	}

	private void OnPointerMove (Vector3 pointer, int id)
	{

	}

	private void OnPointerUp (Vector3 pointer, int id)
	{

		//mira a ver que objeto se soltó
		RaycastHit pHitInfo = new RaycastHit ();
		if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out pHitInfo, 20, _LayerMask)) {
			GameObject pGUIHit = pHitInfo.transform.gameObject;

			if (pGUIHit == _btnPressed) {
				//Botones
				if (pGUIHit.Equals (_btnAccept)) {
					pressAccept ();
					_buttons.SetActive (false);
				}	
				if (pGUIHit.Equals (_btnDuplicate)) {
					BxAds.GetInstance ().ShowRewardedAd();
					_btnDuplicate.SetActive (false);
					_buttons.SetActive (false);
					_pressDuplicate = true;
				}
			}

		}

		_btnPressed = null;
	}

	public void BXSaveEvent (string aScreen, string aCategory, string aAction, string aLabel)
	{
		Debug2.Log ("bxSaveEvent screen: "+ aScreen + " Category: " + aCategory + " Action: " + aAction + " Label: " + aLabel);
		BxAds.GetInstance ().SaveEvent (aScreen, aCategory, aAction, aLabel);
	}

	private void pressAccept ()
	{
		switch (_giftType) {
		case eGiftType.bills:
			//Aqui dar el dinero
			MyStore.Instance.GiveCoins (_rewardedCount, eCurrency.coin1);
			Debug2.Log (_rewardedCount + " coins won");
			_acrediteCoins = true;
			Destroy (this.gameObject);
			break;
		case eGiftType.ingots:
			//Aqui dar los ingots
			MyStore.Instance.GiveCoins (_rewardedCount, eCurrency.coin2);
			Debug2.Log (_rewardedCount + " ingots won");
			_acrediteCoins = true;
			Destroy (this.gameObject);

			break;
		case eGiftType.mysteryObject:
			if (_acrediteCoins) break;
			_acrediteCoins = true;
			ProductAccesory _tempaccesory = MyStore.Instance.GiveRandomAccesory(Game.Instance.CarController.CarType, _accesoryType);
			Configuration.Instance.setGiftsForCar(Game.Instance.CarController.CarType, _accesoryType, _tempaccesory.Index);

			switch (_accesoryType) {
			case eAccesory.paint:
				StartCoroutine(ShowNHide2 ( 1.0f,_ico_gift, _ico_paint, regalo_paint));
				break;
			case eAccesory.spoiler:
				StartCoroutine(ShowNHide2 ( 1.0f,_ico_gift, _ico_spoiler,regalo_spoiler));
				break;
			case eAccesory.exhaust:
				StartCoroutine(ShowNHide2 ( 1.0f,_ico_gift, _ico_exhaust, regalo_exhaust));
				break;
			case eAccesory.wheel:
				StartCoroutine(ShowNHide2 ( 1.0f,_ico_gift, _ico_wheel, regalo_wheel));
				break;
			default:
				break;
			}
			break;

		default:
			break;
		}
	}


	public void onAdLoadClosed ()
	{	
	}
		
	public void onAdWinClosed ()
	{
	}

	public void onAdLoseClosed ()
	{
	}

	public void onAdExitClosed ()
	{
	}

	public void onAdRewardedClosed ()
	{
		_rewardedCount = _rewardedCount*2;
		setTexts ();
		_pressDuplicate = false;

	}
		
	private void OnDestroy ()
	{
		BxAds.GetInstance ().RemoveListener (this);
		Time.timeScale = 1;

		Game.Instance.canGoPause (true);
		if (!_acrediteCoins) {

			switch (_giftType) {
			case eGiftType.bills:
				MyStore.Instance.GiveCoins (_rewardedCount, eCurrency.coin1);
				break;
			case eGiftType.ingots:
				MyStore.Instance.GiveCoins (_rewardedCount, eCurrency.coin2);
				break;
			}

		}
	}
	IEnumerator ShowNHide2(float aTime, GameObject objeto, GameObject hijo_de_objeto, GameObject objeto2)
	{

		objeto2.SetActive(true);
		objeto.SetActive(true);
		hijo_de_objeto.SetActive(true);
		int estado = 0;
		float alpha;

		float t = 0.0f;
		float p = 0.0f;
		float q = 0.0f;

		//Animacion 1 se oculta el de fondo color negro.
		if (estado == 0) {
			alpha = objeto.GetComponent<Renderer>().material.color.a;
			while (t < 1.0f)
			{
				Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, 0f, t));
				objeto.GetComponent<Renderer>().material.color = newColor;
				yield return null;
				if(Mathf.Round(t)  > 0.9f){
					estado = 1;
				}
				t += Time.deltaTime/aTime;
			}
		}

		// Solo para dar tiempo a term.
		if (estado == 1) {
			while (p < 1.0f) {
			yield return null;
			if(Mathf.Round(p)  > 0.9f){
				estado = 2;
			}
				p += Time.deltaTime/aTime;
			}
		}

		// Animacion 2 de fade_in de objeto y objeto hijo
		if (estado == 2) {

			alpha = objeto2.GetComponent<Renderer>().material.color.a;
			while (q < 1.0f)
			{
				Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, 1f, q));
				objeto2.GetComponent<Renderer>().material.color = newColor;
				hijo_de_objeto.GetComponent<Renderer>().material.color = newColor;
				yield return null;
				if(Mathf.Round(q)  > 0.9f){
					estado = 3;
				}
				q += Time.deltaTime/aTime;
			}

		}
		//Wait
		if (estado == 3) {
			p = 0.0f;
			while (p < 2.0f) {
				yield return null;
				if(Mathf.Round(p)  > 1.9f){
					Destroy(this.gameObject);
				}
				p += Time.deltaTime/aTime;
			}
		}
	}

}
