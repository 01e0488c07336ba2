/*
 * Holds references to three text meshes and a mission-start flag; Start, StartMission and Update
 * leave all of them untouched.
 */
using UnityEngine;

public class GuiMissionDrift : MonoBehaviour {

    [SerializeField]
    private TextMesh _totalTime;
    [SerializeField]
    private TextMesh _contTime;
    [SerializeField]
    private TextMesh _contDrift;

    private bool _missionStart;

	void Start () {
	}

    private void StartMission()
    {

    }
	
	void Update () {
        if (!_missionStart)
        {

        }
	}
}
