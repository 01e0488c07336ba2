/*
 * Shows a yes/no purchase confirmation. Whoever opens it must call SetValues, which stores the
 * action to run and displays the amount with the matching currency icon. Touch press and release
 * are paired on the same object hit by a GUI-camera ray on the buttons layer. Yes runs the stored
 * delegate and then closes. No, the close button and Escape close without running it. Each touch
 * move also tells GuiManager whether the pointer is over any button.
 */
using DebugWrapper;
using BxLib.BxAds;
using UnityEngine;

public class GuiBuyConfirm : MonoBehaviour
{
    public delegate void ConfirmDelegate();

    #region Variables
    /// <summary>
    /// Layer used to determine if GuiButtons are interactable.
    /// </summary>
    [Header("Buttons Layer")]
    [SerializeField]
    private LayerMask _LayerMask;

    [SerializeField]
    private GameObject _btnYes;

    [SerializeField]
    private GameObject _btnNo;

    /// <summary>
    /// Reference to close button. 
    /// </summary>
    [SerializeField]
    private GameObject _btnClose;
    #endregion

    [SerializeField]
    private TextMesh _textCoins;

    [SerializeField]
    private GameObject _icoCoin1;

    [SerializeField]
    private GameObject _icoCoin2;

    private GameObject _btnPressed;
    private Camera _GuiCamera;

    /// <summary>
    /// Must be set through SetValues before Yes is pressed, since it is invoked directly.
    /// </summary>
    private ConfirmDelegate _ConfirmDelegate;
    #region MonoBehaviour
    private void Start()
    {
        _GuiCamera = GuiManager.Instance.GuiCamera;
    }

    private void Update()
    {
        UnityMobile_TouchUpdate();

        // Escape closes the dialog without running the delegate.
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
        GameObject tempGo = null;
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            tempGo = raycastHit.transform.gameObject;
        }

        // Reported on every move: true over any object on the buttons layer, false otherwise.
        GuiManager.Instance.SetButtonCarPressed(tempGo != null);
    }

    private void OnPointerUp(Vector3 pointer, int id)
    {
        RaycastHit raycastHit = new RaycastHit();
        if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out raycastHit, 20f, _LayerMask))
        {
            GameObject go = raycastHit.transform.gameObject;
            if (go == _btnPressed)
            {
                // Close and No behave the same, destroying the dialog without confirming.
                if (go.Equals(_btnClose))
                {
                    Close();
                }
                if (go.Equals(_btnNo))
                {
                    Close();
                }
                if (go.Equals(_btnYes))
                {
                    // The delegate runs first, and only then is the dialog destroyed.
                    _ConfirmDelegate();
                    Close();
                }
            }
        }

        _btnPressed = null;
    }
    #endregion

    private void Close()
    {
        // GuiManager is asked to destroy the GUI by this GameObject's name.
        GuiManager.Instance.DestroyGui(name);    
    }

    public void SetValues(int pCoinsQuantity, eCurrency pCurrency, ConfirmDelegate pDelegate)
    {
        _ConfirmDelegate = pDelegate;
        _textCoins.text = Configuration.Instance.NumberToString(pCoinsQuantity, 0);
        // Exactly one icon shows for coin1 or coin2. Any other currency hides both.
        _icoCoin1.SetActive(pCurrency == eCurrency.coin1);
        _icoCoin2.SetActive(pCurrency == eCurrency.coin2);
    }
}
