/*
 * Shows a mission intro card. Start reads the current mission, fills icon, background and texts
 * through setDescriptions, and blocks pausing until OnDestroy allows it again. The first ended
 * touch or left click calls Close, which calls Game.Instance.ActivateSemaforo, sets Time.timeScale
 * to 1 and destroys the card. If the mission reports Initated first, the card is destroyed without
 * going through Close.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiTutorialMission : MonoBehaviour {

	[Header("Mission type text")]
	[SerializeField] private TextMesh _missionType;
	[SerializeField] private TextMesh _missionNumber;

	[Header("Mission description text")]
	[SerializeField] private TextMesh _missionDescription;

	[Header("Icons")]
	[SerializeField] private GameObject _arrive;	
	[SerializeField] private GameObject _checkpoint;
	[SerializeField] private GameObject _truck;	
	[SerializeField] private GameObject _park;	
	[SerializeField] private GameObject _race;
	[SerializeField] private GameObject _drift;
	[SerializeField] private GameObject _bills;
	[SerializeField] private GameObject _velocity;
	[SerializeField] private GameObject _bg_rojo;
	[SerializeField] private GameObject _bg_violeta;

	Mission _mission;

	// Use this for initialization
	void Start () {
		// Cached so Update can check Initated every frame.
		_mission = Game.Instance.MissionManager.MissionInstance;
		// setDescriptions adds 1 before display, so MissionNumber 0 is shown as 1.
		setDescriptions(Game.Instance.MissionManager.MissionInfo.MissionType.ToString(),_mission.MissionNumber);
		// OnDestroy is where pausing is allowed again, so every way the card is removed restores
		// it.
		Game.Instance.canGoPause (false);
	}
	
	// Update is called once per frame
	void Update () {
		// This path skips Close, so ActivateSemaforo is not called and Time.timeScale is left as
		// it is.
		if (_mission.Initated) {
			Destroy(gameObject);
			return;
		}

		// The first ended touch calls Close and ends the frame's checks, so Close runs once even
		// though Destroy only takes effect at the end of the frame.
		foreach(Touch t in Input.touches){
			if(t.phase==TouchPhase.Ended){
				Close();
				return;
			}
		}

		// Reached only when no touch ended this frame, so Close is not called twice from one
		// press.
		if (Input.GetMouseButtonDown (0)) {
			Close();
		}
	}

	void Close(){
		Game.Instance.ActivateSemaforo();
		// Puts time back to normal speed whatever value it had while the card was up.
		Time.timeScale=1;
		Destroy(gameObject);
	}

	public void setDescriptions(string pMissionType,int pMissionNumber){
		string txt = string.Empty;

		// Everything is hidden first, so only what the matching case enables stays visible. A type
		// without a case leaves all icons off and the description empty.
		_arrive.SetActive(false);
		_checkpoint.SetActive(false);
		_truck.SetActive(false);
		_park.SetActive(false);
		_drift.SetActive(false);
		_bills.SetActive(false);
		_velocity.SetActive(false);
		_race.SetActive(false);
		_bg_rojo.SetActive(false);
		_bg_violeta.SetActive(false);

		switch (Game.Instance.MissionManager.MissionInfo.MissionType) {
		// Freeride enables no icon and leaves _missionType with its previous text.
		case eMission.freeride:
			_bg_rojo.SetActive(true);
			txt=Configuration.Instance.GetLanguageValue("txt_freeride");
			break;
		case eMission.park:
			_bg_rojo.SetActive(true);
			_park.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_parking_mode");
			// The tutorial texts are passed 35 as the second argument, while the mode labels use
			// the one-argument overload.
			txt=Configuration.Instance.GetLanguageValue("txt_parking_tutorial",35);
			break;
		case eMission.checkpoints:
			_bg_rojo.SetActive(true);
			_checkpoint.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_checkpoints_mode");
			txt=Configuration.Instance.GetLanguageValue("txt_checkpoints_tutorial",35);
			break;
		case eMission.arrive:
			_bg_rojo.SetActive(true);
			_arrive.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_arrive_mode");
			txt=Configuration.Instance.GetLanguageValue("txt_arrive_tutorial",35);
			break;
		case eMission.truck:
			_bg_rojo.SetActive(true);
			_truck.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_truck_mode");
			txt=Configuration.Instance.GetLanguageValue("txt_truck_tutorial",35);
			break;
		case eMission.race:
			_bg_rojo.SetActive(true);
			_race.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_race_mode");
			txt=Configuration.Instance.GetLanguageValue("txt_race_tutorial",35);
			break;
		case eMission.drift:
			// Drift, bills and velocity use the violet background. They are also the types that
			// get no mission number below.
			_bg_violeta.SetActive(true);
			_drift.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_drift");
			txt=Configuration.Instance.GetLanguageValue("txt_drift_tutorial",35);
			break;
		case eMission.bills:
			_bg_violeta.SetActive(true);
			_bills.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_bills");
			txt=Configuration.Instance.GetLanguageValue("txt_bills_tutorial",35);
			break;
		case eMission.velocity:
			_bg_violeta.SetActive(true);
			_velocity.SetActive(true);
			_missionType.text=Configuration.Instance.GetLanguageValue("lbl_velocity");
			txt=Configuration.Instance.GetLanguageValue("txt_velocity_tutorial",35);
			break;
		default:break;
		}
		// For example, MissionNumber 2 is shown as the mission_may label followed by " 3".
		pMissionNumber++;
		if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.drift &&
		    Game.Instance.MissionManager.MissionInfo.MissionType != eMission.bills &&
		    Game.Instance.MissionManager.MissionInfo.MissionType != eMission.velocity) {
			_missionNumber.text = Configuration.Instance.GetLanguageValue ("lbl_mission_may") + " " + pMissionNumber;
		} else {
			_missionNumber.text = string.Empty;
		}
		// Stays empty for any type without a case.
		_missionDescription.text =txt;
	}

	/// <summary>
	/// Allows pausing again whatever way the card was removed.
	/// </summary>
	void OnDestroy(){
		Game.Instance.canGoPause (true);
	}
}
