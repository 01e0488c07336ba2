/*
 * Orbits this object around target in response to single-touch drags, zooms with a two-finger
 * pinch, and can instead fly to a fixed point. In LateUpdate, leerTouch first turns touch movement
 * inside the UpLeftPoint/DownRightPoint rectangle into velocityX and velocityY. While _canRotate
 * is set, those velocities feed yaw and clamped pitch, and the object is placed distance behind
 * target and raised by _offsetPossitionY. setTargetToStaticObject clears _canRotate and stores a
 * destination that the other LateUpdate branch lerps toward. setDistanceToMax eases distance with
 * a coroutine that a pinch cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse drag Orbit with zoom")]
public class DragMouseOrbit : MonoBehaviour {

	[SerializeField] private Transform target;

	public float distance = 4.0f;

	public float xSpeed = 2.5f;

	public float ySpeed = 2.5f;

	/// <summary>
	/// Yaw and pitch in degrees. The fly-to branch reloads them from the transform so that orbiting
	/// resumes from the current view.
	/// </summary>
	private float rotationYAxis = 0.0f;

	private float rotationXAxis = 0.0f;

	/// <summary>
	/// These bound the pitch (rotationXAxis). setTargetToStaticObject also compares heights against
	/// yMinLimit.
	/// </summary>
	public float yMinLimit = 5f;

	public float yMaxLimit = 80f;

	public float distanceMin = 3f;
	
	public float distanceMax = 4f;

	/// <summary>
	/// Velocities are lerped toward 0 by deltaTime*smoothTime each frame, so a value of 2 at 60 fps
	/// removes about 3.3% per frame.
	/// </summary>
	public float smoothTime = 2f;

	[SerializeField] public float _offsetPossitionY;

	private float velocityX = 0.0f;
	private float velocityY = 0.0f;

	private Rigidbody _rig;

	[SerializeField] private GameObject UpLeftPoint;

	[SerializeField] private GameObject DownRightPoint;

	private Camera _camera;

	/// <summary>
	/// Cleared while flying to a static point. Any moved touch in leerTouch sets it again.
	/// </summary>
	private bool _canRotate = true;

	private bool _autoZooming;

	private Transform _targetTransform;

	// Use this for initialization

	void Start()
	{	
		_camera = GuiManager.Instance.GuiCamera;
		Vector3 angles = transform.eulerAngles;
		rotationYAxis = angles.y;
		rotationXAxis = angles.x;
		// Make the rigid body not change rotation
		_rig = GetComponent<Rigidbody>();
		if (_rig)
		{
			_rig.freezeRotation = true;
		}
		//angulo de vista principal
		gameObject.transform.position = new Vector3(-0.2000211f,1.680671f,-7.085715f);
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(13.73f,0,0));
	}

	void OnEnable(){

	}

	void LateUpdate()
	{
		leerTouch();
		if (target && _canRotate)
		{
			rotationYAxis += velocityX;
			rotationXAxis -= velocityY;
			
			rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);
			Quaternion toRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
			Quaternion rotation = toRotation;

			if(Input.touchCount == 2){
				// Compares this frame's finger spread with last frame's. Spreading reduces
				// distance by fixedDeltaTime*3 (0.06 at a 0.02 step) within
				// distanceMin..distanceMax, and the pinch also stops any auto-zoom.
				if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved){
					Vector3 touchDeltaPosition = Input.GetTouch(0).position - Input.GetTouch(1).position;
					Vector3 prevTouchDeltaPosition = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					_autoZooming = false;
					if (touchDeltaPosition.magnitude > prevTouchDeltaPosition.magnitude){
						distance = Mathf.Clamp(distance - Time.fixedDeltaTime*3f,distanceMin,distanceMax);
						
					}else
					{
						distance = Mathf.Clamp(distance + Time.fixedDeltaTime*3f,distanceMin,distanceMax);
					}
				}
			}

			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			// Rotating (0,0,-distance) puts the object distance behind target along its own view
			// direction, so it faces target.
			Vector3 position = rotation * negDistance + target.position;



			transform.rotation = rotation;

			transform.position = position + new Vector3(0,_offsetPossitionY,0);
			velocityX = Mathf.Lerp(velocityX,0, Time.deltaTime * smoothTime);
			velocityY = Mathf.Lerp(velocityY,0, Time.deltaTime * smoothTime);
		}else
		{
			// Flying to _targetTransform while keeping distance at distanceMax.
			Vector3 angles = transform.eulerAngles;
			rotationYAxis = angles.y;
			rotationXAxis = angles.x;
			distance = distanceMax;
			transform.position = Vector3.Lerp(transform.position,_targetTransform.position,Time.deltaTime * 1.75f);
			float distanceToTarget = Vector3.Distance(transform.position, target.position);
			
			// If the lerp gets closer than distanceMax+0.23 to target, for example 4.23, the
			// object is pushed back out to that radius along the target-to-object line.
			if (distanceToTarget < (distanceMax +.23f) )
			{
				var normalVector = target.position - transform.position;
				normalVector = (-distanceMax - .23f) * normalVector.normalized;
				
				transform.position = target.transform.position + new Vector3(normalVector.x, normalVector.y, normalVector.z);
			}
			
			transform.LookAt( target.transform.position + Vector3.up * _offsetPossitionY);
			
			// On arrival within 0.23 units, rotation resumes with zeroed velocity, and the
			// destination is set to the current position.
			if (Vector3.Distance(transform.position, _targetTransform.position) < .23f)
			{
				_canRotate = true;
				velocityX = 0;
				velocityY = 0;
				_targetTransform.position = transform.position;
			}
			
		}
	}
	
	/// <summary>
	/// Wraps at most one turn and only outside ±360, then clamps. For example, -370 becomes -10,
	/// which is clamped to 5 when min is 5.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, 
		                   min, max);
	}

	void leerTouch()
	{
		// Runs only with fewer than two touches, so a pinch adds no orbit velocity.
		if (!GuiManager.Instance.GetButtonCarPressed() && (Input.touchCount < 2)){
			foreach (Touch touch in Input.touches)
			{
				// This vector get the position of one of the fingers of the user that touch the screen
				
				Vector3 touchPos =  Vector3.zero;
				
				// Here we get the (x) position of the touch
				touchPos.x = touch.position.x;
				
				// Here we get the (y) position of the touch
				touchPos.y = touch.position.y;
				if(touch.phase == TouchPhase.Moved)
				{
					_canRotate = true;
					// The rectangle test uses Input.mousePosition rather than the touch position.
					Vector3 pointerPosition = _camera.ScreenPointToRay(Input.mousePosition).origin;
					if(pointerPosition.x > UpLeftPoint.transform.position.x)
					{
						if(pointerPosition.x < DownRightPoint.transform.position.x)
						{
							if(pointerPosition.y < UpLeftPoint.transform.position.y)
							{
								if(pointerPosition.y > DownRightPoint.transform.position.y)
								{
									// Horizontal gain grows with distance. With speeds 2.5, axis 1
									// and distance 4, yaw velocity gains 0.035 and pitch gains
									// 0.05.
									velocityX += xSpeed * Input.GetAxis("Mouse X") * distance * 0.0035f;
									velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
								}
							}
						}
					}
				}
			}
		}

	}

	public void setTarget(Transform _val){this.target = _val;}
	public void setOffsetY(float pValue){_offsetPossitionY = pValue;}
	public void setMaxDistance(float pValue){distanceMax = pValue;}
	public void setMinDistance(float pValue){distanceMin = pValue;}

	public void setDistanceToMax()
	{
		_autoZooming = true;
		StartCoroutine(iSetDistanceToMax());
	}

	private IEnumerator iSetDistanceToMax()
	{
		// Runs until distance exactly equals distanceMax or a pinch clears _autoZooming.
		while((distance!=distanceMax)&&_autoZooming)
		{
			distance = Mathf.Lerp(distance,distanceMax,Time.deltaTime*2f);
			yield return null;
		}
	}

	/// <summary>
	/// Changes pTransform itself. A height below yMinLimit is set to half of yMinLimit (5 gives
	/// 2.5), and a point nearer than distanceMax to target is pushed out to distanceMax. target
	/// must be set.
	/// </summary>
	public void setTargetToStaticObject(Transform pTransform)
	{

		_canRotate = false;


		if (pTransform.position.y < yMinLimit)
		{
			pTransform.position = new Vector3(pTransform.position.x, yMinLimit * .5f, pTransform.position.z);
		}
		
		float distanceToTarget = Vector3.Distance(pTransform.position, target.position);
		
		if (distanceToTarget < distanceMax)
		{
			var normalVector = target.position - pTransform.position;
			normalVector = (-distanceMax) * normalVector.normalized;
			
			pTransform.position = target.transform.position + new Vector3(normalVector.x, normalVector.y, normalVector.z);
		}
		
		_targetTransform = pTransform;
	}

	public void setCanRotate(bool pValue)
	{
		_canRotate = pValue;
	}


	private IEnumerator moveTheCamToStaticObject()
	{
		while((transform.position != _targetTransform.position) &&
		      (_canRotate==false) && 
		      (Vector3.Distance(transform.position,_targetTransform.position) > 0.2f))
		{
			transform.position = Vector3.Lerp(transform.position,_targetTransform.position,Time.deltaTime);
			transform.LookAt( target.transform.position + Vector3.up * _offsetPossitionY);
			yield return null;
		}

	}
}
