/*
 * Drives police lights and a siren from the car's special input. Switching on lights the red
 * light, starts a looping siren parented to the car and swaps blue and red every _maxTimer
 * seconds. Switching off destroys the siren and turns off both lights.
 */
using UnityEngine;

public class PoliceLights : MonoBehaviour {
	[SerializeField]
	private GameObject BlueLight;
	[SerializeField]
	private GameObject RedLight;

	[SerializeField]
	private float _maxTimer = 2;
	private float _timer;

	[SerializeField]
	private AudioClip _siren;
	[SerializeField]
	private AudioSource _audioPrefab;
	private AudioSource _audio;

	private CarControls _controls;
	private bool _active;

	void Start () {
		_controls = ControlsManager.Instance.GetControls(GetComponent<CarController>().Id);
	}
	
	void Update () {
		if(_active){
			_timer += Time.deltaTime;
			if(_timer > _maxTimer){
				_timer = 0;
				// ChangeState starts with exactly one light on, so toggling both keeps them
				// alternating.
				BlueLight.SetActive(!BlueLight.activeSelf);
				RedLight.SetActive(!RedLight.activeSelf);
			}
		}
		checkControl();
	}

	void checkControl(){
		// A held input toggles the state every frame.
		if(_controls.special){
			DebugWrapper.Debug2.Log("special");
			ChangeState();
		}
	}

	public void ChangeState() {
		_active = !_active;
		if(_active){
			BlueLight.SetActive(false);
			RedLight.SetActive(true);
			_audio = Instantiate(_audioPrefab);
			_audio.transform.parent = transform;
			_audio.clip = _siren;
			_audio.loop = true;
			_audio.Play();
		}else{
			Destroy(_audio.gameObject);
			BlueLight.SetActive(_active);
			RedLight.SetActive(_active);
		}
	}
}
