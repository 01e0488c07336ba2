/*
 * Turns an arrow toward the nearest AI opponent behind the player's car and fades it with
 * distance.
 */
using UnityEngine;

public class RaceOpponentArrow : MonoBehaviour {
	private GameObject _car;
	private GameObject _nearOpponent;

	[SerializeField] private Renderer _arrow;

	// Use this for initialization
	void Start () {
		_car=Game.Instance.CarGameObject;
		// Places the arrow 0.2 up and 0.5 beyond half the collider length along local z.
		_arrow.transform.localPosition=new Vector3(0f,0.2f,Game.Instance.CarController.GetCollider().size.z*0.5f+0.5f);
		Renderer r=_arrow.GetComponentInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		_nearOpponent=Game.Instance.OpponentIaCarControllers[0].gameObject;

		// Two points, 2 and 1 units behind the car. An opponent nearer the rear point than the
		// front one is behind the car.
		Vector3 carPosition1=_car.transform.position-_car.transform.forward*2;
		Vector3 carPosition2=_car.transform.position-_car.transform.forward;

		float distance1=Vector3.Distance(carPosition1,_nearOpponent.transform.position);
		float distance2=Vector3.Distance(carPosition2,_nearOpponent.transform.position);

		float auxDistance1=0;
		float auxDistance2=0;

		foreach(CarController c in Game.Instance.OpponentIaCarControllers){
			auxDistance1=Vector3.Distance(carPosition1,c.transform.position);
			auxDistance2=Vector3.Distance(carPosition2,c.transform.position);
			// A candidate replaces the current pick only if it is closer to the rear point and
			// behind the car. Entry 0 stays the starting pick wherever it is.
			if((auxDistance1<distance1)&&(auxDistance1<auxDistance2)){
				distance1=auxDistance1;
				distance2=auxDistance2;
				_nearOpponent=c.gameObject;
			}
		}

		// Alpha is 0.95 at distance 0 and drops 0.02 per unit. For example, 25 units gives 0.45,
		// and from 47.5 units on it is 0 or below.
		float alpha=0.95f-(distance1/50);//50 es donde se usa de referencia para manejar la distancia de fadeo;
		if(distance1>=distance2)
			alpha=0;

		_arrow.material.color=new Color(1,1,1,alpha);

		transform.LookAt(_nearOpponent.transform);
	}
}
