/*
 * Tracks goals for two sides and resets the ball. goal counts a goal for a side, spawns an
 * explosion at the ball in place of the previous one, and recentres the ball. triggerEnter
 * receives entries from child trigger zones: it toggles an active flag when a car enters and
 * recentres the ball when the ball enters.
 */
using UnityEngine;

public class Football : MonoBehaviour
{
    private bool _active;
    private int _goalsOne;
    private int _goalsTwo;
    [SerializeField]
    private GameObject _explosionPrefab;
    private GameObject _explosion;

    private void Start()
    {

    }

    void Update()
    {

    }

    public void triggerEnter(Collider pCollider)
    {
        if (pCollider.gameObject.tag == "Car")
        {
            // Each car entry flips the flag, so two entries bring it back to where it started.
            if (!_active)
            {
                _active = true;
            }
            else
            {
                _active = false;
            }
        }
        else if (pCollider.gameObject.tag == "Ball")
        {
            ballReposition(pCollider);
        }
    }

    public void goal(int pGoalSide, Collider pCollider)
    {
        if (_explosion)
        {
            Destroy(_explosion);
        }
        // Any side value other than 1 counts as a goal for side two.
        if (pGoalSide == 1)
        {
            _goalsOne++;
        }
        else
        {
            _goalsTwo++;
        }
        // Only the latest explosion is kept; the previous one was destroyed above.
        _explosion = (GameObject)Instantiate(_explosionPrefab, pCollider.transform.position, Quaternion.identity);
        ballReposition(pCollider);
    }

    void ballReposition(Collider pCollider)
    {
        // Setting the local position to zero puts the ball at its parent's origin. Clearing both
        // velocities leaves it at rest. The ball must have a Rigidbody.
        pCollider.gameObject.transform.localPosition = Vector3.zero;
        Rigidbody _rig = pCollider.GetComponent<Rigidbody>();
        _rig.velocity = Vector3.zero;
        _rig.angularVelocity = Vector3.zero;
    }
}
