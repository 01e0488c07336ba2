/*
 * Drives the settings screen: on Start it fades the overlay out, hides the car camera and sets
 * each on/off image and the language flag from the values stored in Configuration. Every frame,
 * touches are turned into pointer down, move and up calls. A press counts only when down and up
 * raycast to the same object on the button layers; it then toggles one setting, writes it back to
 * Configuration and redraws that setting's images. Cloud buttons hand off to
 * GuiGooglePlayServices. The garage button or Escape returns to the previous screen, re-enabling
 * the car camera and fading the overlay back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiConfiguration : MonoBehaviour
{
	[Header("Buttons Layer")]
	[SerializeField]
	private LayerMask _LayerMask;	
	[Header("Buttons")]
	[SerializeField]
	private GameObject _btnGarage;
	[SerializeField]
	private GameObject _btnLanguague;
	[SerializeField]
	private GameObject _btnSound;
	[SerializeField]
	private GameObject _btnMusic;
	[SerializeField]
	private GameObject _btnArrows;
	[SerializeField]
	private GameObject _btnWheel;
	[Header("Flags")]
	[SerializeField]
	private GameObject _flagEn;
	[SerializeField]
	private GameObject _flagEs;
	[SerializeField]
	private GameObject _flagPt;
	[SerializeField]
	private GameObject _flagRu;
	[SerializeField]
	private GameObject _flagIt;
	[SerializeField]
	private GameObject _flagFr;
	[SerializeField]
	private GameObject _flagDe;
	[Header("Image Sound on/off")]
	[SerializeField]
	private GameObject _soundOn;
	[SerializeField]
	private GameObject _soundOff;
	[Header("Image Music on/off")]
	[SerializeField]
	private GameObject _musicOn;
	[SerializeField]
	private GameObject _musicOff;
	[Header("Image Wheels on/off")]
	[SerializeField]
	private GameObject _btnWheelsOn;
	[SerializeField]
	private GameObject _btnWheelsOff;
	[Header("Image CloudSube on/off")]
	[SerializeField]
	private GameObject _btnCloudSubeOn;
	[SerializeField]
	private GameObject _btnCloudSubeOff;
	[Header("Image CloudDesc on/off")]
	[SerializeField]
	private GameObject _btnCloudDescOn;
	[SerializeField]
	private GameObject _btnCloudDescOff;
	[Header("Image CloudEdit on/off")]
	[SerializeField]
	private GameObject _btnCloudEditOn;
	[SerializeField]
	private GameObject _btnCloudEditOff;
	[Header("Image Arrows on/off")]
	[SerializeField]
	private GameObject _btnArrowsOn;
	[SerializeField]
	private GameObject _btnArrowsOff;
	[SerializeField]
	private TextMesh _LastSave;
	
	/// <summary>
	/// Taken from GuiManager in Start; all pointer rays are cast from this camera.
	/// </summary>
	private Camera _GuiCamera;
	/// <summary>
	/// Object hit on pointer down; a release only activates a button when it hits this same object,
	/// and it is cleared after every release.
	/// </summary>
	private GameObject _btnPressed;
	private Transform _carPosition;
	/// <summary>
	/// Camera found under the GuiCarPosition object; kept off while this screen is open and
	/// switched back on by goBack.
	/// </summary>
	private Camera _carCamera;
	private eLanguague _language;
	private bool _sound;
	private bool _music;
	private eControls _controls;
	[SerializeField]
	private SpriteRenderer _blackScreen;
	[SerializeField]
	private GameObject _GPG;
	[SerializeField]
	private GameObject _NoGPG;
	
	private void Start()
	{
		// The fade-out starts before the rest of setup; the coroutine then advances one step per
		// frame.
		StartCoroutine(hideBlackScreen());
		
		_GuiCamera = GuiManager.Instance.GuiCamera;
		_carPosition = FindObjectOfType<GuiCarPosition>().transform;
		_carCamera = _carPosition.gameObject.GetComponentInChildren<Camera>();
		_carCamera.gameObject.SetActive(false);
		
		// _GPG is shown only when Main reports GPG; otherwise _NoGPG is moved to local (0, -0.5),
		// keeping its own z.
		_GPG.SetActive(Main.Instance.GPG);
		if(!Main.Instance.GPG)
		{
			_NoGPG.transform.localPosition = new Vector3(0.0f, -0.5f, _NoGPG.transform.localPosition.z);
		}
		
		_language = Configuration.Instance.getLanguague();
		// Cleared here and refilled by refreshLastSave at the end of Start.
		_LastSave.text = string.Empty;
		// Exactly one flag is shown for the stored language; a value outside these seven cases
		// leaves every flag as it was in the scene.
		switch (_language)
		{
		case eLanguague.En:
			_flagEn.SetActive(true);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Es:
			_flagEn.SetActive(false);
			_flagEs.SetActive(true);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Pt:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(true);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Ru:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(true);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.It:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(true);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Fr:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(true);
			_flagDe.SetActive(false);
			break;
		case eLanguague.De:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(true);
			break;
		}		
		
		_sound = Configuration.Instance.getSound();
		if (_sound)
		{
			_soundOn.SetActive(true);
			_soundOff.SetActive(false);
		}
		else
		{
			_soundOn.SetActive(false);
			_soundOff.SetActive(true);
		}
		
		_music = Configuration.Instance.getMusic();
		if (_music)
		{
			_musicOn.SetActive(true);
			_musicOff.SetActive(false);
		}
		else
		{
			_musicOn.SetActive(false);
			_musicOff.SetActive(true);
		}
		
		_controls = Configuration.Instance.getControls();
		// SteeringWheel lights the wheel image and dims the arrows, and Arrows does the reverse;
		// any other value leaves the four images untouched.
		switch (_controls)
		{
		case eControls.SteeringWheel:
			_btnArrowsOff.SetActive(true);
			_btnArrowsOn.SetActive(false);
			_btnWheelsOff.SetActive(false);
			_btnWheelsOn.SetActive(true);
			break;
		case eControls.Arrows:
			_btnArrowsOff.SetActive(false);
			_btnArrowsOn.SetActive(true);
			_btnWheelsOff.SetActive(true);
			_btnWheelsOn.SetActive(false);
			break;
		}
		
		refreshLastSave(true);
	}
	
	private void Update()
	{
		UnityMobile_TouchUpdate();
		
		// Escape goes back only when exactly one object tagged Gui exists, so it is ignored while
		// another tagged screen is open on top.
		if(Input.GetKeyUp(KeyCode.Escape) && (GameObject.FindGameObjectsWithTag("Gui").Length == 1))
		{
			goBack();
		}
	}
	
	/// <summary>
	/// Mouse version of the touch handler: left button down, held and released map to pointer down,
	/// move and up with id 0, at most one of them per frame in that priority.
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
		// Each touch is handled separately with its fingerId; Stationary and Canceled phases
		// trigger nothing, so a canceled touch leaves _btnPressed set until the next release.
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				OnPointerDown( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerUp( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}
			
			if (touch.phase == TouchPhase.Moved)
			{
				OnPointerMove( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}			
		}		
	}

	private void OnPointerDown(Vector3 pointer, int id)
	{
		RaycastHit hit = new RaycastHit();
		// Ray from the GUI camera through the screen point, limited to 20 units and to the button
		// layers.
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20.0f, _LayerMask.value))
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
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20.0f, _LayerMask.value))
		{
			GameObject btnPressed = hit.transform.gameObject;
			// Press and release must hit the same object, so sliding off a button before lifting
			// does nothing.
			if (btnPressed == _btnPressed)
			{
				if(btnPressed.Equals(_btnGarage))
				{
					goBack();
				}
				
				if(btnPressed.Equals(_btnLanguague))
				{
					changeLanguague();
				}

				if(btnPressed.Equals(_btnSound))
				{
					changeSound();
				}
				
				if(btnPressed.Equals(_btnMusic))
				{
					changeMusic();
				}
				
				// Both control buttons do the same thing: toggle between the two schemes.
				if(btnPressed.Equals(_btnArrows) || btnPressed.Equals(_btnWheel))
				{
					changeControls();
				}
				if(btnPressed.Equals(_btnCloudSubeOn))
				{
					// refreshLastSave is passed as the callback so the last-save label can be
					// rebuilt when the save prompt reports back.
					GuiGooglePlayServices.Instance.PrompSave(refreshLastSave);
				}
				
				if(btnPressed.Equals(_btnCloudDescOn))
				{
					GuiGooglePlayServices.Instance.OpenSavedGame(openCallback);
				}
				
				if(btnPressed.Equals(_btnCloudEditOn))
				{
					GuiGooglePlayServices.Instance.ShowSavedGames();
				}
			}
		}
		// Reset even when the ray misses, so the next release needs a fresh press.
		_btnPressed = null;
	}
	
	/// <summary>
	/// Completion callback for OpenSavedGame; the result is ignored.
	/// </summary>
	private void openCallback(bool pValue) { }
	
	/// <summary>
	/// The bool only lets this match the callback signature and is not read. DateTime.MinValue
	/// stands for no save recorded and shows "-"; any other time is formatted by
	/// Configuration.DateTimeToString.
	/// </summary>
	private void refreshLastSave(bool pValue)
	{
		DateTime date = Configuration.Instance.getGPSLastSaveTime();
		if (date == DateTime.MinValue) _LastSave.text = "-";
		else _LastSave.text = Configuration.Instance.DateTimeToString(date);
	}
	
	private void goBack()
	{
		// Turns the car camera back on, asks GuiManager for the previous screen, then starts
		// fading the overlay in.
		_carCamera.gameObject.SetActive(true);
		GuiManager.Instance.ChangePreviousGui();
		StartCoroutine(showBlackScreen());
	}
	
	private void changeLanguague()
	{
		// Steps to the next enum value and stores it, then reads it back, so the flags and the ad
		// language follow what Configuration kept rather than the raw increment.
		_language = _language + 1;
		Configuration.Instance.setLanguague(_language);
		_language = Configuration.Instance.getLanguague();
		BxLib.BxAds.BxAds.GetInstance().SetApplicationLanguage(_language.ToString());
		
		// Every LanguageText in the scene is told to switch to the new language.
		LanguageText[] flags = FindObjectsOfType<LanguageText>();
		foreach (LanguageText flag in flags)
		{
			flag.ChangeLanguage();
		}
		
		switch (_language)
		{
		case eLanguague.En:
			_flagEn.SetActive(true);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Es:
			_flagEn.SetActive(false);
			_flagEs.SetActive(true);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Pt:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(true);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Ru:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(true);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.It:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(true);
			_flagFr.SetActive(false);
			_flagDe.SetActive(false);
			break;
		case eLanguague.Fr:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(true);
			_flagDe.SetActive(false);
			break;
		case eLanguague.De:
			_flagEn.SetActive(false);
			_flagEs.SetActive(false);
			_flagPt.SetActive(false);
			_flagRu.SetActive(false);
			_flagIt.SetActive(false);
			_flagFr.SetActive(false);
			_flagDe.SetActive(true);
			break;
		}
		// Rebuilds the last-save label after the texts have changed.
		refreshLastSave(true);
	}
	
	private void changeSound()
	{
		// Configuration flips the stored flag; the new value is read back and sent together with
		// the cached music flag, so SoundManager always receives both settings at once.
		Configuration.Instance.changeSound();
		_sound = Configuration.Instance.getSound();
		SoundManager.Instance.SetSounds(_sound, _music);
		if (_sound)
		{
			_soundOn.SetActive(true);
			_soundOff.SetActive(false);
		}
		else
		{
			_soundOn.SetActive(false);
			_soundOff.SetActive(true);
		}
	}
	
	private void changeMusic()
	{
		// Mirror of changeSound: the music flag is flipped and read back, and the cached sound
		// flag is passed along unchanged.
		Configuration.Instance.changeMusic();
		_music = Configuration.Instance.getMusic();
		SoundManager.Instance.SetSounds(_sound, _music);
		if (_music)
		{
			_musicOn.SetActive(true);
			_musicOff.SetActive(false);
		}
		else
		{
			_musicOn.SetActive(false);
			_musicOff.SetActive(true);
		}
	}
	
	private void changeControls()
	{
		// Reads the stored scheme instead of the cached _controls, so a change made elsewhere
		// since Start is respected; the other scheme is then saved and the images swapped.
		_controls = Configuration.Instance.getControls();
		switch (_controls)
		{
		case eControls.SteeringWheel:
			Configuration.Instance.setControls(eControls.Arrows);
			_btnArrowsOff.SetActive(false);
			_btnArrowsOn.SetActive(true);
			_btnWheelsOff.SetActive(true);
			_btnWheelsOn.SetActive(false);
			break;
		case eControls.Arrows:
			Configuration.Instance.setControls(eControls.SteeringWheel);
			_btnArrowsOff.SetActive(true);
			_btnArrowsOn.SetActive(false);
			_btnWheelsOff.SetActive(false);
			_btnWheelsOn.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Raises the overlay alpha by 2 × deltaTime each frame until it reaches 0.95, so a full fade
	/// takes about half a second; at 60 fps each step adds about 0.033. RGB is set to white so only
	/// alpha changes the sprite's tint.
	/// </summary>
	IEnumerator showBlackScreen()
	{
		while(_blackScreen.color.a < 0.95f)
		{
			Color c = new Color(1.0f, 1.0f, 1.0f, _blackScreen.color.a + (Time.deltaTime * 2.0f));
			_blackScreen.color = c;
			yield return null;
		}
	}
	
	/// <summary>
	/// Reverse fade: lowers alpha at the same rate and stops once it is 0.02 or below.
	/// </summary>
	IEnumerator hideBlackScreen()
	{
		while(_blackScreen.color.a > 0.02f)
		{
			Color c = new Color(1.0f, 1.0f, 1.0f, _blackScreen.color.a - (Time.deltaTime * 2.0f));
			_blackScreen.color = c;
			yield return null;
		}
	}
}
