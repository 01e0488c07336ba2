/*
 * Timed bill-collecting mode without checkpoints. Start reads a per-mission active flag from
 * PlayerPrefs and switches AI cars off through the mission manager. After one second it begins a
 * loop that every half second drops a bill prefab above the AI car marked IsBillsCar. Collected
 * bills are counted while the mission is unfinished; when the timer runs out, the mission finishes
 * without being marked lost and the stored active flag is cleared.
 */
using UnityEngine;

public class MissionBills : Mission
{

    private int index;
    [SerializeField]
    bool _isActive;
    [SerializeField]
	private int _contBillsCollect;
	
	[SerializeField]
	private AICarScript[] _iaCars;
	[SerializeField]
	private GameObject _bill;
	
	private GameObject _iaCarBills;

    //
    // ~ inactive
    // ~ user wins all levels "resurrect"
    // ~ active
    //
    //el toggle del menu de misiones

    // Use this for initialization
    void Start()
    {
        // The key is "MissionBills" plus the mission number; a missing key reads as 0, meaning
        // inactive.
        _isActive = PlayerPrefs.GetInt("MissionBills" + MissionNumber, 0) == 1;
        Game.Instance.MissionManager.setHaveIaCars(false);
        
        Invoke("spawnIaCarBills",1);
    }

    public void setIsActive(bool pValue)
    {
        _isActive = pValue;
        if (_isActive)
        {
            PlayerPrefs.SetInt("MissionBills" + MissionNumber, 1);
        }
        else
        {
            PlayerPrefs.SetInt("MissionBills" + MissionNumber, 0);
        }
    }

    public bool getIsActive()
    {
        // Re-reads PlayerPrefs rather than returning the field, so a value written through another
        // instance with the same mission number is picked up.
        _isActive = PlayerPrefs.GetInt("MissionBills" + MissionNumber, 0) == 1;
        return _isActive;
    }

    public void addBillCollected()
    {
    	// Bills collected after the mission finishes are not counted.
    	if(!_finished)
    	{
    		_contBillsCollect++;
    	}
    	
    }
    
    public int getBillsCollected()
    {
    	return _contBillsCollect;
    }

	//__________________________________
	
    // Update is called once per frame
    void Update()
    {
        if (_initated && !_finished)
        {
        	
        //primero revisar si hay coche , si no buscarlo
	        if (_car == null)
	        {
	            _car = Game.Instance.CarController;
	            return;
	        }
	        
	        //Decrementamos el timepo de la mision
	        _timer -= Time.deltaTime;
	        //Check si se ha acabado el iempo
	        if (_timer < 0)
	        {
	            _timer = 0;
	            _finished = true;
	            // Time running out is the normal end here: _lost stays false and the active flag
	            // is reset to 0.
	            _lost = false;
	            
		        PlayerPrefs.SetInt("MissionBills" + MissionNumber, 0);
	        }
        }
    }
    
    
    private void spawnIaCarBills()
    {
    	// Until a bills car is found, each attempt searches again and retries half a second later.
    	if(_iaCarBills == null)
    	{
    		getIaCarBills();
    		Invoke("spawnIaCarBills",0.5f);
    		return ;
    	}
    	
    	
    	bool overlap = true;
    	
		Collider[] colliders = Physics.OverlapSphere(_iaCarBills.transform.position, 3.5f);
        foreach (Collider item in colliders)
        {
            if (item.tag == "Coin")
            {
                 overlap = false;
                 
            }
        }
    	
    	
    	// overlap stays true only when no Coin-tagged collider lies within 3.5 units of the car;
    	// only then does a new bill appear one unit above it, parented under the mission.
    	if(overlap)
    	{
    		
    		GameObject _temp = (GameObject) Instantiate(_bill, _iaCarBills.transform.position + Vector3.up, Quaternion.identity);
			
			_temp.transform.parent = transform;
    		
    	}
    	
		
		// The loop reschedules itself unconditionally every 0.5 seconds.
		Invoke("spawnIaCarBills",0.5f);
    	
    	
    	
    	
    }
    
    private void getIaCarBills()
    {
    	// Overwrites the inspector array with every AICarScript in the scene; the first with
    	// IsBillsCar is kept, and if none is, _iaCarBills stays null.
    	_iaCars = GameObject.FindObjectsOfType<AICarScript>();
    	
    	foreach(AICarScript _temp in _iaCars)
    	{
    		if(_temp.IsBillsCar)
    		{
    			_iaCarBills = _temp.gameObject;
    			
    			return;
    		}
    	}
    	
		return ;
    }

    

    #region MISSION_VIRTUALS
    /// <summary>
    /// Reset leaves the collected-bill count and the checkpoint list untouched.
    /// </summary>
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
        if (!_initated)
        {
            if (PlayerSpawnPoint == null)
            {
                FindPlayerSpawnPoint();
            }
            return PlayerSpawnPoint.position;
        }

        return Vector3.zero;
    }

    public override Transform GetObjetiveTransform()
    {
        if (!_initated)
        {
            if (PlayerSpawnPoint == null)
            {
                FindPlayerSpawnPoint();
            }
            return PlayerSpawnPoint;
        }

        if (_finished)
        {
            return transform;
        }

        // This mode has no checkpoints (index stays -1), so the objective is the mission itself.
        if (index >= 0)
        {
            return _checkpoints[index].transform;
        }

        return transform;
    }
    #endregion MISSION_VIRTUALS

}
