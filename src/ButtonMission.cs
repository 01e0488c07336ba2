/*
 * Shows one mission entry in a selection menu. setMission hides every state panel, turns on the
 * ones its state needs, colours the label and fills the best-result text from Configuration, then
 * shows the medal for the stored prize and writes the number. setStateComplete shows at most one
 * medal, and buttonSelected toggles the highlight. Configuration.Instance must be ready before
 * setMission is called.
 */
using UnityEngine;

public class ButtonMission : MonoBehaviour 
{
	[SerializeField] private TextMesh _text;
	[SerializeField] private TextMesh _bestTime;

	[SerializeField] private GameObject _levelComplete;
	[SerializeField] private GameObject _levelActive;
	[SerializeField] private GameObject _levelLock;
	[SerializeField] private GameObject _levelPlay;

	[SerializeField, Header ("Mission State")] private GameObject _bronze;
	[SerializeField] private GameObject _silver;
	[SerializeField] private GameObject _gold;

	[SerializeField, Header ("Button selected")] private GameObject _selected;

	private eMission _mission;
	private int _number;
	private eMissionState _state;


	/// <summary>
	/// Both report what the last setMission call stored and hold default values before any call.
	/// </summary>
	public eMissionState State{get{return _state;}}
	public int Number{get{return _number;}}

	private MissionManager _missionManager;


	/// <summary>
	/// Every state panel is hidden first, so each case only turns on what its state needs.
	/// </summary>
	public void setMission(eMission mission, int number, eMissionState state)
	{
        _levelLock.SetActive(false);
        _levelComplete.SetActive(false);
        _levelActive.SetActive(false);
		_levelPlay.SetActive (false);

		_mission = mission;
		_number = number;
		_state = state;

		// The prize is read once and used both for the race position text and for the medals.
		ePrize prizeMission = Configuration.Instance.getMissionPrize (mission, number);

		switch (_state)
		{
			case eMissionState.bloqued:
			_levelLock.SetActive(true);
			_levelPlay.SetActive (false);
		    _levelActive.SetActive(false);

            _text.color = new Color(0.308f, 0.149f, 0.141f);
			// A locked mission shows no best result and keeps whatever best-time colour it had
			// before.
			_bestTime.text = string.Empty;
			break;

			case eMissionState.available:
			_levelActive.SetActive(true);
			_levelPlay.SetActive(true);
            _levelLock.SetActive(false);

            _text.color = new Color(0.6117f, 0.1019f, 0.1058f);
				_bestTime.color = new Color(0.6078f, 0.4509f, 0.4431f);
                // Race missions show a position label with a dash, and other missions show a
                // zero-time placeholder until completed.
                if (mission == eMission.race)
                {
                    _bestTime.text = Configuration.Instance.GetLanguageValue("lbl_position_menu_selection") + " -";
                }
                else
                {
                    _bestTime.text = "00:00:00";
                }
                
			break;

			case eMissionState.completed:
			_levelComplete.SetActive(true);
            _levelPlay.SetActive(true);
            _levelLock.SetActive(false);

            _text.color = new Color(0.745f, 0.5333f, 0.043f);

                if (mission == eMission.race)
                {
                    // A completed race with no prize shows only a dash, not a position.
                    if (prizeMission == ePrize.unranked)
                    {
                        _bestTime.text = "-";
                    }
                    else
                    {
                        // Builds the position text from the label, the prize number and the
                        // ordinal suffix key "lbl_pos_ord" plus that number.
                        _bestTime.text = Configuration.Instance.GetLanguageValue("lbl_position_menu_selection") + " " + (int)prizeMission + Configuration.Instance.GetLanguageValue("lbl_pos_ord" + (int)prizeMission);
                    }
                    
                }
                else
                {
                    // The stored time is treated as seconds, since whole minutes are taken by
                    // dividing by 60.
                    float time = Configuration.Instance.getMissionTime(_mission, _number);

                    // Splits seconds into mm:ss:cc; for example, 83.456 gives 01:23:45, with
                    // hundredths shown in the last field.
                    int min = (int)time / 60;

                    time -= (min * 60);
                    int seg = (int)time;

                    time -= seg;
                    // Hundredths are truncated, not rounded, so 0.456 seconds left over gives 45.
                    int milsec = (int)(time *100f);

                    _bestTime.text = min.ToString("D2") + ":" + seg.ToString("D2") + ":" + milsec.ToString("D2");
                }
				
			// Completed missions always show the best result in white, whatever mission type.
			_bestTime.color = new Color(1, 1, 1);
			break;
		}
        
		// Medals follow the stored prize whatever the state, so a locked mission with a prize
		// would still show one.
		setStateComplete (prizeMission);

		// Missions are numbered from zero, but the label starts at 1.
		_text.text = (number + 1).ToString ();
	}

	public void setStateComplete(ePrize pValue)
	{
		switch(pValue)
		{
			case ePrize.unranked:
				_bronze.SetActive (false);
				_silver.SetActive (false);
				_gold.SetActive (false);
			break;
			case ePrize.gold:
				_bronze.SetActive (false);
				_silver.SetActive (false);
				_gold.SetActive (true);
			break;
			case ePrize.silver:
				_bronze.SetActive (false);
				_silver.SetActive (true);
				_gold.SetActive (false);
			break;
			case ePrize.bronze:
				_bronze.SetActive (true);
				_silver.SetActive (false);
				_gold.SetActive (false);
				break;
            // Any other prize value leaves the medals as they were shown before.
            default:
			break;
		}
	}


	void Start () 
    { 
	}
	void Update () 
    {
	}

	public void buttonSelected(bool pValue)
	{
		// Only shows or hides the highlight object and changes no mission state.
		_selected.SetActive (pValue);
	}
}
