/*
 * On alternate frames, culls child People against a box in the car's local space. A person is
 * enabled when between 50 units behind and 150 ahead and within 70 to either side, otherwise
 * disabled. Through People's OnEnable and OnDisable, this spawns or removes bodies.
 */
using UnityEngine;

public class PeopleSpawner : MonoBehaviour {
	private People[] _peopleList;
	private CarController _car;
	private bool _checkPeople;

	// Use this for initialization
	void Start () {
		_peopleList = GetComponentsInChildren<People>();
		_car = Game.Instance.CarController;
	}

	// Update is called once per frame
	void Update () {
		if(_car == null){
			_car = Game.Instance.CarController;
			return;
		}
		if(_checkPeople){
			foreach(People person in _peopleList){
				Vector3 relativePoint = _car.transform.InverseTransformPoint(person.transform.position);
				if(relativePoint.z < 150 && relativePoint.z > -50 && relativePoint.x > -70 && relativePoint.x < 70){
					if(!person.gameObject.activeSelf){
						person.gameObject.SetActive(true);
					}
				}else{
					person.gameObject.SetActive(false);
				}
			}
		}
		// The flag flips every frame, so the check runs only on every other frame.
		_checkPeople = !_checkPeople;
	}
}
