/*
 * Places pooled AI cars at child IaSpawnPoint markers while the player is within 300 of this
 * object. About every sixth frame, RefreshCars takes the first unused marker that lies in a window
 * around the player and away from the last spawn. Unless a difficulty roll skips it, a car from
 * IaCarList is moved there and aimed at the marker's waypoint. Markers that spawned or were
 * skipped are flagged SpawnerUsed and not considered again. The object destroys itself when the
 * mission has no AI cars.
 */
using UnityEngine;

public class CarReposition : MonoBehaviour {

	[SerializeField]
	private IaCarList _iaCarList;
	
	[SerializeField]
	private IaSpawnPoint[] _SpawnerPointList;
	
	private Transform _lastSpawn;
	
	private Transform _Car;
	private int _timer;
	private float _distance;
	private eDifficult _difficult;
	private bool _canSpawnIaCars;
	
	// Use this for initialization
	void Start () {
		_SpawnerPointList = GetComponentsInChildren<IaSpawnPoint>();
		
		_difficult  = Game.Instance.MissionManager.getIaCarsDifficult();
	}

	
	// Update is called once per frame
	void Update () 
	{
		if(!Game.Instance.MissionManager.getHaveIaCars())
		{
			Destroy(gameObject);
		}
		if(_Car == null)
		{
			CarController ccar = Game.Instance.CarController;
			if(ccar)
			{
				_Car = ccar.transform;
			}
			
		}
		else
		{
			if(Game.Instance.GetCanSpawnIACars())
			{
				_timer ++;
				_distance = Vector3.Distance(_Car.position, transform.position);
				if( _distance < 300 )
				{
					int rate =5;
					// While _allDesactive is set the counter gets 5 extra, so the first refresh
					// after the player comes within 300 happens at once. RefreshCars then clears
					// the flag, and refreshes run every sixth frame.
					if(_allDesactive)
					{ _timer += rate;}
					
					if ( _timer > rate)
					{
						RefreshCars( );
						_timer = 0;
					}
				} else if ( !_allDesactive)
				{
					activeAllSpawnerPoints();
				}
			}
		}
	}
	
	private void activeAllSpawnerPoints()
	{
		_allDesactive = true;
	}
	
	 bool _allDesactive = true;
	private void RefreshCars( )
	{
		_allDesactive = false;
		foreach (IaSpawnPoint myTransform in _SpawnerPointList )
		{
			Vector3 p = _Car.InverseTransformPoint(myTransform.transform.position);
			
			float distCar;
			if(_lastSpawn != null)
			{
				distCar = Vector3.Distance(_lastSpawn.position, myTransform.transform.position);
			} else {
				// With no earlier spawn, 51 passes the more-than-50 check.
				distCar = 51;
			}
			
			
			if(!myTransform.SpawnerUsed )
			{
				// && binds tighter than ||, so this accepts markers 100 to 275 ahead of the player
				// or more than 10 behind.
				if( p.z < 275 && p.z > 100 || p.z < -10)
				{
					if(p.x < 70 && p.x > -70 && distCar > 50)
					{
						Collider[] colliders = Physics.OverlapSphere(myTransform.transform.position , 7f);
						bool isCarPasing = false;
						foreach (var collision in colliders)
						{
							if(collision.gameObject != this.gameObject && !collision.isTrigger)
							{
								if(collision.transform.gameObject.tag == "AI" || collision.transform.gameObject.tag == "Car")
								{
									isCarPasing = true;
									break;
								}
							}
						}
						if(!isCarPasing)
						{
							switch(_difficult)
							{
								case eDifficult.easy:
							
									// Random.Range(0, 4) yields 0 to 3, so easy spawns on 1 try in
									// 4 and medium on 1 in 3; hard and any other value spawn every
									// time.
									isCarPasing = !(Random.Range(0, 4) == 1);
									break;
	
								case eDifficult.medium:
									isCarPasing = !(Random.Range(0, 3) == 1);
									break;
								case eDifficult.hard:
								 
								 default:
								 
								 break;
							}
						}
						if(!isCarPasing)
						{
							
							_lastSpawn = myTransform.transform;
							myTransform.SpawnerUsed = true;
							AICarScript newCar =  _iaCarList.getIaCar();
							
							if(newCar)
							{
								Transform newCarTransform = newCar.transform;
								
								newCarTransform.position = myTransform.transform.position ;
								
								Transform objetiveWaypoint = myTransform.getWaypoint();
								
								newCar.restartCar();
								
                                newCar.setWayPoint(objetiveWaypoint);
								newCarTransform.LookAt(objetiveWaypoint);
							}
							
							// At most one car is placed per refresh.
							return;
						}else
						{
							// A marker blocked by a car within 7 or skipped by the roll is still
							// flagged used.
							myTransform.SpawnerUsed = true;
						}
					}
				}
			}
		}
	}
}
