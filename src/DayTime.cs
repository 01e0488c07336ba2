/*
 * Tilts this object about its local X axis by 1/_AdvanceFactor degrees every _TimeToAdvance
 * seconds. With a factor of 10 each step is 0.1 degrees.
 */
using UnityEngine;
using System.Collections;

public class DayTime : MonoBehaviour {
    [SerializeField] private float _TimeToAdvance;
    [SerializeField] private float _AdvanceFactor;
	// Use this for initialization
	void Start () {
        StartCoroutine(Advance());
	}
	

    IEnumerator Advance()
    {
        yield return new WaitForSeconds(_TimeToAdvance);
        transform.Rotate(Vector3.right / _AdvanceFactor);
        StartCoroutine(Advance());
    }
}
