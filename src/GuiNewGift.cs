using System;
using UnityEngine;

/// <summary>
/// New-gift popup: OK, close and Escape remove it; the third button starts free driving once.
/// </summary>
public class GuiNewGift : MonoBehaviour
{
    [SerializeField]
    private LayerMask _LayerMask;

    [SerializeField]
    private GameObject _btnOk;
  

    [SerializeField]
    private GameObject _btnClose;

    [SerializeField]
    private GameObject _btnDuplicate;

    private Camera _GuiCamera;
    private GameObject _btnPressed;
    private bool _press;
    // Use this for initialization
    void Start()
    {
        // The GUI camera is any camera with "GUI" in its name; if several match, the last one in
        // Camera.allCameras is used.
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name.Contains("GUI"))
                _GuiCamera = camera;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Destroy(gameObject);
        }
        #if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_WEBGL
        UnityEditor_WebPlayer_TouchUpdate();
        #else
        UnityMobile_TouchUpdate();
        #endif
    }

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
    private void OnPointerDown(Vector3 pointer, int id)
    {
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(ray, out hitInfo, 20f, _LayerMask))
        {
              _btnPressed = hitInfo.transform.gameObject;                     
        }
    }

    private void OnPointerMove(Vector3 pointer, int id)
    {        
      
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        Ray ray = _GuiCamera.ScreenPointToRay(pointer);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(ray, out hitInfo, 20f, _LayerMask))
        {
            GameObject _btnHit = hitInfo.transform.gameObject;

            if (_btnHit == _btnPressed)
            {
                if (_btnHit.Equals(_btnOk))
                {
                    Destroy(gameObject);                                   
                }
                if (_btnHit.Equals(_btnClose))
                {
                    Destroy(gameObject);
                }
                // _press stops more scene loads if the button is released again before the scene
                // changes.
                if (_btnHit.Equals(_btnDuplicate) && !_press)
                {                 
                    goFreeRide();
                    // A message with no buttons covers the screen while the in-game scene loads.
                    GuiManager.Instance.AddGui("GuiConfirm").GetComponent<GuiConfirm>().SetNoButtons(Configuration.Instance.GetLanguageValue("loading",15),true);
                    _press = true;
                }
              }
        }
        // Cleared after every release, so each action needs a fresh press on the same button.
        _btnPressed = null;
    }

    private void goFreeRide()
    {
        // Sets the manager found in the scene and the one from Main; these are expected to be the
        // same instance.
        MissionManager manager = FindObjectOfType<MissionManager>();
        manager.MissionInfo.MissionType = eMission.freeride;
        manager.AccesFromFreeride = false;
        Main.Instance.MissionManager.setIsRandomMission(false);
        GuiManager.Instance.LoadScene(eScene.SceneInGame);
    }
}
