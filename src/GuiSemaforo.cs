/*
 * Plays a red, amber, green start sequence once SetActive is called, with one light showing at a
 * time. The prepare callback runs when amber shows and the start callback when green shows,
 * skipping either if null. One interval after green, the object destroys itself.
 */
using UnityEngine;

public class GuiSemaforo : MonoBehaviour {

	[SerializeField]
	private GameObject _rojo;
	[SerializeField]
	private GameObject _amarillo;
	[SerializeField]
	private GameObject _verde;

	[SerializeField]
	private float _ligthTime = 1.0f;


	//0 ninguna
	//1 rojo
	//2 amarillo
	//3 verde
	private int _state;
	private float _timer;
	private bool _active;

	public delegate void StartGameDelegate();
	private StartGameDelegate _startGameDelegate;
	private StartGameDelegate _prepareGameDelegate;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (_active) {
			_timer -= Time.deltaTime; 
			// _timer starts at zero, so the first active frame switches straight to red. With
			// _ligthTime 1, amber shows at about 1s, green at about 2s, and the object is
			// destroyed at about 3s.
			if (_timer < 0.0f) {
				_timer = _ligthTime;
				_state++;

				if (_state == 1) {
					SetRojo ();
				}
				if (_state == 2) {
					SetAmarillo ();
				}
				if (_state == 3) {
					SetVerde ();
					if (_startGameDelegate != null) {
						_startGameDelegate.Invoke ();
					}
				}
				if (_state == 4) {
					Destroy (this.gameObject);

				}
					

			}
		}
	}

	private void SetRojo()
	{
		_rojo.SetActive (true);
		_amarillo.SetActive (false);
		_verde.SetActive (false);
	}

	private void SetAmarillo()
	{
		_rojo.SetActive (false);
		_amarillo.SetActive (true);
		_verde.SetActive (false);
		if (_prepareGameDelegate != null) {
			_prepareGameDelegate.Invoke();
		}
	}

	private void SetVerde()
	{
		_rojo.SetActive (false);
		_amarillo.SetActive (false);
		_verde.SetActive (true);
	}

	public void SetStartGameDelegate(StartGameDelegate pStart, StartGameDelegate pPrepare)
	{
		_startGameDelegate = pStart;
		_prepareGameDelegate = pPrepare;
	}

	public void SetActive()
	{
		_active = true;
	}
}
