/*
 * Flashes crash-overlay renderers when the player's car collides. A coroutine waits for Game to
 * expose the car controller; after that, each new collision sets the overlay alpha from the
 * collision factor, and the alpha fades toward zero.
 */
using UnityEngine;
using System.Collections;

public class CrashCameraFX : MonoBehaviour {

	[SerializeField] private Renderer[] _efectochoqueRenderers;

	private bool _carCollided;
	private float _alphaEfectoChoque;

	CarController _car; 

	// Use this for initialization
	void Start () 
	{
		setColor (0);
		StartCoroutine (SetCar ());
	}

	IEnumerator SetCar()
	{
		while(Game.Instance.CarController == null)
		{
			yield return null;
		}

		_car = Game.Instance.CarController; 
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_car != null) 
		{
			UpdateEfectoChoque ();
		}
	}

	void UpdateEfectoChoque()
	{
		if (!_carCollided && _car.InCollision) 
		{
			_carCollided = true;// al activar y desactivar efecto choque
			// The factor is scaled by 5 and clamped, e.g. 0.1 gives alpha 0.5 and anything from
			// 0.2 up gives 1. The renderers pick the value up from the next frame on.
			_alphaEfectoChoque = Mathf.Clamp01 (_car.LastCollisionFactor * 5f);

		} else
		{
			if (_carCollided && !_car.InCollision) 
			{
				_carCollided = false;
			}

			_alphaEfectoChoque = Mathf.Lerp (_alphaEfectoChoque, 0f, Time.deltaTime * 10f);
			// Below 0.01 the renderers are no longer updated, so the last value above it stays on
			// them.
			if (_alphaEfectoChoque > 0.01f) 
			{ 
				setColor (_alphaEfectoChoque);
			} 
		}
	}


	void setColor(float alpha)
	{
		foreach(Renderer render in _efectochoqueRenderers)
		{
			Color col = render.material.color;
			col.a = alpha;
			render.material.color = col;
		}
	}
}
