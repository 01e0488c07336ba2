/*
 * Shows the end-of-mission screen for a normal mission and runs its score tally. Start slows game
 * time, picks the completed or failed layout from the current mission instance, then fills in the
 * next-mission text. On completion, Update steps ShowBonus through the bonus states, one per
 * finished animation. Each positive bonus, or the negative crash penalty, is queued into pending
 * amounts, and IncrementMoney and DecrementMoney drain those into the shown total over about sixty
 * frames. A touch release while the buttons are hidden skips the tally; once the buttons show,
 * Menu, Restart and Next clear _Active and hand control to Game.
 */
using UnityEngine;
using System.Collections;
using DebugWrapper;

public class GuiGameOver : MonoBehaviour
{



	/// <summary>
	/// Steps of the bonus tally in the order they are shown; OnPointerUp compares members with
	/// &lt;=, so the declared order matters.
	/// </summary>
	enum eShowBonusState
	{
	eDrift,
	eOvertakes,
	eHangtimes,
	eCrashes,
	finish
	}

	#region COMMON_VARS

	/// <summary>
	/// Only colliders on these layers are hit by the button raycasts in OnPointerDown and
	/// OnPointerUp.
	/// </summary>
	[SerializeField]
	[Header("Buttons Layer")]
	private LayerMask _LayerMask;

	/// <summary>
	/// _btnsContainer is hidden on completion until the tally finishes or the player taps, and its
	/// activeSelf decides whether a release should skip the tally.
	/// </summary>
	[SerializeField]
	[Header("Buttons")]
	private GameObject 
					_btnsContainer,
					_btnMenu,
					_btnRestart,
					_btnNext;

	[SerializeField]
	private TextMesh
					_textMission;

	[SerializeField]
	[Header("Textos")]
	private TextMesh
					_textTimer,
					_textPartialScore,
					_textCollisionScore,
					_textDriftScore,
					_textHangTimeScore,
					_textOvertakesScore,
					_textTotalScore,
					_textBonus;
	
	[SerializeField]
	[Header("History Score")]
	private TextMesh 	
					_finishMission;

	[SerializeField]
	[Header("Next Mission Texts")]
	private TextMesh
					_textBestTime,
					_textBestTimeTitle;

	[SerializeField]
	private GameObject
					_historyContainer;

	/// <summary>
	/// Chosen by setNextMissionText and written into MissionInfo by setNextMission when Next is
	/// pressed.
	/// </summary>
	private eMission _nextMissionType;
	private int _nextMissionNumber;

	
	[SerializeField]
	[Header("Prize Stars")]
	private GameObject 
					_starGold,
					_starSilver,
					_starBronze;

	[SerializeField]
	[Header("Iconos")]
	private GameObject
					_iconClock,
					_iconCash,
					_iconContainer,
					_iconPodio;

	[SerializeField]
	[Header("Lose Image")]
	private GameObject
					_timeLose,
					_damageLose,
					_raceLost;
	
	/// <summary>
	/// Object hit on touch down; a release only triggers a button when it lands on this same
	/// object.
	/// </summary>
	private GameObject _btnPressed;
	private Animator _animator;
	/// <summary>
	/// _moneyToIncrement and _monyToDecrement hold amounts still to be counted (positive and
	/// negative), and the discount fields are their per-frame steps. _totalRewarded is the mission
	/// score and _bonusRewarded what has been counted so far; the shown total is the sum of those
	/// two.
	/// </summary>
	private float 
					_moneyToIncrement,
					_discountMoneyToIncrement,
					_monyToDecrement,
					_discountMoneyToDecrement,
					_totalRewarded,
					_bonusRewarded;
	/// <summary>
	/// Set only on completion; it makes Update call ShowBonus every frame.
	/// </summary>
	private bool 
					_canShowBonus = false;

	
	[SerializeField]
	private GameObject
					_bgSuma;
		
	GuiGameOver.eShowBonusState _bonusState;

	/// <summary>
	/// True when the sequential mission just played was the last of its type; Next then returns to
	/// the menu instead of restarting.
	/// </summary>
	private bool _lastMission;
	private MeshRenderer _textBonusRenderer;

	#endregion

	/// <summary>
	/// Cleared by Restart, GoMenu and GoNextMission so that Escape and button taps stop acting once
	/// a scene change has been requested.
	/// </summary>
	private bool _Active = true;

	private Camera _GuiCamera;

	// Use this for initialization
	void Start ()
	{
		// A near-zero time scale stops the game behind this screen; OnDestroy sets it back to 1.
		Time.timeScale = .0001f;
		SoundManager.Instance.SetSounds(false, Configuration.Instance.getSound(), Configuration.Instance.getMusic());

		// The last camera whose name contains GUI is used for the button raycasts.
		foreach (Camera lCamera in Camera.allCameras)
			if (lCamera.name.Contains("GUI"))
				_GuiCamera = lCamera;

		_textBonusRenderer = _textBonus.GetComponent<MeshRenderer>();
		_textBonusRenderer.material.color = Color.white;

		_animator = GetComponentInChildren<Animator>();
		// All lose images start hidden; setMissionFailed turns on exactly one of them.
		_finishMission.gameObject.SetActive(false);
		_damageLose.SetActive(false);
		_timeLose.SetActive(false);
		_raceLost.SetActive(false);

		Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;

		if (lMissionInstance.Finished && !lMissionInstance.Lost)
		{
			setMissionCompleted();
		}else
		{
			setMissionFailed();
		}

		// Runs after the completed or failed setup because it may show _finishMission and set the
		// visibility of _btnNext, which setMissionFailed had turned off.
		setNextMissionText();
	}

	private void setMissionCompleted()
	{
		// The tutorial overlay is added only while the tutorial is at the mission-select step.
		if (Configuration.Instance.GetTutorialState() == eTutorialState.goselectmission)
		{
			GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(eTutorialState.missioncomplete, this.gameObject);
		}

		Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;
		
		_textMission.text = Configuration.Instance.GetLanguageValue("text_mission_completed", 0);
		// Buttons stay hidden until the finish state of ShowBonus or a tap shows them.
		_btnsContainer.SetActive(false);
		
		_animator.Play("MissionComplete");
	
		// The tally starts at eDrift; ShowBonus waits for the MissionComplete clip to end before
		// its first step.
		_bonusState = GuiGameOver.eShowBonusState.eDrift;
		_canShowBonus = true;

		switch (lMissionInstance.Prize)
		{
		case ePrize.gold:
			_starBronze.SetActive(false);
			_starSilver.SetActive(false);
			_starGold.SetActive(true);
			break;
		case ePrize.silver:
			_starBronze.SetActive(false);
			_starSilver.SetActive(true);
			_starGold.SetActive(false);
			break;
		case ePrize.bronze:
			_starBronze.SetActive(true);
			_starSilver.SetActive(false);
			_starGold.SetActive(false);
			break;
		case ePrize.unranked:
			_starBronze.SetActive(false);
			_starSilver.SetActive(false);
			_starGold.SetActive(false);
			break;
		default:
			break;
		}
	
		// Elapsed time is the timer's start value minus what was left. Example: 125.37 s splits
		// into 2 minutes, 5 seconds and 37 hundredths, shown as 02:05:37.
		float lTimeInMission = lMissionInstance.MaxTimer - lMissionInstance.Timer;
		float lBestTime = Configuration.Instance.getMissionTime(Game.Instance.MissionManager.MissionInfo.MissionType, lMissionInstance.MissionNumber);

		int lMinutes = (int)lTimeInMission / 60;
		lTimeInMission -= lMinutes * 60;
		int lSeconds = (int)lTimeInMission;
		lTimeInMission -= lSeconds;
		int lMiliseconds = (int)(lTimeInMission * 100);

		
		if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.race)
		{
			_textTimer.text = lMinutes.ToString("D2") + ":" + lSeconds.ToString("D2") + ":" + lMiliseconds.ToString("D2");
		}else
		{
			// For races the prize value is shown as a placing number, followed by an ordinal
			// suffix looked up by that number.
			_textTimer.text = (int)lMissionInstance.Prize + Configuration.Instance.GetLanguageValue("lbl_pos_ord" + (int)lMissionInstance.Prize);
		}

		// The same split is applied to the stored best time of this mission.
		lMinutes = (int)lBestTime / 60;
		lBestTime -= lMinutes * 60;
		lSeconds = (int)lBestTime;
		lBestTime -= lSeconds;
		lMiliseconds = (int)(lBestTime * 100);

		if (Game.Instance.MissionManager.MissionInfo.MissionType != eMission.race)
		{
			_textBestTimeTitle.text = Configuration.Instance.GetLanguageValue("lbl_best_time");
			_textBestTime.text = lMinutes.ToString("D2") + ":" + lSeconds.ToString("D2") + ":" + lMiliseconds.ToString("D2");
			_iconPodio.SetActive(false);
		}else
		{
			// Races show the best stored placing instead of a best time, and hide the clock icon.
			ePrize lBestPrize = Configuration.Instance.getMissionPrize(eMission.race, lMissionInstance.MissionNumber);
			_textBestTimeTitle.text = Configuration.Instance.GetLanguageValue("lbl_best_pos");
			_textBestTime.text = (int)lBestPrize + Configuration.Instance.GetLanguageValue("lbl_pos_ord" + (int)lBestPrize);
			_iconClock.SetActive(false);
		}

		_textPartialScore.text = Configuration.Instance.GetLanguageValue("lbl_partial", 0) + " " + Configuration.Instance.NumberToString(Game.Instance.getMissionScore(), 0);
		_textCollisionScore.text = Configuration.Instance.GetLanguageValue("lbl_crash", 0) + " " + Configuration.Instance.NumberToString(Game.Instance.getPenalizationScore(), 0);
		_textDriftScore.text = Configuration.Instance.GetLanguageValue("lbl_drift", 0) + " " + Configuration.Instance.NumberToString(Game.Instance.getDriftScore(), 0);
		_textHangTimeScore.text = Configuration.Instance.GetLanguageValue("lbl_hangtime", 0) + " " + Configuration.Instance.NumberToString(Game.Instance.getHangTimeScore(), 0);
		_textOvertakesScore.text = Configuration.Instance.GetLanguageValue("lbl_overtakes", 0) + " " + Configuration.Instance.NumberToString(Game.Instance.getOvertakesScore(), 0);

		// _bonusRewarded is still zero here, so the total starts at the mission score and grows as
		// ShowBonus queues bonuses.
		_totalRewarded = Game.Instance.getMissionScore();
		_textTotalScore.text = Configuration.Instance.NumberToString(_totalRewarded + _bonusRewarded, 0);


	}

	private void setMissionFailed()
	{
		// The failed-mission tutorial shows while the tutorial is unfinished, and once more after
		// it is finished if it has not been shown yet; both paths record it as shown.
		if (Configuration.Instance.GetTutorialState() != eTutorialState.tutorialFinished)
		{
			Configuration.Instance.SetTutorialRestartMissionShowed();
			GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(eTutorialState.missionfailed, this.gameObject);
		}else if (!Configuration.Instance.GetTutorialRestartMissionShowed())
		{
			Configuration.Instance.SetTutorialRestartMissionShowed();
			GuiManager.Instance.AddGui("GuiTutorial").GetComponent<GuiTutorial>().SetState(eTutorialState.missionfailed, this.gameObject);
		}

		Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;
		
		_textMission.text = Configuration.Instance.GetLanguageValue("lbl_mission_failed", 0);
		_animator.Play("MissionFailed");
		_starBronze.SetActive(false);
		_starSilver.SetActive(false);
		_starGold.SetActive(false);

		_iconClock.SetActive(false);
		_iconPodio.SetActive(false);
		_iconCash.SetActive(false);
		_iconContainer.SetActive(false);
		_historyContainer.SetActive(false);

		// Damage takes priority: a CollidedFactor of exactly 1 shows the damage image, then race
		// losses show the race image, and every other failure shows the timeout image.
		if (Game.Instance.CarController.CollidedFactor == 1)
		{
			_damageLose.SetActive(true);
		}else if(Game.Instance.MissionManager.MissionInfo.MissionType == eMission.race)
		{
			_raceLost.SetActive(true);
		}else
		{
			_timeLose.SetActive(true);
		}

		_textTimer.text = string.Empty;
		_textTotalScore.text = string.Empty;
		_textCollisionScore.text = string.Empty;
		_textDriftScore.text = string.Empty;
		_textHangTimeScore.text = string.Empty;
		_textOvertakesScore.text = string.Empty;
		// Next is hidden on failure; setNextMissionText may turn it on again for the last mission.
		_btnNext.SetActive(false);
	}

	/// <summary>
	/// Runs one step of the tally per frame. Each state waits until animator layer 0 has left the
	/// previous step's clip, then plays its own clip only when its score counts (a positive bonus
	/// or a negative penalty), queues the amount and moves on. A zero score passes through without
	/// a clip. The step size is recomputed from the whole pending amount, so whatever is pending
	/// drains in about sixty more frames.
	/// </summary>
	private void ShowBonus()
	{
		switch (_bonusState)
		{
		case GuiGameOver.eShowBonusState.eDrift:
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("MissionComplete"))
			{
				Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;

				if (Game.Instance.getDriftScore()>0)
				{
					_textBonus.text = "+"+Configuration.Instance.NumberToString(Game.Instance.getDriftScore(), 0);
					_animator.Play("DriftBonus");
					_textBonusRenderer.material.color = Color.green;
					_moneyToIncrement = _moneyToIncrement + Game.Instance.getDriftScore();
					_discountMoneyToIncrement = _moneyToIncrement/60;
				}
				
				_bonusState = GuiGameOver.eShowBonusState.eOvertakes;
			}
			break;
		case GuiGameOver.eShowBonusState.eOvertakes:
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("DriftBonus"))
			{
				Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;

				if (Game.Instance.getOvertakesScore()>0)
				{
					_textBonus.text = "+" + Configuration.Instance.NumberToString(Game.Instance.getOvertakesScore(), 0);
					_textBonusRenderer.material.color = Color.green;
					_animator.Play("OverTakes");
					_moneyToIncrement = _moneyToIncrement + Game.Instance.getOvertakesScore();
					_discountMoneyToIncrement = _moneyToIncrement/60;

				}


				_bonusState = GuiGameOver.eShowBonusState.eHangtimes;
			}
			break;
		case GuiGameOver.eShowBonusState.eHangtimes:
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("OverTakes"))
			{
				Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;
				
				if (Game.Instance.getHangTimeScore()>0)
				{
					_textBonus.text = "+" + Configuration.Instance.NumberToString(Game.Instance.getHangTimeScore(), 0);
					_textBonusRenderer.material.color = Color.green;
					_animator.Play("HangTimeBonus");
					_moneyToIncrement = _moneyToIncrement + Game.Instance.getHangTimeScore();
					_discountMoneyToIncrement = _moneyToIncrement/60f;
				}

				
				_bonusState = GuiGameOver.eShowBonusState.eCrashes;
			}
			break;
		case GuiGameOver.eShowBonusState.eCrashes:
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("HangTimeBonus"))
			{
				Mission lMissionInstance = Game.Instance.MissionManager.MissionInstance;
				
				if (Game.Instance.getPenalizationScore() < 0)
				{
					_textBonus.text = Configuration.Instance.NumberToString(Game.Instance.getPenalizationScore(), 0);
					_textBonusRenderer.material.color = Color.red;
					_animator.Play("Crash");
					_monyToDecrement = Game.Instance.getPenalizationScore();
					_discountMoneyToDecrement = _monyToDecrement/60;
				}

				
				_bonusState = GuiGameOver.eShowBonusState.finish;
				// Slides the summary background out once the crash step has been reached.
				StartCoroutine(moveBgSumaOut());
			}
			break;
		case GuiGameOver.eShowBonusState.finish:
			// The buttons appear once the Crash clip is no longer playing.
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Crash") && ! _btnsContainer.activeSelf)
			{
				_btnsContainer.SetActive(true);

			}
			
			StartCoroutine(moveBgSumaOut());
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Lerps the background toward x 6.2 each frame. The loop stops at x 5.915 because a lerp only
	/// ever nears its target and never reaches it.
	/// </summary>
	private IEnumerator moveBgSumaOut()
	{
		while (_bgSuma.transform.position.x < 5.915f)
		{
			_bgSuma.transform.position = Vector3.Lerp(_bgSuma.transform.position, new Vector3(6.2f, 0, 1), Time.deltaTime * 2);
			yield return null;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		UnityMobile_TouchUpdate();

		// Escape acts like the Menu button until a scene change has been requested.
		if (_Active && Input.GetKeyDown (KeyCode.Escape))
			GoMenu();
		
		// Increments are drained first; the crash penalty starts counting only when no increment
		// is pending.
		if (_moneyToIncrement>0)
		{
			IncrementMoney();
		}else if(_monyToDecrement<0)
		{
			DecrementMoney();
		}
		
		if (_canShowBonus)
		{
			ShowBonus();
		}

	}

	/// <summary>
	/// Moves one step from pending to counted while at least 9 is pending, then moves the rest at
	/// once. Example: 100 pending gives a step of about 1.67; after 55 frames about 8.33 is left,
	/// which is added whole on the next frame.
	/// </summary>
	private void IncrementMoney()
	{
		if (_moneyToIncrement >= 9) 
		{
			_moneyToIncrement = _moneyToIncrement - _discountMoneyToIncrement;
			_bonusRewarded = _bonusRewarded + _discountMoneyToIncrement;
		}
		else 
		{
			_bonusRewarded = _bonusRewarded + _moneyToIncrement;
			_moneyToIncrement = 0;
		}

		_textTotalScore.text = "$ " + Configuration.Instance.NumberToString(_totalRewarded + _bonusRewarded, 0);
	}

	/// <summary>
	/// Mirrors IncrementMoney for the negative penalty. The step is negative, so subtracting it
	/// moves the pending amount up toward zero and adding it lowers _bonusRewarded; once the
	/// pending amount is above -9, the rest is applied at once.
	/// </summary>
	private void DecrementMoney()
	{
		if (_monyToDecrement <= -9) 
		{
			_monyToDecrement = _monyToDecrement - _discountMoneyToDecrement;
			_bonusRewarded = _bonusRewarded + _discountMoneyToDecrement;
		}
		else 
		{
			_bonusRewarded = _bonusRewarded + _monyToDecrement;
			_monyToDecrement = 0;
		}

		_textTotalScore.text = "$ " + Configuration.Instance.NumberToString(_totalRewarded + _bonusRewarded, 0);
	}


	private void setNextMissionText()
	{

		// For random missions the next one is a random type at its last available number. When
		// that number is 0 and the mission is already completed, a random number from 0 up to, but
		// not including, the type's count is used instead.
		if (Game.Instance.MissionManager.getIsRandomMission())
		{
			_nextMissionType = Game.Instance.MissionManager.GenerateRandomMissionType();
			_nextMissionNumber = Game.Instance.MissionManager.getLastMissionAvailable(_nextMissionType);

			if (_nextMissionNumber == 0 && 
			    Game.Instance.MissionManager.GetMission(_nextMissionType, _nextMissionNumber).State 
			    == eMissionState.completed)
			{
				_nextMissionNumber = Random.Range(0, Game.Instance.MissionManager.GetMaxMissionNumber(_nextMissionType));
			}

		}else{
			// In sequence, the next mission is the following number of the same type.
			_nextMissionType = Game.Instance.MissionManager.MissionInfo.MissionType;
			_nextMissionNumber = Game.Instance.MissionManager.MissionInfo.Number + 1;
			
			// Past the last mission of the type, the number wraps to 0 and the
			// all-missions-complete message shows; Next stays visible only when the mission was
			// entered from freeride.
			if (_nextMissionNumber>=Game.Instance.MissionManager.GetMaxMissionNumber(_nextMissionType))
			{
				_nextMissionNumber = 0;
				_finishMission.gameObject.SetActive(true);
				_finishMission.text = Configuration.Instance.GetLanguageValue("lbl_congratulations_complete_all_missions");
				_lastMission = true;
				_btnNext.SetActive(Game.Instance.MissionManager.AccesFromFreeride);
			}
		}
	}

	private void setNextMission()
	{

		// Set on every path, before the mission info is changed.
		Game.Instance.NextMission = true;

		if (!Game.Instance.MissionManager.AccesFromFreeride)
		{	
			// MissionInfo is overwritten unless the run just reached the end of its type outside
			// random play; in that case it keeps the mission just played.
			if (!_lastMission || (_lastMission && Game.Instance.MissionManager.getIsRandomMission()))
			{
				Game.Instance.MissionManager.MissionInfo.MissionType = _nextMissionType;
				Game.Instance.MissionManager.MissionInfo.Number = _nextMissionNumber;
			}

		}else{
			
			// From freeride, Next returns to freeride mode: the mission info is reset to freeride
			// number 0, the GPS is turned off when one exists, and the mission access points are
			// set up again.
			MissionManager lMissionManager = Game.Instance.MissionManager;
			
			lMissionManager.MissionInfo.MissionType = eMission.freeride;
			lMissionManager.MissionInfo.Number = 0;

			GPSWaypointsController lGPSWaypointsController = GameObject.FindObjectOfType<GPSWaypointsController>();

			if (lGPSWaypointsController != null)
			{
				lGPSWaypointsController.deactiveGps();
			}

			GameObject.FindObjectOfType<MissionsAccessController>().repositionAccessPoints();
			GameObject.FindObjectOfType<MissionsFreeRideManager>().activeMissionsAccessPoints();
			
			
		}

		_btnNext.SetActive(true);
	}


	#region input

	private void UnityEditor_WebPlayer_TouchUpdate()
	{
		Update_Keyboard();
    }

    private void Update_Keyboard()
    {

    }

	private void UnityMobile_TouchUpdate()
	{
		// Began, Ended and Moved phases map to the down, up and move handlers; other phases are
		// ignored.
		foreach (Touch lfinger in Input.touches)
        {
            if (lfinger.phase == TouchPhase.Began)
				OnPointerDown(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);

            if (lfinger.phase == TouchPhase.Ended)
				OnPointerUp(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);

            if (lfinger.phase == TouchPhase.Moved)
				OnPointerMove(new Vector3(lfinger.position.x, lfinger.position.y, 0), lfinger.fingerId);
        }
	}

	private void OnPointerDown(Vector3 pointer, int id)
	{
		RaycastHit lRaycastHit = new RaycastHit();

		// Casts a ray up to 20 units from the GUI camera through the touch point, limited to
		// _LayerMask.
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out lRaycastHit, 20f, _LayerMask))
        {
			_btnPressed = lRaycastHit.transform.gameObject;
        }

	}

	private void OnPointerMove(Vector3 pointer, int id)
	{

	}

	/// <summary>
	/// Any release while the buttons are hidden skips the count-up. It shows the buttons and folds
	/// the pending amounts and the bonus steps not yet reached into the total.
	/// </summary>
	private void OnPointerUp(Vector3 pointer, int id)
	{
		if (!_btnsContainer.activeSelf)
		{
			_btnsContainer.SetActive(true);
			// Bonus steps not reached yet are folded in with the pending amounts below.
			if (_canShowBonus)
			{
				// Relies on the enum order: a state at or before a step means that step has not
				// queued its amount yet, so its score is added now. Example: at eHangtimes, the
				// hang-time score and the crash penalty are added.
				if (_bonusState == GuiGameOver.eShowBonusState.eDrift) _moneyToIncrement = _moneyToIncrement + Game.Instance.getDriftScore();
				if (_bonusState <= GuiGameOver.eShowBonusState.eOvertakes) _moneyToIncrement = _moneyToIncrement + Game.Instance.getOvertakesScore();
				if (_bonusState <= GuiGameOver.eShowBonusState.eHangtimes) _moneyToIncrement = _moneyToIncrement + Game.Instance.getHangTimeScore();
				if (_bonusState <= GuiGameOver.eShowBonusState.eCrashes) _monyToDecrement = _monyToDecrement + Game.Instance.getPenalizationScore();
			}
			_bonusState = GuiGameOver.eShowBonusState.finish;
			// StandBy replaces whichever bonus clip was playing.
			_animator.Play("StandBy");
			// Pending amounts skip the frame-by-frame tally and go straight into the base total,
			// so the shown sum is final at once.
			if (_moneyToIncrement != 0)
			{
				_totalRewarded = _totalRewarded + _moneyToIncrement;
				_moneyToIncrement = 0;
			}
			if (_monyToDecrement != 0)
			{
				_totalRewarded = _totalRewarded + _monyToDecrement;
				_monyToDecrement = 0;
			}
			_textTotalScore.text = "$ " + Configuration.Instance.NumberToString(_totalRewarded + _bonusRewarded, 0);

		}

		if (_Active)
		{
			RaycastHit lRaycastHit = new RaycastHit();
			
			if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out lRaycastHit, 20f, _LayerMask))
			{
				
				GameObject lButton = lRaycastHit.transform.gameObject;
				
				// A button fires only if the release lands on the same object that was hit on
				// touch down.
				if (lButton == _btnPressed)
				{
					if (lButton.Equals(_btnMenu)) 
					{
						GoMenu(); 
					}
					
					if (lButton.Equals(_btnRestart)) 
					{ 
						Restart(); 
					}
					
					if (lButton.Equals(_btnNext))
					{ 
						GoNextMission(); 
					}
					
					
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Clearing _Active first stops any further input from this screen.
	/// </summary>
	public void Restart()
	{
		_Active = false;

		Game.Instance.Restart(false);
	}

	public void GoMenu()
	{
		_Active = false;

		Game.Instance.GoMenu();
	}

	/// <summary>
	/// Writes the next mission first. When Google Play is enabled, the login at freeride exit has
	/// not been handled yet and missions should be saved, it marks the login as handled and asks
	/// for it if the player is not logged in, then continues. Every other case continues at once.
	/// </summary>
	void GoNextMission()
	{
		_Active = false;

		setNextMission();

		if (Main.Instance.GPG && !GuiGooglePlayServices.Instance.LoginAtExitFreeRide && GuiGooglePlayServices.Instance.ShouldSaveMissions())
		{
			GuiGooglePlayServices.Instance.LoginAtExitFreeRide = true;

			if (!GooglePlayServicesHandler.Instance.Logued)
			{
				GuiGooglePlayServices.Instance.PrompLeaderboard(GoNextMissionCallback);
			}else
			{
				GoNextMissionCallback(true);
			}

		}else
		{
			GoNextMissionCallback(true);
		}
	}

	/// <summary>
	/// Picks the scene from the mission flags alone. From freeride it always restarts; from a
	/// sequence it restarts into the next mission, or goes to the menu after the last one of a
	/// non-random run. The restart count is reset in every case.
	/// </summary>
	private void GoNextMissionCallback(bool pValue)
	{
		if (!Game.Instance.MissionManager.AccesFromFreeride)
		{	

			if (!_lastMission || (_lastMission && Game.Instance.MissionManager.getIsRandomMission()))
			{
				Game.Instance.Restart (false);
			}else
			{
				Game.Instance.GoMenu();
			}
			
		}else
		{
			Game.Instance.Restart(false);
		}

		Game.Instance.MissionManager.RestartedTimes = 0;

	}

	/// <summary>
	/// Restores the normal game speed that Start reduced.
	/// </summary>
	public void OnDestroy()
	{
		Time.timeScale = 1;
	}

}
