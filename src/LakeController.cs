/*
 * Slows the car while it is inside this trigger: each frame, while the car's speed exceeds 5, its
 * velocity is scaled by 0.95.
 */
using UnityEngine;

public class LakeController : MonoBehaviour
{
    private Rigidbody _carRigidbody;
    private bool _collision;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (_collision)
        {
            if(_carRigidbody != null )
            {
                if (_carRigidbody.velocity.magnitude > 5)
                {
                    // The damping is per frame, so at 60 frames per second the speed falls to
                    // about 5% (0.95^60) within one second, until it drops to 5.
                    _carRigidbody.velocity *= .95f;
                }
            }
            else 
            {
                _collision = false; 
            }
        }
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Car")
        {
            // The rigidbody comes from the game's car object, not from the collider that entered.
            _carRigidbody = Game.Instance.CarGameObject.GetComponent<Rigidbody>();
            _collision = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Car")
        {
            _collision = false; 
        }
    }
}
