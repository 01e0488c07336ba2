/*
 * Checkpoint race with a time limit. Reset collects the checkpoints and activates the first. Each
 * frame while the mission is initiated and unfinished, the timer counts down and the active
 * checkpoint is swapped for the next once it is Passed. Running out of time, or the car reporting
 * a CollidedFactor of 1, ends the mission as lost; clearing every checkpoint ends it with a medal.
 */
using UnityEngine;

public class MissionArrive : Mission {
	
	private int index;
	
	void Start () {
	}
	
	void Update () {
		if(_initated && !_finished)
		{
			if(_car == null )
			{
				// The frame that finds the car returns early, so the countdown starts on the
				// following frame.
				_car = Game.Instance.CarController;
				return;
			}
			
			//Decrementamos el timepo de la mision
 		_timer -= Time.deltaTime;
			//Check si se ha acabado el iempo
 		if(_timer < 0)
 		{
 			_timer = 0;
 			_finished = true;
 			_lost = true;
 		}
 		
 		
 		if(_checkpoints[index].Passed)
		{
			_checkpoints[index].SetActive(false);
			setNextCheckpoint();
		}
		
		//was collided
		if(_car.CollidedFactor == 1)
		{
			_finished = true;
     		_lost = true;
		}
   	
		}
		
		
		
		
	}

	private void setNextCheckpoint()
	{
		index++;
		if(index < _checkpoints.Count)
		{
 		_checkpoints[index].SetActive(true);
 		}else
 		{
 			_finished = true;
 			// Medal by elapsed time: for example, with a max of 60 and 35 left, elapsed is 25,
 			// which is gold if _goldTime is above 25.
 			if(_maxTimer - _timer < _goldTime)
 			{
 				_prize = ePrize.gold;
 			}
 			else if(_maxTimer - _timer < _plateTime)
 			{
 				_prize = ePrize.silver;
 			}
 			else
 			{
 				_prize = ePrize.bronze;
 			}
 		}
	}
	
	public override void Reset()
	{
		_initated = false;
		_finished = false;
		_lost = false;
		// Starting at -1 lets setNextCheckpoint move to 0 and activate the first checkpoint; with
		// no checkpoints the mission finishes at once and gets a medal.
		index = -1;
		_timer = MaxTimer;
		
		FindCheckpoints();
		setNextCheckpoint();
		
	}
	
	public override Vector3 GetObjetivePosition()
	{
		if(!_initated)
		{
			if (PlayerSpawnPoint == null) {
                FindPlayerSpawnPoint();
			}
			return PlayerSpawnPoint.position;
		}
		
		if(_finished)
		{
			return Vector3.zero;
		}
		
		return _checkpoints[index].transform.position;
	}
	
	public override Transform GetObjetiveTransform()
	{
		if(!_initated)
		{
			if (PlayerSpawnPoint == null) {
                FindPlayerSpawnPoint();
			}
			return PlayerSpawnPoint;
		}
		
		if(_finished)
		{
			return transform;
		}
		
		return _checkpoints[index].transform;
	}
	
}
