/*
 * Persistent app root. The first instance survives scene loads and sets the frame rate and time
 * scale. At Start it records the session start time, finds the MissionManager, applies sound
 * settings and opens the menu scene. It also listens for ad events, returning to the menu when the
 * loading ad closes, and refreshes texts on resume.
 */
using BxLib.BxAds;
using DebugWrapper;
using System.Collections;
using UnityEngine;

public class Main : MonoBehaviour, BxLib.BxAds.IBXListener {
    private MissionManager _missionManager;
    public MissionManager MissionManager
    {
        get { return _missionManager; }
    }


    /// <summary>
    /// Serialized mode switches that other code reads through the properties; only GPG can be
    /// changed at run time.
    /// </summary>
    [SerializeField] 
    private bool _GPG = false;
    public bool GPG
    {
        get { return _GPG; }
        set { _GPG = value; }
    }

    [SerializeField] 
    private bool _StoreIAP = false;
    public bool StoreIAP
    {
        get
        {
            return _StoreIAP;
        }
    }

    [SerializeField] 
    private bool _ModoExtreme = false;
    public bool ModoExtreme
    {
        get
        {
            return _ModoExtreme;
        }
    }

    [SerializeField] 
    private bool _ModoRace = false;
    public bool ModoRace
    {
        get
        {
            return _ModoRace;
        }
    }

    #region singleton

    private static Main s_instance = null;

    public static Main Instance
    {
        get
        {
            return s_instance;
        }
    }


    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
            Initialize();
        }
        else
        {
            // A copy arriving with a later scene is destroyed, which keeps the first instance.
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        
        // This check keeps a destroyed duplicate from clearing the live instance.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    #endregion

    // Use this for initialization
    void Initialize()
    {
        // A time scale of 1 means normal speed, whatever value was set before.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        Configuration.Instance.InitGameTime = System.DateTime.Now;

        // MissionManager is looked up only once here, so a manager created later is not picked up.
        _missionManager = FindObjectOfType<MissionManager>();

        // Level 0 is the first entry in the project's quality list.
        QualitySettings.SetQualityLevel(0);

        SoundManager.Instance.SetSounds(Configuration.Instance.getSound(), Configuration.Instance.getMusic());

        GuiManager.Instance.LoadScene(eScene.SceneMenu);
    }

    IEnumerator ShowAd()
    {
        // Waits two seconds before telling the ad library that loading has finished.
        yield return new WaitForSeconds(2f);
        BxLib.BxAds.BxAds.GetInstance().OnLoaded();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// On resume, the language is re-applied and every LanguageText refreshes, so texts follow a
    /// system language change made while the app was away.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            Debug2.Log("Configuration.Instance.getLanguague() " + Configuration.Instance.getLanguague());
            Configuration.Instance.setLanguague(Configuration.Instance.getLanguague());
            foreach (LanguageText lt in FindObjectsOfType<LanguageText>())
            {
                lt.ChangeLanguage();
            }
        }
    }

    #region ads implements

    public void onAdLoadClosed()
    {
        GuiManager.Instance.LoadScene(eScene.SceneMenu);
    }

    public void onAdWinClosed()
    {
    }

    public void onAdLoseClosed()
    {
    }

    public void onAdExitClosed()
    {
    }

    public void onAdRewardedClosed()
    {
    }

    #endregion
}
