/*
 * Runs one in-game session. On Start it registers for ad callbacks, and Init resets all scoring
 * state, picks the mission, spawn point and cameras, then spawns the player, multiplayer and race
 * AI cars one frame later. Each Update adds up play time and, while unpaused and unfinished, feeds
 * drift, hang time, overtakes and collisions into running totals; a collision stops all scoring
 * for two seconds and adds to a penalty factor. When the mission reports Finished, results are
 * saved, coins and scores are reported, and a game-over screen follows after a delay. Ending goes
 * through GameEnd, whose win or lose ad close callback reaches GameEndCallback, which either
 * re-runs Init and reloads the game scene or loads the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DebugWrapper;
using UnityEngine.SocialPlatforms;
using UnityStandardAssets.Characters.FirstPerson;
using GooglePlayGames.BasicApi.Multiplayer;

public class Game : MonoBehaviour, BxLib.BxAds.IBXListener, IMultiplayerSync
{
	#region Singleton pattern

	/// <summary>
	/// Backing store for the singleton, set by whichever comes first: this object's Awake or the
	/// lazy lookup in Instance.
	/// </summary>
	private static Game _instance;
	public static Game Instance
	{
        get
        {
            // The lazy lookup covers callers that reach Instance before this object's Awake has
            // run.
            if (_instance == null)
                _instance = FindObjectOfType<Game>();

            return _instance;
        }
	}

    void Awake()
    {
        // The first instance to wake keeps the slot. A later duplicate destroys its whole
        // GameObject, not just this component.
        if (_instance == null)
            _instance = this;
        else if (this != _instance)
            Destroy(this.gameObject);
    }

	#endregion
	
    [SerializeField]
    LayerMask _CarsLayer;

    /// <summary>
    /// Picked at random only when there is no mission instance. After the car fell in water, the
    /// water list is used once instead.
    /// </summary>
    [SerializeField]
    Transform[] _ListPlayerSpawnPoints;
    [SerializeField]
    Transform[] _ListPlayerWaterSpawnPoints;
    /// <summary>
    /// Set by SetSpawnPoint before SpawnPlayers reads it. It is also the origin and orientation of
    /// the race starting grid.
    /// </summary>
    Transform _PlayerSpawnPoint;

    CarCamerasController _CarCamerasController;
    public CarCamerasController CarCamerasController
    {
        get { return _CarCamerasController; }
    }
    GameObject _CarGameObject;
    public GameObject CarGameObject
    {
        get { return _CarGameObject;}
    }
    CarController _carController;
    public CarController CarController
    {
        get { return _carController; }
    }


    GameObject _CameraRetrovisor;
    public GameObject CameraRetrovisor
    {
        get { return _CameraRetrovisor; }
    }
    MissionManager _missionManager;
    public MissionManager MissionManager
    {
        get { return _missionManager; }
    }
    GameObject _carsRoot;
    /// <summary>
    /// Both lists are cleared and refilled by SpawnPlayers on every spawn. The multiplayer list
    /// holds every player car except the local one.
    /// </summary>
    List<CarController> _opponentMultiplayerCarControllers = new List<CarController>();
    List<CarController> _opponentIaCarControllers= new List<CarController>();
    public List<CarController> OpponentIaCarControllers
    {
        get { return _opponentIaCarControllers; }
    }
    public List<CarController> OpponentCarControllers
    {
        get { return _opponentMultiplayerCarControllers; }
    }
    [SerializeField]
    float _missionScoreMultiplier = 1;

    CarCameras _mainCamera;
    public CarCameras MainCamera
    {
        get { return _mainCamera; }
    }
    bool _paused;
    public bool Paused
    {
        set { _paused = value; }
        get { return _paused; }
    }
    /// <summary>
    /// Cleared through canGoPause to stop OnApplicationPause from opening the pause menu.
    /// </summary>
    bool _canGoPause = true;
    /// <summary>
    /// Counts only while a mission has started or there is no mission. The whole seconds are added
    /// to total in-game time on save.
    /// </summary>
    float _timePlay;
    /// <summary>
    /// Free ride seconds, saved as minutes (divided by 60) in SavePlayerData.
    /// </summary>
    float _FreeridetimePlay;
    
    bool _finished;
    bool _reloadScene;
    bool _nextMission;
    public bool NextMission
    {
        set { _nextMission = value; }
        get { return _nextMission; }
    }
    /// <summary>
    /// Login state captured in Init; CheckAchievements unlocks nothing unless this was true then.
    /// </summary>
    bool _gpsLogued;
    /// <summary>
    /// One-shot achievement flags. Play raises them, and CheckAchievements reports and clears them.
    /// </summary>
    bool _swimmingCar;
    bool _firstMission;
    bool _noDamageMission;
    bool _crashIACars20;
    bool _destroyCar;
    float _CheckAchievementsTimer;
    bool _tutorialMission;
    bool _unrankedMission;
    public bool SwimmingCar
    {
        set { _swimmingCar = value; }
    }

    /// <summary>
    /// Seconds since the last frame that counted as drifting. The drift chain is banked once this
    /// exceeds _driftMaxInterval.
    /// </summary>
    float _driftIntervalTimer;
    float _driftMaxInterval = 2f;
    /// <summary>
    /// Rises by one each time the slip side flips. A chain starts at 1, and drifting from side to
    /// side grows it.
    /// </summary>
    int _driftMultiplier;
    /// <summary>
    /// Sign of the last slip, -1 or 1. A value of 0 means no chain is in progress, so the first
    /// drifting frame always raises the multiplier.
    /// </summary>
    int _driftDirection;
    /// <summary>
    /// While the car is slower than 10, the multiplier loses one step for each second of this
    /// countdown.
    /// </summary>
    float _decDriftMultiplierTimer;
    /// <summary>
    /// Seconds left during which drift, hang time and overtakes score nothing; a new collision sets
    /// it to 2. The scoring methods compare it to exactly 0, which works because CheckCollision
    /// clamps it there.
    /// </summary>
    float _cancelledScoreTimer;
    public int DriftMultiplier
    {
        get { return _driftMultiplier; }
    }
    public float CancelledScoreTimer
    {
        get { return _cancelledScoreTimer; }
    }
    /// <summary>
    /// Sum of the banked drift chains. getDriftScore multiplies it by _driftBaseScore.
    /// </summary>
    [SerializeField] float _driftTotalAmount;
    [SerializeField] float _driftBaseScore = 1;
    public float DriftBaseScore
    {
        get { return _driftBaseScore; }
    }
    public float LastDrift
    {
        get { return _lastDrift; }
    }
    /// <summary>
    /// Score of the drift chain in progress, before it is banked.
    /// </summary>
    float _lastDrift;
    /// <summary>
    /// Largest single banked chain this session, reported to the best drift leaderboard.
    /// </summary>
    float _BestDrift;
    bool _unlockAchievementDrift10000;

    /// <summary>
    /// Points per second of counted airtime.
    /// </summary>
    [SerializeField] int _hangTimeScore = 100;
    public float LastHangTime
    {
        get { return _lastHangTime; }
    }
    /// <summary>
    /// Sum of airtime intervals longer than 0.5 s, scaled by _missionScoreMultiplier.
    /// </summary>
    float _hangTimeAmount;
    public float HangTimeAmount
    {
        get { return _hangTimeAmount; }
        set { _hangTimeAmount = value; }
    }
    public int HangTimeScore
    {
        get { return _hangTimeScore; }
    }
    /// <summary>
    /// Airtime of the current jump, reset on landing.
    /// </summary>
    float _lastHangTime;

    [SerializeField] int _overtakeBaseScore = 100;
    /// <summary>
    /// Score of the latest overtake. It stays readable for one CheckOvertakes call after it is
    /// added, then it is zeroed.
    /// </summary>
    float _lastOvertakeScore;
    float _overtakeAmountScore;
    public float OvertakeAmountScore
    {
        get { return _overtakeAmountScore; }
    }
    public float LastOvertakeScore
    {
        get { return _lastOvertakeScore; }
    }
    /// <summary>
    /// False right after AddOvertake, meaning _lastOvertakeScore has not yet gone into the total.
    /// </summary>
    bool _clearLastOvertake;

    /// <summary>
    /// Stays true while the car remains in one collision, so each contact counts once.
    /// </summary>
    bool _carCollided;
    /// <summary>
    /// Sum of LastCollisionFactor over all collisions, used as the fraction of the bonus lost as
    /// penalty.
    /// </summary>
    float _collidedFactor;

    /// <summary>
    /// Gate for the final screen in ShowGameover; restarts clear it to cancel that screen.
    /// </summary>
    bool _ShowGameover;

    #region TEST

    /// <summary>
    /// With _Test on, Init uses the scene's own MissionManager and forces the mission type and
    /// number from the two fields below.
    /// </summary>
    [Header ("TEST")]
    [SerializeField] bool _Test;
    [SerializeField] eMission _missionTest;
    [SerializeField] int _missionTestNumber;

    #endregion

    GameObject _GuiTutorialMission;
    GameObject _GuiSemaforo;


    /// <summary>
    /// Resets all per-session state and builds the scene. It runs from Start and again from
    /// GameEndCallback before the game scene reloads, so every field that scoring reads must be
    /// reset here. Time scale goes back to 1 because setMissionFinished and GameEnd lower it.
    /// </summary>
    void Init()
    {
        _timePlay = 0;
        _FreeridetimePlay = 0;
        _finished = false;
        _paused = false;
        _swimmingCar = false;
        _firstMission = false;
        _noDamageMission = false;
        _crashIACars20 = false;
        _destroyCar = false;
        _CheckAchievementsTimer = 0;

        _carCollided = false;
        _collidedFactor = 0;

        _clearLastOvertake = false;
        _overtakeAmountScore = 0;
        _lastOvertakeScore = 0;

        _hangTimeAmount = 0;
        _lastHangTime = 0;

        _BestDrift = 0;
        _unlockAchievementDrift10000 = false;
        _driftTotalAmount = 0;
        _lastDrift = 0;
        _driftDirection = 0;
        _decDriftMultiplierTimer = 0;
        _cancelledScoreTimer = 0;
        _driftIntervalTimer = 0;
        _driftMultiplier = 0;

        _carController = null;
        _CarGameObject = null;

        _tutorialMission = false;
        _ShowGameover = false;

        _timeShowGameover = 0;
        _unrankedMission = false;

        Time.timeScale = 1;

        SoundManager.Instance.SetSounds(Configuration.Instance.getSound(), Configuration.Instance.getMusic());

        IaCarList IaCarList = FindObjectOfType<IaCarList>();
        if (IaCarList != null)
        {
            IaCarList.clearZone();
        }

        if (_Test)
        {
            _missionManager = FindObjectOfType<MissionManager>();
        }
        else
        {
            _missionManager = Main.Instance.MissionManager;
        }

        _missionManager.DeActivateCurrentMission(true);

        if (_Test)
        {
            _missionManager.MissionInfo.MissionType = _missionTest;
            _missionManager.MissionInfo.Number = _missionTestNumber;
        }

        // The tutorial and unranked flags apply only to missions. Unranked means no prize has been
        // earned for this mission yet, which feeds into the base score in getMissionScore.
        if (_missionManager.MissionInfo.MissionType != eMission.freeride)
        {
            if (Configuration.Instance.GetTutorialState() != eTutorialState.tutorialFinished)
            {
                _tutorialMission = true;
            }

            if (Configuration.Instance.getMissionPrize(_missionManager.MissionInfo.MissionType, _missionManager.MissionInfo.Number) == ePrize.none)
            {
                _unrankedMission = true;
            }
        }

        if (_CameraRetrovisor == null)
        {
            // Found once and kept across later Init calls.
            _CameraRetrovisor = FindObjectOfType<CameraRetrovisor>().gameObject;
        }

        _mainCamera = FindObjectOfType<CarCameras>();

        // The minimap becomes the main GUI and the joystick is added inactive. SpawnPlayers
        // activates it once the cars exist.
        GuiManager.Instance.ChangeGui("GuiMinimap");
        GameObject guiObject = GuiManager.Instance.AddGui("GuiJoystick");
        GuiJoystick guiJoystick = guiObject.GetComponent<GuiJoystick>();
        guiJoystick.SetInactive();

        // Order matters here. Cameras must be found before SpawnPlayers uses
        // _CarCamerasController, and the mission must exist before SetSpawnPoint reads its spawn
        // point.
        GetCameras();
        CreateMission();

        
        SetSpawnPoint();

        StartCoroutine(SpawnPlayers());

        FindObjectOfType<MissionsFreeRideManager>().reactiveMissionsAccess();

        if (_missionManager.MissionInfo.MissionType == eMission.freeride)
        {
            // The delay is a remote integer property (default 5) times 60. With the default,
            // FreeRidePlayed is set after 300 s of this session.
            Invoke("setFreeridePlayed", BxLib.BxAds.BxAds.GetInstance().GetIntProperty( "TimeInFreerideToRate", 5 )*60);
        }

        _gpsLogued = GooglePlayServicesHandler.Instance.Logued;

        //Fade out the screen
        FadeScreen fadeObject = FindObjectOfType<FadeScreen>();
        fadeObject.FadeOutBlack();

        // Shows control selection the first time only. In missions the tutorial and traffic light
        // GUIs stay hidden until the player confirms, which calls continueGuis.
        if (!Configuration.Instance.GetControlSelectionShowed())
        {
            Configuration.Instance.SetControlSelectionShowed();
            GuiControlSelection controlSelection = GuiManager.Instance.AddGui("GuiControlSelection").GetComponent<GuiControlSelection>(); 

            if (_missionManager.MissionInfo.MissionType != eMission.freeride)
            {
                pauseGuis();
                
                controlSelection.SetCallback(continueGuis);
            }
        }
                
        // The mission object is switched on half a second later by ActivateMission.
        if (_missionManager.MissionInstance != null)
        {
            StartCoroutine(ActivateMission());
        }
    }

    void pauseGuis()
    {
        // Keeps references so that continueGuis can re-enable these same objects after hiding
        // them.
        _GuiTutorialMission =FindObjectOfType<GuiTutorialMission>().gameObject;
        _GuiTutorialMission.SetActive(false);
        _GuiSemaforo = FindObjectOfType<GuiSemaforo>().gameObject;
        _GuiSemaforo.SetActive(false);
    }

    void continueGuis()
    {
        _GuiTutorialMission.SetActive(true);
        _GuiSemaforo.SetActive(true);
        
    }

    IEnumerator ActivateMission()
    {
        yield return new WaitForSeconds (0.5f);
        _missionManager.MissionInstance.gameObject.SetActive(true);

    }

    void SetSpawnPoint()
    {
        // A mission supplies its own start point; otherwise a random free ride point is used.
        if (_missionManager.MissionInstance != null)
        {
            _PlayerSpawnPoint = _missionManager.MissionInstance.PlayerSpawnPoint;
        }
        else
        {
            if (Configuration.Instance.IsFallInWater)
            {
                // Random.Range with int arguments excludes the maximum, so the index runs from 0
                // to Length-1. The flag is cleared so the next respawn uses the normal points.
                _PlayerSpawnPoint = _ListPlayerWaterSpawnPoints[UnityEngine.Random.Range(0, _ListPlayerWaterSpawnPoints.Length)];
                Configuration.Instance.IsFallInWater = false;
                
            }
            else
            {
                _PlayerSpawnPoint = _ListPlayerSpawnPoints[UnityEngine.Random.Range(0, _ListPlayerSpawnPoints.Length)];
            }


        }

    }

    void setFreeridePlayed()
    {
        Configuration.Instance.FreeRidePlayed = true;
    }

    void Start()
    {
        // Registered before Init and removed in OnDestroy. GameEnd depends on it to receive
        // onAdWinClosed and onAdLoseClosed.
        BxLib.BxAds.BxAds.GetInstance().AddListener(this);
        
        Init();

       
    }

    public void canGoPause(bool pValue)
    {
        _canGoPause = pValue;
    }

    /// <summary>
    /// Runs when the app goes to the background (pauseStatus true). Nothing happens during game
    /// over, while control selection is open, or after canGoPause(false).
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && _canGoPause)
        {
            if (!_ShowGameover)
            {
                if (FindObjectOfType<GuiControlSelection>() == null)
                {
                    if (FindObjectOfType<GuiSemaforo>() != null)
                    {
                        // Before the mission starts, the traffic light is rebuilt and restarted
                        // rather than paused, so the player gets a full countdown on return.
                        if (_missionManager.MissionInstance.Initated)
                        {
                            goPause();
                        }
                        else
                        {
                            GuiManager.Instance.DestroyGui("GuiSemaforo");
                            CreateSemaforo();
                            ActivateSemaforo();
                        }
                    }
                    else if (FindObjectOfType<GuiJoystick>() != null)
                    {
                        if (FindObjectOfType<GuiPause>() == null)
                        {
                            goPause();
                        }
                    }
                }
            }
        }
    }

    void goPause()
    {
        GuiManager.Instance.ChangeGui("GuiPause");
    }

    /// <summary>
    /// Fades to white, then after 1 s Restart(true) ends the run through the ad flow and reloads.
    /// </summary>
    public void ShowWhiteScreen()
    {
        FadeScreen fadeObject = FindObjectOfType<FadeScreen>();
        if (fadeObject)
        {
            fadeObject.FadeInWhite();
        }
        
        Invoke("EndWhiteScreen", 1);
    }

    void EndWhiteScreen()
    {
        Restart(true);
    }

    /// <summary>
    /// Saves the run and pays coins. When called from setMissionFinished, _finished is already set,
    /// so CheckDrift banks any drift in progress; from free ride paths it only runs one more drift
    /// step.
    /// </summary>
    void SavePlayerData()
    {
        Configuration.Instance.InGameTime += (int)_timePlay;
        CheckDrift();

        if (!_missionManager.GetIsFreeride())
        {
            // Elapsed time is MaxTimer - Timer, so the timer counts down. For example, MaxTimer
            // 120 and Timer 45 give 75, which is stored if no time was saved yet (0) or the old
            // best was larger, such as 80.
            float timeTotalScore = _missionManager.MissionInstance.MaxTimer - _missionManager.MissionInstance.Timer;

            Configuration.Instance.setMissionPrize(_missionManager.MissionInfo.MissionType, _missionManager.MissionInstance.MissionNumber, _missionManager.MissionInstance.Prize);
            float missionTimeOld = Configuration.Instance.getMissionTime(_missionManager.MissionInfo.MissionType, _missionManager.MissionInstance.MissionNumber);
            
            if(missionTimeOld == 0 || timeTotalScore < missionTimeOld)
            {
                missionTimeOld = timeTotalScore;
                Configuration.Instance.setMissionTime(_missionManager.MissionInfo.MissionType, _missionManager.MissionInstance.MissionNumber, timeTotalScore);
            }

            _missionManager.UnblockNextMission();

        }else
        {
            Configuration.Instance.InGameFreerideTime += _FreeridetimePlay / 60;
        }
 
        // Velocity and bills missions pay their own mission value plus drift, hang and overtake
        // scores, with no collision penalty. Drift missions pay double the drift score plus hang
        // and overtakes. Other types pay getTotalScore. Only the mission value, or the total, is
        // reported as score.
        if (_missionManager.MissionInfo.MissionType != eMission.drift)
        {
            if (_missionManager.MissionInfo.MissionType == eMission.velocity)
            {
                // The cast applies to getTimeOverMinSpeed's result before the multiplication, so
                // the fraction is dropped first: 12.7 s counts as 12 times the multiplier.
                int missionvelvalue = (int)((MissionVelocity)_missionManager.MissionInstance).getTimeOverMinSpeed() * Common.MissionVelocityTimeMultiplier;
                Configuration.Instance.reportScore(missionvelvalue);
                MyStore.Instance.GiveCoins(missionvelvalue + getDriftScore() + getHangTimeScore() + getOvertakesScore(), eCurrency.coin1);

            }
            else if (_missionManager.MissionInfo.MissionType == eMission.bills)
            {
                int missionbillsvalue = ((MissionBills)_missionManager.MissionInstance).getBillsCollected() * Common.MissionBillsCoinsMultiplier;
                Configuration.Instance.reportScore(missionbillsvalue);
                MyStore.Instance.GiveCoins(missionbillsvalue + getDriftScore() + getHangTimeScore() + getOvertakesScore(), eCurrency.coin1);
            }
            else
            {
                int totalScoreValue = getTotalScore();
                Configuration.Instance.reportScore(totalScoreValue);
                MyStore.Instance.GiveCoins(totalScoreValue, eCurrency.coin1);
            }
        }
        else
        {

            int driftvalue = getMissionDriftTotalScore();
            Configuration.Instance.reportScore(driftvalue);
            MyStore.Instance.GiveCoins(driftvalue + getHangTimeScore() + getOvertakesScore(), eCurrency.coin1);

        }

        Configuration.Instance.reportDistance((int)_carController.AccumulatedDistance);

        if (GooglePlayServicesHandler.Instance.Logued)
        {
            ReportLeaderboards();
            // Forces the next CheckAchievements call past its 5 s throttle, so flags raised in
            // setMissionFinished are sent now.
            _CheckAchievementsTimer = float.MaxValue;
            CheckAchievements();
        }

        BXevents();
    }

    void ReportLeaderboards()
    {
        GooglePlayServicesHandler.Instance.ReportScore(Configuration.Instance.getScore(), "LEADERBOARD_BEST_SCORE_ID");
        GooglePlayServicesHandler.Instance.ReportScore((int)_BestDrift, "LEADERBOARD_BEST_DRIFT_ID");
        GooglePlayServicesHandler.Instance.ReportScore(Configuration.Instance.getDistance(), "LEADERBOARD_TOTAL_DISTANCE_ID");
    }

    /// <summary>
    /// Throttled: it adds the frame time and acts at most once every 5 s, and only if the player
    /// was logged in at Init. Each flag ends up cleared after a check, so an achievement is sent
    /// once for each time it is raised.
    /// </summary>
    void CheckAchievements()
    {
        _CheckAchievementsTimer += Time.deltaTime;

        if (_gpsLogued && _CheckAchievementsTimer > 5 )
        {
            _CheckAchievementsTimer = 0;

            if (_unlockAchievementDrift10000)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_DRIFT_10000_ID");
            }
            _unlockAchievementDrift10000 = false;

            if (_swimmingCar)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_SWIMMING_ID");
                Debug2.Log("_swimmingCar");
                _swimmingCar = false;
            }

            if (_firstMission)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_FIRST_MISSION_ID");
            }
            _firstMission = false;

            if (_noDamageMission)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_NO_DAMAGE_ID");
            }
            _noDamageMission = false;

            if (_crashIACars20)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_CRASH_20_CARS_ID");
            }
            _crashIACars20 = false;

            if (_destroyCar)
            {
                GooglePlayServicesHandler.Instance.UnlockingAchievement("ACHIEVEMENT_DESTROY_CAR_ID");
            }
            _destroyCar = false;
        }
    }

    void BXevents()
    {
        // Events fire only for mission numbers 2, 5 and 8, each passing the number plus one as the
        // last argument.
        eMission BxEventMissionType = _missionManager.MissionInfo.MissionType;
        if ( BxEventMissionType != eMission.freeride )
        {
            int BxEventMissionNumber = _missionManager.MissionInfo.Number;
            if ( BxEventMissionNumber == 2 )
            {
                Configuration.Instance.BXSaveEvent("Ingame", "Missions", BxEventMissionType.ToString(), "N/A", 3);
            }
            else if (BxEventMissionNumber == 5)
            {
                Configuration.Instance.BXSaveEvent("Ingame", "Missions", BxEventMissionType.ToString(), "N/A", 6);
            }
            else if (BxEventMissionNumber == 8)
            {
                Configuration.Instance.BXSaveEvent("Ingame", "Missions", BxEventMissionType.ToString(), "N/A", 9);
            }

        }
    }
    /// <summary>
    /// Mission base score plus the bonus, which never drops below 0.
    /// </summary>
    public int getTotalScore()
    {
        var totalScore = getMissionScore() + getBonusScore();

        return totalScore;

    }
    /// <summary>
    /// Bonus is drift + hang + overtakes plus the negative penalty, floored at 0. Example: 1000 +
    /// 200 + 300 = 1500 with _collidedFactor 0.4 gives a penalty of -600 and a bonus of 900; with
    /// factor 1.2 the penalty -1800 exceeds 1500, so the bonus is 0.
    /// </summary>
    public int getBonusScore()
    {
        if ( -getPenalizationScore() > getHangTimeScore() + getOvertakesScore() + getDriftScore())
            return 0;

        return getDriftScore() + getHangTimeScore() + getOvertakesScore() + getPenalizationScore();
    }

    /// <summary>
    /// Returns 0 in free ride and a fixed 4000 while the tutorial is unfinished. Otherwise
    /// MissionBaseReward computes it from the mission number, prize and unranked flag.
    /// </summary>
    public int getMissionScore()
    {

        int missionScore = 0;
        if (_missionManager.MissionInstance != null)
        {
            if (_tutorialMission)
            {
                missionScore = 4000;
            }
            else
            {
                missionScore = new MissionBaseReward().CalcBaseScore(_missionManager.MissionInstance.MissionNumber, _missionManager.MissionInstance.Prize, _unrankedMission);
            }
        }

        return missionScore;    
    }

    public int getPenalizationScore()
    {
        if (_missionManager.MissionInstance != null)
        {
            // The penalty is the collided-factor fraction of the three bonus scores, made
            // negative. It applies only in missions; free ride returns 0.
            return -(int)((getDriftScore() + getHangTimeScore() + getOvertakesScore()) * _collidedFactor);
        }
        return 0;
    }

    public int getDriftScore()
    {
        return (int)(_driftTotalAmount * _driftBaseScore);
    }

    public int getMissionDriftTotalScore()
    {
        // Drift missions use twice the normal drift score.
        return (int)(_driftTotalAmount * _driftBaseScore * 2);
    }

    public int getHangTimeScore()
    {
        // Airtime seconds times _hangTimeScore; with the default 100, 2.5 s gives 250.
        return (int)(HangTimeAmount * HangTimeScore);
    }

    public int getOvertakesScore()
    {
        return (int)OvertakeAmountScore;
    }

    void Update()
    {
        // && binds tighter than ||, so time counts when a mission has started or when there is no
        // mission at all.
        if(_missionManager.MissionInstance != null && _missionManager.MissionInstance.Initated || _missionManager.MissionInstance == null)
        {
            _timePlay += Time.deltaTime;
        }

        if(_missionManager.GetIsFreeride())
        {
            _FreeridetimePlay += Time.deltaTime;
        }

        if (_carController != null)
        {
            // A CollidedFactor of exactly 1 within the first 20 s of play raises the destroy-car
            // achievement.
            if (_carController.CollidedFactor == 1 && _timePlay < 20)
            {
                _destroyCar = true;
            }

            if (!_paused)
            {
                if (_missionManager.MissionInstance != null)
                {
                    // In a mission, scoring stops once the run is finished. setMissionFinished
                    // runs on the first frame the mission reports Finished, and _finished keeps it
                    // from running again.
                    if (!_finished)
                    {

                        CheckDrift();
                        CheckHangTime();
                        CheckOvertakes();
                        CheckCollision();

                        if (_missionManager.MissionInstance.Finished)
                        {
                            setMissionFinished();
                        }
                    }
                }
                else
                {
                    // Free ride has no finish, so it scores for as long as the car exists and the
                    // game is unpaused.
                    CheckDrift();
                    CheckHangTime();
                    CheckOvertakes();
                    CheckCollision();
                    
                }

                CheckAchievements();

            }
        }
    }

    void setFreerideFinished()
    {
        SavePlayerData();

    }
    /// <summary>
    /// Ends a mission once. Achievement flags and saving happen only if the mission was not lost,
    /// and MissionPlayerDataSaved stops GameEndCallback from saving again. Then the car is parked,
    /// controls are disabled, time runs at half speed and the game-over screen is scheduled.
    /// </summary>
    void setMissionFinished()
    {
        _ShowGameover = true;
        _finished = true;
        if (!_missionManager.MissionInstance.Lost)
        {
            _firstMission = true;

            if (_carController.CollidedFactor == 0)
            {
                _noDamageMission = true;
            }

            if (_carController.IsTruck && _carController.IaCarsCollided >= 20)
            {
                _crashIACars20 = true;
            }

            SavePlayerData();
            _missionManager.MissionPlayerDataSaved = true;
        }

        
        _carController.setParked();
        FindObjectOfType<GuiJoystick>().SetInactive();
        Time.timeScale = 0.5f;
        StartCoroutine(ShowGameover());
    }

    void OnDestroy()
    {
        BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);
    }

    private float _timeShowGameover;

    /// <summary>
    /// Waits up to 3 real seconds, stopping early if a restart cleared _ShowGameover.
    /// WaitForSeconds counts scaled time, so at a scale of 0.5 the 1.5 s it waits takes 3 real
    /// seconds. Velocity, drift and bills missions then get the free ride style game-over screen;
    /// other types get the full one.
    /// </summary>
    IEnumerator ShowGameover()
    {
        _timeShowGameover = 0;
        while (_timeShowGameover < 3 && _ShowGameover)
        {
            _timeShowGameover += Time.unscaledDeltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(3 * Time.timeScale);

        if (_ShowGameover)
        {
            if ((_missionManager.MissionInfo.MissionType != eMission.velocity) && (_missionManager.MissionInfo.MissionType != eMission.drift) && (_missionManager.MissionInfo.MissionType != eMission.bills))
            {
                GuiManager.Instance.ChangeGui("GuiGameOver");
            }
            else
            {
                GuiManager.Instance.DestroyGui("GuiMission");
                GuiManager.Instance.AddGui("GuiGameOverFreeride");
            }
        }
        else
        {
            _ShowGameover = true;
        }
    }

    /// <summary>
    /// Leaves for the menu, because _reloadScene false sends GameEndCallback there. In free ride
    /// the login prompt appears only while LoginAtExitFreeRide is still false and ShouldSaveTime
    /// holds, with GameEnd passed as its callback.
    /// </summary>
    public void GoMenu()
    {
        _reloadScene = false;

        if (_missionManager.MissionInfo.MissionType == eMission.freeride)
        {
            if (Main.Instance.GPG && !GuiGooglePlayServices.Instance.LoginAtExitFreeRide && GuiGooglePlayServices.Instance.ShouldSaveTime())
            {
                GuiGooglePlayServices.Instance.LoginAtExitFreeRide = true;
                if (!GooglePlayServicesHandler.Instance.Logued)
                {
                    GuiGooglePlayServices.Instance.PrompLeaderboard(GameEnd);
                }
                else
                {
                    GameEnd(true);
                }
            }
            else
            {
                GameEnd(true);
            }
        }
        else
        {
            GameEnd(true);
        }
    }

    public void initMissionFromFreeride(eMission pMissionType, int pMissionNumber)
    {
        // Saves the free ride results first. The car's x and z then go to PlayerPrefs as SpawnX
        // and SpawnZ before the mission is set and the game scene reloads.
        SavePlayerData();

        _missionManager.AccesFromFreeride = true;
        PlayerPrefs.SetFloat("SpawnX", Instance.CarGameObject.transform.position.x);
        PlayerPrefs.SetFloat("SpawnZ", Instance.CarGameObject.transform.position.z);
        Instance.MissionManager.MissionInfo.MissionType = pMissionType;
        Instance.MissionManager.MissionInfo.Number = pMissionNumber;

        // Bills missions turn off AI traffic.
        if (pMissionType == eMission.bills) _missionManager.setHaveIaCars(false);

        GuiManager.Instance.LoadScene(eScene.SceneInGame);
    }

    /// <summary>
    /// Freezes time and picks how to end. Tutorial runs, and free ride after falling in water, go
    /// straight to GameEndCallback. Other runs show a lose ad, or a win ad for a finished mission
    /// that was not lost, and continue in onAdLoseClosed or onAdWinClosed.
    /// </summary>
    void GameEnd(bool p)
    {
        Time.timeScale = 0;

        if (_tutorialMission)
        {
            GameEndCallback();
        }else if(_missionManager.MissionInfo.MissionType == eMission.freeride)
        {
            if (!Configuration.Instance.IsFallInWater)
                BxLib.BxAds.BxAds.GetInstance().OnLose();
            else
                GameEndCallback();
        }
        else if (_missionManager.MissionInstance.Finished && !_missionManager.MissionInstance.Lost)
        {
            BxLib.BxAds.BxAds.GetInstance().OnWin();
        }
        else
        {
            BxLib.BxAds.BxAds.GetInstance().OnLose();
        }
    }

    /// <summary>
    /// Shared end of every exit. Free ride saves here unless already saved, while in missions the
    /// saved flag set by setMissionFinished is consumed. Then the game either reloads or goes to
    /// the menu.
    /// </summary>
    private void GameEndCallback()
    {
        Time.timeScale = 0;

        if (_missionManager.MissionInfo.MissionType == eMission.freeride && !_missionManager.MissionPlayerDataSaved)
        {
            SavePlayerData();
        }
        else
        {
            _missionManager.MissionPlayerDataSaved = false;
        }

        if (_reloadScene)
        {
            // The restart count grows on retries of the same mission and resets when moving on.
            // CreateMission reads it to choose between the tutorial GUI and an immediate start.
            if (!_nextMission)
            {
                _missionManager.RestartedTimes = _missionManager.RestartedTimes + 1;
            }
            else
            {
                _nextMission = false;
                _missionManager.RestartedTimes = 0;
            }

            // Init runs in this same object before the scene reload is sent.
            Init();
            GuiManager.Instance.SendLoadScene(eScene.SceneInGame);
        }
        else
        {
            _missionManager.RestartedTimes = 0;
            GuiManager.Instance.AddGui("GuiIngameLoading");
            GuiManager.Instance.LoadScene(eScene.SceneMenu);
            GuiManager.Instance.SendLoadScene(eScene.SceneMenu);

        }
    }

    /// <summary>
    /// Restarts without going through an ad.
    /// </summary>
    public void RestartInGame()
    {
        if (_missionManager.MissionInfo.MissionType != eMission.freeride)
        {
            _ShowGameover = false;
        }
        _reloadScene = true;
        GameEndCallback();
    }
    /// <summary>
    /// Restarts through GameEnd and its ad. In missions, cancelGameover true clears _ShowGameover,
    /// so a pending ShowGameover does not show its screen.
    /// </summary>
    public void Restart(bool cancelGameover)
    {
        if (_missionManager.MissionInfo.MissionType != eMission.freeride && cancelGameover)
        {
            _ShowGameover = !cancelGameover;
        }
        _reloadScene = true;
        GameEnd(true);
    }

    /// <summary>
    /// Free ride sets the score multiplier to half. Init runs again on restart inside this same
    /// object, so the value is set rather than halved again.
    /// </summary>
    void CreateMission()
    {
        // A change of mission type resets the restart count. Retries of extreme missions skip the
        // light and start moving at once. The first attempt shows the tutorial GUI; later attempts
        // start the light straight away.
        _missionManager.CreateMission();

        if (_missionManager.MissionInfo.MissionType != eMission.freeride)
        {
            if (_missionManager.LastType != _missionManager.MissionInfo.MissionType)
            {
                _missionManager.LastType = _missionManager.MissionInfo.MissionType;
                _missionManager.RestartedTimes = 0;
            }

            GuiManager.Instance.AddGui("GuiMission");
            if (_missionManager.MissionInfo.MissionType != eMission.extreme)
            {
                CreateSemaforo();
            }
            else
            {
                if (_missionManager.RestartedTimes == 0)
                {
                    CreateSemaforo();
                }
                else
                {
                    _missionManager.MissionInstance.InitWithVelocity = true;
                    StartGame();
                }
            }

            if(_missionManager.RestartedTimes == 0)
            { 
                GuiManager.Instance.AddGui("GuiTutorialMission");
            }
            else
            {
                ActivateSemaforo();
            }
        }
        else
        {
            _missionScoreMultiplier = 0.5f;
        }
    }

    /// <summary>
    /// Called by the traffic light, or directly for extreme retries. With InitWithVelocity,
    /// Initated is not set here. Every car under the root is then allowed to shift gears.
    /// </summary>
    void StartGame()
    {
        if(_missionManager.MissionInstance != null)
        {
            if(!_missionManager.MissionInstance.InitWithVelocity)
            {
                _missionManager.MissionInstance.Initated = true;
            }

            foreach (Transform car in _carsRoot.transform)
            {
                car.GetComponent<CarController>().SetCanShift(true);
            }
        }
    }

    public void CreateSemaforo()
    {
        GuiSemaforo guiSemaforo = GuiManager.Instance.AddGui("GuiSemaforo").GetComponent<GuiSemaforo>();
        // The light receives StartGame and PrepareOpponentsIACars as its callbacks.
        guiSemaforo.SetStartGameDelegate( this.StartGame, PrepareOpponentsIACars );
    }

    void PrepareOpponentsIACars()
    {
        foreach (var carController in _opponentIaCarControllers)
        {
            carController.GetComponent<CarRace>().SetPrepared();
        }
    }

    public void ActivateSemaforo()
    {
        GuiSemaforo guiSemaforo = FindObjectOfType<GuiSemaforo>();
        if(guiSemaforo != null)
        {
            guiSemaforo.SetActive();
        }
    }

    /// <summary>
    /// Spawns one frame after Init. In single player the player list is rebuilt with only the local
    /// player. The previous cars root is destroyed and controls are cleared, so a re-Init does not
    /// duplicate cars.
    /// </summary>
    IEnumerator SpawnPlayers()
    {
        yield return null;

        var localplayerid = MultiplayerController.Instance.GetSelfID();
        _opponentMultiplayerCarControllers.Clear();
        _opponentIaCarControllers.Clear();

        if ( !MultiplayerController.Instance.IsMultiplayerGame )  // SINGLE PLAYER
        {
            PlayersManager.Instance.Players.Clear();
            PlayersManager.Instance.CreateSelfPlayer();
        }
        else
        {
            Debug2.Log("IsMultiplayerGame   " + PlayersManager.Instance.Players.Count + " players");
        }

        // loading the cars
        Vector3 pos = _PlayerSpawnPoint.position;
        
        RaycastHit CarHit;

        // The ray starts 1 unit above the spawn point and reaches 2 units down, covering about ±1
        // around it. The height snaps to a solid, non-trigger surface.
        if (Physics.Raycast(pos + Vector3.up, -Vector3.up, out CarHit, 2 ))
        {
            if (!CarHit.collider.isTrigger)
            {
                pos.y = CarHit.point.y;
            }
        }

        if (_carsRoot != null)
        {
            Destroy(_carsRoot);
        }

        _carsRoot = new GameObject("Cars");
        ControlsManager.Instance.ClearControls();

        // Each player car is placed 3 units further along world x.
        foreach (var player in PlayersManager.Instance.Players)
        {
            CarController car = ((GameObject)Instantiate(PrefabsList.Instance.getCar(player.CarType), pos, _PlayerSpawnPoint.rotation)).GetComponent<CarController>();
            car.Id = player.Id;
            
            ControlsManager.Instance.CreateControl(player.Id);

            CarAccesories carAccesories = car.GetComponent<CarAccesories>();
            carAccesories.SetPaint(player.PaintIndex);
            carAccesories.SetWheel(player.WheelIndex);
            carAccesories.SetSpoiler(player.SpoilerIndex);
            carAccesories.SetExhaust(player.ExhaustIndex);

            CarUpgrades carUpgrades = carAccesories.GetComponent<CarUpgrades>();
            carUpgrades.SetUpgrades(Configuration.Instance.Car.getUpgrades(car.CarType));

           // The local player's car becomes _carController. Every other car is an opponent, with
           // 3D sound relative to the local car.
           if (player.Id == localplayerid)
            {
                car.IsOpponentCar = false;
                _carController = car;
                _CarGameObject = car.gameObject;
            }
            else
            {
                _opponentMultiplayerCarControllers.Add(car);
                car.IsOpponentCar = true;
                car.GetComponent<SoundController>().Set3DVolume(_CarGameObject);
            }


            // In missions, cars can shift gears only on moving starts; otherwise StartGame enables
            // it.
            if (_missionManager.MissionInfo.MissionType != eMission.freeride)
            {
                car.SetCanShift( _missionManager.MissionInstance.InitWithVelocity );
            }
            
            car.transform.parent = _carsRoot.transform;
            pos.x += 3;
        }

        if ( Instance.MissionManager.MissionInfo.MissionType == eMission.extreme)
        {
            _CarCamerasController.FixedCameras = true;
        }

        _CarCamerasController.SetNotParking();
        _CarCamerasController.SetInitialPosition(_carController);
        _CarCamerasController.SetCamera(Configuration.Instance.Car.getCamera(), _CarGameObject.transform, true);

            // loading the AI cars
        if (_missionManager.MissionInstance && _missionManager.MissionInfo.MissionType == eMission.race)
        {
            // Race grid trace from spawn P: each AI car moves 4 to the right, then 4 to the left,
            // alternating, and 3 back. This gives P+4r-3f, P-6f, P+4r-9f, P-12f, so cars alternate
            // between a right column and a centre column.
            Vector3 _spawnpos = _PlayerSpawnPoint.position;
            bool der = true;
            GameObject arrow = (GameObject)Instantiate(PrefabsList.Instance.RaceOpponentArrow, _CarGameObject.transform.position, _CarGameObject.transform.rotation);
            arrow.transform.parent = _CarGameObject.transform;

            int i = 0;
            foreach (RaceCarType car in ((MissionRace)_missionManager.MissionInstance).RaceCarList)
            {
                i = i + 1;

                if (der)
                {
                    _spawnpos = _spawnpos + (_PlayerSpawnPoint.right * 4);
                }
                else
                {
                    _spawnpos = _spawnpos - (_PlayerSpawnPoint.right * 4);
                }

                der = !der;

                _spawnpos = _spawnpos - (_PlayerSpawnPoint.forward * 3);

                GameObject carObject = (GameObject)Instantiate(PrefabsList.Instance.getCar(car.CarType), _spawnpos, _PlayerSpawnPoint.rotation);
                carObject.AddComponent<CarRace>();
                CarController carController = carObject.GetComponent<CarController>();
                carObject.transform.parent = _carsRoot.transform;
                carController.IsOpponentCar = true;

                if (_missionManager.MissionInfo.MissionType != eMission.freeride)
                {
                    carController.SetCanShift(false);
                }

                // Random id from 1000 to 9998 (the int Range excludes the maximum), registered as
                // the car's control.
                carController.Id = UnityEngine.Random.Range(1000, 9999).ToString();
                ControlsManager.Instance.CreateControl(carController.Id);

                CarAccesories carAccesories = carObject.GetComponent<CarAccesories>();
                carAccesories.SetPaint(car.Piant, false);
                carAccesories.SetSpoiler(0);
                carAccesories.SetExhaust(0);
                CarUpgrades carUpgradesIA = carAccesories.GetComponent<CarUpgrades>();
                carUpgradesIA.SetUpgrades(car.Upgrade);
                carUpgradesIA.SetRubberBanding();

                carObject.GetComponent<SoundController>().Set3DVolume(_CarGameObject);

                _opponentIaCarControllers.Add(carController);
            }

            // Swaps the player with the last AI car, so the player starts at the back of the grid.
            Vector3 aux = _CarGameObject.transform.position;
            _CarGameObject.transform.position = _opponentIaCarControllers[_opponentIaCarControllers.Count-1].transform.position;
            _opponentIaCarControllers[_opponentIaCarControllers.Count-1].transform.position = aux;
        }

        FindObjectOfType<GuiJoystick>().Activate();

        if (_missionManager.MissionInfo.MissionType == eMission.race)
        {
            ((MissionRace)_missionManager.MissionInstance).addCarsList(_opponentIaCarControllers, _carController);

        }
    }

    /// <summary>
    /// eulerAngles.y lies in [0, 360) and the checks run in order, so a boundary goes to the first
    /// match: 135 is East, 225 South, 315 West, and 350 or 20 fall through to North.
    /// </summary>
    public CardinalDirection GetPlayerCarDirection ()
    {
        if (_CarGameObject.transform.eulerAngles.y >= 45 && _CarGameObject.transform.eulerAngles.y <= 135)
        {
            return CardinalDirection.East;
        }
        if (_CarGameObject.transform.eulerAngles.y >= 135 && _CarGameObject.transform.eulerAngles.y <= 225)
        {
            return CardinalDirection.South;
        }
        if (_CarGameObject.transform.eulerAngles.y >= 225 && _CarGameObject.transform.eulerAngles.y <= 315)
        {
            return CardinalDirection.West;
        }

        return CardinalDirection.North;
    }

    void GetCameras ()
    {
        _CarCamerasController = Camera.main.GetComponent<CarCamerasController>();
    }

    /// <summary>
    /// AI traffic may spawn in free ride, or in a mission after it has started and while it is not
    /// parking.
    /// </summary>
    public bool GetCanSpawnIACars ()
    {
        bool can = false;

        if (_missionManager.MissionInstance == null)
        {
            can = true;
        }
        else
        {
            if (_missionManager.MissionInstance.Initated && !_missionManager.MissionInstance.Parking)
            {
                can = true;
            }
        }

        return can;
    }

    /// <summary>
    /// A frame counts as drifting when |lateral slip| &gt; 1 and velocity &gt; 10, adding |slip| *
    /// velocity * multiplier * 0.25 * _missionScoreMultiplier to the chain. Slip 2 at velocity 20
    /// with both multipliers at 1 adds 10 per frame; in free ride it adds 5. The chain is banked
    /// after more than 2 s without drifting, or when the run finishes.
    /// </summary>
    void CheckDrift ()
    {
        if (_cancelledScoreTimer == 0)
        {
            float lateralSlipAbs = Mathf.Abs(_carController.GetLateralSlip());


            if (!_finished)
            {
                if (lateralSlipAbs > 1 && _carController.Velocity > 10)
                {
                    float dir = Mathf.Sign(_carController.GetLateralSlip());

                    // A change of side raises the multiplier; coming from 0, the first drifting
                    // frame always does.
                    if (dir != _driftDirection)
                    {
                        _driftDirection = (int)dir;
                        _driftMultiplier++;
                    }

                    _driftIntervalTimer = 0;
                    _lastDrift += lateralSlipAbs * _carController.Velocity * _driftMultiplier * 0.25f * _missionScoreMultiplier;
                }
                else
                {
                    _driftIntervalTimer += Time.deltaTime;
                }

                // Below speed 10 a 1 s countdown runs, then the multiplier drops one step and the
                // countdown restarts. This path never takes it below 1. At speed 10 or more the
                // countdown is refilled.
                if (_carController.Velocity < 10)
                {
                    _decDriftMultiplierTimer -= Time.deltaTime;
                    if (_decDriftMultiplierTimer < 0)
                    {
                        _decDriftMultiplierTimer = 0;
                    }

                    if (_decDriftMultiplierTimer == 0 && _driftMultiplier > 1)
                    {
                        _driftMultiplier--;
                        _decDriftMultiplierTimer = 1;
                    }
                }
                else
                {
                    _decDriftMultiplierTimer = 1;
                }
            }

            if (_lastDrift > 0)
            {
                if (_driftIntervalTimer > _driftMaxInterval || _finished)
                {
                    _driftTotalAmount += _lastDrift;

                    if (_lastDrift > _BestDrift)
                    {
                        _BestDrift = _lastDrift;
                    }

                    if (_lastDrift > 10000)
                    {
                        _unlockAchievementDrift10000 = true;
                    }

                    _lastDrift = 0;
                    _driftDirection = 0;
                    _driftMultiplier = 0;
                    _driftIntervalTimer = 0;
                }
            }
        }
        else
        {
            // During the collision window the chain in progress is thrown away without being
            // banked.
            _lastDrift = 0;
            _driftDirection = 0;
            _driftMultiplier = 0;
        }
    }

    /// <summary>
    /// Airtime counts only while airborne faster than 10. On landing, jumps longer than 0.5 s are
    /// added, scaled: 1.2 s in free ride adds 0.6. During the collision window the current jump is
    /// thrown away.
    /// </summary>
    void CheckHangTime()
    {
        if (_cancelledScoreTimer == 0)
        {
            if (_carController.InAir && _carController.CarRigidbody.velocity.magnitude > 10)
            {
                _lastHangTime += Time.deltaTime;
            }
            else
            {
                if (_lastHangTime > 0.5f)
                {
                    _hangTimeAmount += _lastHangTime * _missionScoreMultiplier;
                }
                _lastHangTime = 0;
            }
        }
        else
        {
            _lastHangTime = 0;
        }
    }

    /// <summary>
    /// Works in two steps: the first call after AddOvertake adds the score and marks it, and the
    /// next call zeroes it. In the collision window the score is marked without being added, so it
    /// is lost.
    /// </summary>
    void CheckOvertakes()
    {
        if (_cancelledScoreTimer == 0)
        {
            if (!_clearLastOvertake)
            {
                _overtakeAmountScore += _lastOvertakeScore * _missionScoreMultiplier;
                _clearLastOvertake = true;
            }
            else
            {
                _lastOvertakeScore = 0;
            }
        }
        else
        {
            if (!_clearLastOvertake)
            {
                _clearLastOvertake = true;
            }
            else
            {
                _lastOvertakeScore = 0;
            }
        }
    }
    /// <summary>
    /// Counts only above 60 km/h, with score = base * kmh / 60; 90 km/h at base 100 gives 150. A
    /// second overtake before CheckOvertakes runs replaces the first.
    /// </summary>
    public void AddOvertake()
    {
        if (_carController != null)
        {
            if (_carController.VeloKmh > 60)
            {
                _clearLastOvertake = false;
                _lastOvertakeScore = _overtakeBaseScore * (_carController.VeloKmh / 60);
            }
        }
    }

    /// <summary>
    /// Skipped in drift, bills and velocity missions, so they never build a penalty. The first
    /// frame of each contact adds LastCollisionFactor to _collidedFactor, shakes the camera by that
    /// factor and opens 2 s of cancelled scoring. The countdown runs only while out of collision
    /// and clamps at 0.
    /// </summary>
    void CheckCollision()
    {
        if (_missionManager.MissionInfo.MissionType == eMission.drift || _missionManager.MissionInfo.MissionType == eMission.bills || _missionManager.MissionInfo.MissionType == eMission.velocity) return;

        if (_carController.InCollision)
        {
            if (!_carCollided)
            {
                _carCollided = true;
                _collidedFactor += _carController.LastCollisionFactor;
                float shakeFactor = _carController.LastCollisionFactor;
                _mainCamera.ShakeCamera(shakeFactor, shakeFactor, shakeFactor);
                _cancelledScoreTimer = 2;
            }
        }
        else
        {
            if (_carCollided)
            {
                _carCollided = false;
            }

            _cancelledScoreTimer -= Time.deltaTime;
            if (_cancelledScoreTimer < 0)
            {
                _cancelledScoreTimer = 0;
            }
        }
    }

    public void OnMessageReceived(string[] message)
    {
    }

    public String GetID()
    {
        throw new NotSupportedException();
    }

    public void onAdLoadClosed()
    {
        
    }

    /// <summary>
    /// The ad close callbacks continue the ending started in GameEnd.
    /// </summary>
    public void onAdWinClosed()
    {
        GameEndCallback();
    }
    
    public void onAdLoseClosed()
    {
        GameEndCallback();
    }

    public void onAdExitClosed()
    {
        
    }

    public void onAdRewardedClosed()
    {
        
    }

    /// <summary>
    /// This is an explicit interface implementation, so the unqualified call binds to Unity's
    /// Component.SendMessage and does not call itself. That method invokes the method with this
    /// name on this GameObject's components.
    /// </summary>
    void IMultiplayerSync.SendMessage(string message)
    {
        SendMessage(message);
    }
}
