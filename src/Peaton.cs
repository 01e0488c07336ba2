/*
 * Switches a pedestrian to ragdoll when a car touches it. On a "Car" trigger it disables its
 * Animator and capsule collider, notifies the People component on a parent, and makes the child
 * rigidbodies non-kinematic.
 */
using UnityEngine;

public class Peaton : MonoBehaviour
{
    private Animator _animator;
    private CapsuleCollider _cCollider;
    private AnimatorToRagdoll _atr;

    public Peaton()
    {

    }

	// Use this for initialization
	void Start () 
    {
        _animator = GetComponent<Animator>();
        _cCollider =GetComponent<CapsuleCollider>();
        _atr = GetComponentInChildren<AnimatorToRagdoll>();
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

	void OnTriggerEnter(Collider pCollider){
		if (pCollider.tag == "Car") {
			_animator.enabled = false;
			_cCollider.enabled = false;
            GetComponentInParent<People>().SetCollision();
			_atr.SetChildRigidBodiesKinimatic (false);
		}
	}

}
