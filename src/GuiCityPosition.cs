/*
 * One second after start, moves this object 10 units along world +Z from the GUI camera's
 * position.
 */
using UnityEngine;
using System.Collections;

public class GuiCityPosition : MonoBehaviour {

	void Start () {
		StartCoroutine(repositionWhitGuiCamera());
	}
	
	IEnumerator repositionWhitGuiCamera()
	{
		yield return new WaitForSeconds(1f);
		transform.position = GuiManager.Instance.GuiCamera.transform.position + Vector3.forward * 10f;
	}

	void Update () {
	
	}
}
