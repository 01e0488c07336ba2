/*
 * Passes every trigger entry on this object to the Football component on this object or a parent.
 */
using UnityEngine;

public class FootballLateral : MonoBehaviour
{
    private Football _football;

    private void Start()
    {
        _football = GetComponentInParent<Football>();
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider pCollider)
    {
        _football.triggerEnter(pCollider);
    }
}
