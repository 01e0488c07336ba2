/*
 * Runs a feedback panel. When the player is logged in, it draws a text box inside a screen
 * rectangle, which Start computes from two marker transforms. Each frame it reads touches and
 * raycasts them against the button layer. A button counts as clicked only when the press and the
 * release hit the same object. Send reports the text and the star count, then swaps the panel for
 * the thanks GUI. Close, or the Escape key, logs an event and destroys the panel.
 */
using System;
using UnityEngine;
using DebugWrapper;
using BxLib.BxAds;

public class GuiSendFeedback : MonoBehaviour
{
	[SerializeField]
	[Header("Buttons Layer")]
	LayerMask _LayerMask;
	[SerializeField]
	string _message;
	[SerializeField]
	GameObject _btnClose;
	[SerializeField]
	GameObject _btnSend;
	[SerializeField]
	Texture2D _backgroundTextArea;
	[SerializeField]
	Transform _pointLeft;
	[SerializeField]
	Transform _pointRight;

	GameObject _btnPressed;
	Camera _GuiCamera;
	Vector4 _limitContainerText;
	int _stars;

	/// <summary>
	/// Projects both markers through the GUI camera once, so the rectangle is computed only here.
	/// Screen y starts at the bottom and GUI y at the top, so y is flipped: with a height of 1080
	/// and a left marker at 700, y becomes 380. Width and height are the absolute gaps between the
	/// markers.
	/// </summary>
	void Start(){
		_GuiCamera = GuiManager.Instance.GuiCamera;
		Vector3 porLeft = _GuiCamera.WorldToScreenPoint(_pointLeft.position);
		Vector3 porRight = _GuiCamera.WorldToScreenPoint(_pointRight.position);
		_limitContainerText.x = porLeft.x;
		_limitContainerText.y = Screen.height - porLeft.y;
		_limitContainerText.z = Mathf.Abs(porLeft.x-porRight.x);
		_limitContainerText.w = Mathf.Abs(porRight.y-porLeft.y); 
	}

	void OnGUI(){
		if(MultiplayerController.Instance.IsLogedIn()){
			// The style is rebuilt on every OnGUI call. The same texture and white text are used
			// for the normal, hover and focused states, so the box looks the same when it has
			// focus.
			var myStyle = new GUIStyle();
			myStyle.fontSize = 32; 
			myStyle.font = PrefabsList.Instance.NormalFont;
			myStyle.focused.background = _backgroundTextArea; 
			myStyle.focused.textColor = Color.white;
			myStyle.hover.background = _backgroundTextArea; 
			myStyle.hover.textColor = Color.white;
			myStyle.normal.background = _backgroundTextArea; 
			myStyle.normal.textColor = Color.white;
			myStyle.richText = true;
			myStyle.clipping = TextClipping.Clip;
			myStyle.wordWrap = true;
			// The left marker's y is kept flipped to the GUI's top-left origin, and the box is
			// placed half its height above it. Input is capped at 255 characters.
			_message = GUI.TextArea(new Rect(_limitContainerText.x, _limitContainerText.y - _limitContainerText.w * 0.5f, _limitContainerText.z, _limitContainerText.w), _message, 255, myStyle);
		}
	}

	void Update () {
		UnityMobile_TouchUpdate();
		// KeyCode.Escape also receives the Android back button, so either one closes the panel.
		if(Input.GetKeyUp(KeyCode.Escape)){
			Close();
		}
	}

	/// <summary>
	/// Stored without checks and sent along with the message. It stays 0 if it is never called
	/// before Send.
	/// </summary>
	public void setStars(int pValue){
		_stars = pValue;
	}

	void UnityEditor_WebPlayer_TouchUpdate(){
		if(Input.GetMouseButtonDown(0)){
			OnPointerDown(Input.mousePosition, 0);
		}else if(Input.GetMouseButton(0)){
			OnPointerMove(Input.mousePosition, 0);
		}else if(Input.GetMouseButtonUp(0)){
			OnPointerUp(Input.mousePosition, 0);
		}
	}

	/// <summary>
	/// Each touch goes to the handlers on its own. The handlers receive fingerId but do not read
	/// it, so all fingers share one pressed-button slot.
	/// </summary>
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
		// The ray stops at 20 units and only hits objects on _LayerMask. A miss leaves _btnPressed
		// unchanged.
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 20f, _LayerMask)) {
			_btnPressed = raycast.transform.gameObject;
		}
	}

	void OnPointerMove(Vector3 pointer, int id){
		GameObject btnPress = null;
		RaycastHit raycast = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 20f, _LayerMask)) {
			btnPress = raycast.transform.gameObject;
		}
	}

	void OnPointerUp(Vector3 pointer, int id){
		RaycastHit raycast = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycast, 20f, _LayerMask)) {
			GameObject btnRelased = raycast.transform.gameObject;
			// A press on one button and a release on another fires nothing.
			if(btnRelased == _btnPressed){
				if(btnRelased.Equals(_btnClose)){
					Close();
				}
				if(btnRelased.Equals(_btnSend)){
					sendFeedback(_message);
				}
			}
		}
		// Cleared after every release, hit or miss, so each click needs a fresh press.
		_btnPressed = null;
	}

	void sendFeedback(string pValue){
		// The analytics event is recorded before the feedback is sent.
		BxAds.GetInstance().SaveEvent("N/A", "Feedback_123", "Feedback_Sent", "N/A");
		BxAds.GetInstance().SendUserFeedback(pValue, _stars);
		GuiManager.Instance.AddGui("GuiThanks");
		// Destroying the panel right after adding the thanks GUI ends this panel's input handling.
		GuiManager.Instance.DestroyGui(gameObject);
	}

	void Close(){
		BxAds.GetInstance().SaveEvent("N/A", "Feedback_123", "Feedback_Window_Closed", "N/A");
		GuiManager.Instance.DestroyGui(gameObject);
		// The Google Plus button is restored only when a car-selection screen exists in the scene.
		if(FindObjectOfType<GuiCarSelection>() != null){
			Configuration.Instance.ShowGooglePlusButton();
		}
	}
}
