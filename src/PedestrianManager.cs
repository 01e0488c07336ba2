/*
 * Spawns 200 pedestrian prefabs around the player's car. Every 10 seconds it moves any pedestrian
 * more than 300 units away to a random spot ahead of the car. The cycle starts only when
 * CreatePedestrians is called.
 */
using UnityEngine;
using System.Collections.Generic;
using DebugWrapper;

public class PedestrianManager : MonoBehaviour {

    [SerializeField]
    private GameObject _pedestrianPrefab;

    private Transform _car;
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void Move()
    {
        Debug2.Log(" Move()");
        foreach (Transform t in _pedestrians)
        {
            if (Vector3.Distance(_car.position, t.position) > 300f)
            {
                // The new spot is 200 units along the car's forward direction, offset by -100 to
                // 99 on x and z, because the int Random.Range leaves out 200. Height is then
                // forced to 0.
                Vector3 v = _car.position + (_car.forward * 200f) + new Vector3(-100 + Random.Range(0, 200), 0f, -100 + Random.Range(0, 200));
                v.y = 0;
                t.position = v;
            }
        }
        // Schedules itself again, which keeps the 10-second cycle running.
        Invoke("Move", 10.0f);
    }

    private List<Transform> _pedestrians = new List<Transform>();

    public void CreatePedestrians()
    {
        _pedestrians.Clear();
        _car = Game.Instance.CarGameObject.transform;
        for (int i = 0; i < 200; i++)
        {
            _pedestrians.Add(((GameObject)Instantiate(_pedestrianPrefab, _car.position + new Vector3(-100 + Random.Range(0, 200), 0f, -100 + Random.Range(0, 200)), Quaternion.Euler(new Vector3(0, Random.Range(0, 4) * 90, 0)))).transform); 
        }
        Move();
    }
}
