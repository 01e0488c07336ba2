/*
 * Picks a spawn point for traffic around the player's car: either one inside a distance ring or
 * one facing the player's direction.
 */
using UnityEngine;
using System.Collections.Generic;
public class SpawnPointHandler : MonoBehaviour {
    [SerializeField]
    private SpawnPoint[] _SpawnPoints;

    public SpawnPoint[] GetAll() {
        return _SpawnPoints;
    }

    public SpawnPoint GetSpawneableInRadius(GameObject pCar, float pMaxRadius, float pMinRadius) {
        List<SpawnPoint> a = new List<SpawnPoint>();
        List<SpawnPoint> b = new List<SpawnPoint>();

        // Range with int arguments excludes the upper bound, so this is 0, 1 or 2. One chance in
        // three uses the distance list; otherwise the direction list is used.
        int rndDirection = UnityEngine.Random.Range(0, 3);

        for (int i = 0; i < _SpawnPoints.Length; i++) {

            float distance = Vector3.Distance(_SpawnPoints[i].transform.position, pCar.transform.position);
            // Both bounds are exclusive: with max 100 and min 20, a point exactly 20 away is
            // rejected.
            if (distance < pMaxRadius && distance > pMinRadius) {
                a.Add(_SpawnPoints[i]);
            }
            if (Game.Instance.GetPlayerCarDirection() == _SpawnPoints[i].Direction) {
                b.Add(_SpawnPoints[i]);
            }
        }
        SpawnPoint[] aSpawnPoints = new SpawnPoint[a.Count];
        aSpawnPoints = a.ToArray();

        SpawnPoint[] bSpawnPoints = new SpawnPoint[b.Count];
        bSpawnPoints = b.ToArray();

        // Returns null when the chosen list is empty, without falling back to the other list.
        if (rndDirection==0) {
            if (aSpawnPoints.Length > 0) {
                return aSpawnPoints[UnityEngine.Random.Range(0, aSpawnPoints.Length)];
            } else {
                return null;
            }
        } else {
            if (bSpawnPoints.Length > 0) {
                return bSpawnPoints[UnityEngine.Random.Range(0, bSpawnPoints.Length)];
            } else {
                return null;
            }
        }
    }
}
