/*
 * A spawn location facing one of four compass directions. On Start it turns itself to match and
 * stores the parent of its start waypoint as the route.
 */
using UnityEngine;
public class SpawnPoint : MonoBehaviour {
    [SerializeField]
    private WayPoint _StartFromThis;
    [SerializeField]
    private CardinalDirection _Direction;

    private GameObject _Route;

    public CardinalDirection Direction {
        get {
            return _Direction;
        }
    }

    void Start() {
        SetDirection();
        _Route = _StartFromThis.transform.parent.gameObject;
    }

    /// <summary>
    /// Relies on Start having run, since _Route is set there.
    /// </summary>
    public GameObject GetNewRoute(out Transform pWayPoint) {
        pWayPoint = _StartFromThis.transform;
        return _Route;
    }

    void SetDirection() {
        // Local yaw per direction: North 0, East 90, South 180, West 270 degrees.
        if (_Direction == CardinalDirection.North) {
            this.transform.localEulerAngles = Vector3.zero;
        } else if (_Direction == CardinalDirection.South) {
            this.transform.localEulerAngles = Vector3.up * 180;
        } else if (_Direction == CardinalDirection.East) {
            this.transform.localEulerAngles = Vector3.up * 90;
        } else if (_Direction == CardinalDirection.West) {
            this.transform.localEulerAngles = Vector3.up * 270;
        }
    }
}
