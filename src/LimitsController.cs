using UnityEngine;

public class LimitsController : MonoBehaviour
{

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    void OnTriggerEnter(Collider pValue)
    {
        if (pValue.gameObject.tag == "Car")
        {
            // Touching the limits marks the car as in the water and shows the white screen. The
            // flags are never reset here.
            Game.Instance.SwimmingCar = true;
            Configuration.Instance.IsFallInWater = true;     
            Game.Instance.ShowWhiteScreen();       
        }
    }
}
