/*
 * Drives one collectible bill. It spins its mesh, turns its glow toward the camera, and scales and
 * fades the glow by its distance to the player's car. When the car touches it, it reports to the
 * parent MissionBills and shrinks until it is destroyed. The _agranda flag is shared between
 * Update and the shrink coroutine.
 */
using UnityEngine;
using System.Collections;

public class BillsMission : MonoBehaviour {

	[SerializeField] private MissionBills _missionBills;
	[SerializeField] private GameObject _mesh;
	[SerializeField] private GameObject _particles;
	[SerializeField] private SpriteRenderer _glow;
	[SerializeField] private GameObject _glowObject;
	[SerializeField] private Renderer _bag;

	private CarController _car;
	private CarCameras _mainCamera;
	private bool _agranda = true;

	void Start () {
		_missionBills = transform.GetComponentInParent<MissionBills>();
		_particles.SetActive(false);
		_car = Game.Instance.CarController;
		_mainCamera = Game.Instance.MainCamera;
	}

	void Update () {
		if (_mesh.activeSelf) {
			_mesh.transform.Rotate(Vector3.up * 3);
			_glowObject.transform.LookAt(_mainCamera.transform);
		}
		float dist = Vector3.Distance(transform.position, _car.transform.position);
		if (dist > 23) {
			_glow.color = new Color(1, 1, 1, 0);
		} else {
			if (dist > 15) {
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 8);
			} else if (_agranda) {
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.3f, 1.3f, 1.3f), Time.deltaTime * 8);
			}
			// Alpha grows as the car nears: at 23 units it is 0.15, and at 11.5 units it is 0.3.
			float f = (23 / dist) * 0.15f;
			_glow.color = new Color(1, 1, 1, f);
		}
	}
	
	void OnTriggerEnter(Collider pCollider)
	{
		if (pCollider.gameObject.tag == "Car") {
			_missionBills.addBillCollected();
			// Clearing the flag stops Update's grow step and keeps the shrink loop running.
			_agranda = false;
			StartCoroutine (animationBigSmall());
		}
	}

	IEnumerator animationBigSmall () {
		while(!_agranda){
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), Time.deltaTime * 18);
			if(transform.localScale.x < 0.1f){
				Destroy(gameObject);
			}
			yield return null;
		}
	}

	void destroyObject () {
		Destroy (gameObject);
	}
}
