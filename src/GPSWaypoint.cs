/*
 * Marks one node of a road graph for turn-by-turn guidance. It holds links to neighbouring nodes,
 * draws them as gizmo lines, and reports the car to the controller component on its direct parent.
 * When the car enters the trigger, the node hands itself to the controller to pick a turn arrow.
 * The arrows are hidden again when the car exits, or while it is still inside once the node is
 * less than 5 units ahead of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GPSWaypoint : MonoBehaviour {

    [SerializeField]
    List<GPSWaypoint> _Conections;

    [SerializeField]
    private Color _ConectionColor;
    [SerializeField]
    private bool _DebugDraw = true;

    /// <summary>
    /// Backing field for Visit; the controller's setNoVisited clears it on each collected node.
    /// </summary>
    private bool _visited;
    /// <summary>
    /// Set on car entry and cleared when the arrows are hidden, so Update and OnTriggerExit hide
    /// them at most once per entry.
    /// </summary>
    private bool inCollision; 
    private GameObject _vehicle;
	
    public bool Visit { get { return _visited; } set { _visited = value; } }
    // Use this for initialization
	void Start () 
    {
	}

    // Update is called once per frame
    void Update()
    {
        if (inCollision)
        {
            if(_vehicle)
            {
                // In the car's local space z is the distance along its forward axis. A node 3
                // units ahead (z = 3) or already behind (negative z) therefore hides the arrows.
                if (_vehicle.transform.InverseTransformPoint (this.transform.position).z < 5)
                {
                    transform.parent.GetComponent<GPSWaypointsController>().desactiveAllArrows();
                    inCollision = false;
                }
            }
        }
    }
    void OnDrawGizmos()
    {
        if (_DebugDraw)
        {
            foreach (GPSWaypoint waypoint in _Conections)
            {
                // An entry left unassigned draws no line.
                if (waypoint != null)
                {
                    Gizmos.color = _ConectionColor;
                    // Both ends are lifted one unit along world up before drawing.
                    Gizmos.DrawLine(transform.position + Vector3.up, (waypoint.transform.position) + Vector3.up);
                }
            }
        }

    
    }

    /// <summary>
    /// Obtiene la lista de Waypoint a los que se conecta
    /// </summary>
    public List<GPSWaypoint> getConections()
    {
        return _Conections;
    }

    void OnTriggerEnter(Collider pValue)
    {
        if(pValue.gameObject.tag == "Car")
        {
            // The controller is told before _vehicle is stored; its turn logic uses its own
            // vehicle reference rather than this one.
            transform.parent.GetComponent<GPSWaypointsController>().OnCornerEnter(this);
            _vehicle = pValue.gameObject;
            inCollision = true;
        }
    }

    void OnTriggerExit(Collider pValue)
    {
        // Testing inCollision skips the call when Update has already hidden the arrows for this
        // visit.
        if(inCollision && pValue.gameObject.tag == "Car")
        {
            transform.parent.GetComponent<GPSWaypointsController>().desactiveAllArrows();
            inCollision = false; 
        }
    }
    
}
