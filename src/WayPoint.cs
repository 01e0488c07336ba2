/*
 * A node in a waypoint graph. GetNextWaypoint picks one linked next waypoint uniformly at random,
 * and in the editor a line raised one unit is drawn to each non-null link.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour {

    [SerializeField]
    private WayPoint[] _PossibleNexts;

    [SerializeField]
    private Color _ConectionColor;

    [SerializeField]
    private bool _DebugDraw = true;
	
    public Transform GetNextWaypoint()
    {
        // With an empty list, the index is 0 and IndexOutOfRangeException is thrown. A null entry
        // here throws when its transform is read.
        return _PossibleNexts[Random.Range(0, _PossibleNexts.Length)].transform;
    }
    
	
    void OnDrawGizmos()
    {
        if (_DebugDraw)
        {
            foreach (WayPoint _way in _PossibleNexts)
            {
                if (_way != null)
                {
                    Gizmos.color = _ConectionColor;

                    Gizmos.DrawLine(transform.position + Vector3.up, _way.transform.position + Vector3.up);
                }
            }
        }
    }
}
