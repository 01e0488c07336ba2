/*
 * Abstract Unity component that every mission mode derives from. It holds inspector-set limits
 * (time cap, medal thresholds, mission number, traffic settings) and the runtime flags that
 * subclasses advance in their own Update. Subclasses override Reset and the two objective getters.
 * They call FindCheckpoints and FindPlayerSpawnPoint to pull checkpoints and the spawn point from
 * the mission's direct children.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Mission : MonoBehaviour
{
	//PRIVATE
	private Transform _playerSpawnPoint;
	
	//SERIALIZABLE
	[SerializeField]
	protected float _maxTimer = 50;
	[SerializeField]
	protected float _goldTime = 50;
	[SerializeField]
	protected float _plateTime = 50;
	[SerializeField]
	private int _missionNumber;
	[SerializeField]
	private int _score;
	[SerializeField]
	private bool _haveIACars = true;
	/// <summary>
	/// Stays null until FindCheckpoints runs; subclasses index into it with their own counter.
	/// </summary>
	protected List<CheckPointController> _checkpoints;
	[SerializeField]
	private eDifficult _trafficDifficult;
	
	//MISSION VARIABLES
	private eMissionState _state;
	protected float _timer;
	protected bool _initated;
	protected bool _finished;
	protected bool _lost;
	protected CarController _car;
	protected bool _initWithVelocity;
	protected ePrize _prize;
	protected bool _parking;
	
	//PROPERTIES	
	public Transform PlayerSpawnPoint
	{
		get
		{
			return _playerSpawnPoint;
		}
	}
	
	public int MissionNumber
	{
		get
		{
			return _missionNumber;
		}
	}
	
	public bool HaveIACars
	{
		get
		{
			return _haveIACars;
		}
	}
	
	public eDifficult TrafficDifficult
	{
		get
		{
			return _trafficDifficult;
		}
	}

	public eMissionState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public bool InitWithVelocity
	{
		get
		{
			return _initWithVelocity;
		}
		set
		{
			_initWithVelocity = value;
		}
	}

	public ePrize Prize
	{
		get
		{
			return _prize;
		}
		set
		{
			_prize = value;
		}
	}

	public float Timer
	{
		get
		{
			return _timer;
		}
	}

	public bool Lost
	{
		get
		{
			return _lost;
		}
	}

	public bool Finished
	{
		get
		{
			return _finished;
		}
	}

	public bool Initated
	{
		get
		{
			return _initated;
		}
		set
		{
			_initated = value;
		}
	}

	public bool Parking
	{
		get
		{
			return _parking;
		}
	}

	public float MaxTimer
	{
		get
		{
			return _maxTimer;
		}
	}
	
	//METHODS
	public virtual void Reset()
	{
  }
	
	public virtual Vector3 GetObjetivePosition()
	{
		return Vector3.zero;
  }
	
	public virtual Transform GetObjetiveTransform()
	{
		// The base version creates a new empty GameObject on every call.
		return new GameObject().transform;
  }
	
	protected void FindCheckpoints()
	{
		_checkpoints = new List<CheckPointController>();
    // Only direct children are visited, in sibling order, so that order becomes the order in which
    // the checkpoints are indexed.
    foreach (Transform child in transform)
    {
    	CheckPointController checkController = child.GetComponent<CheckPointController>();
    	if(checkController)
    	{
				   checkController.SetActive(false);
     		checkController.Passed = false;
     		_checkpoints.Add(checkController);
			
			}
		 }	
	}
	
	public void FindPlayerSpawnPoint()
	{
		foreach (Transform child in transform)
    {
    		// If several children carry the tag, the last one visited is kept.
    		if(child.tag == "SpawnPoint")
    		{
				   _playerSpawnPoint = child;
   				 _playerSpawnPoint.gameObject.SetActive(true);
			}
		 }	
	}
	
}
