/*
 * Tracks taps on objects in the buttons layer, after placing itself one world unit along +Z from
 * the GUI camera. Start locates that camera by name. A touch press stores the object under the
 * ray. A release over the same object copies it into _buttonPressed.
 */
using UnityEngine;

public class GuiButtons : MonoBehaviour
{
    private Camera _GuiCamera;

    /// <summary>
    /// Layer used to determine if GuiButtons are interactable.
    /// </summary>
    [Header("Buttons Layer")]
    [SerializeField]
    private LayerMask _LayerMask;

    private GameObject _buttonBeganPressed;
    private GameObject _buttonPressed;
    private void Init()
    {
        foreach (Camera cam in Camera.allCameras)
        {
            // If several enabled cameras have "GUI" in their name, the last one in
            // Camera.allCameras wins. At least one must exist, because its position is read next.
            if (cam.name.Contains("GUI"))
            {
                _GuiCamera = cam;
            }
        }
        // The offset is world +Z, not the camera's own forward direction.
        transform.position = _GuiCamera.transform.position + Vector3.forward;
    }

    private void Start()
    {
        Init();
    }


    private void Update()
    {
        UnityMobile_TouchUpdate();
    }
    #region Touch routing
    /// <summary>
    /// Process Touche inputs from Unity on iOS or Android build.
    /// </summary>
    private void UnityMobile_TouchUpdate()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(new Vector3(touch.position.x, touch.position.y, 0));
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerUp(new Vector3(touch.position.x, touch.position.y, 0));
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerMove(new Vector3(touch.position.x, touch.position.y, 0));
            }
        }
    }
    #endregion

    #region Handling inputs
    private void OnPointerMove(Vector3 pointer)
    {
    }

    private void OnPointerDown(Vector3 position)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(position), out raycastHit, 20f, _LayerMask))
        {
            _buttonBeganPressed = raycastHit.transform.gameObject;
        }
    }

    private void OnPointerUp(Vector3 position)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(position), out raycastHit, 20f, _LayerMask))
        {
            GameObject go = raycastHit.transform.gameObject;
            // A release over a different object leaves _buttonPressed unchanged.
            // _buttonBeganPressed is not cleared here.
            if (go == _buttonBeganPressed)
            {
                _buttonPressed = _buttonBeganPressed;
            }
        }
    }
    #endregion
}
