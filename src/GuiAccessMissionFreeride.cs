/*
 * Shows the entry panel for a freeride mission, which is unlocked by watching a rewarded ad.
 * setMission fills in the title, description and icon for drift, bills or velocity when an ad is
 * available. Otherwise it hides the start button and shows a no-video message. Pressing start asks
 * BxAds for the rewarded ad. The mission itself only begins when BxAds calls onAdRewardedClosed
 * through the listener registered in Start. Pausing is disabled while the panel exists and
 * re-enabled in OnDestroy, which also removes the listener.
 */
using DebugWrapper;
using BxLib.BxAds;
using System;
using UnityEngine;

public class GuiAccessMissionFreeride : MonoBehaviour, IBXListener
{

    #region Variables 
    [SerializeField]
    private LayerMask _LayerMask;

    private Camera _GuiCamera;

    private GameObject _btnPressed;
    #endregion

    #region Serialize variables
    [SerializeField]
    private TextMesh _missionTitulo;

    [SerializeField]
    private TextMesh _missionDescripcion;

    [SerializeField]
    private GameObject _btnStart;
    
    [SerializeField]
    private GameObject _icon_coins;
    
    [SerializeField]
    private GameObject _icon_drift;
    
    [SerializeField]
    private GameObject _icon_time;
    
    #endregion

    /// <summary>
    /// Stored by setMission only when an ad is available, and read later by startMission.
    /// </summary>
    private int _missionNumber;
    private eMission _missionType;
    
    [SerializeField]
    private GameObject _accessMission;
    [SerializeField]
    private GameObject _tutorial;
    
    [SerializeField]
    private GameObject _btnNextTutorial;

    /// <summary>
    /// Becomes true once the ad is requested and is never reset here. Exposed through
    /// getWaitForVideo.
    /// </summary>
    private bool _waitForVideo;
	/// <summary>
	/// Latches after the first start press so the ad is requested only once.
	/// </summary>
	private bool _pressEnter;
	/// <summary>
	/// Passed as the extra argument to GetLanguageValue for every description text.
	/// </summary>
	private int strlen = 35;
    #region MonoBehaviour
    private void Start()
    {
        _GuiCamera = GuiManager.Instance.GuiCamera;

        BxAds.GetInstance().AddListener(this);
        // Blocks pausing while the panel is open. OnDestroy restores it.
        Game.Instance.canGoPause(false);
    }

    private void setTexts()
    {
    }

    private void Update()
    {
        UnityMobile_TouchUpdate();
    }

    private void OnDestroy()
    {
        BxAds.GetInstance().RemoveListener(this);
        Game.Instance.canGoPause(true);
    }
    #endregion

    #region Touch routing
    private void UnityEditor_WebPlayer_TouchUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButton(0))
        {
            OnPointerMove(Input.mousePosition, 0);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnPointerUp(Input.mousePosition, 0);
        }
        Update_Keyboard();
    }

    private void Update_Keyboard()
    {
    }

    /// <summary>
    /// Process Touche inputs from Unity on iOS or Android build.
    /// </summary>
    private void UnityMobile_TouchUpdate()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerMove(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
            }
        }
    }
    #endregion

    #region Handling inputs
    private void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            _btnPressed = raycastHit.transform.gameObject;
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            GameObject go = raycastHit.transform.gameObject;
            if (go == _btnPressed)
            {
				// Example: a first tap on start requests the ad and sets _pressEnter. A second tap
				// finds _pressEnter true and does nothing.
				if (go.Equals(_btnStart) && !_pressEnter)
                {

                    // This only requests the ad. The mission starts from onAdRewardedClosed.
                    BxAds.GetInstance().ShowRewardedAd();
                    _waitForVideo = true;
                    _pressEnter = true;
                }
                // The tutorial's next button swaps the tutorial view for the access panel.
                if (go.Equals(_btnNextTutorial))
                {
                    activeAccessMision();
                }
            }
        }
        _btnPressed = null;
    }


    #endregion


    public bool getWaitForVideo()
    {
        return _waitForVideo;
    }

    public void setMission(int pNumber, eMission pType)
    {

        // Ad availability is checked only once, when the mission is set.
        if (BxAds.GetInstance().IsRewardedAdAvailableToShow())
        {
            _missionNumber = pNumber;
            _missionType = pType;
            
			// A type other than drift, bills or velocity activates the panel but leaves the texts
			// and icons as they were.
			_accessMission.SetActive(true);
			setTexts();
            if (pType == eMission.drift)
            {
                _missionTitulo.text = Configuration.Instance.GetLanguageValue("lbl_title_drift");
				_missionDescripcion.text = Configuration.Instance.GetLanguageValue("txt_drift_tutorial" , strlen);
                _icon_drift.SetActive(true);
            }
            if (pType == eMission.bills)
            {
                _missionTitulo.text = Configuration.Instance.GetLanguageValue("lbl_title_bills");
                _missionDescripcion.text = Configuration.Instance.GetLanguageValue("txt_bills_tutorial", strlen);
                _icon_coins.SetActive(true);
            }
            if (pType == eMission.velocity)
            {
                _missionTitulo.text = Configuration.Instance.GetLanguageValue("lbl_title_velocity");
                _missionDescripcion.text = Configuration.Instance.GetLanguageValue("txt_velocity_tutorial", strlen);
                _icon_time.SetActive(true);
            }
        }
        else {
            // With no ad to show, the start button is hidden, so the mission can't be entered from
            // this panel. The panel is not activated in this branch.
            _missionTitulo.text = string.Empty;
            _btnStart.SetActive(false);
            _missionDescripcion.text = Configuration.Instance.GetLanguageValue("txt_no_video_tutorial", strlen);

        }
    }

    private void activeAccessMision()
    {
        _tutorial.SetActive(false);
        _accessMission.SetActive(true);
    }

    private void startMission()
    {
        // Uses the type and number stored by setMission. All GUIs are then cleared and replaced by
        // a button-less GuiConfirm showing the loading text.
        Game.Instance.initMissionFromFreeride(_missionType, _missionNumber);
        GuiManager.Instance.DestroyAllGui();
        GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("loading", 15), true);
    }

    #region BxAdsListener
    public void onAdLoadClosed()
    {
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

    /// <summary>
    /// Of the ad callbacks, only the rewarded close triggers anything here.
    /// </summary>
    public void onAdRewardedClosed()
    {
        startMission();
    }
    #endregion
}
