using UnityEngine;

/// <summary>
/// Places the main camera around the car it follows. Index picks the view: 0 close behind, 1 far
/// behind and higher, 2 inside the car looking ahead. Parking swaps it for a fixed view of the
/// parking spot. FixedCameras leaves the camera standing where it is, turning to watch the car,
/// until the car gets too far away; then it moves to a spot ahead of the car.
/// </summary>
public class CarCamerasController : MonoBehaviour
{
	[SerializeField]
	private Vector3[] _viewOffsets = { new Vector3(0f, 2.5f, -6f), new Vector3(0f, 4f, -10f), new Vector3(-0.35f, 1.2f, 0.1f) };
	[SerializeField]
	private float _smooth = 5f;
	[SerializeField]
	private float _fixedCameraRange = 40f;

	private int _index;
	private bool _parking;
	private bool _fixedCameras;
	private Transform _target;
	private Vector3 _position;
	private Quaternion _rotation = Quaternion.identity;
	private Vector3 _parkPosition;
	private Quaternion _parkRotation;

	public bool FixedCameras { get { return _fixedCameras; } set { _fixedCameras = value; } }
	public int Index { get { return _index; } }
	public bool Parking { get { return _parking; } }

	void Awake()
	{
		_position = transform.position;
		_rotation = transform.rotation;
	}

	public void ChangeNextCamera()
	{
		SetCamera((_index + 1) % _viewOffsets.Length, _target, false);
	}

	/// <summary>
	/// Follows pTarget with view pIndex; pSnap puts the camera there at once instead of easing it
	/// over. The HUD texts and the dashboard are told the new view.
	/// </summary>
	public void SetCamera(int pIndex, Transform pTarget, bool pSnap)
	{
		_index = Mathf.Clamp(pIndex, 0, _viewOffsets.Length - 1);
		_target = pTarget;
		GuiGameInfo gameInfo = FindObjectOfType<GuiGameInfo>();
		if (gameInfo != null) gameInfo.MoveTexts(_index);
		GuiJoystick joystick = FindObjectOfType<GuiJoystick>();
		if (joystick != null) joystick.SetDashboard(_index);
		if (pSnap) Place(1f);
	}

	/// <summary>
	/// Puts the camera at once at its place for the current view of pCar (fixed cameras start at
	/// the far view's place).
	/// </summary>
	public void SetInitialPosition(CarController pCar)
	{
		_target = pCar.transform;
		_position = _target.position + Quaternion.Euler(0f, _target.eulerAngles.y, 0f) * _viewOffsets[1];
		Place(1f);
	}

	/// <summary>
	/// Looks at the parking spot pSpot from pDistance behind it and pHeight up, turned pYaw degrees
	/// from the spot's heading and pitched down pPitch degrees.
	/// </summary>
	public void SetParkCamera(Transform pSpot, float pHeight, float pDistance, float pYaw, float pPitch)
	{
		_parking = true;
		float yaw = pSpot.eulerAngles.y + pYaw;
		_parkPosition = pSpot.position + Vector3.up * pHeight - Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * pDistance;
		_parkRotation = Quaternion.Euler(pPitch, yaw, 0f);
	}

	public void SetNotParking()
	{
		_parking = false;
	}

	void LateUpdate()
	{
		Place(Time.deltaTime * _smooth);
	}

	/// <summary>
	/// Moves the camera pBlend of the way (0..1) to its place for the current mode, then adds the
	/// crash shake.
	/// </summary>
	void Place(float pBlend)
	{
		pBlend = Mathf.Clamp01(pBlend);
		if (_parking)
		{
			_position = Vector3.Lerp(_position, _parkPosition, pBlend);
			_rotation = Quaternion.Slerp(_rotation, _parkRotation, pBlend);
		}
		else if (_target == null)
		{
			return;
		}
		else if (_fixedCameras)
		{
			if (Vector3.Distance(_position, _target.position) > _fixedCameraRange)
				_position = _target.position + _target.forward * _fixedCameraRange * 0.5f + _target.right * 5f + Vector3.up * 4f;
			_rotation = Quaternion.LookRotation(_target.position - _position);
		}
		else if (_index == 2)
		{
			_position = _target.TransformPoint(_viewOffsets[_index]);
			_rotation = _target.rotation;
		}
		else
		{
			Vector3 place = _target.position + Quaternion.Euler(0f, _target.eulerAngles.y, 0f) * _viewOffsets[_index];
			_position = Vector3.Lerp(_position, place, pBlend);
			_rotation = Quaternion.LookRotation(_target.position + Vector3.up * 1.2f - _position);
		}
		CarCameras cameras = GetComponent<CarCameras>();
		transform.position = cameras != null ? _position + cameras.Offset : _position;
		transform.rotation = _rotation;
	}
}
