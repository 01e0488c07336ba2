using UnityEngine;

/// <summary>
/// Timed drift mode with no checkpoints, where running out of time counts as completion.
/// </summary>
public class MissionDrift : Mission
{

    private int index;
    [SerializeField]
    bool _isActive;

    //
    // ~ inactive
    // ~ user wins all levels "resurrect"
    // ~ active
    //

    // Use this for initialization
    void Start()
    {
        // The active flag is stored per mission number under the key "MissionDrift" plus that
        // number.
        _isActive = PlayerPrefs.GetInt("MissionDrift" + MissionNumber, 0) == 1;
    }

    public void setIsActive(bool pValue)
    {
        _isActive = pValue;
        if (_isActive)
        {
            PlayerPrefs.SetInt("MissionDrift" + MissionNumber, 1);
        }
        else
        {
            PlayerPrefs.SetInt("MissionDrift" + MissionNumber, 0);
        }
    }

    public bool getIsActive()
    {
        _isActive = PlayerPrefs.GetInt("MissionDrift" + MissionNumber, 0) == 1;
        return _isActive;
    }

    // Update is called once per frame
    void Update()
    {
        if (_initated && !_finished)
        {
            // The first frame after start only fetches the car, so the timer begins one frame
            // later.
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
                // The timeout is a normal end rather than a loss, and it clears the saved active
                // flag.
                _lost = false;

                PlayerPrefs.SetInt("MissionDrift" + MissionNumber, 0);
            }
        }
    }

    //__________________________________

    #region MISSION_VIRTUALS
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

        if (_finished)
        {
            return Vector3.zero;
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

        // This relies on Unity's null check for destroyed objects and falls back to the mission's
        // own transform, as it does when there is no checkpoint (index stays -1).
        if (index >= 0 && _checkpoints[index])
        {
            return _checkpoints[index].transform;
        }

        return transform;
    }
    #endregion MISSION_VIRTUALS

}
