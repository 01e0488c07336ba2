/*
 * A spinning marker for a velocity mission. A "Car"-tagged collider entering its trigger opens
 * GuiAccessMissionFreeride for this mission number. On exit the screen is removed only if it is
 * not waiting for a video.
 */
using UnityEngine;

public class AccessMissionVelocity : MonoBehaviour {
	[SerializeField] private int _missionNumber;
	[SerializeField] private GameObject _point;
	/// <summary>
	/// Holds the screen created on entry so that the exit check can ask it about the video.
	/// </summary>
	private GameObject _guiAccess;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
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
			_guiAccess = GuiManager.Instance.AddGui("GuiAccessMissionFreeride");
			_guiAccess.GetComponent<GuiAccessMissionFreeride>().setMission(_missionNumber,eMission.velocity);
		}
	}
	void OnTriggerExit(Collider pCollider){
		if(pCollider.gameObject.tag == "Car"){
			GuiAccessMissionFreeride gui = FindObjectOfType<GuiAccessMissionFreeride>();
			// If the car leaves without having entered, _guiAccess is null and nothing is removed.
			// A screen still waiting for a video stays open.
			if(_guiAccess && !_guiAccess.GetComponent<GuiAccessMissionFreeride>().getWaitForVideo()){
				GuiManager.Instance.DestroyGui("GuiAccessMissionFreeride");
			}
		}
	}
}
