/*
 * Wraps Google Play Games sign-in, cloud saves, leaderboards and achievements behind a lazily
 * created object that survives scene loads. Login, Save, OpenSavedGame and LoadSavedGame each
 * store a caller callback, start a shared timeout coroutine and issue the platform request. The
 * _waiting flag decides whether the platform response or the timeout answers: whichever comes
 * first clears it and calls the stored callback once. A save is packed as a date string and two
 * length-prefixed byte blocks, and loading reads them back in that order before ProcessSavedData
 * applies them to the configuration and the store.
 */
using DebugWrapper;
using  GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class GooglePlayServicesHandler : MonoBehaviour
{
    [SerializeField] private bool _debug = false;
    /// <summary>
    /// Seconds a request may stay unanswered before its callback receives false.
    /// </summary>
    [SerializeField] private float _timeout = 15f;

    private bool _Editorlogued;
    private float _timer = 0f;
    /// <summary>
    /// Set while a request is pending and cleared by whichever comes first, the response handler or
    /// the timeout, so a late answer is ignored.
    /// </summary>
    private bool _waiting = false;

    private LoginDelegate _Ext_LoginCallback;

    private bool _autenticated = false;
    bool _initiated;

    private LoginDelegate _Ext_SaveCallback;
    public delegate void openSavedGameDelegate(bool pValue, TimeSpan pPlayedTime, string Description);
    private openSavedGameDelegate _Ext_openGameCallback;

    private LoginDelegate _Ext_loadCallback;

    /// <summary>
    /// Holds the cloud save as it is read back: played time and last save time come from the open
    /// step, and the two byte blocks come from the load step.
    /// </summary>
    public struct sSavedGameData
    {
        public TimeSpan PlayedTime;
        public System.DateTime LastSavedTime;
        public byte[] StoreData;
        public byte[] ConfigurationData;
    }

    sSavedGameData _savedGameData;

    static Action<bool> ha;
    static Action<bool> hb;
    static Action<bool> hc;

    #region singleton

    private static GooglePlayServicesHandler s_instance = null;

    public static GooglePlayServicesHandler Instance
    {
        get
        {
            // Adding the component runs its Awake at once, which registers it and marks the object
            // to survive scene loads.
            if (s_instance == null)
            {
                GameObject go = new GameObject("GPSHandler");
                go.AddComponent<GooglePlayServicesHandler>();
                s_instance = go.GetComponent<GooglePlayServicesHandler>();
            }
            return s_instance;
        }
    }


    void Awake()
    {
        // A second handler placed in a scene destroys itself, so only the first one stays.
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #endregion

    public bool Logued
    {
        get
        {
            // Reads the live platform state rather than _autenticated.
            return Social.localUser.authenticated;
        }
    }

    private void InitTimeout()
    {
        _timer = 0f;
        _waiting = true;
        // Stopping every coroutine leaves a single timer. Because that timer checks all stored
        // callbacks, a new request restarts the clock for any that are still pending.
        StopAllCoroutines();
        StartCoroutine(CheckTimeuot());
    }

    IEnumerator CheckTimeuot()
    {
        while (_waiting)
        {
            _timer += Time.deltaTime;
            if (_timer > _timeout) //there was an error, when waiting for login
            {
                // All stored callbacks fail together; the open-game callback gets
                // TimeSpan.MinValue and "error" instead of real data.
                if (_Ext_LoginCallback != null)
                {
                    _Ext_LoginCallback(false);
                    _Ext_LoginCallback = null;
                }
                if (_Ext_SaveCallback != null)
                {
                    _Ext_SaveCallback(false);
                    _Ext_SaveCallback = null;
                }
                if (_Ext_openGameCallback != null)
                {
                    _Ext_openGameCallback(false, TimeSpan.MinValue, "error");
                    _Ext_openGameCallback = null;
                }
                if (_Ext_loadCallback != null)
                {
                    _Ext_loadCallback(false);
                    _Ext_loadCallback = null;
                }
                _waiting = false;
            }
            yield return null;
        }
    }
    
    public void Login(LoginDelegate pCallback)
    {
        _Ext_LoginCallback = pCallback;
        InitTimeout();

        Autenticate();
    }

    void Autenticate()
    {
        if (_debug) Debug2.Log("Autenticate() handler");
        InitGPS();

       // The platform state is read on each call, so an already signed-in user does not see a new
       // prompt.
       _autenticated = Social.localUser.authenticated;
        if (!_autenticated)
        {
            // The flag is set before the request is sent and cleared again on failure.
            _autenticated = true;
            PlayGamesPlatform.Instance.Authenticate((success) =>
            {
                Debug.Log("aca respondio PlayGamesPlatform.Instance.Authenticate(");
                if (success)
                {
                    Debug.Log("Social.localUser.Authenticate()");

                    _Editorlogued = true;
                    // The stored canceled flag follows the outcome, and InitGame reads it to
                    // decide whether to try signing in at start.
                    Configuration.Instance.setGPSLoginCanceled(false);
                }
                else
                {
                    Debug.Log("Social.localUser.Authenticate() error");
                    _autenticated = false;
                    Configuration.Instance.setGPSLoginCanceled(true);
                }
                // If the timeout has already fired, the result is not passed on again.
                if (_waiting)
                {
                    _waiting = false;
                    if (_Ext_LoginCallback != null)
                    {
                        _Ext_LoginCallback(success);
                        _Ext_LoginCallback = null;
                    }
                }
            });
        }
        else if (_waiting && _Ext_LoginCallback != null)
        {
            // Already signed in: the caller hears success at once.
            _waiting = false;
            _Ext_LoginCallback(true);
            _Ext_LoginCallback = null;
        }
    }

    void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept)
    {
    }

    public void InitGPS()
    {

        // The platform is configured, with saved games enabled, and activated only once per
        // handler.
        if (!_initiated)
        {
            _initiated = true;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
        }
    }

    public void SignIn(Action<bool> callback)
    {
        if (_debug) Debug2.Log(" SignIn (sin codigo)");
    }

    public void SingOut()
    {
        if (_debug) Debug2.Log("SingOut()");
        // Marks login as canceled so later starts skip the automatic sign-in.
        Configuration.Instance.setGPSLoginCanceled(true);
        _Editorlogued = false;
        _autenticated = false;
        PlayGamesPlatform.Instance.SignOut();
    }

    public void Save(LoginDelegate pCallback)
    {
        _Ext_SaveCallback = pCallback;
        InitTimeout();

        if (_debug) Debug2.Log("Save handler");

        byte[] store = MyStore.Instance.getByteSave();
        byte[] conf = Configuration.Instance.getByteSave();

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        DateTime t = DateTime.Now;
        string dt = Configuration.Instance.DateTimeUnParse(t);

        // The description keeps the date before a '|' so that openSavedGameCallback can read it
        // back from the slot metadata.
        string description = dt + "|" + SystemInfo.deviceModel; // Date and Device Model;
        // The layout is the date string, then the store length and bytes, then the configuration
        // length and bytes; loadCallback must read them in the same order.
        bw.Write(dt);
        bw.Write(store.Length);
        bw.Write(store);
        bw.Write(conf.Length);
        bw.Write(conf);

        bw.Flush();
        bw.Close();

        // Total played time is refreshed before it is read, so the cloud slot carries the current
        // figure.
        Configuration.Instance.UpdateTotalPlayedTime();
        TimeSpan time = Configuration.Instance.getTotalPlayedTime();
        // When the user is not signed in, no request is sent and the caller only hears false once
        // the timeout runs out.
        if (Logued)
            Cloud.Instance.SaveGame(ms.ToArray(), time, description, saveCallback);
    }

    void saveCallback(bool pValue)
    {
        if (_waiting)
        {
            _waiting = false;
            if (pValue)
            {
                // A successful save records the local time as the last save time.
                Configuration.Instance.setGPSLastSaveTime(System.DateTime.Now);
                if (_debug) Debug2.Log("Game Saved");
            }
            else
            {
                if (_debug) Debug2.Log("Game Save error");
            }

            if (_Ext_SaveCallback != null)
            {
                _Ext_SaveCallback(pValue);
                _Ext_SaveCallback = null;
            }
        }
    }

    public void OpenSavedGame(openSavedGameDelegate pOpenSavedGamecallback)
    {
        InitTimeout();
        _Ext_openGameCallback = pOpenSavedGamecallback;
        Cloud.Instance.OpenSavedGame(openSavedGameCallback);
    }

    void openSavedGameCallback(bool pValue,TimeSpan pPlayedTime,string pDescription)
    {
        if (_waiting)
        {
            _waiting = false;
            _savedGameData.PlayedTime = pPlayedTime;
            if (pValue)
            {
                if (pDescription != null)
                {
                    // Only the date part before the first '|' is parsed, matching how Save builds
                    // the description.
                    _savedGameData.LastSavedTime = Configuration.Instance.DateTimeParse(pDescription.Split('|')[0]);
                }
                else
                {
                    _savedGameData.LastSavedTime = DateTime.MinValue;
                 }

                // A missing date turns a successful open into a failure, so the caller receives
                // false even though the slot opened.
                if (_savedGameData.LastSavedTime == DateTime.MinValue)
                {
                    pValue = false;
                }

                if (_debug) Debug2.Log("openSavedGameCallback handler true");
            }
            else
            {
                if (_debug) Debug2.Log("openSavedGameCallback handler false");
            }

            if (_Ext_openGameCallback != null)
            {
                _Ext_openGameCallback(pValue,pPlayedTime,pDescription);
                _Ext_openGameCallback = null;
            }
        }
    }

    public void LoadSavedGame(LoginDelegate pCallback)
    {
        _Ext_loadCallback = pCallback;
        InitTimeout();

        if (Logued)
        {
            Cloud.Instance.LoadGameData(loadCallback);
        }
    }

    void loadCallback(byte[] pArray)
    {
        if (_debug) Debug2.Log("loadCallback handler");

        if (_waiting)
        {
            _waiting = false;

            // A null or empty payload counts as a failed load.
            if (pArray != null && pArray.Length > 0)
            {
                MemoryStream ms = new MemoryStream(pArray);
                BinaryReader br = new BinaryReader(ms);

                string date = br.ReadString();

                DateTime dt = Configuration.Instance.DateTimeParse(date);

                // Fields are read in the order Save wrote them, and the byte blocks are stored in
                // _savedGameData next to the times set by openSavedGameCallback.
                int count = br.ReadInt32();
                _savedGameData.StoreData = br.ReadBytes(count);
                count = br.ReadInt32();
                _savedGameData.ConfigurationData = br.ReadBytes(count);

                // ProcessSavedData uses the times set by a preceding OpenSavedGame call, so that
                // call is expected to run first.
                ProcessSavedData(_savedGameData);

                if (_Ext_loadCallback != null)
                {
                    _Ext_loadCallback(true);
                    _Ext_loadCallback = null;
                }
            }
            else
            {
                if (_Ext_loadCallback != null)
                {
                    _Ext_loadCallback(false);
                    _Ext_loadCallback = null;
                }
            }
        }
    }

    public void ProcessSavedData(sSavedGameData pSavedGameData)
    {
        // Device-side choices (sound, music, rating, language, controls and tutorial progress) are
        // captured before the resets and written back after them.
        bool isMusic = Configuration.Instance.getMusic();
        bool isSound = Configuration.Instance.getSound();
        bool isRated = Configuration.Instance.getRated();

        eLanguague language = Configuration.Instance.getLanguague();

        //always load controls
        eControls controls = Configuration.Instance.getControls();
        eControlSide controlSide = Configuration.Instance.getControlSide();
        int controlChanged = Configuration.Instance.GetControlsChanged();

        bool restarTutorialShowed = Configuration.Instance.GetTutorialRestartMissionShowed();
        eTutorialState tutorialState = Configuration.Instance.GetTutorialState();
        int restartMissionTutorialId = Configuration.Instance.GetTutorialRestartedMission(); ;
        bool controlSelection = Configuration.Instance.GetControlSelectionShowed();

        Configuration.Instance.ResetMissions();
        Configuration.Instance.ResetCars();

        Configuration.Instance.setGPSLastSaveTime(pSavedGameData.LastSavedTime);

        Configuration.Instance.setTotalPlayedTime(pSavedGameData.PlayedTime);
        Configuration.Instance.setGPSSavedGameLoaded(true);

        Configuration.Instance.setMusic(isMusic);
        Configuration.Instance.setSound(isSound);
        Configuration.Instance.setRated(isRated);
        Configuration.Instance.setLanguague(language);

        //always save controls
        Configuration.Instance.setControls(controls);      
        Configuration.Instance.setControlSide(controlSide);
        Configuration.Instance.SetControlsChanged(controlChanged);

        if (restarTutorialShowed) Configuration.Instance.SetTutorialRestartMissionShowed();
        Configuration.Instance.SetTutorialState(tutorialState);
        if (restartMissionTutorialId > 0) Configuration.Instance.SetTutorialRestartedMission();
        if (controlSelection) Configuration.Instance.SetControlSelectionShowed();


        // The cloud configuration bytes are applied after the local choices are restored, and
        // mission states are then reloaded.
        Configuration.Instance.setByteSave(pSavedGameData.ConfigurationData);


        Main.Instance.MissionManager.LoadStates();

        // The store is cleared, the cloud store data is applied, and the result is saved locally.
        // An owned "removeads" product also tells the ad library that the purchase is complete.
        MyStore.Instance.Reset();

        MyStore.Instance.setByte(pSavedGameData.StoreData);
        
        if (MyStore.Instance.FindProduct("removeads").IsBought())
            BxLib.BxAds.BxAds.GetInstance().OnPurchaseCompleted();

        MyStore.Instance.SaveStorage();
    }

    public void ShowSavedGames()
    {
        Cloud.Instance.ShowSavedGames();
        Debug2.Log("ShowSavedGames");
    }

    public void ReportScore(long score, string id)
    {
        // Scores and achievement progress are sent without checking the outcome.
        Social.ReportScore(score, id, (bool success) =>
        {
        });
    }

    public void ShowLeaderboard()
    {
        if (_debug) Debug2.Log("ShowLeaderboard");
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        if (_debug) Debug2.Log("ShowAchievements");
        Social.ShowAchievementsUI();
    }


    public void UnlockingAchievement(string id)
    {
        if (_debug) Debug2.Log("UnlockingAchievement " + id);
        // A progress of 100 unlocks the achievement outright.
        Social.ReportProgress(id, 100.0f, (bool success) =>
        {
        });
    }

    public void IncrementAchievement(string id, int progress)
    {
        if (_debug) Debug2.Log("IncrementAchievement");
        // This adds steps to an incremental achievement rather than setting a percentage.
        PlayGamesPlatform.Instance.IncrementAchievement(id, progress, (bool success) =>
        {
        });
    }


}
