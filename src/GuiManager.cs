/*
 * Runs the game's GUI layer as a single-instance MonoBehaviour. It finds a camera whose name
 * contains "GUI" and places prefabs tagged "Gui" in front of it, keeping them as a depth stack:
 * adding a GUI pushes the existing ones back by _distance, and removing one pulls the ones behind
 * it forward. It also loads scenes asynchronously and tracks whether play is in progress. It
 * relays scene changes to other players as "S/<scene>/" packets and, on quit, reports
 * session-length buckets through Configuration.
 */
using BxLib.BxAds;
using UnityEngine;
using System;
using System.Collections;
using DebugWrapper;

public class GuiManager : MonoBehaviour,IBXListener, IMultiplayerSync
{
    /// <summary>
    /// Claimed by the first Awake and cleared in OnDestroy only when the destroyed object is that
    /// same instance.
    /// </summary>
    static GuiManager s_instance = null;
    
    private string _lastGui = null;
    /// <summary>
    /// Offset from the GUI camera to the front GUI slot, and also the gap between stacked GUIs.
    /// </summary>
    private Vector3 _distance = Vector3.forward * 5;
    private int _coin_type = 0;
    private bool _buttonCarPressed= false;
    private bool _buttonStorePressed = false;
    private Camera _guiCamera = null;

    private eScene _nextScene;
    /// <summary>
    /// Set when SceneInGame is requested through LoadScene and cleared when a later load leaves it.
    /// </summary>
    private bool _inGame = false;

    void Awake()
    {
        // A second GuiManager destroys its own GameObject, so Instance keeps pointing at the
        // first.
        if (s_instance == null) {
            s_instance = this;
        } else {
            Destroy(gameObject);
            
        }
    }

	void OnDestroy ()
	{
		// Undoes the two AddListener calls made in Start, checking each singleton for null first.
		if (MultiplayerController.Instance != null) {
			MultiplayerController.Instance.RemoveListener (this);
		}
        if (BxAds.GetInstance() != null)
        {
            BxAds.GetInstance().RemoveListener(this);
        }
        if (s_instance == this) {
            s_instance = null;
        }
	}

    /// <summary>
    /// Application.Quit is not called here; it is called from onAdExitClosed.
    /// </summary>
    public void Quit() {
        Debug2.Log("GuiManager Quit()");
        BXEvents();
        BxAds.GetInstance().OnExitGame();
    }

    private void BXEvents()
    {
        // Minutes since InitGameTime are rounded up to 3, 6 or 10, and anything over 10 is
        // reported as 15; for example, 7.5 minutes is reported as 10.
        double _TotalPlayedTime = (DateTime.Now - Configuration.Instance.InitGameTime).TotalMinutes;
        if (_TotalPlayedTime <= 3)
        {
            Configuration.Instance.BXSaveEvent("TotalPlay", "SessionTime", "Time_Played", "N/A", 3);
        }
        else if (_TotalPlayedTime <= 6)
        {
            Configuration.Instance.BXSaveEvent("TotalPlay", "SessionTime", "Time_Played", "N/A", 6);
        }
        else if (_TotalPlayedTime <= 10)
        {
            Configuration.Instance.BXSaveEvent("TotalPlay", "SessionTime", "Time_Played", "N/A", 10);
        }
        else
        {
            Configuration.Instance.BXSaveEvent("TotalPlay", "SessionTime", "Time_Played", "N/A", 15);
        }
        // Called between the two reports; the freeride report below uses the same thresholds on
        // InGameFreerideTime.
        Configuration.Instance.UpdateTotalPlayedTime();
        if (Configuration.Instance.InGameFreerideTime <= 3)
        {
            Configuration.Instance.BXSaveEvent("Ingame", "Freeride", "Time_Played", "N/A", 3);
        }
        else if (Configuration.Instance.InGameFreerideTime <= 6)
        {
            Configuration.Instance.BXSaveEvent("Ingame", "Freeride", "Time_Played", "N/A", 6);
        }
        else if (Configuration.Instance.InGameFreerideTime <= 10)
        {
            Configuration.Instance.BXSaveEvent("Ingame", "Freeride", "Time_Played", "N/A", 10);
        }
        else
        {
            Configuration.Instance.BXSaveEvent("Ingame", "Freeride", "Time_Played", "N/A", 15);
        }
    }

    public void SetButtonCarPressed(bool ban)
    {
        _buttonCarPressed= ban;
    }

    public bool GetButtonCarPressed()
    {
        return _buttonCarPressed;
    }

    public bool GetButtonStorePressed()
    {
        return _buttonStorePressed;
    }

    public void SetButtonStorePressed(bool ban)
    {
        _buttonStorePressed = ban;
    }

    public Camera GuiCamera {
        get {
            if (_guiCamera == null) {
                FindCamera();
            }
            return _guiCamera;
        }
    }

	private void FindCamera()
	{
		// If several cameras match, the last one wins. Moving the camera to z = -5 puts the front
		// GUI at z = 0 once _distance is added.
		foreach (var camera in Camera.allCameras) {
			if (camera.name.Contains ("GUI")) {
				_guiCamera = camera;
			}
		}
		_guiCamera.transform.position= new Vector3(0,1000,-5);
	}

    // Use this for initialization
    void Start()
    {
		FindCamera();
		MultiplayerController.Instance.AddListener (this);
        BxAds.GetInstance().AddListener(this);
    }

    // Update is called once per frame
    void Update()
    {
		if (_guiCamera == null) {
			FindCamera();
		}
    }

    /// <summary>
    /// Replaces every GUI with a single one and switches the ad state when entering the joystick
    /// GUI or the pause and game-over screens.
    /// </summary>
    public void ChangeGui(string pName) {
		if (_guiCamera == null) {
			FindCamera();
		}
        if (Configuration.Instance.GooglePlusButtonInScreen)
        {
            Configuration.Instance.HideGooglePlusButton();
        } 
        foreach (GameObject child in GameObject.FindGameObjectsWithTag("Gui")) {
            Destroy(child);
        }
		// Uses _guiCamera directly, so it relies on FindCamera above having set it.
		GameObject item = (GameObject)Instantiate (PrefabsList.Instance.getGui (pName),_guiCamera.transform.position + _distance, Quaternion.identity);
        item.name = pName;
        if (pName == "GuiJoystick") BxAds.GetInstance().EnterGame();
        if (pName == "GuiPause") BxAds.GetInstance().ExitGame();
        if (pName == "GuiGameOver") BxAds.GetInstance().ExitGame();
    }

    public void ChangePreviousGui() {
        this.ChangeGui(_lastGui);
    }

    public GameObject AddGuiBack(string pName,string pFrontName) {
        
        GameObject item = AddGui(pName);
        return item;
    }
    /// <summary>
    /// Stacks a new GUI on top: with existing GUIs at z 0 and 5, they move to 5 and 10 and the new
    /// one takes z 0. Returns the new instance.
    /// </summary>
    public GameObject AddGui(string pName) {
		if (_guiCamera == null) {
			FindCamera();
		}
        if (Configuration.Instance.GooglePlusButtonInScreen)
        {
            Configuration.Instance.HideGooglePlusButton();
        }
        foreach (GameObject child in GameObject.FindGameObjectsWithTag("Gui")) {
            child.transform.position = child.transform.position + _distance;
        }
		GameObject item = (GameObject)Instantiate (PrefabsList.Instance.getGui (pName),_guiCamera.transform.position + _distance, Quaternion.identity);
        item.name = pName;
        if (pName == "GuiJoystick") BxAds.GetInstance().EnterGame();
        return item;
    }

    public void DestroyAllGui() {
        foreach (GameObject child in GameObject.FindGameObjectsWithTag("Gui")) {
            Destroy(child);
        }
        if (Configuration.Instance.GooglePlusButtonInScreen)
        {
            Configuration.Instance.HideGooglePlusButton();
        }
    }

    /// <summary>
    /// If several GUIs share the name, the z of the last one found is used. Unity defers Destroy to
    /// the end of the frame, so the destroyed object is still returned by the second search, but
    /// its z equals frontZ and fails the strict comparison.
    /// </summary>
    public void DestroyGui(string pName) {
        float frontZ = 0;
        foreach (GameObject child in GameObject.FindGameObjectsWithTag("Gui")) {
            if (child.name == pName) {
                frontZ = child.transform.position.z;
                Destroy(child);
            }
        }
        foreach (GameObject child2 in GameObject.FindGameObjectsWithTag("Gui")) {
            // Only GUIs deeper than the removed one move forward; with a stack at z 0, 5 and 10,
            // removing the one at 5 moves the one at 10 to 5.
            if (frontZ < child2.transform.position.z) {
                child2.transform.position = child2.transform.position - _distance;
            }
        }
    }
    /// <summary>
    /// Same unstacking as above, for a caller that already holds the object.
    /// </summary>
    public void DestroyGui(GameObject item) {
        float frontZ = 0;
        frontZ = item.transform.position.z;
        Destroy(item);
        foreach (GameObject child2 in GameObject.FindGameObjectsWithTag("Gui")) {
            if (frontZ < child2.transform.position.z) {
                child2.transform.position = child2.transform.position - _distance;
            }
        }
    }

    /// <summary>
    /// Puts a transform in the front slot without shifting the other GUIs back.
    /// </summary>
    public void SetGuiPosition(Transform pGui) {
		if (_guiCamera == null) {
			FindCamera();
		}
		pGui.position =  _guiCamera.transform.position + _distance;
    }

    public void LoadScene(eScene pScene) {
        if (Configuration.Instance.GooglePlusButtonInScreen)
        {
            Configuration.Instance.HideGooglePlusButton();
        }
        // si estabas jugando, el cambio de escena no debe cortar la conexion
        if (_inGame)
        {
            // When play is already in progress, loading SceneInGame again keeps _inGame set, and
            // loading any other scene clears it.
            _nextScene = pScene;
            if (pScene != eScene.SceneInGame) 
                _inGame = false;
            StartCoroutine(LoadLevelAsync(_nextScene));
        } else
        {
            // Outside play, only a SceneInGame request sets the flag.
            StartCoroutine(LoadLevelAsync(pScene));
            if (pScene == eScene.SceneInGame)
                _inGame = true;
        }
    }

    IEnumerator LoadLevelAsync(eScene pScene)
    {
        if (Configuration.Instance.GooglePlusButtonInScreen)
        {
            Configuration.Instance.HideGooglePlusButton();
        }
     
        // Loads by enum name, so each eScene value must match a scene name in the build.
        var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(pScene.ToString());
        while (!async.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Only sends; the local client does not load the scene here.
    /// </summary>
    public void SendLoadScene(eScene pScene)
    {
        MultiplayerController.Instance.SendPacket("S/" + pScene + "/");
    }

    public void OnMessageReceived(string[] message)
    {
        // The scene name in message[1] is parsed back with Enum.Parse, which throws for a name
        // that is not in eScene.
        if (message[0] == "S")
        {     
            // Forces freeride before loading the scene that arrives over the network.
            FindObjectOfType<MissionManager>().MissionInfo.MissionType = eMission.freeride;
            LoadScene((eScene)Enum.Parse(typeof(eScene), message[1]));
        }
    }


    #region Getters y setters

    public bool InGame
    {
        get
        {
            return _inGame;
        }

        set
        {
            _inGame = value;
        }
    }

    public static GuiManager Instance
    {
        get
        {
            return s_instance;
        }

		// Public setter, so other code can replace the instance recorded by Awake.
		set
		{
			s_instance = value;
		}
    }

    /// <summary>
    /// Write-only; ChangePreviousGui reads it back through ChangeGui.
    /// </summary>
    public string LastGui
    {
        set
        {
            _lastGui = value;
        }
    }

    public string GetID()
    {
        return string.Empty;
    }

    #endregion

    /// <summary>
    /// Ad callbacks required by IBXListener; only the exit-ad one below acts.
    /// </summary>
    public void onAdLoadClosed()
    {
    }

    public void onAdWinClosed()
    {
    }

    public void onAdLoseClosed()
    {
    }

    public Action<bool> onCustomEventCallback()
    {
        return null;
    }

    public void onAdExitClosed()
    {
        Application.Quit();
    }

    public void onAdRewardedClosed()
    {
    }

    /// <summary>
    /// Explicit implementation that forwards to MonoBehaviour.SendMessage, which invokes the method
    /// with that name on this GameObject's components.
    /// </summary>
    void IMultiplayerSync.SendMessage(string message) {
      base.SendMessage(message);
    }

}
