/*
 * Draws three bars by setting their x scale to each value divided by Allmax. For example, 30 of
 * 120 gives 0.25.
 */
using UnityEngine;

public class StatBar : MonoBehaviour {
	[SerializeField] private Transform _max, _next, _current;
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void SetValues(float current,float next, float max,float Allmax){
		_current.localScale=new Vector3(current/Allmax,1,1);
		_next.localScale=new Vector3(next/Allmax,1,1);
		_max.localScale=new Vector3(max/Allmax,1,1);
	}
}
