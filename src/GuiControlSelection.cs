/*
 * Control setup screen where the player picks a side (left or right) and a scheme (steering wheel
 * or arrows). Start reads both from Configuration, keeps them as originals and applies them. Each
 * choice is saved at once, the chosen button is drawn fully opaque and its partner at 0.4 alpha,
 * and the GuiJoystick buttons are rebuilt. Closing calls the optional callback, destroys the
 * screen and logs whether the final setup differs from the originals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiControlSelection : Gui
{
	[SerializeField] private GameObject _btnLeft;
	[SerializeField] private GameObject _btnRight;
	[SerializeField] private GameObject _btnSteering;
	[SerializeField] private GameObject _btnArrows;
	[SerializeField] private GameObject _btnclose;

	eControls _originalControlType;
	eControlSide _originaSide;
	bool _steering;
	bool _right;
	System.Action _callback;
	float _Alpha = 0.4f;

	void Start()
	{
		base._GuiCamera = GuiManager.Instance.GuiCamera;
		_originalControlType = Configuration.Instance.getControls();
		_originaSide = Configuration.Instance.getControlSide();
		_steering = (_originalControlType == eControls.SteeringWheel);
		_right = (_originaSide == eControlSide.Right);

		// Applying the stored values here draws the buttons, and also writes the same values back
		// to Configuration and rebuilds the joystick.
		StartCoroutine(SideRight(_right));
		StartCoroutine(Steering(_steering));
	}

	protected override void pressButton(GameObject pButton)
	{
		if (pButton == _btnLeft) StartCoroutine(SideRight(false));
		if (pButton == _btnRight) StartCoroutine(SideRight(true));
		if (pButton == _btnSteering) StartCoroutine(Steering(true));
		if (pButton == _btnArrows) StartCoroutine(Steering(false));
		if (pButton == _btnclose) Closeb();
	}

	private IEnumerator SideRight(bool value)
	{
		_right = value;

		// A coroutine runs up to its first yield inside StartCoroutine, so all of this work is
		// done before that call returns.
		SpriteRenderer renderLeft = _btnLeft.GetComponent<SpriteRenderer>();
		SpriteRenderer renderRight = _btnRight.GetComponent<SpriteRenderer>();
		Color colLeft = renderLeft.material.color;
		Color colRight = renderRight.material.color;

		colLeft.a = (!_right ? 1.0f : _Alpha);
		colRight.a = (_right ? 1.0f : _Alpha);

		renderLeft.material.color = colLeft;
		renderRight.material.color = colRight;
		Configuration.Instance.setControlSide(_right ? eControlSide.Right : eControlSide.Left);
		// Needs a GuiJoystick in the scene; FindObjectOfType returns null otherwise and this line
		// throws.
		FindObjectOfType<GuiJoystick>().CreateButtons();
		yield return null;
	}

	private IEnumerator Steering(bool value)
	{
		_steering = value;

		SpriteRenderer renderSteering = _btnSteering.GetComponent<SpriteRenderer>();
		SpriteRenderer renderArrows = _btnArrows.GetComponent<SpriteRenderer>();
		Color colSteering = renderSteering.material.color;
		Color colArrows = renderArrows.material.color;
		
		colSteering.a = (_steering ? 1.0f : _Alpha);
		colArrows.a = (!_steering ? 1.0f : _Alpha);

		renderSteering.material.color = colSteering;
		renderArrows.material.color = colArrows;
		Configuration.Instance.setControls(_steering ? eControls.SteeringWheel : eControls.Arrows);
		FindObjectOfType<GuiJoystick>().CreateButtons();
		yield return null;
	}

	private void Closeb()
	{
		if(_callback != null)
		{
			_callback();
		}
		GuiManager.Instance.DestroyGui(gameObject);
		// Compares against the values read in Start, so choosing a setting and then choosing back
		// counts as no change.
		if(_originalControlType != Configuration.Instance.getControls() || _originaSide != Configuration.Instance.getControlSide())
		{
			Configuration.Instance.BXSaveEvent("GuiControlsSelection", "Controls_Selection", "Ok_Button_Pressed_ChangedSetup", "N/A");
			Configuration.Instance.SetControlsChanged(1);
		}
		else
		{
			Configuration.Instance.BXSaveEvent("GuiControlsSelection", "Controls_Selection", "Ok_Button_Pressed_NoChanges", "N/A");
			Configuration.Instance.SetControlsChanged(0);
		}
	}

	/// <summary>
	/// Empty override; closing goes through Closeb instead.
	/// </summary>
	protected override void Close() {}

	public void SetCallback(System.Action callback)
	{
		_callback = callback;
	}
}
