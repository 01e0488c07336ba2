/*
 * A spinning marker whose trigger opens the GuiAccessMissionFreeride screen for this bills mission
 * number when a "Car"-tagged collider enters, and removes that screen by name when the car leaves.
 */
using UnityEngine;

public class AccessMissionBills : MonoBehaviour {
	[SerializeField] private int _missionNumber;
	[SerializeField] private GameObject _point;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 3 degrees about Y per frame, so the spin speed follows the frame rate.
		_point.transform.Rotate(new Vector3(0,3,0));	
	}

	public void setMissionNumber(int pValue){
		_missionNumber = pValue;
	}

	public int getMissionNumber(){
		return _missionNumber;
	}

	void OnTriggerEnter(Collider pCollider){
		if(pCollider.gameObject.tag == "Car"){
			GameObject gui = GuiManager.Instance.AddGui("GuiAccessMissionFreeride");
			gui.GetComponent<GuiAccessMissionFreeride>().setMission(_missionNumber,eMission.bills);
		}
	}
	void OnTriggerExit(Collider pCollider){
		if(pCollider.gameObject.tag == "Car"){
			GuiManager.Instance.DestroyGui("GuiAccessMissionFreeride");
		}
	}
}
