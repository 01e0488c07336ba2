/*
 * Modal message box showing either Yes/No, a single Ok button, or no buttons at all. The caller
 * sets it up through SetValues or SetNoButtons. Escape, or a button whose press and release land
 * on the same object, ends it through Close. Close reports true only for Yes to the stored
 * delegate, then asks GuiManager to destroy the box. With no buttons, Escape is held back until a
 * close button appears after five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiConfirm : MonoBehaviour
{
	public delegate void ConfirmDelegate(bool pValue);

	[Header("Buttons Layer")]
	[SerializeField]
	private LayerMask _LayerMask;	
	[SerializeField]
	private GameObject _btnYes;
	[SerializeField]
	private GameObject _btnNo;
	[SerializeField]
	private GameObject _btnClose;
	[SerializeField]
	private GameObject _btnOk;	
	[SerializeField]
	private TextMesh _text;
	[SerializeField]
	private GameObject _rot;

	private GameObject _btnPressed;
	private Camera _GuiCamera;
	private float _exitTimer;
	private float _exitMaxTime = 5.0f;
	private ConfirmDelegate _ConfirmDelegate;
	private bool _noButtons;

	private void Start()
	{
		_GuiCamera = GuiManager.Instance.GuiCamera;
	}

	private void Update()
	{
		UnityMobile_TouchUpdate();

		// With buttons, Escape closes at once with false. With no buttons, the timer counts up
		// instead; once it passes 5 s the close button is shown, and from the next frame Escape
		// works too. At 60 fps this takes about 300 frames.
		if(!_noButtons || _exitTimer > _exitMaxTime)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				Close(false);
			}
		}
		else
		{
			_exitTimer += Time.deltaTime;
			if(_exitTimer > _exitMaxTime)
			{
				_btnClose.SetActive(true);
			}
		}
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
	}
	
	private void UnityMobile_TouchUpdate()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				OnPointerDown( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}
			
			if (touch.phase == TouchPhase.Ended)
			{
				OnPointerUp( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}
			
			if (touch.phase == TouchPhase.Moved)
			{
				OnPointerMove( new Vector3( touch.position.x, touch.position.y, 0), touch.fingerId);
			}			
		}		
	}
	
	private void OnPointerDown(Vector3 pointer, int id)
	{
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20.0f, _LayerMask.value))
		{
			_btnPressed = hit.transform.gameObject;
		}
	}	
	
	private void OnPointerMove(Vector3 pointer, int id)
	{
		GameObject btnPressed = null;
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20.0f, _LayerMask.value))
		{
			btnPressed = hit.transform.gameObject;
		}
		// Tells GuiManager whether the pointer currently lies over any object on the button
		// layers, not only this box's buttons.
		GuiManager.Instance.SetButtonCarPressed(btnPressed != null);
	}

	private void OnPointerUp(Vector3 pointer, int id)
	{
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(_GuiCamera.ScreenPointToRay(pointer), out hit, 20.0f, _LayerMask.value))
		{
			GameObject btnPressed = hit.transform.gameObject;
			if (btnPressed == _btnPressed)
			{
				if(btnPressed.Equals(_btnClose))
				{
					Close(false);
				}
				
				if(btnPressed.Equals(_btnNo))
				{
					Close(false);
				}

				if(btnPressed.Equals(_btnYes))
				{
					Close(true);
				}
				
				// Ok, Close and No all report false; only Yes reports true.
				if(btnPressed.Equals(_btnOk))
				{
					Close(false);
				}
			}
		}
		_btnPressed = null;
	}

	private void Close(bool pValue)
	{
		// A null delegate is allowed; the box is still destroyed.
		if(_ConfirmDelegate != null)
		{
			_ConfirmDelegate(pValue);
		}
		GuiManager.Instance.DestroyGui(gameObject);
	}
	
	IEnumerator iclose()
	{
		yield return new WaitForSeconds(0.1f);
	}
	
	public void SetValues(string pText, ConfirmDelegate pDelegate, bool pBtnOk)
	{
		_ConfirmDelegate = pDelegate;
		_text.text = pText;
		// pBtnOk true shows only Ok; false shows Yes and No. The close button is not touched here.
		_btnOk.SetActive(pBtnOk);
		_btnYes.SetActive(!pBtnOk);
		_btnNo.SetActive(!pBtnOk);
	}
	
	public void SetValues(string pText, ConfirmDelegate pDelegate)
	{
		SetValues(pText, pDelegate, false);
	}

	/// <summary>
	/// Hides every button and shows _rot only when wait is true; _noButtons then makes Update hold
	/// back Escape for five seconds.
	/// </summary>
	public void SetNoButtons(string pText, bool wait)
	{
		_noButtons = true;
		_text.text = pText;
		_btnClose.SetActive(false);	
		_btnYes.SetActive(false);
		_btnNo.SetActive(false);
		_btnOk.SetActive(false);
		_rot.SetActive(wait);
	}
}
