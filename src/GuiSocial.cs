/*
 * Runs a social menu. Touches are raycast against the button layer, and a press and release on the
 * same object opens leaderboards or achievements, prompts a rating, shares, or toggles login.
 * _active gates all input. It is turned off while a Play Games login or screen is pending and
 * turned back on in the matching callback. A coroutine polls the login state once per second to
 * show or hide the logged-in icon.
 */
using System;
using System.Collections;

using UnityEngine;
using BxLib.BxAds;

public class GuiSocial : MonoBehaviour
{
	[SerializeField]
	[Header("Buttons Layer")]
	LayerMask _LayerMask;
	[SerializeField]
	GameObject _btnLeaderBoard;
	[SerializeField]
	GameObject _btnAchievements;
	[SerializeField]
	GameObject _btnRate;
	[SerializeField]
	GameObject _btnLoguin;
	[SerializeField]
	GameObject _btnShare;
	[SerializeField]
	GameObject _GPG;
	[SerializeField]
	GameObject _icoLogged;

	Camera _GuiCamera;
	GameObject _btnPressed;
	/// <summary>
	/// Also exposed through Active, so other code can pause this menu's input.
	/// </summary>
	bool _active;


	void Start () {
		_GuiCamera = GuiManager.Instance.GuiCamera;
		_GPG.SetActive(Main.Instance.GPG);
		StartCoroutine(RefreshLogged());
		_active = true;
	}

	public bool Active{
		get{return _active;}
		set{_active = value;}
	}

	void Update () {
		if(_active){
			UnityMobile_TouchUpdate();
		}
	}

	/// <summary>
	/// Loops for as long as Unity keeps the coroutine running on this component.
	/// </summary>
	IEnumerator RefreshLogged(){
		while(true){
			_icoLogged.SetActive(GooglePlayServicesHandler.Instance.Logued);
			yield return new WaitForSeconds(1f);
		}
	}

	void UnityEditor_WebPlayer_TouchUpdate(){
		if(Input.GetMouseButtonDown(0)){
			OnPointerDown(Input.mousePosition, 0);
		}else if(Input.GetMouseButton(0)){
			OnPointerMove(Input.mousePosition, 0);
		}else if(Input.GetMouseButtonUp(0)){
			OnPointerUp(Input.mousePosition, 0);
		}
		Update_Keyboard();
	}

	void Update_Keyboard(){
	}

	void UnityMobile_TouchUpdate(){
		foreach(Touch t in Input.touches){
			if(t.phase == TouchPhase.Began){	
				OnPointerDown(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
			}
			if(t.phase == TouchPhase.Ended){
				OnPointerUp(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
			}
			if(t.phase == TouchPhase.Moved){
				OnPointerMove(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
			}
		}
	}

	void OnPointerDown(Vector3 pointer, int id){
		RaycastHit raycast = new RaycastHit();
		// Buttons here are hit up to 50 units along the ray.
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 50f, _LayerMask)) {
			_btnPressed = raycast.transform.gameObject;
		}
	}

	void OnPointerMove(Vector3 pointer, int id){
		GameObject btnPress = null;
		RaycastHit raycast = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 50f, _LayerMask)) {
			btnPress = raycast.transform.gameObject;
		}
		// On a miss it passes false, so GuiManager learns on each move whether the finger is over
		// any button.
		GuiManager.Instance.SetButtonCarPressed(btnPress != null);
	}

	void OnPointerUp(Vector3 pointer, int id){
		RaycastHit raycast = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 50f, _LayerMask)) {
			GameObject btnRelased = raycast.transform.gameObject;
			if(btnRelased == _btnPressed){
				if(btnRelased.Equals(_btnLeaderBoard)){
					ShowLeaderboards();
				}
				if(btnRelased.Equals(_btnAchievements)){
					ShowAchievements();
				}
				if(btnRelased.Equals(_btnRate)){
					GuiGooglePlayServices.Instance.PrompRate(null, true);
				}
				if(btnRelased.Equals(_btnShare)){
					BxAds.GetInstance().OnShare(Configuration.Instance.GetLanguageValue("sharetext", 20));
				}
				if(btnRelased.Equals(_btnLoguin)){
					Login();
				}
			}
		}
		// Cleared after every release, so a click needs both its press and its release to land on
		// the same button.
		_btnPressed = null;
	}

	/// <summary>
	/// When already logged in, this signs out without pausing input. Otherwise input stays paused
	/// until loginCallback runs, whatever result it receives.
	/// </summary>
	void Login(){
		if(!GooglePlayServicesHandler.Instance.Logued){
			_active = false;
			GuiGooglePlayServices.Instance.Login(loginCallback);
		}else{
			GooglePlayServicesHandler.Instance.SingOut();
		}
	}

	void loginCallback(bool pValue){
		_active = true;
	}

	void ShowLeaderboards(){
		_active = false;
		// When already logged in, the callback runs at once with true. Otherwise it runs after the
		// login flow finishes.
		if(!GooglePlayServicesHandler.Instance.Logued){
			GuiGooglePlayServices.Instance.Login(showLeaderboardCallback);
		}else{
			showLeaderboardCallback(true);
		}
	}

	void showLeaderboardCallback(bool pValue){
		GuiGooglePlayServices.Instance.ShowLeaderboard(true);
		_active = true;
	}

	void ShowAchievements(){
		_active = false;
		if(!GooglePlayServicesHandler.Instance.Logued){
			GuiGooglePlayServices.Instance.Login(showAchievementsCallback);
		}else{
			showAchievementsCallback(true);
		}
	}

	void showAchievementsCallback(bool pValue){
		GuiGooglePlayServices.Instance.ShowAchievents(true);
		_active = true;
	}
}
