using UnityEngine;

public class MissionDriftController : MonoBehaviour {

	[SerializeField]
	private int _timeToDrift;
	[SerializeField]
	private GameObject _glowAccess;
	
	[SerializeField]
	private int _missionNumber = 1;
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Hides the access glow and opens the drift GUI. _timeToDrift is only used in the log output.
	/// </summary>
	public void ActiveMission()
	{
		
		_glowAccess.SetActive(false);
		
		Debug.Log("ActiveMission "+_timeToDrift);
		GuiManager.Instance.AddGui("GuiMissionDrift");
		
	}
}
