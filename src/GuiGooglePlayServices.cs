/*
 * Wraps GooglePlayServicesHandler calls for login, cloud save and load, leaderboards, achievements
 * and the rating prompt with GuiFondo backgrounds and GuiConfirm dialogs. A flow logs in first
 * when Logued is false. It hands one of its private methods to the handler or dialog as the
 * callback, so it runs as a chain of these methods, each removing the last dialog and adding the
 * next. The caller's LoginDelegate waits in a field until the chain reports back, then is invoked
 * and cleared so it fires at most once. Login and saved-game loading share one slot, saving and
 * rating a second, leaderboards a third.
 */
using UnityEngine;
using System;

public class GuiGooglePlayServices
{
    /// <summary>
    /// Created on first read of Instance and reused afterward.
    /// </summary>
    static GuiGooglePlayServices g_instance;

    /// <summary>
    /// Flags only stored for callers; nothing in this class reads them.
    /// </summary>
    bool _LoggedAtStart;
    bool _LoginAtExitFreeRide;

    /// <summary>
    /// Each pending slot holds one delegate; starting another flow that uses the same slot
    /// overwrites it.
    /// </summary>
    LoginDelegate _Ext_LoginCallback;
    LoginDelegate _Ext_SaveCallback;
    LoginDelegate _Ext_PrompLeaderboardCallback;

    public static GuiGooglePlayServices Instance
    {
        get
        {
            if (g_instance == null)
            {
                g_instance = new GuiGooglePlayServices();
            }
            return g_instance;
        }
    }
    public bool LoggedAtStart
    {
        get { return _LoggedAtStart; }
        set { _LoggedAtStart = value; }
    }
    public bool LoginAtExitFreeRide
    {
        get { return _LoginAtExitFreeRide; }
        set { _LoginAtExitFreeRide = value; }
    }
    /// <summary>
    /// GuiFondo stays up until loginCallback removes it when the handler answers.
    /// </summary>
    public void Login(LoginDelegate pCallback)
    {
        _Ext_LoginCallback = pCallback;
        GuiManager.Instance.AddGui("GuiFondo");
        GooglePlayServicesHandler.Instance.Login(loginCallback);
    }
    /// <summary>
    /// The delegate is nulled after the call so a later handler result cannot fire it again.
    /// </summary>
    void loginCallback(bool pValue)
    {
        GuiManager.Instance.DestroyGui("GuiFondo"); ;
        if (_Ext_LoginCallback != null)
        {
            _Ext_LoginCallback(true);
            _Ext_LoginCallback = null;
        }
    }
    /// <summary>
    /// If login fails, showSavedGames does nothing and no message appears.
    /// </summary>
    public void ShowSavedGames()
    {
        if (!GooglePlayServicesHandler.Instance.Logued)
            GooglePlayServicesHandler.Instance.Login(showSavedGames);
        else
        {
            showSavedGames(true);
        }
    }
    void showSavedGames(bool p)
    {
        if(p)
            GooglePlayServicesHandler.Instance.ShowSavedGames();
    }
    /// <summary>
    /// Marks the saved game as not loaded, then opens it directly or after login;
    /// openSavedGameCallback asks for confirmation before anything is downloaded.
    /// </summary>
    public void OpenSavedGame(LoginDelegate pCallback)
    {
        GuiManager.Instance.AddGui("GuiFondo");
        Configuration.Instance.setGPSSavedGameLoaded(false);
        _Ext_LoginCallback = pCallback;
        if (GooglePlayServicesHandler.Instance.Logued)
        {
            GooglePlayServicesHandler.Instance.OpenSavedGame(openSavedGameCallback);
        }
        else
        {
            GooglePlayServicesHandler.Instance.Login(OpenSavedGameFromLogin);
        }
    }
    /// <summary>
    /// On failure openSavedGameCallback is not reached, so the background is removed here before
    /// reporting.
    /// </summary>
    void OpenSavedGameFromLogin(bool pValue)
    {
        if (pValue)
        {
            GooglePlayServicesHandler.Instance.OpenSavedGame(openSavedGameCallback);
        }
        else
        {
            GuiManager.Instance.DestroyGui("GuiFondo");
            if (_Ext_LoginCallback != null)
            {
                _Ext_LoginCallback(pValue);
                _Ext_LoginCallback = null;
            }
        }
    }
    /// <summary>
    /// Ends both the OpenSavedGame path and the LoadSavedGame path, so it removes GuiFondo and the
    /// downloading GuiConfirm alike before showing anything.
    /// </summary>
    void openSavedGameCallback(bool pValue, TimeSpan pPlayedTime, string Description)
    {
        GuiManager.Instance.DestroyGui("GuiFondo");
        GuiManager.Instance.DestroyGui("GuiConfirm");
        if (pValue)
        {
            DateTime pSaveTime = DateTime.MinValue;
            string[] split = new string[]{"",""};
            string status="";            
            // Description is split on '|': for 'a|b', a is parsed as the save time and b becomes
            // the status; null or no '|' keeps DateTime.MinValue and an empty status, and fields
            // past the second are ignored.
            if (Description != null)
            {
                split = Description.Split('|');
                if (split.Length > 1)
                {
                    pSaveTime = Configuration.Instance.DateTimeParse(split[0]);
                    status = split[1];
                }
            }

            // mensaje pidiendo confirmacion           
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblCloudConfirmDownload", 26)+
                "\n\n"+ Configuration.Instance.DividirTexto(Configuration.Instance.DateTimeToString(pSaveTime),30)+"\n "+ Configuration.Instance.DividirTexto(status,30), confirmLoadSavedGame);
        }
        else
        {
            // The caller gets false immediately, while the notice is still on screen.
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblNotLoadedFromCloud", 25), null, true);
            if (_Ext_LoginCallback != null)
            {
                _Ext_LoginCallback(pValue);
                _Ext_LoginCallback = null;
            }
        }
    }
    /// <summary>
    /// Yes swaps in a buttonless downloading dialog and starts the load; no reports false. The
    /// loaded flag is set true after either answer.
    /// </summary>
    void confirmLoadSavedGame(bool pValue)
    {
            
        if (pValue)
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("lblDownloadingFromCloud", 15), true);
            GooglePlayServicesHandler.Instance.LoadSavedGame(loadSavedGameCallback);
        }
        else
        {
            if (_Ext_LoginCallback != null)
            {
                _Ext_LoginCallback(false);
                _Ext_LoginCallback = null;
            }
        }
        Configuration.Instance.setGPSSavedGameLoaded(true);
    }
    /// <summary>
    /// On success the notice's handler is reloadGame, which loads SceneMenu, and the caller's
    /// delegate is not invoked; on failure the caller gets false.
    /// </summary>
    void loadSavedGameCallback(bool pValue)
    {
            
        GuiManager.Instance.DestroyGui("GuiConfirm");
        if (pValue)
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblLoadedFromCloud", 15), reloadGame, true);
        }
        else
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblNotLoadedFromCloud", 15), null, true);
            if (_Ext_LoginCallback != null)
            {
                _Ext_LoginCallback(false);
                _Ext_LoginCallback = null;
            }
        }
    }
    void reloadGame(bool p)
    {
			DebugWrapper.Debug2.Log("GuiManager.Instance.LoadScene(eScene.SceneMenu);");
        GuiManager.Instance.LoadScene(eScene.SceneMenu);
    }
    /// <summary>
    /// Skips the login check and stores no callback, so a failure in openSavedGameCallback reports
    /// to whatever _Ext_LoginCallback already holds.
    /// </summary>
    public void LoadSavedGame()
    {
        GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("lblDownloadingFromCloud", 15), true);
        Configuration.Instance.setGPSSavedGameLoaded(false);
        GooglePlayServicesHandler.Instance.OpenSavedGame(openSavedGameCallback);
    }
    void LoadSavedGameCallback(bool pValue)
    {
        GuiManager.Instance.DestroyGui("GuiConfirm");
    }
    /// <summary>
    /// True once more than Common.cTimeGPSLogin hours have passed since the stored save time: with
    /// a 3-hour interval, a save at 08:00 gives true just after 11:00.
    /// </summary>
    public bool ShouldSaveTime()
    {
		return Configuration.Instance.getGPSLastSaveTime().AddHours(Common.cTimeGPSLogin) < DateTime.Now;
    }
    /// <summary>
    /// True when finished missions are a multiple of the BxAds int property
    /// FinishedMissionsGPGLogin: with 5, counts 0 and 10 give true and 12 gives false; a value of 0
    /// makes % throw DivideByZeroException.
    /// </summary>
    public bool ShouldSaveMissions()
	{
		return Configuration.Instance.getMissionsFinished() % BxLib.BxAds.BxAds.GetInstance().GetIntProperty("FinishedMissionsGPGLogin", Common.cFinishedMissionsGPSLogin) == 0;
    }
    /// <summary>
    /// Holds pCallback in the save slot; PrompSave2 runs directly or as the login callback.
    /// </summary>
    public void PrompSave(LoginDelegate pCallback)
    {
        GuiManager.Instance.AddGui("GuiFondo");
        _Ext_SaveCallback = pCallback;
        if (GooglePlayServicesHandler.Instance.Logued)
        {
            PrompSave2(true);
        }
        else
        {
            GooglePlayServicesHandler.Instance.Login(PrompSave2);
        }
    }
    /// <summary>
    /// Removes GuiFondo on both branches because both entry paths added it.
    /// </summary>
    void PrompSave2(bool pValue)
    {
        GuiManager.Instance.DestroyGui("GuiFondo");
        if (pValue)
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblCloudConfirmUpload", 20), PrompSaveCallback);
        }
        else
        {
            if (_Ext_SaveCallback != null)
            {
                _Ext_SaveCallback(pValue);
                _Ext_SaveCallback = null;
            }
        }
    }
    /// <summary>
    /// Yes starts the upload and shows a buttonless uploading dialog that SaveCallback removes; no
    /// reports false.
    /// </summary>
    void PrompSaveCallback(bool pValue)
    {
        if (pValue)
        {
            GooglePlayServicesHandler.Instance.Save(SaveCallback);
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("lblUploaingToCloud", 15), true);
        }
        else
        {
            if (_Ext_SaveCallback != null)
            {
                _Ext_SaveCallback(pValue);
                _Ext_SaveCallback = null;
            }
        }
    }
    /// <summary>
    /// Unlike the load chain, the caller is told pValue on success and failure alike.
    /// </summary>
    void SaveCallback(bool pValue)
    {
        GuiManager.Instance.DestroyGui("GuiConfirm");
        if (pValue)
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblSavedToCloud", 15), null, true);
        }
        else
        {
            GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
                Configuration.Instance.GetLanguageValue("lblNotSavedToCloud", 15), null, true);
        }
        if (_Ext_SaveCallback != null)
        {
            _Ext_SaveCallback(pValue);
            _Ext_SaveCallback = null;
        }
    }    

    #region leaderboards
    public void PrompLeaderboard(LoginDelegate pCallback)
    {
		_Ext_PrompLeaderboardCallback = pCallback;
        GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetValues(
				Configuration.Instance.GetLanguageValue("viewleaderboards_gps", 20), confirmLeaderboardCallback);
    }

	/// <summary>
	/// When not logged in, ShowLeaderboard becomes the login callback; no reports false.
	/// </summary>
	void confirmLeaderboardCallback(bool pValue)
    {
        if (pValue)
        {
            if (GooglePlayServicesHandler.Instance.Logued)
            {
				ShowLeaderboard(pValue);
            }
            else
            {
				GooglePlayServicesHandler.Instance.Login(ShowLeaderboard);
            }
        }
        else
        {
			if (_Ext_PrompLeaderboardCallback != null)
            {
				_Ext_PrompLeaderboardCallback(pValue);
				_Ext_PrompLeaderboardCallback = null;
            }
        }
    }
    /// <summary>
    /// Checks Logued rather than pValue, so it works both when called directly and as a login
    /// callback; reports true after asking the handler to show the board.
    /// </summary>
    public void ShowLeaderboard(bool pValue)
    {
        if (GooglePlayServicesHandler.Instance.Logued)
        {
            GooglePlayServicesHandler.Instance.ShowLeaderboard();
			ShowLeaderboardsCallback(true);
        }
        else
        {
			ShowLeaderboardsCallback(false);
        }
    }
	void ShowLeaderboardsCallback(bool pValue)
    {
		if (_Ext_PrompLeaderboardCallback != null)
        {
			_Ext_PrompLeaderboardCallback(pValue);
			_Ext_PrompLeaderboardCallback = null;
        }
    }

    
    #endregion

    #region achievements
    /// <summary>
    /// Same pattern for achievements, but ShowAchieventsCallback has an empty body, so nobody is
    /// notified.
    /// </summary>
    public void ShowAchievents(bool pValue)
    {
        if (GooglePlayServicesHandler.Instance.Logued)
        {
            GooglePlayServicesHandler.Instance.ShowAchievements();
			ShowAchieventsCallback(true);
        }
        else
        {
			ShowAchieventsCallback(false);
        }
    }

    void ShowAchieventsCallback(bool pValue)
    {
    }
    #endregion

    #region rate
    /// <summary>
    /// The BxAds int property enable_rate picks the UI: 0 opens the store page via OnRate only if
    /// pRedirect is set; 1 shows GuiRateGooglePlay after a positive rating, else GuiRate; any other
    /// value, such as 2, shows GuiRateGooglePlay. pCallback goes to the save slot and is not called
    /// here.
    /// </summary>
    public void PrompRate(LoginDelegate pCallback , bool pRedirect)
    {
        _Ext_SaveCallback = pCallback;
		int rate_enable = BxLib.BxAds.BxAds.GetInstance().GetIntProperty ("enable_rate", 0);
		if (rate_enable == 0) {
			if (pRedirect) {
				BxLib.BxAds.BxAds.GetInstance().OnRate("https://play.google.com/store/apps/details?id=com.solvedex.cardriving_t");					
			}
		}else if(rate_enable == 1) {			
			if (Configuration.Instance.getPositiveRated()) {
				GuiManager.Instance.AddGui ("GuiRateGooglePlay");
			} else {
				GuiManager.Instance.AddGui ("GuiRate");
			}
		} else {
			GuiManager.Instance.AddGui ("GuiRateGooglePlay");
		}
        
    }
    #endregion
}
