/*
 * Reports a ball entering this goal trigger to the Football component on a parent, passing 1 for
 * goal One or 2 otherwise along with the ball's collider.
 */
using UnityEngine;

public class Goals : MonoBehaviour
{
    public enum eGoal { One, Two }
    private Football _football;

    [SerializeField]
    private eGoal _goal;
    
    // Use this for initialization
	void Start () 
    {
        _football = GetComponentInParent<Football>();
	}

    void OnTriggerEnter(Collider pCollider)
    {
        if (pCollider.gameObject.tag == "Ball")
        {
            if (_goal == eGoal.One)
                _football.goal(1, pCollider);
            else
                _football.goal(2,pCollider);
        }
    }

}
