/*
 * Runs a speed mission that is switched on or off through PlayerPrefs under "MissionVelocity" plus
 * the mission number. Once the car first reaches the minimum speed, Update adds to the time spent
 * since then. The mission ends and is switched off when the car stays below that speed for more
 * than half a second, or when the timer runs out.
 */
using UnityEngine;

public class MissionVelocity : Mission  {

	private int index;
	
	[SerializeField]
	private bool _isActive;
	
	[SerializeField]
	private int _velocity;

	/// <summary>
	/// Stays false until the car first reaches _velocity km/h. Before that, slow driving is not
	/// counted against the player.
	/// </summary>
	private bool _riseVelocity;

	private float _timeVelocityUp = 0;

	/// <summary>
	/// Time spent below the minimum speed without a break. Any frame at or above the speed resets
	/// it to zero, so short dips do not end the mission.
	/// </summary>
	private float _timerLose = 0;

	void Start() {
		_isActive = PlayerPrefs.GetInt("MissionVelocity" + MissionNumber, 0) == 1;
		Game.Instance.MissionManager.setHaveIaCars(true);
		_timeVelocityUp = 0f;
	}

	public int getMinVelocity()
	{
		return _velocity;
	}

	public void setIsActive(bool pValue)
	{
		_isActive = pValue;

		if(_isActive){
			PlayerPrefs.SetInt("MissionVelocity" + MissionNumber, 1);
		} else {
			PlayerPrefs.SetInt("MissionVelocity" + MissionNumber, 0);
		}
	}

	public bool getIsActive(){
		// Reads the stored flag again on every call, so a value saved by another instance or a
		// stored change wins over the serialized field.
		_isActive = PlayerPrefs.GetInt("MissionVelocity" + MissionNumber, 0) == 1;
		return _isActive;
	}

	// Update is called once per frame
	void Update () {
		
		if(_initated && !_finished) {
			if(_car == null) {
				_car = Game.Instance.CarController;
			} else {
				_timer -= Time.deltaTime;

				if(!_riseVelocity)
				{
					if(_car && _car.VeloKmh >= _velocity)
					{
						_riseVelocity = true;
					}
				}
				else
				{
					// Counts every frame after the first time the speed was reached, including the
					// under-speed frames before the half-second limit, so getTimeOverMinSpeed
					// reports time since the speed was first reached.
					_timeVelocityUp += Time.deltaTime;

					if(_car.VeloKmh < _velocity)
					{
						_timerLose += Time.deltaTime;
					} 
					else
					{
						_timerLose = 0;
					}

					// Example: 0.3 s below speed, then one frame above resets the count. A later
					// unbroken 0.6 s below ends the mission.
					if(_car && _car.VeloKmh < _velocity && _riseVelocity && _timerLose > 0.5f)
					{
						_finished = true;
						_lost = false;
						// Finishing clears the stored flag, so getIsActive returns false
						// afterwards.
						PlayerPrefs.SetInt("MissionVelocity" + MissionNumber, 0);
					}
				}

				if(_timer < 0) {
					_timer = 0f;
					_finished = true;
					_lost = false;
					PlayerPrefs.SetInt("MissionVelocity" + MissionNumber, 0);
				}
			}
		}
	}

	public float getTimeOverMinSpeed()
	{
		return _timeVelocityUp;
	}
	
	public override void Reset () {
		_initated = false;
		_finished = false;
		_lost = false;
		index = -1;
		_timer = MaxTimer;
	}
	
	public override Vector3 GetObjetivePosition (){
		if(!_initated) {
			if(!PlayerSpawnPoint) FindPlayerSpawnPoint();
			return PlayerSpawnPoint.position;
		}
		return Vector3.zero;
	}
	
	public override Transform GetObjetiveTransform (){
		if(!_initated) {
			if(!PlayerSpawnPoint) FindPlayerSpawnPoint();
			return PlayerSpawnPoint;
		}
		
		if(_finished) {
			return transform;
		}
		
		// No checkpoints in this mode (index stays -1): the objective is the mission itself.
		if(index >= 0) return _checkpoints[index].transform;
		return transform;
	}
}
