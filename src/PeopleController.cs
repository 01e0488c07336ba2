/*
 * Each frame enables every child PeopleSpawner within 800 units of the car and disables the rest.
 * Whenever no car exists yet, the car lookup is retried.
 */
using UnityEngine;

public class PeopleController : MonoBehaviour {
	private PeopleSpawner[] _peopleSpawnersList;
	private CarController _car;

	// Use this for initialization
	void Start () {
		_peopleSpawnersList = GetComponentsInChildren<PeopleSpawner>();
		_car = Game.Instance.CarController;
	}
	
	// Update is called once per frame
	void Update () {
		// Until the car exists, culling is skipped and the lookup is retried each frame.
		if(_car == null){
			_car = Game.Instance.CarController;
			return;
		}
		foreach(PeopleSpawner person in _peopleSpawnersList){
			if(Vector3.Distance(_car.transform.position,person.transform.position) < 800){
				if(!person.gameObject.activeSelf){
					person.gameObject.SetActive(true);
				}
			}else{
				person.gameObject.SetActive(false);
			}
		}
	}
}
