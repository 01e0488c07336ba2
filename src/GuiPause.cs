using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BxAds = BxLib.BxAds;

public class GuiPause : MonoBehaviour
{

	[Header ("Buttons Layer")]
	[SerializeField]LayerMask _LayerMask;

	[Header ("Buttons")]
	[SerializeField]GameObject _btnMenu;
	[SerializeField]GameObject _btnRestart;
	[SerializeField]GameObject _btnResume;
	[SerializeField]GameObject _btnSkipTutorial;

	[Header ("Buttons")]
	[SerializeField]GameObject _btnLanguague;
	[SerializeField]GameObject _btnSound;
	[SerializeField]GameObject _btnMusic;

	[Header ("Flags")]
	[SerializeField]GameObject _flagEn;
	[SerializeField]GameObject _flagEs;
	[SerializeField]GameObject _flagPt;
	[SerializeField]GameObject _flagRu;
	[SerializeField]GameObject _flagIt;
	[SerializeField]GameObject _flagFr;
	[SerializeField]GameObject _flagDe;

	[Header ("Image Sound on/off")]
	[SerializeField]GameObject _soundOn;
	[SerializeField]GameObject _soundOff;

	[Header ("Image Music on/off")]
	[SerializeField]GameObject _musicOn;
	[SerializeField]GameObject _musicOff;
	
	[Header ("Controls")]
	[SerializeField]GameObject _arrows;
	[SerializeField]GameObject _imgarrows_on;
	[SerializeField]GameObject _imgarrows_off;
	[SerializeField]GameObject _SteeringWheel;
	[SerializeField]GameObject _imgSteeringWheel_on;
	[SerializeField]GameObject _imgSteeringWheel_off;
	[SerializeField]GameObject _leftControls;
	[SerializeField]GameObject _rightControls;
	bool volante_activo = false, joystick_activo = false;

	[Header ("Minimap")]
	[SerializeField]GameObject _minimap;
	[SerializeField]GameObject _info;
	bool _moveMinimap = false;
	[SerializeField]GameObject _minPosInX;
	[SerializeField]GameObject _maxPosInX;
	[SerializeField]GameObject _minPosInY;
	[SerializeField]GameObject _maxPosInY;
	[SerializeField]GameObject _limitMinInX;
	[SerializeField]GameObject _limitMaxInX;
	[SerializeField]GameObject _limitMinInY;
	[SerializeField]GameObject _limitMaxInY;
	Vector3 _pointPress;
	[SerializeField]GameObject _carPointer;
	[SerializeField]GameObject _arrivePointer;
	[SerializeField]GameObject _checkpointPointer;
	[SerializeField]GameObject _truckPointer;
	[SerializeField]GameObject _parkPointer;
	[SerializeField]GameObject _racePointer;
	[SerializeField]float _multiplicadorX;
	[SerializeField]float _multiplicadorY;
	[SerializeField]GameObject _nextCheckpointPointer;
	[SerializeField]GameObject _raceCheckpointPointer;



	
	bool _sound;
	bool _music;
	bool _active = true;
	IaCarList _iaCarList;
	[Header ("Minimap Zones")] 
	[SerializeField]GameObject _portZone;
	[SerializeField]GameObject _nuclearZone;
	[SerializeField]GameObject _militaryBaseZone;
	[SerializeField]GameObject _raceTrackZone;
	[SerializeField]GameObject _hospitalZone;
	[SerializeField]GameObject _parkZone;
	[SerializeField]GameObject _cliffZone;
	[SerializeField]GameObject _urbanZoneNorth;
	[SerializeField]GameObject _residentialZoneNorth;
	[SerializeField]GameObject _urbanZoneSouth;
	[SerializeField]GameObject _residentialZoneSouth;

	[Header ("Mission Description")] 
	[SerializeField]TextMesh _textMissionType;
	[SerializeField]TextMesh _textMissionDescription;

	[Header ("Missions Freeride")] 
	[SerializeField] GameObject _missionsFreeridePointer;
	
	GameObject _btnPressed;
	
	MissionManager _missionManager;
	MissionsAccessController _missionsAccess;
	
	Camera _GuiCamera;
	Transform _car;
	
	eControls _controls;
	eControlSide _controlSide;
	eControls _originalControlType;
	eControlSide _originaSide;
	bool _inTtutorial;

	[SerializeField]LineRenderer _ruta;
	[Header ("RUTA")]
	private List<Vector3> _waypoints = new List<Vector3>(); 
	[SerializeField]private float despX;
	[SerializeField]private float despY;
	[SerializeField]private float escala = 0.001f;

	void Start ()
	{
		BxAds.BxAds.GetInstance ().ExitGame ();
		Game.Instance.Paused = true;
		Init ();
		accessPointsReposition ();
		_iaCarList = FindObjectOfType<IaCarList>();
		Time.timeScale = 0.0001f;
		createMissionsFreeridePointer ();
		StartCoroutine (minimapReposition());
		StartCoroutine(Ruta());
	}
	
	IEnumerator Ruta()
	{
		if (Game.Instance.MissionManager.MissionInfo.MissionType == eMission.race)
		{
			RaceCarWayPoints rw = null;
			while(rw == null)
			{
				rw = FindObjectOfType<RaceCarWayPoints>();
				yield return null;
			}
			Vector3 lastpos = rw.GetWaypoint(0).position + Vector3.forward*10;
			for (int i=0; i<rw.GetWaypointCount(); i++)
			{
				Vector3 actual = rw.GetWaypoint(i).position;
				if (Vector3.Distance(lastpos, actual)>5)
				{
					lastpos = actual;
					_waypoints.Add(new Vector3(actual.x+despX,actual.z+despY,-0.05f)*escala);
				}
			}
			_waypoints.Add(new Vector3(rw.GetWaypoint(0).position.x+despX,rw.GetWaypoint(0).position.z+despY,-0.05f)*escala);
			
			_ruta.SetWidth(0.05f,0.05f);
			_ruta.SetVertexCount(_waypoints.Count);
			_ruta.SetPositions(_waypoints.ToArray());
			
			_waypoints.Clear();
		}
	}

	void Init ()
	{
		
		_portZone.SetActive (false);
		_nuclearZone.SetActive (false);
		_militaryBaseZone.SetActive (false);
		_raceTrackZone.SetActive (false);
		_hospitalZone.SetActive (false);
		_parkZone.SetActive (false);
		_cliffZone.SetActive (false);
		_urbanZoneNorth.SetActive (false);
		_residentialZoneNorth.SetActive (false);
		_urbanZoneSouth.SetActive (false);
		_residentialZoneSouth.SetActive (false);
		
		_originalControlType = Configuration.Instance.getControls ();
		_originaSide = Configuration.Instance.getControlSide ();

		_inTtutorial = (Configuration.Instance.GetTutorialState() != eTutorialState.tutorialFinished);

		_GuiCamera = GuiManager.Instance.GuiCamera;

		foreach (Camera cam in Camera.allCameras) {
			if (cam.name.Contains ("GUI")) {
				_GuiCamera = cam;
			}
		}

		transform.position = _GuiCamera.transform.position + Vector3.forward;

		_sound = Configuration.Instance.getSound ();

		if (_sound) {
			_soundOn.SetActive (true);
			_soundOff.SetActive (false);
		} else {
			_soundOn.SetActive (false);
			_soundOff.SetActive (true);
		}

		_music = Configuration.Instance.getMusic ();

		if (_music) {
			_musicOn.SetActive (true);
			_musicOff.SetActive (false);
		} else {
			_musicOn.SetActive (false);
			_musicOff.SetActive (true);
		}
		
		changeControlsButtons ();

		SoundManager.Instance.SetSounds(false,_sound, _music);

		_car = Game.Instance.CarGameObject.transform;

		setLanguague ();

		if(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride) 
		{
			activeZonesGifts ();
		}

		if (Game.Instance.MissionManager.MissionInstance) 
		{
			if(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.drift
					|| Game.Instance.MissionManager.MissionInfo.MissionType == eMission.velocity
					|| Game.Instance.MissionManager.MissionInfo.MissionType == eMission.bills)
			{
				_btnRestart.SetActive(false);
			}
		}
	}

	void activeZonesGifts ()
	{
		SecretsGiftsManager sgm = FindObjectOfType<SecretsGiftsManager> ();
		if (sgm) {
			List<SecretGift> sgl = sgm.getSecretGiftsActives ();
			foreach (SecretGift sg in sgl) {
				switch (sg.getZone ()) {
				case eZone.port:
					_portZone.SetActive (true);
					break;
				case eZone.nuclear:
					_nuclearZone.SetActive (true);
					break;
				case eZone.militaryBase:
					_militaryBaseZone.SetActive (true);
					break;
				case eZone.racetrack:
					_raceTrackZone.SetActive (true);
					break;
				case eZone.hospital:
					_hospitalZone.SetActive (true);
					break;
				case eZone.park:
					_parkZone.SetActive (true);
					break;
				case eZone.cliff:
					_cliffZone.SetActive (true);
					break;
				case eZone.urbanNorth:
					_urbanZoneNorth.SetActive (true);
					break;
				case eZone.residentialNorth:
					_residentialZoneNorth.SetActive (true);
					break;
				case eZone.urbanSouth:
					_urbanZoneSouth.SetActive (true);
					break;
				case eZone.residentialSouth:
					_residentialZoneSouth.SetActive (true);
					break;
				}
			}
		}
	}

	void changeControlsButtons() {
		_controls = Configuration.Instance.getControls ();

		if (_controls == eControls.SteeringWheel) {
			volante_activo = true;
			joystick_activo = false;
			offArrow ();
			onSteering ();
		}

		if (_controls == eControls.Arrows) {
			joystick_activo = true;
			volante_activo = false;
			offSteering ();
			onArrow ();
		}

		_controlSide = Configuration.Instance.getControlSide ();

		if (_controlSide == eControlSide.Left) {
			_leftControls.SetActive (true);
			_rightControls.SetActive (false);
		} else {
			_leftControls.SetActive (false);
			_rightControls.SetActive (true);
		}
	}

	void createMissionsFreeridePointer ()
	{
		MissionsFreeRideManager mfrc = FindObjectOfType<MissionsFreeRideManager> ();
		foreach(Vector3 v in mfrc.getAccessPositions()) {
			GameObject go = Instantiate(_missionsFreeridePointer) as GameObject;
			go.transform.parent = _minimap.transform;
			go.transform.localPosition = new Vector3(v.x * _multiplicadorX, v.z * _multiplicadorY, -1);
		}
	}

	void accessPointsReposition ()
	{
		_carPointer.transform.eulerAngles = new Vector3 (0, 0, -_car.eulerAngles.y);
		_carPointer.transform.localPosition = new Vector3 (_car.position.x * _multiplicadorX, _car.position.z * _multiplicadorY, -1);

		_missionManager = FindObjectOfType<MissionManager>();
		_missionsAccess = FindObjectOfType<MissionsAccessController> ();

		if(_missionManager.MissionInfo.MissionType == eMission.freeride){
			Transform point = _missionsAccess.getMissionAccesPosition (eMission.arrive);
			_arrivePointer.transform.localPosition = new Vector3 (point.position.x * _multiplicadorX, point.position.z * _multiplicadorY, -1);

			point = _missionsAccess.getMissionAccesPosition (eMission.checkpoints);
			_checkpointPointer.transform.localPosition = new Vector3 (point.position.x * _multiplicadorX, point.position.z * _multiplicadorY, -1);

			point = _missionsAccess.getMissionAccesPosition (eMission.truck);
			_truckPointer.transform.localPosition = new Vector3 (point.position.x * _multiplicadorX, point.position.z * _multiplicadorY, -1);

			point = _missionsAccess.getMissionAccesPosition (eMission.park);
			_parkPointer.transform.localPosition = new Vector3 (point.position.x * _multiplicadorX, point.position.z * _multiplicadorY, -1);

			_nextCheckpointPointer.SetActive (false);
			_raceCheckpointPointer.SetActive (false);
			_info.SetActive(true);
		} else {
			_arrivePointer.SetActive (false);
			_checkpointPointer.SetActive (false);
			_truckPointer.SetActive (false);
			_parkPointer.SetActive (false);
			_info.SetActive(false);

			_nextCheckpointPointer.SetActive (false);
			_raceCheckpointPointer.SetActive (false);

			if(_missionManager.MissionInfo.MissionType != eMission.drift
					&& _missionManager.MissionInfo.MissionType != eMission.velocity
					&& _missionManager.MissionInfo.MissionType != eMission.bills)
			{
				if(_missionManager.MissionInstance)
				{
					if(_missionManager.MissionInstance.Initated)
					{
						if(_missionManager.MissionInfo.MissionType != eMission.race)
						{
							_raceCheckpointPointer.SetActive (false);
							_nextCheckpointPointer.SetActive (true);
							Vector3 pos = _missionManager.MissionInstance.GetObjetivePosition();
							_nextCheckpointPointer.transform.localPosition = new Vector3(pos.x * _multiplicadorX, pos.z * _multiplicadorY, -1);
						}else{
							_raceCheckpointPointer.SetActive (true);
							_nextCheckpointPointer.SetActive (false);
							Vector3 pos = _missionManager.MissionInstance.GetObjetivePosition();
							_raceCheckpointPointer.transform.localPosition = new Vector3(pos.x * _multiplicadorX, pos.z * _multiplicadorY, -1);
							_raceCheckpointPointer.transform.localEulerAngles = new Vector3(0,0, -_missionManager.MissionInstance.GetObjetiveTransform().eulerAngles.y);
						}
					}else{
						Invoke("setStartCheckpoint",0.1f);
					}
				}

			}
		}
	}

	void setStartCheckpoint ()
	{
		if (_missionManager.MissionInstance.Initated) {
			if (_missionManager.MissionInfo.MissionType != eMission.race) {
				_nextCheckpointPointer.SetActive (true);
				Vector3 pos = _missionManager.MissionInstance.GetObjetivePosition ();
				_nextCheckpointPointer.transform.localPosition = new Vector3 (pos.x * _multiplicadorX, pos.z * _multiplicadorY, -1);
			} else {
				_raceCheckpointPointer.SetActive (true);
				Vector3 pos = _missionManager.MissionInstance.GetObjetivePosition ();
				_raceCheckpointPointer.transform.localPosition = new Vector3 (pos.x * _multiplicadorX, pos.z * _multiplicadorY, -1);
				_raceCheckpointPointer.transform.localEulerAngles = new Vector3 (0, 0, -_missionManager.MissionInstance.GetObjetiveTransform ().eulerAngles.y);
			}
		} else {
			Invoke("setStartCheckpoint",0.1f);
		}
	}

	void Update ()
	{
		
		UnityMobile_TouchUpdate ();

		if (Input.GetKeyDown (KeyCode.Escape) && _active) {
			goIngame ();
		}

		accessPointsReposition ();
	}

	void UnityEditor_WebPlayer_TouchUpdate ()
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

	void Update_Keyboard ()
	{

	}

	void UnityMobile_TouchUpdate ()
	{
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began) {
				OnPointerDown (new Vector3 (t.position.x, t.position.y, 0), t.fingerId);
			}else if (t.phase == TouchPhase.Ended) {
				OnPointerUp (new Vector3 (t.position.x, t.position.y, 0), t.fingerId);
			}else if (t.phase == TouchPhase.Moved) {
				OnPointerMove (new Vector3 (t.position.x, t.position.y, 0), t.fingerId);
			}
		}
	}
	
	void OnPointerDown (Vector3 pointer, int id)
	{
		
		RaycastHit hit = new RaycastHit();

		#if UNITY_ANDROID || UNITY_IOS
		if(Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 20f, _LayerMask)) {			
			_btnPressed = hit.transform.gameObject;
			if(_btnPressed == _minimap) {
				_moveMinimap = true;				
				_pointPress = pointer;				
			} 
		}
		#elif UNITY_EDITOR
		if(Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 20f, _LayerMask)) {			
			_btnPressed = hit.transform.gameObject;
			if(_btnPressed == _minimap) {
				_moveMinimap = true;				
				_pointPress = pointer;				
			} 
		}
		#endif
	}

	void OnPointerMove (Vector3 pointer, int id)
	{
		if (_moveMinimap) {

			Vector3 pointerChange = pointer - _pointPress;
			_minimap.transform.localPosition = _minimap.transform.localPosition + pointerChange * 0.01f;

			if (_limitMaxInX.transform.position.x < _maxPosInX.transform.position.x) {
				_minimap.transform.localPosition = new Vector3 (_minimap.transform.localPosition.x - (pointerChange.x * 0.01f), _minimap.transform.localPosition.y, _minimap.transform.localPosition.z);
			}else if (_limitMinInX.transform.position.x > _minPosInX.transform.position.x) {
				_minimap.transform.localPosition = new Vector3 (_minimap.transform.localPosition.x - (pointerChange.x * 0.01f), _minimap.transform.localPosition.y, _minimap.transform.localPosition.z);
			}
			if (_limitMaxInY.transform.position.y < _maxPosInY.transform.position.y) {
				_minimap.transform.localPosition = new Vector3 (_minimap.transform.localPosition.x, _minimap.transform.localPosition.y - (pointerChange.y * 0.01f), _minimap.transform.localPosition.z);
			}else if (_limitMinInY.transform.position.y > _minPosInY.transform.position.y) {
				_minimap.transform.localPosition = new Vector3 (_minimap.transform.localPosition.x, _minimap.transform.localPosition.y - (pointerChange.y * 0.01f), _minimap.transform.localPosition.z);
			}
			_pointPress = pointer;
		}
	}

	IEnumerator minimapReposition()
	{
		yield return new WaitForSeconds (1 * Time.timeScale);
		bool continueReposition = true;
		while (continueReposition)
		{
			Vector3 _moveToPosition = Vector3.zero;
			if(_carPointer.transform.position.y > _maxPosInY.transform.position.y - 1.5f)
			{
				continueReposition = true;
				_moveToPosition = new Vector3(0, -1, 0);
			}
			else if(_carPointer.transform.position.y < _minPosInY.transform.position.y + 1.5f)
			{
				continueReposition = true;
				_moveToPosition = new Vector3(0, 1, 0);
			}
			else if(_carPointer.transform.position.x < _minPosInX.transform.position.x + 1.5f)
			{
				continueReposition = true;
				_moveToPosition = new Vector3(1, 0, 0);
			}
			else if(_carPointer.transform.position.x > _maxPosInX.transform.position.x - 1.5f)
			{
				continueReposition = true;
				_moveToPosition = new Vector3(-1, 0, 0);
			}
			else
			{
				continueReposition = false;
			}

			_minimap.transform.localPosition = Vector3.Lerp(_minimap.transform.localPosition, _minimap.transform.localPosition + _moveToPosition, Time.unscaledDeltaTime * 2);
			yield return null;
		}
	}

	void OnPointerUp (Vector3 pointer, int id)
	{
		if (_active) {
			RaycastHit hit = new RaycastHit(); 
			
			#if UNITY_ANDROID || UNITY_IOS
			if(Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 20f, _LayerMask)) {		
				GameObject hitObject = hit.transform.gameObject;
				if (hitObject == _btnPressed) {
					if (hitObject.Equals (_btnMenu)) {
						_active = false;
						Game.Instance.GoMenu ();
					}
					if (hitObject.Equals (_btnSkipTutorial)) {
						_active = false;
						Configuration.Instance.SetTutorialSkiped (eTutorialState.godrive);
						Game.Instance.GoMenu ();
					}
					if (hitObject.Equals (_btnRestart)) {
						if (_iaCarList != null) {
							_iaCarList.clearZone();
						}
						_active = false;
						Game.Instance.Restart(false);
					}
					if (hitObject.Equals (_btnResume)) {
						_active = false;
						goIngame();
					}
					if (hitObject.Equals (_btnLanguague)) {
						changeLanguague();
					}
					if (hitObject.Equals (_btnSound)) {
						changeSound();
					}
					if (hitObject.Equals (_btnMusic)) {
						changeMusic();
					}
					if (hitObject.Equals (_SteeringWheel) && !volante_activo) {
						volante_activo = true;
						joystick_activo = false;
						offArrow();
						onSteering();
						Configuration.Instance.setControls(eControls.SteeringWheel);
					}
					if (hitObject.Equals (_arrows) && !joystick_activo) {
						joystick_activo = true;
						volante_activo = false;
						offSteering();
						onArrow();
						Configuration.Instance.setControls(eControls.Arrows);
					}
					if (hitObject.Equals (_leftControls)) {
						Configuration.Instance.setControlSide(eControlSide.Right);
						changeControlsButtons();
					}
					if (hitObject.Equals (_rightControls)) {
						Configuration.Instance.setControlSide(eControlSide.Left);
						changeControlsButtons();
					}
				}
			}
			#elif UNITY_EDITOR
			if(Physics.Raycast (_GuiCamera.ScreenPointToRay (pointer), out hit, 20f, _LayerMask)) {		
				GameObject hitObject = hit.transform.gameObject;
				if (hitObject == _btnPressed) {
					if (hitObject.Equals (_btnMenu)) {
						_active = false;
						Game.Instance.GoMenu ();
					}
					if (hitObject.Equals (_btnSkipTutorial)) {
						_active = false;
						Configuration.Instance.SetTutorialSkiped (eTutorialState.godrive);
						Game.Instance.GoMenu ();
					}
					if (hitObject.Equals( _btnRestart)) {
						if(_iaCarList != null) {
							_iaCarList.clearZone();
						}
						_active = false;
						Game.Instance.Restart(false);
					}
					if (hitObject.Equals (_btnResume)) {
						_active = false;
						goIngame();
					}
					if (hitObject.Equals (_btnLanguague)) {
						changeLanguague();
					}
					if (hitObject.Equals (_btnSound)) {
						changeSound();
					}
					if (hitObject.Equals (_btnMusic)) {
						changeMusic();
					}
					if (hitObject.Equals (_SteeringWheel) && !volante_activo) {
						volante_activo = true;
						joystick_activo = false;
						offArrow();
						onSteering();
						Configuration.Instance.setControls(eControls.SteeringWheel);
					}
					if (hitObject.Equals (_arrows) && !joystick_activo) {
						joystick_activo = true;
						volante_activo = false;
						offSteering();
						onArrow();
						Configuration.Instance.setControls(eControls.Arrows);
					}
					if (hitObject.Equals (_leftControls)) {
						Configuration.Instance.setControlSide(eControlSide.Right);
						changeControlsButtons();
					}
					if (hitObject.Equals (_rightControls)) {
						Configuration.Instance.setControlSide(eControlSide.Left);
						changeControlsButtons();
					}
				}
			}
			#endif
		
			_btnPressed = null;

			_moveMinimap = false;
		}

	}

	void offArrow() {
		_imgarrows_off.SetActive (true);
		_imgarrows_on.SetActive (false);
	}

	void offSteering() {
		_imgSteeringWheel_off.SetActive (true);
		_imgSteeringWheel_on.SetActive (false);
	}

	void onArrow() {
		_imgarrows_off.SetActive (false);
		_imgarrows_on.SetActive (true);
	}

	void onSteering() {
		_imgSteeringWheel_off.SetActive (false);
		_imgSteeringWheel_on.SetActive (true);
	}

	void changeLanguague ()
	{
		eLanguague l = Configuration.Instance.getLanguague ();
		Configuration.Instance.setLanguague ((eLanguague)((int)l + 1));
		setLanguague ();
	}

	void setLanguague ()
	{
		eLanguague language = Configuration.Instance.getLanguague ();
		foreach (LanguageText lt in FindObjectsOfType<LanguageText>()) {
			lt.ChangeLanguage ();
		}

		if (_inTtutorial) 
		{
			_textMissionType.text = Configuration.Instance.GetLanguageValue("tut_tutorial");
			_textMissionDescription.text = Configuration.Instance.GetLanguageValue("tut_tutorial_mision");
			_btnMenu.SetActive(false);
		} else {
			_btnSkipTutorial.SetActive(false);
		
			if ( Game.Instance.MissionManager.MissionInfo.MissionType != eMission.freeride)
			{		
				string _missionType = string.Empty;
				int shownNumber = Game.Instance.MissionManager.MissionInfo.Number + 1;
				_textMissionDescription.text = Configuration.Instance.GetLanguageValue ("lbl_number") + shownNumber;
	
				switch(Game.Instance.MissionManager.MissionInfo.MissionType)
				{
					case eMission.park:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_park");
						break;
					case eMission.checkpoints:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_checkpoints");
						break;
					case eMission.arrive:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_arrive");
						break;
					case eMission.truck:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_truck");
						break;
					case eMission.velocity:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_velocity");
						_textMissionDescription.gameObject.SetActive(false);
						break;
					case eMission.drift:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_type_drift");
						_textMissionDescription.gameObject.SetActive(false);
						break;
					case eMission.bills:
						_missionType = Configuration.Instance.GetLanguageValue ("lbl_bills");
						_textMissionDescription.gameObject.SetActive(false);
						break;
					case eMission.race:
						_missionType = Configuration.Instance.GetLanguageValue ("btn_race");
						break;
				}
				_textMissionType.text = _missionType.ToUpper();
				
			} else {
				_textMissionType.text = Configuration.Instance.GetLanguageValue ("lbl_type_freeride");
				_textMissionDescription.gameObject.SetActive (false);
			}
		}

		_flagEn.SetActive (false);
		_flagEs.SetActive (false);
		_flagPt.SetActive (false);
		_flagRu.SetActive (false);
		_flagIt.SetActive (false);
		_flagFr.SetActive (false);
		_flagDe.SetActive (false);

		switch(language)
		{
			case eLanguague.En:
				_flagEn.SetActive (true);
				break;
			case eLanguague.Es:
				_flagEs.SetActive (true);
				break;
			case eLanguague.Pt:
				_flagPt.SetActive (true);
				break;
			case eLanguague.Ru:
				_flagRu.SetActive (true);
				break;
			case eLanguague.It:
				_flagIt.SetActive (true);
				break;
			case eLanguague.Fr:
				_flagFr.SetActive (true);
				break;
			case eLanguague.De:
				_flagDe.SetActive (true);
				break;
		}
	}

	void changeSound()
	{
		_sound = Configuration.Instance.changeSound ();
		
		SoundManager.Instance.SetSounds (false,_sound, _music);
		
		if (_sound) {
			_soundOn.SetActive (true);
			_soundOff.SetActive (false);
		} else {
			_soundOn.SetActive (false);
			_soundOff.SetActive (true);
		}
	}

	void changeMusic()
	{
		_music = Configuration.Instance.changeMusic ();
		SoundManager.Instance.SetSounds (false,_sound, _music);
		
		if (_music) {
			_musicOn.SetActive (true);
			_musicOff.SetActive (false);
		} else {
			_musicOn.SetActive (false);
			_musicOff.SetActive (true);
		}
	}

	void OnDestroy ()
	{
		if(_originalControlType != Configuration.Instance.getControls() || _originaSide != Configuration.Instance.getControlSide())
		{
			int controlesCambiados = Configuration.Instance.GetControlsChanged();

			if(controlesCambiados != 2)
			{
				if(controlesCambiados == 1)
				{
					Configuration.Instance.BXSaveEvent("GuiPause","Controls_Pause","ChangedControls_PreviousChanges","N/A");
				}
				else
				{
					Configuration.Instance.BXSaveEvent("GuiPause","Controls_Pause","ChangedControls_NoPreviousChanges","N/A");
				}

				Configuration.Instance.SetControlsChanged(2);
			}
		}

		SoundManager.Instance.SetSounds (_sound, _music);
		Time.timeScale = 1f;
	}


	void goIngame ()
	{
		Game.Instance.Paused = false;
		BxAds.BxAds.GetInstance ().EnterGame ();
		GuiManager.Instance.ChangeGui ("GuiJoystick");
		FindObjectOfType<GuiJoystick>().Activate();
		if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.freeride)
		{
			GuiManager.Instance.AddGuiBack ("GuiMission", "GuiJoystick");
			if(!Game.Instance.MissionManager.MissionInstance.Initated)
			{
				Game.Instance.CreateSemaforo ();
				Game.Instance.ActivateSemaforo ();
			}
		}

		GuiManager.Instance.AddGui ("GuiMinimap");
	}
}
