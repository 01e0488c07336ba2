/*
 * Checkpoint race without a collision loss. The car is fetched every frame until found, even
 * before the mission starts. When InitWithVelocity is set, the mission starts itself once the
 * car's absolute velocity exceeds 1. After that the timer counts down and passed checkpoints
 * advance to the next; timing out loses, and clearing all checkpoints awards a medal by elapsed
 * time.
 */
using UnityEngine;

public class MissionExtreme : Mission {
	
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
		
		
   	
		}else if(!_initated && _initWithVelocity && Mathf.Abs(_car.Velocity) > 1 )
		{
			// Nothing else in this class marks the start, so without InitWithVelocity the mission
			// begins only when Initated is set from outside.
			_initated = true;
			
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
