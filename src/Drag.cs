/*
 * Moves this object along one local axis, x for a horizontal slider or y for a vertical one, when
 * the user drags with the mouse or scrolls the wheel, then lets it coast and eases it back inside
 * its limits. Each frame, Update first runs the inertia step and then sends button state to
 * OnPointerDown, OnPointerDrag or OnPointerUp, and wheel movement to OnPointerMouseDrag. A drag
 * starts only from a press inside the world rectangle spanned by UpLeftPoint and DownRightPoint,
 * and it moves the object only after the pointer has travelled more than 10 pixels. FixedUpdate
 * pulls the object back toward limitLeft or limitRight while no drag is active, and isDragging
 * lets callers tell a drag from a click.
 */
using UnityEngine;
using xTools;

public class Drag : MonoBehaviour {

	#region Variable Declaration

	/// <summary>
	/// Exactly one of the two flags should be set. Awake logs an error otherwise, and Update and
	/// FixedUpdate test the horizontal flag first, so with both set only the horizontal path runs.
	/// </summary>
	[SerializeField] private bool _HorizontalSlider;

	[SerializeField] private bool _VerticalSlider;

	/// <summary>
	/// limitLeft is the lower bound on the slider axis and limitRight the upper one, for x or y
	/// alike.
	/// </summary>
	[SerializeField] private float limitLeft;

	[SerializeField] private float limitRight;

	/// <summary>
	/// Seconds that inertia lasts after release, measured with time.
	/// </summary>
	[SerializeField] private float SmoothTime;

	/// <summary>
	/// UpLeftPoint and DownRightPoint are compared by world position against the pointer's world
	/// point to decide whether a press or drag counts.
	/// </summary>
	[SerializeField] private GameObject UpLeftPoint;

	[SerializeField] private GameObject DownRightPoint;

	/// <summary>
	/// Local units moved per wheel event. The wheel's negative direction moves the object toward
	/// positive values.
	/// </summary>
	[SerializeField] private float MouseWheelDrag = 0.75f;

	private Camera _camera;

	/// <summary>
	/// The object's projected screen position at press. Its depth and its off-axis coordinate are
	/// reused so that ScreenToWorldPoint maps the pointer back onto the object's plane.
	/// </summary>
	private Vector3 screenPoint;

	/// <summary>
	/// The gap between the object and the pointer's world point at press, so the object keeps its
	/// grab point instead of jumping under the pointer.
	/// </summary>
	private Vector3 offset;

	private Vector3 curScreenPoint;

	private Vector3 curPosition;

	/// <summary>
	/// Displacement of the last drag step. After release the same vector drives inertia.
	/// </summary>
	private Vector3 velocity;

	private Vector3 mouseDown;

	private bool underInertia = false;

	/// <summary>
	/// True from an in-rectangle press until release. While true, FixedUpdate does not pull the
	/// object back.
	/// </summary>
	private bool isdraging = false;

	/// <summary>
	/// Becomes true once the press passes the movement threshold. isDragging returns it.
	/// </summary>
	private bool desactiveBtns = false;

	/// <summary>
	/// Latches once the 10-pixel threshold is crossed, so the drag continues even if the pointer
	/// later returns near the press point.
	/// </summary>
	private bool dragging = false;

	private string touchState;

	/// <summary>
	/// Lerp factors that grow on each fixed step while the object is past a limit, and reset to 0
	/// once it is back inside.
	/// </summary>
	private float timeLerpLeft = 0f;

	private float timeLerpRight = 0f;

	/// <summary>
	/// Seconds into the current inertia phase. The same value also serves as the decay factor for
	/// velocity.
	/// </summary>
	private float time = 0f;

	private bool initDragInRectangle = false;

	private Vector3 _prevPosition = Vector3.zero;

	/// <summary>
	/// Velocity from the step before the last one. Only the vertical path records it, and
	/// OnPointerUp restores it.
	/// </summary>
	private Vector3 _prevVelocity = Vector3.zero;

	#endregion

	/// <summary>
	/// Limits widened by 0.2 units. Drag and wheel move the object only while its axis position
	/// lies strictly between them, so limitLeft -10 and limitRight 0 give -10.2 to 0.2.
	/// </summary>
	private float _limitUp = 0;
	private float _limitDown = 0;
	/// <summary>
	/// Both setters keep the widened limit in step with the plain one, as setUpPosition and
	/// setDownPosition do.
	/// </summary>
	public float LimitLeft {set{limitLeft=value; _limitDown=limitLeft-0.2f;}}
	public float LimitRight {set{limitRight=value; _limitUp=limitRight+0.2f;}}
	
	/// <summary>
	/// Creates parentless default corner objects when none are assigned, so their local and world
	/// positions are the same.
	/// </summary>
	private void Awake(){
		if(UpLeftPoint == null)
		{
			UpLeftPoint = new GameObject();
			UpLeftPoint.transform.localPosition = new Vector3(-4.5f,4.5f,0f);
			UpLeftPoint.name = "PointerDrag";
		}

		if(DownRightPoint == null)
		{
			DownRightPoint = new GameObject();
			DownRightPoint.transform.localPosition = new Vector3(4.5f,-5.5f,0f);
			DownRightPoint.name = "PointerDrag";
		}

		if (_HorizontalSlider && _VerticalSlider)
		{
			Debug.LogError("Selecciona solo un tipo de slider a la vez");
		}else if (!_HorizontalSlider && !_VerticalSlider)
		{
			Debug.LogError("Selecciona un tipo de slider");

		}
	}

	/// <summary>
	/// The camera converts pointer positions. The widened limits are rebuilt here from the
	/// inspector values.
	/// </summary>
	void Start(){
		_camera = GuiManager.Instance.GuiCamera;
		mouseDown = Vector3.zero;
		dragging =false;

		_limitUp = limitRight+0.2f;
		_limitDown = limitLeft-0.2f;
	}

	void OnEnable(){
		// Clears the press state so that a drag interrupted by disabling does not carry on. It
		// also sets underInertia, so any leftover velocity plays out.
		OnPointerUp(Vector3.zero);
	}

	public void setPointerDragUpPosition(Vector3 pPosition)
	{
		UpLeftPoint.transform.localPosition = pPosition;
	}
	public void setPointerDragDownPosition(Vector3 pPosition)
	{
		// Unlike the other corner setters, this one sets the world position.
		DownRightPoint.transform.position = pPosition;
	}

	public void setPointerDragDownPositionX(float pPosition)
	{
		// Only x of the lower-right corner changes, while its local y and z are kept.
		Vector3 v = DownRightPoint.transform.localPosition; 
		v.x = pPosition;
		DownRightPoint.transform.localPosition = v;
	}


	void Update () {

		// The inertia step runs before input. A press in this frame cancels inertia for the next
		// frame.
		if(!GuiManager.Instance.GetButtonStorePressed()){
			if (_HorizontalSlider){
				UpdateHorizontal();
			}else if (_VerticalSlider){
				UpdateVertical();
			}
		}
		if (!GuiManager.Instance.GetButtonStorePressed()){
			if (Input.GetMouseButtonDown(0)){
				OnPointerDown(Input.mousePosition);
			}
			else if (Input.GetMouseButton(0)){
				OnPointerDrag(Input.mousePosition);
			}
			else if (Input.GetMouseButtonUp(0)){
				OnPointerUp(Input.mousePosition);
			}

			// A negative wheel axis gives +1 and a positive one gives -1. A zero axis does
			// nothing.
			if(Input.GetAxis("Mouse ScrollWheel") < 0){
				OnPointerMouseDrag(1);
			}else if(Input.GetAxis("Mouse ScrollWheel") > 0){
				OnPointerMouseDrag(-1);
			}
		}
	}

	/// <summary>
	/// While inertia is active, adds velocity.x, clamped to [-1, 1], each frame and then lerps it
	/// toward zero by time, so decay speeds up as time grows. For example, 3 is clamped to 1, and
	/// at time 0.1 it becomes 0.9. Past SmoothTime the phase ends and time resets.
	/// </summary>
	void UpdateHorizontal(){
		if (underInertia && time <= SmoothTime){
			if (velocity.x > 0 || velocity.x < 0)
			{
				if (velocity.x > 1){
					velocity.x = 1;
				}
				if(velocity.x < -1){
					velocity.x = -1;
				}
				velocity.y = 0;
				velocity.z = 0;
				transform.localPosition += velocity;
				velocity = Vector3.Lerp(velocity, Vector3.zero, time);
			}
			time += Time.smoothDeltaTime;
		}else{
			underInertia = false;
			time = 0;
		}

	}

	/// <summary>
	/// Mirrors UpdateHorizontal on y.
	/// </summary>
	void UpdateVertical(){
		if (underInertia && time <= SmoothTime){
			if (velocity.y > 0 || velocity.y < 0)
			{
				if (velocity.y > 1){
					velocity.y = 1;
				}
				if(velocity.y < -1){
					velocity.y = -1;
				}
				velocity.x = 0;
				velocity.z = 0;
				transform.localPosition += velocity;
				velocity = Vector3.Lerp(velocity, Vector3.zero, time);
			}
			time += Time.smoothDeltaTime;
		}else{
			underInertia = false;
			time = 0;
		}
	}

	void FixedUpdate(){
		if (_HorizontalSlider){
			FixedUpdateHorizontal();
		}else if (_VerticalSlider){
			FixedUpdateVertical();
		}
	}

	/// <summary>
	/// At or past a limit with no drag, flattens z, lerps x toward the limit with a factor that
	/// grows by fixedDeltaTime/5 per step (about 5 s to reach 1), snaps any overshoot, and cancels
	/// inertia. A position exactly on a limit takes this branch too.
	/// </summary>
	void FixedUpdateHorizontal(){
		if (transform.localPosition.x <= limitLeft && isdraging == false){
			Vector3 temp = transform.localPosition;
			temp.z = 0;
			transform.localPosition = temp;
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(limitLeft, temp.y, 0), timeLerpLeft);
			if (transform.localPosition.x > limitLeft){
				transform.localPosition = new Vector3(limitLeft, transform.localPosition.y, transform.localPosition.z);
			}
			underInertia = false;
			time = 0;
			timeLerpLeft += Time.fixedDeltaTime/5f;
		}else{
			timeLerpLeft = 0f;
		}
		
		//for the right side
		if (transform.localPosition.x >= limitRight && isdraging == false){
			Vector3 temp = transform.localPosition;
			temp.z = 0;
			transform.localPosition = temp;
			
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(limitRight, temp.y, 0), timeLerpRight);
			if (transform.localPosition.x < limitRight){
				transform.localPosition = new Vector3(limitRight, transform.localPosition.y, transform.localPosition.z);
			}
			underInertia = false;
			time = 0;
			timeLerpRight += Time.fixedDeltaTime/5f;;
		}else{
			timeLerpRight = 0;
		}
	}
	/// <summary>
	/// Same spring-back on y, with limitLeft as the lower y bound. The factor grows by
	/// fixedDeltaTime/2.5, twice as fast as on the horizontal path.
	/// </summary>
	void FixedUpdateVertical(){
		//for the left side
		if (transform.localPosition.y <= limitLeft && isdraging == false){
			Vector3 temp = transform.localPosition;
			temp.z = 0;
			transform.localPosition = temp;
			
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(temp.x, limitLeft, 0), timeLerpLeft);
			if (transform.localPosition.y > limitLeft){
				transform.localPosition = new Vector3(transform.localPosition.x, limitLeft, transform.localPosition.z);
			}
			underInertia = false;
			time = 0;
			timeLerpLeft += Time.fixedDeltaTime/2.5f;
		}else{
			timeLerpLeft = 0f;
		}
		
		//for the right side
		if (transform.localPosition.y >= limitRight && isdraging == false){
			Vector3 temp = transform.localPosition;
			temp.z = 0;
			transform.localPosition = temp;
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(temp.x, limitRight, 0), timeLerpRight);
			if (transform.localPosition.y < limitRight){
				transform.localPosition = new Vector3(transform.localPosition.x, limitRight, transform.localPosition.z);
			}
			underInertia = false;
			time = 0;
			timeLerpRight += Time.fixedDeltaTime/2.5f;
		}else{
			timeLerpRight = 0;
		}
	}

	/// <summary>
	/// True only between crossing the drag threshold and the next release or press.
	/// </summary>
	public bool isDragging()
	{
		return desactiveBtns;
	}


	private void OnPointerDown(Vector3 pointer)
    {
		// The ray origin gives the pointer's world point for the inclusive rectangle test below.
		Vector3 pointerPosition = _camera.ScreenPointToRay(pointer).origin;
		if((pointerPosition.y <= UpLeftPoint.transform.position.y) && 
		   (pointerPosition.y >= DownRightPoint.transform.position.y) &&
		   (pointerPosition.x <= DownRightPoint.transform.position.x) && 
		   (pointerPosition.x >= UpLeftPoint.transform.position.x))
		{
			initDragInRectangle = true;
			desactiveBtns = false;

			time = 0f;
			screenPoint = _camera.WorldToScreenPoint(gameObject.transform.localPosition);

			if (_HorizontalSlider){
				// Only the pointer's x is used for a horizontal slider. The off-axis parts of
				// offset are later overwritten when curPosition takes the object's own y and z.
				offset = gameObject.transform.localPosition - _camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, screenPoint.y, screenPoint.z));
			}else if (_VerticalSlider){
				offset = gameObject.transform.localPosition - _camera.ScreenToWorldPoint(new Vector3(screenPoint.x, Input.mousePosition.y, screenPoint.z));
			}
			
			underInertia = false;
			isdraging = true;
			mouseDown = Input.mousePosition;
			dragging = false;
			
			_prevPosition = _camera.ScreenToWorldPoint(curScreenPoint) + offset;;
		}
		// Runs for any press, so a press outside the rectangle still stops coasting.
		velocity = Vector3.zero;
		_prevVelocity = Vector3.zero;

    }

	
	private void OnPointerDrag(Vector3 pointer)
    {
        // Moves the object only if the press began inside the rectangle, the axis position is
        // still inside the widened limits, and the pointer is still inside the rectangle.
        // Otherwise the object holds still, and because isdraging stays true it is not pulled
        // back.
        if (initDragInRectangle){
			Vector3 pointerPosition = _camera.ScreenPointToRay(pointer).origin;

			// Each slider kind is gated by its own axis (x or y) against the widened limits.
			float axisPosition = _HorizontalSlider ? transform.localPosition.x : transform.localPosition.y;
			if(axisPosition < _limitUp)
			{
				if(axisPosition > _limitDown)
				{
					if((pointerPosition.y <= UpLeftPoint.transform.position.y) && 
					   (pointerPosition.y >= DownRightPoint.transform.position.y) &&
					   (pointerPosition.x <= DownRightPoint.transform.position.x) && 
					   (pointerPosition.x >= UpLeftPoint.transform.position.x))
					{
						if (_HorizontalSlider){
							if (Mathf.Abs(Input.mousePosition.x - mouseDown.x) > 10 || dragging){
								dragging = true;
								Vector3 tempPosition = curPosition;
								curScreenPoint = new Vector3(Input.mousePosition.x, screenPoint.y, screenPoint.z);
								curPosition = _camera.ScreenToWorldPoint(curScreenPoint) + offset;
								// Velocity is the change in curPosition since the previous drag
								// step, and inertia reuses it after release.
								velocity = curPosition - tempPosition;
								curPosition.y = transform.localPosition.y;
								curPosition.z = 0f;
								transform.localPosition = curPosition;
								desactiveBtns = true;
							}
						}else if (_VerticalSlider){
							if (Mathf.Abs(Input.mousePosition.y - mouseDown.y) > 10 || dragging){
								dragging = true;
								Vector3 previewPosition = curPosition;
								curScreenPoint = new Vector3(screenPoint.x, Input.mousePosition.y, screenPoint.z);
								curPosition = _camera.ScreenToWorldPoint(curScreenPoint) + offset;
								// Keeps the previous step's velocity, which OnPointerUp uses for
								// vertical inertia.
								_prevVelocity = velocity;
								velocity = curPosition - previewPosition;
								curPosition.x = transform.localPosition.x;
								curPosition.z = 0f;
								transform.localPosition = curPosition;
								desactiveBtns = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves by pointer × MouseWheelDrag with no rectangle check and no inertia. At 0.1 with
	/// _limitUp 0.2 and step 0.75 it lands at 0.85, beyond the limit, and FixedUpdate then eases it
	/// back.
	/// </summary>
	private void OnPointerMouseDrag(int pointer)
    {
		if(_VerticalSlider)
		{
			if(transform.localPosition.y < _limitUp)
			{
				if(transform.localPosition.y > _limitDown)
				{
					transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y + pointer*MouseWheelDrag,transform.localPosition.z);
				}
			}
		}
		if(_HorizontalSlider){
			if(transform.localPosition.x < _limitUp)
			{
				if(transform.localPosition.x > _limitDown)
				{
					transform.localPosition = new Vector3(transform.localPosition.x + pointer*MouseWheelDrag,transform.localPosition.y,transform.localPosition.z);
				}
			}
		}
    }

	
	/// <summary>
	/// The pointer argument is not read. Setting underInertia starts coasting with the current
	/// velocity, and clearing isdraging re-enables spring-back.
	/// </summary>
	private void OnPointerUp(Vector3 pointer)
    {
		if(_VerticalSlider){
			velocity = _prevVelocity;
		}
			initDragInRectangle = false;
			desactiveBtns = false;
			underInertia = true;
			isdraging = false;
			dragging = false;
    }

	public void setUpPosition(float pValue)
	{
		limitLeft = pValue;
		_limitDown = limitLeft-0.2f;
	}

	public void setDownPosition(float pValue)
	{
		limitRight = pValue;
		_limitUp = limitRight+0.2f;
	}

	void OnDestroy()
	{
		// Destroys the corner objects, including ones assigned in the inspector.
		Destroy(UpLeftPoint.gameObject);
		Destroy(DownRightPoint.gameObject);
	}

	/// <summary>
	/// Sets the axis coordinate to -pTarget, so 3 gives -3, and keeps the others. Limits are not
	/// applied here, but FixedUpdate eases back if the result is outside them.
	/// </summary>
	public void CenterOnTarget(float pTarget)
	{
		Vector3 pPosition = transform.localPosition;
		if (_HorizontalSlider)
		{
			pPosition.x = -pTarget;
		}else if (_VerticalSlider){
			pPosition.y = -pTarget;
		}
		transform.localPosition = pPosition;
	}
}
