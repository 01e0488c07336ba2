/*
 * Keeps the game's settings and progress in Unity PlayerPrefs behind one lazily created
 * Configuration instance, and converts the saved progress to and from a byte array. Most getters
 * and setters read or write a single PlayerPrefs key straight away. Sound, music and the culture
 * used for formatting are also cached in fields. Mission progress is stored under keys built from
 * the mission type and number. getByteSave gathers non-zero mission and car values into tagged
 * strings and hands them to ConfigurationSerializer. setByteSave goes the other way and writes the
 * decoded pairs back into PlayerPrefs.
 */
using System.Collections.Generic;
using BxLib.BxAds;
using System.Linq;
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Most members go straight to PlayerPrefs on every call, so a value written through one member is
/// visible at once through any other. The exceptions are the session fields, which start empty for
/// each process.
/// </summary>
public class Configuration
{
    /// <summary>
    /// Backing field for Instance. It is created on first access and is never replaced afterwards.
    /// </summary>
    static private Configuration g_instance;

    // lo deje paa poder salvar los dpesos del auto
    private CarConfigurations _car;
    /// <summary>
    /// Start of the current play interval. UpdateTotalPlayedTime measures from it and then moves it
    /// forward.
    /// </summary>
    private DateTime _InitGameTime;
    private float _InGameTime;
    private float _InGameFreerideTime;

    private bool _isFallInWather;

    //Listado de misiones al azar
    private int _randomMissionArriveNumber;
    private int _randomMissionParkNumber;
    private int _randomMissionCheckpointNumber;
    private int _randomMissionTruckNumber;
    private int _randomMissionRaceNumber;

    /// <summary>
    /// Maps each language to the culture name used for number and date formatting. eLanguague.Max
    /// has no entry.
    /// </summary>
    private static readonly IDictionary<eLanguague, string> dictionary;
    /// <summary>
    /// Scratch buffer that getByteSave clears and refills on each call. Entries are added with Add,
    /// so a key repeated within one pass would throw.
    /// </summary>
    private Dictionary<string,string> keyList = new Dictionary<string, string>();

    /// <summary>
    /// Sound and music start from their stored flags, and a missing key counts as on (default 1).
    /// After this, the fields are the source of truth and each change is written back.
    /// </summary>
    public Configuration()
    {
        _sound = (PlayerPrefs.GetInt("Sound", 1)==1)?true:false;
        _music = (PlayerPrefs.GetInt("Music", 1)==1)?true:false;
        
        _car = new CarConfigurations();
    }
    static Configuration()
    {
        dictionary = new Dictionary<eLanguague, string>
        {
            {eLanguague.En, "en-US"},
            {eLanguague.Es, "es-ES"},
            {eLanguague.Pt, "pt-BR"},
            {eLanguague.Ru, "ru-RU"},
            {eLanguague.Fr, "fr-FR"},
            {eLanguague.It, "it-IT"},
            {eLanguague.De, "de-DE"}
        };
    }
    /// <summary>
    /// Every caller shares one object, so the cached sound, music and culture state is common to
    /// all of them.
    /// </summary>
    static public Configuration Instance
    {
        get
        {
            if( g_instance==null )
            {
                g_instance = new Configuration();
            }
            return g_instance;
        }
    }
    
    public CarConfigurations Car
    {
        get { return _car;}
    }
    
    public DateTime InitGameTime
    {
        get { return _InitGameTime; }
        set { _InitGameTime = value; }
    }
    
    public float InGameTime
    {
        get { return _InGameTime; }
        set { _InGameTime = value; }
    }
    
    public float InGameFreerideTime
    {
        get { return _InGameFreerideTime; }
        set { _InGameFreerideTime = value; }
    }

	public bool IsFallInWater
	{
		get { return _isFallInWather; }
		set { _isFallInWather = value; }
	}


    /// <summary>
    /// Wipes every PlayerPrefs key, including settings as well as progress, and resets the store.
    /// Debug.Break then pauses the player when running in the editor.
    /// </summary>
    public void resetGame()
    {
        PlayerPrefs.DeleteAll();
        MyStore.Instance.Reset();

        Debug.LogError("********************   RESET GAME   ********************");
        Debug.Break();
    }
    /// <summary>
    /// Expects a MissionManager in the loaded scene. The loop runs from 0 up to and including
    /// GetMaxMissionNumber, the same bounds addMissionKeys uses.
    /// </summary>
    public void ResetMissions()
    {
        MissionManager mm = UnityEngine.Object.FindObjectOfType<MissionManager>();
        foreach (eMission m in System.Enum.GetValues(typeof(eMission)))
            for (int i = 0; i <= mm.GetMaxMissionNumber(m); i++)
            {
                PlayerPrefs.DeleteKey(generateStateKey(m, i));
                PlayerPrefs.DeleteKey(generatePrizeKey(m, i));
                PlayerPrefs.DeleteKey(generateTimeKey(m, i));
            }
    }

    public void ResetCars()
    {

    }
    #region Mission Save & Load
    /// <summary>
    /// Key scheme is "M" + mission enum value + "N" + number + a suffix: S for state, P for prize,
    /// T for time. For example, a mission whose enum value is 2 and number 5 gives "M2N5S", "M2N5P"
    /// and "M2N5T".
    /// </summary>
    private string generateStateKey(  eMission pMission, int pNumber  )
    {
        return "M" + (int)pMission + "N" + pNumber + "S";
    }
    private string generatePrizeKey(  eMission pMission, int pNumber  )
    {
        return "M" + (int)pMission + "N" + pNumber + "P";
    }
    private string generateTimeKey(eMission pMission, int pNumber)
    {
        return "M" + (int)pMission + "N" + pNumber + "T";
    }

    /// <summary>
    /// A mission never stored reads as state 0.
    /// </summary>
    public eMissionState getMissionState(eMission pMission, int pNumber)
    {  
        return (eMissionState)PlayerPrefs.GetInt(generateStateKey(pMission, pNumber), 0);
    }
    public void setMissionState(eMission pMission, int pNumber, eMissionState pState)
    {
        PlayerPrefs.SetInt(generateStateKey(pMission, pNumber), (int)pState);
    }

    public ePrize getMissionPrize(eMission pMission, int pNumber)
    {
        return (ePrize)PlayerPrefs.GetInt(generatePrizeKey(pMission, pNumber), 0);
    }
    /// <summary>
    /// Keeps the lowest prize value ever reported, so a later result with a higher number never
    /// replaces a better one.
    /// </summary>
    public void setMissionPrize(eMission pMission, int pNumber, ePrize pPrize)
    {
        // The comparison uses a default of 10 while getMissionPrize uses 0, so the first report
        // below 10 is always stored. For example, with stored 3, a new 1 is written and a new 5 is
        // ignored.
        if ((int)pPrize < PlayerPrefs.GetInt(generatePrizeKey(pMission, pNumber), 10))
        {  
        PlayerPrefs.SetInt(generatePrizeKey(pMission, pNumber), (int)pPrize);   
        }
    }
 
    public float getMissionTime(eMission pMission, int pNumber)
    {
        return PlayerPrefs.GetFloat(generateTimeKey(pMission, pNumber), 0f);    
    }
    public void setMissionTime(eMission pMission, int pNumber, float pTime)
    {
        PlayerPrefs.SetFloat(generateTimeKey(pMission, pNumber), pTime);
    }

    public int getMissionsFinished()
    {
        return PlayerPrefs.GetInt("MissionsFinished", 0); 
    }
    public void setMissionsFinished(int pNumber)
    {
        PlayerPrefs.SetInt("MissionsFinished", pNumber);
    }

    /// <summary>
    /// Mission types not listed in the switch are ignored here, and getRandomMissionNumber returns
    /// 0 for them.
    /// </summary>
    public void setRandomMissionNumber(eMission pMission, int pNumber)
    {
        switch (pMission)
        {
            case eMission.park: _randomMissionParkNumber = pNumber; break;
            case eMission.checkpoints: _randomMissionCheckpointNumber = pNumber; break;
            case eMission.arrive: _randomMissionArriveNumber = pNumber; break;
            case eMission.truck: _randomMissionTruckNumber = pNumber; break;
            case eMission.race: _randomMissionRaceNumber = pNumber; break;
        }
    }
    public int getRandomMissionNumber(eMission pMission)
    {
        switch (pMission)
        {
            case eMission.park: return _randomMissionParkNumber;
            case eMission.checkpoints: return _randomMissionCheckpointNumber;
            case eMission.arrive: return _randomMissionArriveNumber;
            case eMission.truck: return _randomMissionTruckNumber;
            case eMission.race: return _randomMissionRaceNumber;
        }
        return 0;
    }
    #endregion

	#region Languague

    public eLanguague getLanguague()
    {

        // -1 means no language was ever chosen. In that case nothing is stored, and the device or
        // app language is checked again on every call.
        int index = PlayerPrefs.GetInt(Common.keyLanguague, -1);
        if (index == -1)
        {
            eLanguague def = eLanguague.En;
            // Takes the first two letters of the application language, upper-cased, so "pt-BR"
            // becomes "PT". It expects at least two characters, and any code not in the switch
            // falls back to En.
            string lang = BxAds.GetInstance().GetApplicationLanguage().Substring(0,2).ToUpper();
            switch (lang)
            {
            case "EN":
                def = eLanguague.En;
                break;
            case "ES":
                def = eLanguague.Es;
                break;
            case "PT":
                def = eLanguague.Pt;
                break;
            case "RU":
                def = eLanguague.Ru;
                break;
            case "IT":
                def = eLanguague.It;
                break;
            case "FR":
                def = eLanguague.Fr;
                break;
            case "DE":
                def = eLanguague.De;
                break;
            }
            return def;
        }
        
		return (eLanguague)index;
	}
    public void setLanguague(eLanguague pType)
	{
        // Max is treated as out of range and replaced with En before storing.
        if (pType == eLanguague.Max)
        {
            pType = eLanguague.En;
        }

        PlayerPrefs.SetInt(Common.keyLanguague, (int)pType);

        // The language is stored before the culture is rebuilt, because getLanguageSTR reads it
        // back through getLanguague.
        BxAds.GetInstance().SetApplicationLanguage( pType.ToString() );
        
        // Replaces the cached culture, so later NumberToString and DateTimeToString calls use the
        // new language at once.
        _cultureInfo = CultureInfo.CreateSpecificCulture( getLanguageSTR() );
	}
    private string getLanguageSTR()
    {
        return dictionary[getLanguague()];
    }


    private System.Globalization.CultureInfo _cultureInfo;
    public string NumberToString(int number, int decimales)
    {
        return NumberToString((float)number, decimales);
    }
    /// <summary>
    /// The culture is created lazily on first use from the current language. The int overload has
    /// no default for decimales and forwards here.
    /// </summary>
    public string NumberToString(float number, int decimales = 0)
    {
        if (null == _cultureInfo) _cultureInfo = CultureInfo.CreateSpecificCulture( getLanguageSTR() );
        // The "N" format adds group separators and exactly decimales digits. For example, 1234.5f
        // with 1 decimal gives "1,234.5" under en-US and "1.234,5" under de-DE.
        return number.ToString( "N" + decimales, _cultureInfo );
    }
    public string DateTimeToString(DateTime number)
    {
        if (null == _cultureInfo) _cultureInfo = CultureInfo.CreateSpecificCulture(getLanguageSTR());
        // "g" is the culture's short date plus short time pattern, so seconds are not shown.
        return number.ToString("g", _cultureInfo );
    }
	#endregion

    #region Controls

    public eControls getControls()
    {
        // With no stored choice, Arrows is returned, but setControls maps Max to SteeringWheel
        // instead.
        return (eControls)PlayerPrefs.GetInt(Common.keyControls, (int)eControls.Arrows);    
    }
    public void setControls(eControls pType)
    {
        if (pType == eControls.Max)
        {
            pType = eControls.SteeringWheel;
        }
        PlayerPrefs.SetInt(Common.keyControls, (int)pType);
    }

    public eControlSide getControlSide()
    {
        // Side 0 is returned when nothing is stored. Max is mapped to Left on write.
        return (eControlSide)PlayerPrefs.GetInt(Common.keyControlSide, 0);
    } 
    public void setControlSide(eControlSide pType)
    {
        if (pType == eControlSide.Max)
        {
            pType = eControlSide.Left;
        }
        PlayerPrefs.SetInt(Common.keyControlSide, (int)pType);
    }

    public void SetControlsChanged(int state)
    {
        PlayerPrefs.SetInt("ControlsChangedinGuicontrols", state);
    }

    public int GetControlsChanged()
    {
        return PlayerPrefs.GetInt("ControlsChangedinGuicontrols", 0);
    }
    #endregion

	#region Sound & Music
    bool _sound;
    /// <summary>
    /// Toggles from the cached flag rather than PlayerPrefs and persists the new value as 1 or 0.
    /// </summary>
    public bool changeSound()
	{
        _sound = !getSound();
        PlayerPrefs.SetInt("Sound", (_sound?1:0));

		return _sound;
	}
    public bool getSound()
    {
        return _sound;
    }
    public void setSound(bool p)
    {
        _sound = p;
        PlayerPrefs.SetInt("Sound", (_sound ? 1 : 0));
		}

    private bool _music;
	public bool changeMusic()
	{
        _music = !getMusic();
        PlayerPrefs.SetInt("Music", (_music ? 1 : 0));
		
		return _music;
	}
    public bool getMusic()
    {
        return _music;
    }

    public void setMusic(bool p)
    {
        _music = p;
        PlayerPrefs.SetInt("Music", (_music ? 1 : 0));
    }
    #endregion
	#region Tutorial

    public void SetTutorialRestartMissionShowed()
    {
        PlayerPrefs.SetInt("tutorialStateRestart", 1);
    }
    public bool GetTutorialRestartMissionShowed()
    {
        return (PlayerPrefs.GetInt("tutorialStateRestart", 0)==1)?true:false;
    }
    
    public void SetTutorialState(eTutorialState pState)
    {
        PlayerPrefs.SetInt("tutorialState", (int)pState);
    }

    public eTutorialState GetTutorialState()
    {
        return (eTutorialState)PlayerPrefs.GetInt("tutorialState", 0);
    }

    public void SetTutorialRestartedMission()
    {
        // Counter of mission restarts during the tutorial. It is read and reported by
        // SetTutorialSkiped.
        int restartedMissions = PlayerPrefs.GetInt("tutorialRestartedMission", 0);
        restartedMissions++;

        PlayerPrefs.SetInt("tutorialRestartedMission", restartedMissions);
    }

    public int GetTutorialRestartedMission()
    {
        int restartedMissions = PlayerPrefs.GetInt("tutorialRestartedMission", 0);

        return restartedMissions;
    }

    public void SetTutorialSkiped(eTutorialState state)
    {
        // The tutorial is marked finished first, whatever state it was closed in.
        SetTutorialState(eTutorialState.tutorialFinished);

        // States without a case keep an empty action but are still reported, unless the state is
        // tutorialFinished.
        string action = string.Empty;

        switch (state)
        {
            case eTutorialState.cashbuycar:
                action = "Closed_On_Cashbuycar";
                break;
            case eTutorialState.buycar:
                action = "Closed_On_Buycar";
                break;
            case eTutorialState.goselectmission:
                action = "Closed_On_Goselectmission";
                break;
            case eTutorialState.godrive:
                action = "Closed_On_Godrive";
                break;
            case eTutorialState.missioncomplete:
                action = "Closed_On_Missioncomplete";
                break;
            case eTutorialState.missionfailed:
                action = "Closed_On_Missionfailed";
                break;
            case eTutorialState.gogarage:
                action = "Closed_On_Gogarage";
                break;
            case eTutorialState.buyupgrade:
                action = "Closed_On_Buyupgrade";
                break;
            case eTutorialState.goHome:
                action = "Closed_On_GoHome";
                break;
            case eTutorialState.readytoplay:
                action = "Closed_On_Readytoplay";
                break;
        }

        if (state != eTutorialState.tutorialFinished)
        {
            BxAds.GetInstance().SaveEvent("GuiTutorial", "Tutorial_Closed", action, "N/A" );
        }

        // The retry count is reported separately, and only when at least one restart happened.
        int restartedMissions = GetTutorialRestartedMission();
        if (restartedMissions > 0)
        {
            BxAds.GetInstance().SaveEvent("GuiTutorial", "Tutorial_Difficulty", "Retries", "N/A", restartedMissions );
        }
    }
    /// <summary>
    ///   <para>Para saber si hay que mostrar la pantalla de seleccion de controles del juego</para>
    /// </summary>
    public void SetControlSelectionShowed()
    {
        PlayerPrefs.SetInt("controlsSelectionShowed", 1);
    }
    public bool GetControlSelectionShowed()
    {
        return (PlayerPrefs.GetInt("controlsSelectionShowed", 0)==1)?true:false;
    }
	#endregion

	#region bx.score

    public int getScore()
    {
        string scoreKey = "Score";
        return PlayerPrefs.GetInt(scoreKey, 0);

    }
    /// <summary>
    /// Adds to the stored total rather than replacing it. reportDistance accumulates the same way
    /// under "Distance".
    /// </summary>
    public void reportScore(int pScore)
    {
        string scoreKey = "Score";
        PlayerPrefs.SetInt(scoreKey, PlayerPrefs.GetInt(scoreKey, 0) + pScore);

    }

    
    public int getDistance()
    {
        string distanceKey = "Distance";
        return PlayerPrefs.GetInt(distanceKey, 0);

    }
    public void reportDistance(int pScore)
    {
        string distanceKey = "Distance";
        PlayerPrefs.SetInt(distanceKey, PlayerPrefs.GetInt(distanceKey, 0) + pScore);

    }

	/// <summary>
	/// Wraps text at spaces so each line roughly fits pDivisor characters. Text no longer than
	/// pDivisor, or a pDivisor of 0 or less, is returned unchanged.
	/// </summary>
	public string DividirTexto(string _pal, int pDivisor)
	{
		string newString =  string.Empty;

		string palabra = _pal;

		if(palabra.Length > pDivisor && pDivisor > 0)
		{
			float porPedazos = palabra.Length/pDivisor;
			int contChar = 0;

			string[] segmentos =  palabra.Split(' ');

			int contDivisor = 1;

			foreach(string seg in segmentos)
			{
				contChar = newString.Length;
				contChar += seg.Length;
				
				// The running length includes earlier newlines and spaces, but not the space
				// before this word, and it is compared against pDivisor times the current line
				// count.
				if(contChar < (pDivisor * contDivisor)) 
				{

					if(newString == string.Empty) 
                        newString = seg;
					else newString += " " + seg;
				}
				else
				{
					// A word that does not fit starts a new line, even if it is longer than
					// pDivisor. For example, "uno dos tres cuatro" with 8 gives "uno
					// dos\ntres\ncuatro": tres makes 11, which is not below 8, and cuatro makes
					// 18, which is not below 16.
					contDivisor++;
					newString += "\n" + seg;
				}
				
			}
			
		
			palabra = newString;
		}

		

		return palabra;
	}

    public string GetLanguageValue(string id)
    {
        return GetLanguageValue(id, 0);
    }
    /// <summary>
    /// Looks the text up through BxAds and then wraps it. The one-argument overload passes 0, which
    /// leaves the text unwrapped.
    /// </summary>
    public string GetLanguageValue(string id, int pDivisor)
	{
        return DividirTexto( BxAds.GetInstance().GetLanguageValue(id),pDivisor );
	}

    public void BXSaveEvent(string aScreen, string aCategory, string aAction, string aLabel, int aValue)
    {
        BxAds.GetInstance().SaveEvent(aScreen, aCategory, aAction, aLabel, aValue);
    }
    public void BXSaveEvent(string aScreen, string aCategory, string aAction, string aLabel)
    {
        BxAds.GetInstance().SaveEvent(aScreen, aCategory, aAction, aLabel);
    }

    bool _ratedInSession;
    /// <summary>
    ///   <para>Si el usuario califico la aplicacion como positiva o negativa en la sesion actual.</para>
    /// </summary>
	public bool RatedInSession
	{
		get
		{
			return _ratedInSession;
		}
		set
		{
			_ratedInSession = value;
		}
	}
    
    /// <summary>
    ///   <para>Verifica si el usuario ya califico la aplicacion.</para>
    /// </summary>
    public bool getRated()
	{
		return PlayerPrefs.GetInt("Rated", 0) == 1;
	}

    /// <summary>
    ///   <para>Setea si el usuario ya califico la aplicacion.</para>
    /// </summary>
	public void setRated(bool pValue)
	{
		PlayerPrefs.SetInt("Rated", pValue ? 1 : 0);
	}

    /// <summary>
    ///   <para>Verifica si el usuario ya califico la aplicacion en forma positiva.</para>
    /// </summary>
	public bool getPositiveRated()
	{
		return PlayerPrefs.GetInt("PositiveRated", 0) == 1;
	}

    /// <summary>
    ///   <para>Setea si el usuario ya califico la aplicacion en forma positiva.</para>
    /// </summary>
	public void setPositiveRated(bool pValue)
	{
		PlayerPrefs.SetInt("PositiveRated", pValue ? 1 : 0);
	}

    private bool _freeRidePlayed;

    /// <summary>
    ///   <para>Si el usuario jugo el modo FreeRide en la sesion actual.</para>
    /// </summary>
	public bool FreeRidePlayed
	{
		get
		{
			return _freeRidePlayed;
		}
		set
		{
			_freeRidePlayed = value;
		}
	}

    private bool _showRate;
    
    /// <summary>
    ///   <para>Setea si hay que mostrar la encuesta de calificacion de la aplicacion.</para>
    /// </summary>
	public void setShowRate(bool pValue)
	{
		_showRate = pValue;
	}

    /// <summary>
    ///   <para>Verifica si hay que mostrar la encuesta de calificacion de la aplicacion.</para>
    /// </summary>
    public bool getShowRate()
    {
        // Shows the rating prompt if it was requested or free ride was played, but never twice in
        // a session once RatedInSession is set.
        if (_showRate || FreeRidePlayed)
        {
            if (!RatedInSession)
            {
                return true;
            }
        }
        return false;
    }

	//gpg game sync
	public bool getGPSSavedGameLoaded()
	{
		return PlayerPrefs.GetInt("GPSGameLoaded", 0) == 1;
	}
	public void setGPSSavedGameLoaded(bool pValue)
	{
		PlayerPrefs.SetInt("GPSGameLoaded", pValue ? 1 : 0);
	}
	public bool getGPSLoginCanceled()
	{
		return PlayerPrefs.GetInt("GPSLoginCanceled", 0) == 1;
	}
	public void setGPSLoginCanceled(bool pValue)
	{
		PlayerPrefs.SetInt("GPSLoginCanceled", pValue ? 1 : 0);
	}

    public System.DateTime DateTimeParse(string sTime)
	{
		// Only the 12-character yyyyMMddHHmm form is parsed, with seconds set to 0. Any other
		// length, including an empty string, gives DateTime.MinValue.
		if (sTime.Length == 12)
		{
			return new System.DateTime(int.Parse(sTime.Substring(0,4)), int.Parse(sTime.Substring(4,2)), int.Parse(sTime.Substring(6,2)),int.Parse(sTime.Substring(8,2)),int.Parse(sTime.Substring(10,2)),0);
		}
		else
		{
			return System.DateTime.MinValue;
		}
	}

	public string DateTimeUnParse(System.DateTime date)
	{
		// Inverse of DateTimeParse. It zero-pads each part so the result is always 12 characters
		// for four-digit years, and it drops the seconds.
		return date.Year.ToString("d4") + date.Month.ToString("d2") + date.Day.ToString("d2") + date.Hour.ToString("d2") + date.Minute.ToString("d2");
	}

	public System.DateTime getGPSLastSaveTime()
	{
		// A missing key reads as empty, which DateTimeParse turns into DateTime.MinValue.
		string savedTime = PlayerPrefs.GetString(Common.keyLastGGPSSave, string.Empty);
		System.DateTime lastTime = DateTimeParse(savedTime);

		return lastTime;
	}
	public void  setGPSLastSaveTime(System.DateTime date)
	{
		string lastTime = DateTimeUnParse(date);
		PlayerPrefs.SetString(Common.keyLastGGPSSave, lastTime);
	}

	public System.TimeSpan getTotalPlayedTime()
	{
		// A missing key defaults to a zero TimeSpan's text, so the parse succeeds and returns
		// zero.
		string timePlayed = PlayerPrefs.GetString(Common.keyGPSPlayedTime, new System.TimeSpan().ToString());
		System.TimeSpan time = System.TimeSpan.Parse(timePlayed);

		return time;
	}
	public void UpdateTotalPlayedTime()
	{
		// InitGameTime should already be set, for example by setTotalPlayedTime, because the added
		// span is measured from it.
		System.TimeSpan addedTime = System.DateTime.Now - Configuration.Instance.InitGameTime;
		// Resetting the start to now means the next call adds only the time since this one, so no
		// interval is counted twice.
		Configuration.Instance.InitGameTime = System.DateTime.Now;

		string totalTime = getTotalPlayedTime().Add(addedTime).ToString();

		PlayerPrefs.SetString(Common.keyGPSPlayedTime, totalTime);
	}
	public void setTotalPlayedTime(System.TimeSpan time)
	{
		// Restarts the interval so the next UpdateTotalPlayedTime does not add time from before
		// this total was set.
		Configuration.Instance.InitGameTime = System.DateTime.Now;
        
		string strTime = time.ToString();
		PlayerPrefs.SetString(Common.keyGPSPlayedTime, strTime);
	}
	
	public byte[] getByteSave()
	{
		ConfigurationSerializer cs = new ConfigurationSerializer();
		// Cleared first so values from an earlier call are not carried over, and so Add does not
		// throw on keys it already saw.
		keyList.Clear();

		// All five mission types and then the car data are collected. Each value is prefixed with
		// i or f so setByteSave knows how to restore it.
		addMissionKeys(eMission.arrive);
		addMissionKeys(eMission.checkpoints);
		addMissionKeys(eMission.truck);
		addMissionKeys(eMission.park);
		addMissionKeys(eMission.race);
		addCarKeys();
		foreach(KeyValuePair<string, string> v in keyList)
		{
			cs.SetConfigurationKey(v.Key,v.Value);
		}
		return cs.SerializeToByteArray();
	}


	private void addMissionKeys(eMission pMissionType)
	{
		MissionManager mm = UnityEngine.Object.FindObjectOfType<MissionManager>();
		{
			int i = 0;
			// Same inclusive range as ResetMissions. It needs a MissionManager in the scene.
			for ( ;  i <= mm.GetMaxMissionNumber(pMissionType) ; i++)
			{  
				var state = (int)getMissionState(pMissionType, i);
				// Zero values are skipped, because they match the PlayerPrefs defaults and would
				// read back the same without a key.
				if(state != 0)
				{
					keyList.Add(generateStateKey(pMissionType, i),"i" + state);
				}

				var time = getMissionTime(pMissionType, i);
				if(time != 0.0f)
				{
					// The float is written in the invariant culture to match the invariant parse
					// in setByteSave.
					keyList.Add(generateTimeKey(pMissionType, i),"f" + time.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}

				var prize = (int)getMissionPrize(pMissionType, i);
				if(prize != 0)
				{
					keyList.Add(generatePrizeKey(pMissionType, i),"i" + prize);
				}

			}
		}
	}
	
	private void addCarKeys()
	{
		// The selected car is stored only when it is not car 0.
		var car = (int)Car.getCar();
		if(car != 0)
		{
			keyList.Add(Common.keyCar,"i" + car);
		}

		// Per-car parts are saved for car indices 0 to 21.
		for(int i = 0; i < 22; i++)
		{
			car = Car.getPaint((eCar)i);
			if(car != 0)
			{
				// Part keys end in the numeric car index, so the paint of car 3 uses
				// Common.keyCarPaint + "3".
				keyList.Add(Common.keyCarPaint + i.ToString(),"i" + car);
			}

			car = Car.getWheel((eCar)i);
			if(car != 0)
			{
				keyList.Add(Common.keyCarWheel + i.ToString(),"i" + car);
			}
			car = Car.getExhaust((eCar)i);
			if(car != 0)
			{
				keyList.Add(Common.keyCarExhaust + i.ToString(),"i" + car);
			}
			car = Car.getSpoiler((eCar)i);
			if(car != 0)
			{
				keyList.Add(Common.keyCarSpoiler + i.ToString(),"i" + car);
			}
			car= (int)Car.getUpgrades((eCar)i);
			if(car != 0)
			{

                // Upgrade keys use the car's enum name instead of its number.
                keyList.Add(Common.keyCarUpgrade + ((eCar)i).ToString(), "i" + car);
			}
		}
	}



	public void setByteSave(byte[] pArray)
	{
		ConfigurationSerializer xp = new ConfigurationSerializer();
		xp.DeserializeFromByteArray(pArray);

		// Keys are written back into PlayerPrefs as they are. Keys absent from the save are left
		// untouched, not deleted.
		foreach(KeyValuePair<string, string> v in xp.configurationkeys)
		{
			// The first character selects the value type. Values with any other tag are skipped.
			switch(v.Value[0])
			{
				case 'i':
					PlayerPrefs.SetInt(v.Key,int.Parse(v.Value.Substring(1)));
				break;
				case 'f':
					// The "f" + time text is written and read in the invariant culture, so a save
					// reads the same on devices with any decimal separator.
					PlayerPrefs.SetFloat(v.Key,float.Parse(v.Value.Substring(1), System.Globalization.CultureInfo.InvariantCulture));
				break;
			}
		}

	}


    public bool getSecretObjectCollected(int id)
    {
        return PlayerPrefs.GetInt("SO" + id, 0) == 1;
    }

    public void setSecretObjectCollected(int id)
    {

        PlayerPrefs.SetInt("SO" + id, 1);
    }

    public string getGiftsForCar(eCar car)
    {
        // Returns the raw concatenated gift string for the car. A car with no gifts gives an empty
        // string.
        string key = Common.ConstantGiftR + ((int)car).ToString("00");
        string value = PlayerPrefs.GetString(key);
        return value;
    }

    public void setGiftsForCar(eCar car, eAccesory accesory, int index)
    {
        string key = Common.ConstantGiftR + ((int)car).ToString("00");
        // Each entry is the accessory number followed by a two-digit index, then
        // Common.ConstantGiftNumeral. Accessory 1 with index 7 appends "107" and then the
        // separator.
        string value = ((int)accesory).ToString() + index.ToString("00");

        string newValue = PlayerPrefs.GetString(key) + value + Common.ConstantGiftNumeral;
        PlayerPrefs.SetString(key, newValue);
    }

    //GPlus
    private bool _GooglePlusButtonInScreen;
    public bool GooglePlusButtonInScreen
    {
        get { return _GooglePlusButtonInScreen; }
    }
    public void ShowGooglePlusButton()
    {
		// The flag is set only when Main.Instance.GPG allows the button to be shown.
		if(Main.Instance.GPG)
        {
			BxAds.GetInstance().ShowGooglePlus();
			_GooglePlusButtonInScreen = true;
		}
    }
    public void HideGooglePlusButton()
    {
        // Hides the button only if it was shown, but clears the flag in every case, so a later
        // Show starts from a known state.
        if (_GooglePlusButtonInScreen && Main.Instance != null && Main.Instance.GPG && BxAds.GetInstance() != null)
        {
			BxAds.GetInstance().HideGooglePlus();
        }
		_GooglePlusButtonInScreen = false;
    }
	#endregion
}


/// <summary>
/// Holds string key and value pairs and converts them to or from a compact binary layout.
/// </summary>
public class  ConfigurationSerializer
{
	//hice esto para que el serializer ahora guarde una lista de keys en lugar de un list<object> harcodeado y un arreglo de keys
	private Dictionary<string,string> m_configurationkeys = new Dictionary<string, string>();
	public ConfigurationSerializer() { }

    public Dictionary<string, string> configurationkeys
	{
		get{ return m_configurationkeys; }
		set{ m_configurationkeys = value; }
	}

    public byte[] SerializeToByteArray()
    {

		var ms = new MemoryStream();
		var writer = new BinaryWriter(ms);
		// Layout is an Int32 pair count followed by each key and value. BinaryWriter writes each
		// string as a length prefix plus UTF-8 bytes.
		writer.Write((int)configurationkeys.Count);//guardo cantidad pa saber que leer
		foreach(var kvp in configurationkeys)
		{
			writer.Write(kvp.Key);
			writer.Write(kvp.Value);
		}
		writer.Flush();
		writer.Close();
		// MemoryStream.ToArray still returns the contents after the writer has closed the stream.
		return ms.ToArray();

    }

    public void DeserializeFromByteArray(byte[] buffer)
    {
        DeserializeFromByteArray(buffer, 0, buffer.Length);
    }
    /// <summary>
    /// Reads only the given slice of the buffer. The one-argument overload covers the whole array.
    /// </summary>
    public void DeserializeFromByteArray(byte[] buffer, int index, int count)
    {
        //limpio la lista antes de cargar porque si no luego cuando se salva el bytearray graba algo raro
		configurationkeys.Clear();
		var ms = new MemoryStream(buffer,index,count);
		var reader = new BinaryReader(ms);
		// The stored count decides how many pairs are read, so the bytes must follow the same
		// layout SerializeToByteArray writes.
		int count2 = reader.ReadInt32();
		for(int i = 0; i < count2; ++i)
		{
			//esto lo hago asi para evitar conflictos de compatibilidad
			string key = reader.ReadString();
			string value = reader.ReadString();
			// Each pair goes through the virtual SetConfigurationKey, so a subclass override sees
			// every loaded key.
			SetConfigurationKey(key,value);
		}
		reader.Close();
    }


	//metodo virtual para que la subclase sepa como procesar una key en particular sin tener que hacer accesors
	//todas las keys. Delego la logica del procesamiento en ellos.
	public virtual void SetConfigurationKey(string id, string data)
	{
		// Uses the indexer rather than Add, so a repeated key overwrites the earlier value instead
		// of throwing.
		configurationkeys[id] = data;
	}
}
