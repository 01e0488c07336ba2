/*
 * Coordinates a crossing. Lights facing north or south start red and those facing east or west
 * start green, each on its own timer. Callers learn whether their heading may go by reading one
 * reference light.
 */
using UnityEngine;
public class TrafficLightsHandler : MonoBehaviour {
    [SerializeField]
    private TrafficLights[] _Semaphores;

    private TrafficLights _NortSemaphore;

    void Awake() {
        SearchNorthSemaphore();
    }

    void Start() {
        StartSempahores();
    }

    private void StartSempahores() {
        foreach (TrafficLights semaphore in _Semaphores) {
            CardinalDirection localDirection = GetCardinalDirection(semaphore.transform);
            if (localDirection == CardinalDirection.North || localDirection == CardinalDirection.South) {
                StartCoroutine(semaphore.StartSemaphore(false));
            } else {
                StartCoroutine(semaphore.StartSemaphore(true));
            }
        }
    }

    private void SearchNorthSemaphore() {
        foreach (TrafficLights semaphore in _Semaphores) {
            // The last entry with a local yaw of exactly 0 becomes the reference;
            // GetSemaphoreState needs at least one such entry.
            if (semaphore.transform.localEulerAngles.y == 0) {
                _NortSemaphore = semaphore;
            }
        }
    }

    public bool GetSemaphoreState(Transform pTransform) {
        CardinalDirection localDirection = GetCardinalDirection(pTransform);

        if (localDirection == CardinalDirection.North || localDirection == CardinalDirection.South) {
            return _NortSemaphore.GetState();
        } else {
            // East and west get the opposite of the reference light's state.
            return !_NortSemaphore.GetState();
        }
    }

    private CardinalDirection GetCardinalDirection(Transform pTransform) {
        Vector3 direction = pTransform.eulerAngles;
        // World yaw bands. A boundary goes to the first band that matches, so 135 is East and 225
        // is South, while 350 or 10 is North.
        if (direction.y >= 45 && direction.y <= 135) {
            return CardinalDirection.East;
        } else if (direction.y >= 135 && direction.y <= 225) {
            return CardinalDirection.South;
        } else if (direction.y >= 225 && direction.y <= 315) {
            return CardinalDirection.West;
        } else {
            return CardinalDirection.North;
        }
    }
}
