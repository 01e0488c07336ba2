using UnityEngine;
using BxLib.BxAds;
using System;

public class GuiRate : MonoBehaviour
{
	[Header("Buttons Layer")]
	[SerializeField]
	private LayerMask _LayerMask;
	//----  Rate  ----
	[SerializeField]
	private GameObject _btnYes;
	[SerializeField]
	private GameObject _btnClose;
	[Header("Buttons Stars")]
	[SerializeField]
	private GameObject _btnStar1;
	[SerializeField]
	private GameObject _btnStar2;
	[SerializeField]
	private GameObject _btnStar3;
	[SerializeField]
	private GameObject _btnStar4;
	[SerializeField]
	private GameObject _btnStar5;
	[SerializeField] private GameObject _spriteStar1;
	[SerializeField] private GameObject _spriteStar2;
	[SerializeField] private GameObject _spriteStar3;
	[SerializeField] private GameObject _spriteStar4;
	[SerializeField] private GameObject _spriteStar5;
	private int _starsToRate;


	private GameObject _btnPressed;
	private Camera _GuiCamera;
	// Use this for initialization

	void Start ()
	{
		_GuiCamera = GuiManager.Instance.GuiCamera;
		init ();
	}

	private void init ()
	{
		_btnYes.SetActive (false);
		_spriteStar1.SetActive (false);
		_spriteStar2.SetActive (false);
		_spriteStar3.SetActive (false);
		_spriteStar4.SetActive (false);
		_spriteStar5.SetActive (false);
	}

	// Update is called once per frame
	void Update ()
	{
		#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_WEBGL
		UnityEditor_WebPlayer_TouchUpdate ();
		#else
		UnityMobile_TouchUpdate ();
		#endif

		//android destroy
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Close (false);	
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


		GameObject pGUIHit = null;
		RaycastHit pHitInfo = new RaycastHit ();
		if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out pHitInfo, 20, _LayerMask)) {
			pGUIHit = pHitInfo.transform.gameObject;
		} 




	}

	private void OnPointerUp (Vector3 pointer, int id)
	{

		//mira a ver que objeto se soltó
		RaycastHit pHitInfo = new RaycastHit ();
		if (Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out pHitInfo, 20, _LayerMask)) {
			GameObject pGUIHit = pHitInfo.transform.gameObject;

			if (pGUIHit == _btnPressed) {
				//Botones rate
				if (pGUIHit.Equals (_btnClose)) {
					Close (false);
				}
				if (pGUIHit.Equals (_btnYes)) {
					rate ();
				}
				if (pGUIHit.Equals (_btnStar1)) {
					rateGame (1);
				}
				if (pGUIHit.Equals (_btnStar2)) {
					rateGame (2);
				}
				if (pGUIHit.Equals (_btnStar3)) {
					rateGame (3);
				}
				if (pGUIHit.Equals (_btnStar4)) {
					rateGame (4);
				}
				if (pGUIHit.Equals (_btnStar5)) {
					rateGame (5);
				}

			
			}

		}

	

		_btnPressed = null;
	}

	private void rateGame (int pValue)
	{
		_btnYes.SetActive (true);
		_starsToRate = pValue;
		switch (pValue) {
		case 1:
			_spriteStar1.SetActive (true);
			_spriteStar2.SetActive (false);
			_spriteStar3.SetActive (false);
			_spriteStar4.SetActive (false);
			_spriteStar5.SetActive (false);

			break;
		case 2:
			_spriteStar1.SetActive (true);
			_spriteStar2.SetActive (true);
			_spriteStar3.SetActive (false);
			_spriteStar4.SetActive (false);
			_spriteStar5.SetActive (false);

			break;
		case 3:
			_spriteStar1.SetActive (true);
			_spriteStar2.SetActive (true);
			_spriteStar3.SetActive (true);
			_spriteStar4.SetActive (false);
			_spriteStar5.SetActive (false);

			break;
		case 4:
			_spriteStar1.SetActive (true);
			_spriteStar2.SetActive (true);
			_spriteStar3.SetActive (true);
			_spriteStar4.SetActive (true);
			_spriteStar5.SetActive (false);
		
			break;
		case 5:
			_spriteStar1.SetActive (true);
			_spriteStar2.SetActive (true);
			_spriteStar3.SetActive (true);
			_spriteStar4.SetActive (true);
			_spriteStar5.SetActive (true);

			break;
		default:

			break;
		}

	}

	private void rate ()
	{
		int starsRatingLimit = (int)BxAds.GetInstance ().GetIntProperty ("RateStars", 3);

		BxAds.GetInstance ().SaveEvent ("N/A", "Rating", _starsToRate.ToString (), "N/A");
		BxAds.GetInstance ().SaveEvent ("N/A", "RatingRatio", "Rate_Button_Pressed", "N/A");

		//is ratio positive
		if (_starsToRate > starsRatingLimit) {
			Configuration.Instance.setPositiveRated (true);
			GuiManager.Instance.AddGui ("GuiRateGooglePlay");
		} else {
			Configuration.Instance.setPositiveRated (false);
			GameObject guiSendFeedBack = GuiManager.Instance.AddGui ("GuiSendFeedback");
			guiSendFeedBack.GetComponent<GuiSendFeedback> ().setStars (_starsToRate);
		}
	
		GuiManager.Instance.DestroyGui (this.gameObject);
	}
		
	private void Close (bool pValue)
	{
		GuiManager.Instance.DestroyGui (this.gameObject);
		//Show Google+ button
		if(FindObjectOfType(typeof(GuiCarSelection)) != null)
		{
			Configuration.Instance.ShowGooglePlusButton ();
		}

		if (pValue) {
			Configuration.Instance.setRated (true);
			BxAds.GetInstance ().OnRate ("https://play.google.com/store/apps/details?id=com.solvedex.cardriving_t");
			BxAds.GetInstance ().SaveEvent ("N/A", "RatingRatio", "Closed_Window", "N/A");
		}

	}
}
