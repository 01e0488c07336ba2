using UnityEngine;

/// <summary>
/// This class is Base class for the kind of Gui "screen" that opens up on the middle of the screen.
/// It has a close button on the top right of the screen.
/// </summary>
public abstract class Gui : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Set in Start, so no raycast works before the first frame has run.
    /// </summary>
    protected Camera _GuiCamera;

    /// <summary>
    /// Layer used to determine if GuiButtons are interactable.
    /// </summary>
    [Header("Buttons Layer")]
    [SerializeField]
    private LayerMask _LayerMask;
    #endregion

    private GameObject _btnPressed;
    #region MonoBehaviour
    /// <summary>
    /// Private Start and Update in an abstract base: a subclass that declares its own Start or
    /// Update hides these from Unity, and then the camera and input are never set up.
    /// </summary>
    private void Start()
    {
        _GuiCamera = GuiManager.Instance.GuiCamera;
    }

    private void Update()
    {
        UnityMobile_TouchUpdate();

        // Escape (the Android back key) closes the screen, using the same path as the close
        // button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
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
    /// <summary>
    /// This method determines what GameObject the player just pressed and call the pressButton method. Should be implemented on sublclasses.
    /// </summary>
    /// <param name="pButton">GameObject being pressed</param>
    protected abstract void pressButton(GameObject pButton);

    /// <summary>
    /// This method handles Press events of touches.
    /// </summary>
    /// <param name="pointer">Pointer position of the touch.</param>
    /// <param name="id">id of the Touch.</param>
    private void OnPointerDown(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        // Presses hit only objects on _LayerMask within 20 units of the GUI camera.
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            _btnPressed = raycastHit.transform.gameObject;
        }
    }

    /// <summary>
    /// This method handles Move events of touches.
    /// </summary>
    /// <param name="pointer">Pointer position of the touch.</param>
    /// <param name="id">id of the Touch.</param>
    private void OnPointerMove(Vector3 pointer, int id)
    {
        // The hit found here is never used; moving a finger changes nothing.
        GameObject tempGo = null;
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            tempGo = raycastHit.transform.gameObject;
        }
    }

    /// <summary>
    /// This method handles Up events of touches.
    /// </summary>
    /// <param name="pointer">Pointer position of the touch.</param>
    /// <param name="id">id of the Touch.</param>
    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            GameObject go = raycastHit.transform.gameObject;
            // Subclasses see a press only when the finger goes down and lifts over the same
            // object.
            if (go == _btnPressed)
            {
                pressButton(_btnPressed);
            }
        }
        // Reset after every release so the next gesture starts fresh.
        _btnPressed = null;
    }
    #endregion

    /// <summary>
    /// Closes the Gui.
    /// </summary>
    protected virtual void Close()
    {
        GuiManager.Instance.DestroyGui(gameObject);    
    }
}
