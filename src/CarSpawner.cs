/*
 * Keeps a pool of AI cars registered with addIaCar, which starts each one inactive, and turns them
 * on and off around the player while the player is within 300 of this object. RefreshCars switches
 * on up to five inactive cars per call inside a window around the player, and resets and switches
 * off the cars outside it. Beyond 300, desactiveAllCars switches off cars behind the player every
 * half second until none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSpawner : MonoBehaviour {

	private List<Transform> _IaCars  = new List<Transform>();
	// Use this for initialization
	void Start () {
       
    }

	
	public void addIaCar(Transform pIaCar)
	{
		_IaCars.Add(pIaCar.transform);
		pIaCar.gameObject.SetActive(false);
	}
	private Transform _Car;
	private float _timer;

	[SerializeField]
	float _distance;
	
	// Update is called once per frame
	void Update () 
	{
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
			_timer += Time.deltaTime;
			
				_distance = Vector3.Distance(_Car.position, transform.position);
				if( _distance < 300 )
				{
                    float rate = 1;
                    // While cars may be active, adding 1 pushes the timer past 1 at once, so
                    // RefreshCars runs every frame; once all are off, it waits for a full second.
                    if(!_allDesactive)
					 { _timer += rate;}
					
					if ( _timer > rate)
					{
						RefreshCars( );
						_timer = 0;
					}
				} 
				else if ( !_allDesactive &&_timer > 0.5f)
				{
					desactiveAllCars();
					_timer =0;
				}
		}
	}
	
	bool _allDesactive = false;
	private void RefreshCars( )
	{
		int active= 0;
		_allDesactive = false;
        // max counts only the cars switched on in this call.
        int max = 5;
		foreach (Transform myTransform in _IaCars)
		{
			Vector3 p= _Car.InverseTransformPoint(myTransform.position);

            if(active < max)
			{
                
			    // Window in the player's space: 50 behind to 150 ahead, and within 70 to either
			    // side.
			    if ( p.z < 150 && p.z > -50 && p.x < 70 && p.x > -70 )
            {
                        float distCar = Vector3.Distance(_Car.position, myTransform.position);
                        // Only cars more than 100 from the player are switched on.
                        if (!myTransform.gameObject.activeSelf &&
                        distCar > 100)
                        {
                        RaycastHit hit;
							hit = new RaycastHit();

                        // A sphere of radius 3.5 is cast 2 units down from 2 above the car. An
                        // "AI" or "Car" below keeps it off; any other hit, or no hit, lets it
                        // activate.
                        if (Physics.SphereCast(myTransform.position + Vector3.up * 2, 3.5f, -myTransform.up, out hit, 2))
                        {

                            GameObject hitted = hit.transform.gameObject;
                            if (hitted.tag != "AI" && hitted.tag != "Car")
                            {
									myTransform.gameObject.SetActive(true);
									active++;
                            }
                        }
                        else
                        {
								myTransform.gameObject.SetActive(true);
								
								active++;
						   }

                    }
            }
            else
            {
                if (myTransform.gameObject.activeSelf)
					{
                    myTransform.gameObject.GetComponent<AICarScript>().Reset();
					myTransform.gameObject.SetActive(false);
                }
            }
			}
			else if ( p.z < 0)
			{
				myTransform.gameObject.GetComponent<AICarScript>().Reset();
					myTransform.gameObject.SetActive(false);
			}
		}
	
    }
	
	private void desactiveAllCars()
	{
		int active = 0;
		foreach (Transform myTransform in _IaCars)
		{
             // Only cars more than 5 behind the player are switched off; any other car keeps
             // _allDesactive false, so the pass repeats.
             if (_Car.InverseTransformPoint(myTransform.position).z < -5)
            {
                if (myTransform.gameObject.activeSelf)
                {
                    myTransform.gameObject.GetComponent<AICarScript>().Reset();
                    myTransform.gameObject.SetActive(false);
                }
            } else
			{
				active = 1;
			}
		}
		if(active == 0)
		{
			_allDesactive = true;
		}
	}
    
}
