using UnityEngine;
using BxLib.BxAds;

public class GuiRateGooglePlay : MonoBehaviour {

	[Header("Buttons Layer")]
	[SerializeField]
	private LayerMask _LayerMask;

	private GameObject _btnPressed;
	private Camera _GuiCamera;



	[SerializeField] private GameObject _btnClose;
	[SerializeField] private GameObject _btnRate;
	[SerializeField] private GameObject _btnLater;

	// Use this for initialization
	void Start () {
		_GuiCamera = GuiManager.Instance.GuiCamera;

	}
	
	// Update is called once per frame
	void Update () {
		#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_WEBGL
		UnityEditor_WebPlayer_TouchUpdate ();
		#else
		UnityMobile_TouchUpdate ();
		#endif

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
				//Botones
				if (pGUIHit.Equals (_btnClose)) {
					Close (false);
				}	
				if (pGUIHit.Equals (_btnLater)) {
					Close (false);
				}


				if (pGUIHit.Equals (_btnRate)) {
					Close (true);
				}


			
			}

		}

		_btnPressed = null;
	}

	private void Close (bool pValue)
	{
		GuiManager.Instance.DestroyGui (this.gameObject);
		if (pValue) {
			BxAds.GetInstance ().SaveEvent("N/A", "Feedback_45", "GooglePlay_Button", "N/A");
			Configuration.Instance.setRated (true);
			BxAds.GetInstance ().OnRate ("https://play.google.com/store/apps/details?id=com.solvedex.cardriving_t");
			BxAds.GetInstance ().HasRated ();
			GuiManager.Instance.AddGui ("GuiThanks");
		} else {
			BxAds.GetInstance ().SaveEvent("N/A", "Feedback_45", "Later_Button", "N/A");
			//Show Google+ button
			if(FindObjectOfType(typeof(GuiCarSelection)) != null)
			{
				Configuration.Instance.ShowGooglePlusButton ();
			}
		}

	}
}
