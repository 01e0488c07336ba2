/*
 * Walks one randomly chosen pedestrian body back and forth between two limit objects. Enabling
 * spawns the body as a child and starts peopleAction. Each frame, that coroutine either moves the
 * body toward its target or turns it to face the target. It swaps targets on arrival, on a rare
 * random roll, or when a forward raycast hits a "Car". SetCollision freezes the walker and removes
 * the body five seconds later. Disabling destroys the body and restores the start pose.
 */
using UnityEngine;
using System.Collections;

public class People : MonoBehaviour {

	[SerializeField] private LayerMask _layer;
	[SerializeField] private ePeopleStates _state;
	[SerializeField] private float _walkVelocity = 5;
	[SerializeField] private GameObject _limitLeft;
	[SerializeField] private GameObject _limitRight;
	/// <summary>
	/// Loop condition of peopleAction; clearing it ends the coroutine on its next frame.
	/// </summary>
	private bool _isActive;
	
	private GameObject _bodyActive;
	private GameObject _objectivePosition;
	private bool _canWalk = true;
	private Vector3 _startPosition;
	private Quaternion _startRotation;


	private enum ePeopleStates{walk,rotate}

	// Use this for initialization
	void Start () {
		_startPosition = transform.position;
		_startRotation = transform.rotation;
	}

	IEnumerator peopleAction(){
		while(_isActive){
			if(_canWalk){
				if(_state == ePeopleStates.walk){
					checkCollision();

					// Range(0, 3500) yields 0 to 3499, so a roll of 23 comes up about once per
					// 3500 walking frames and turns the walker back early.
					int continueState = UnityEngine.Random.Range(0, 3500);
					if (Vector3.Distance(_bodyActive.transform.position,_objectivePosition.transform.position) > 2 && continueState != 23) {
						// Each frame the body covers deltaTime*_walkVelocity*0.01 of the remaining
						// gap. At 60 fps and velocity 5 that is about 0.08 percent, so the steps
						// shrink near the target until the 2-unit cutoff ends the walk.
						_bodyActive.transform.position = Vector3.Lerp(_bodyActive.transform.position,_objectivePosition.transform.position,Time.deltaTime*_walkVelocity*0.01f);
					}else{
						_state = ePeopleStates.rotate;
						if (_objectivePosition == _limitLeft) {
							_objectivePosition = _limitRight;
						} else {
							_objectivePosition = _limitLeft;
						}
					}
				}else if(_state == ePeopleStates.rotate){
					// A temporary object at the body's local position, under the same parent, is
					// aimed at the target to get the wanted local rotation. It is destroyed at the
					// end of this branch.
					GameObject vectorAux = new GameObject();
					Transform auxTransform = vectorAux.transform;
					auxTransform.parent = _bodyActive.transform.parent;
					auxTransform.localPosition = _bodyActive.transform.localPosition;
					auxTransform.LookAt(_objectivePosition.transform);
					_bodyActive.transform.localRotation = Quaternion.Lerp(_bodyActive.transform.localRotation,auxTransform.localRotation, Time.deltaTime*_walkVelocity*2);

					// Once within 32 degrees, the body snaps to face the target and walks again.
					// Until then it keeps drifting toward the opposite limit while it turns.
					if (Quaternion.Angle(_bodyActive.transform.rotation,auxTransform.rotation) < 32) {
						_state = ePeopleStates.walk;
						_bodyActive.transform.LookAt(_objectivePosition.transform);
					}
					else {
						if (_objectivePosition == _limitLeft) {
							_bodyActive.transform.position = Vector3.Lerp(_bodyActive.transform.position, _limitRight.transform.position,Time.deltaTime*_walkVelocity*0.01f);
						} else {
							_bodyActive.transform.position = Vector3.Lerp(_bodyActive.transform.position, _limitLeft.transform.position,Time.deltaTime*_walkVelocity*0.01f);
						}
					}
					Destroy(auxTransform.gameObject);
				}
			}
			yield return null;
		}
	}

	void checkCollision(){
		RaycastHit hit;
		
		// The ray starts half a unit above the body and points along its forward. The raycast
		// below reaches 1 unit and tests only _layer.
		Ray direction = new Ray(_bodyActive.transform.position + Vector3.up * .5f,_bodyActive.transform.forward * .3f);
		Debug.DrawRay(direction.origin, direction.direction * 1, Color.red);
		if (Physics.Raycast(direction.origin,direction.direction,out hit,1,_layer)) {
			// A car ahead sends the walker into the rotate state toward the other limit.
			if(hit.transform.gameObject.tag == "Car"){
				_state = ePeopleStates.rotate;
				if (_objectivePosition == _limitLeft) {
					_objectivePosition = _limitRight;
				} else {
					_objectivePosition = _limitLeft;
				}
			}

		}
	}

	public void ActivatePeople(){
		_bodyActive = Instantiate(PrefabsList.Instance.getRandomPeople()) as GameObject;
		_bodyActive.transform.parent = transform;
		_bodyActive.transform.localPosition = Vector3.zero;
		// The enum has two values, so this picks walk or rotate with equal odds.
		_state = (ePeopleStates)Random.Range(0,2);

		if(Random.Range(0,2) == 1){
			_objectivePosition = _limitLeft;
		}
		else{
			_objectivePosition = _limitRight;
		}
		_isActive = true;
		_canWalk = true;
		_bodyActive.transform.LookAt(_objectivePosition.transform);
		StartCoroutine(peopleAction());
	}

	/// <summary>
	/// Stops the loop and all movement but leaves the body in place until DeactivatePeople runs
	/// five seconds later.
	/// </summary>
	public void SetCollision(){
		Invoke("DeactivatePeople",5);
		_isActive = false;
		_canWalk = false;
	}

	public void DeactivatePeople(){
		Destroy(_bodyActive);
		_isActive = false;
		transform.position = _startPosition;
		transform.rotation = _startRotation;
	}
	// Update is called once per frame
	void Update () {
	
	}
	void OnDisable(){
		// The pending call is canceled first so that it cannot destroy a body spawned by a later
		// OnEnable.
		CancelInvoke("DeactivatePeople");
		DeactivatePeople();
	}
	void OnEnable(){
		ActivatePeople();
	}
}
