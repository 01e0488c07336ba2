/*
 * Holds three light object references set in the Inspector; its Start and Update are empty.
 */
using UnityEngine;

public class Semaforo : MonoBehaviour {
	[SerializeField]
	private GameObject _rojo;
	[SerializeField]
	private GameObject _amarillo;
	[SerializeField]
	private GameObject _verde;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
