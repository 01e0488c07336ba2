/*
 * Keeps per-car input records keyed by string id; components fetch their record once and read its
 * fields every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlsManager : MonoBehaviour {
	private static ControlsManager _instance;
	private List<CarControls> _controls = new List<CarControls>();

	public static ControlsManager Instance{
		get{ 
			if(_instance == null){
				_instance = FindObjectOfType<ControlsManager>();
			}
			return _instance;
		}
	}

	void Start(){

	}

	void Update(){

	}

	/// <summary>
	/// Returns the first record with a matching id, or null if none was created for it.
	/// </summary>
	public CarControls GetControls(string id){
		foreach(CarControls controls in _controls){
			if(controls.id == id){
				return controls;
			}
		}
		return null;
	}

	/// <summary>
	/// Ids are not checked, so a repeated id adds a record that GetControls never reaches.
	/// </summary>
	public void CreateControl(string id){
		_controls.Add(new CarControls(id));
	}

	public void ClearControls(){
		_controls.Clear();
	}
}

public class CarControls{
	public string id;
	public float steerInput;
	public float brakeInput;
	public float throttleInput;
	public float handbrakeInput;
	public bool startEngineInput;
	public string gearInput;
	public bool rotate;
	public bool special;

	public CarControls(string pId){
		id = pId;
	}

	/// <summary>
	/// Gear input resets to an empty string, not null.
	/// </summary>
	public void Reset(){
		steerInput = 0;
		brakeInput = 0;	
		throttleInput = 0;	
		handbrakeInput = 0;	
		startEngineInput = false;	
		gearInput = string.Empty;	
		rotate = false;
		special = false;
	}
}
