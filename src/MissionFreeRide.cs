/*
 * Open driving mode with no end condition. Update only looks up the car, Reset clears the flags
 * and reloads the timer, and the objective is the zero vector or the mission's own transform.
 */
using UnityEngine;

public class MissionFreeRide : Mission {
	
	private int index;
	
	void Start () {
	}
	
	void Update () {
		if(_car == null )
		{
			_car = Game.Instance.CarController;
			return;
		}
		
		if(_initated && !_finished)
		{
			
			
   	
		}
				
	}

	private void setNextCheckpoint()
	{
	
	}
	
	public override void Reset()
	{
		_initated = false;
		_finished = false;
		_lost = false;
		index = -1;
		_timer = MaxTimer;
		
	}
	
	public override Vector3 GetObjetivePosition()
	{
		
		
		return Vector3.zero;
	}
	
	public override Transform GetObjetiveTransform()
	{
		return transform;

	}
	
}
