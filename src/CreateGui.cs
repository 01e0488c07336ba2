using UnityEngine;

public class CreateGui : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // Adds the mission selection screen as soon as this scene object starts.
        GuiManager.Instance.AddGui("GuiMissionSelection");
    }
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
