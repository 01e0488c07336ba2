using UnityEngine;

/// <summary>
/// Clase <c>ParkCar</c>.Encargada de gestionar el audio del la colisión con coches de parking.
/// </summary>
public class ParkCar : MonoBehaviour {
	
	/// <summary>
	/// Variable <c>_aud</c>. AudioSource preparado para actuar en la colisión del objeto.
	/// </summary>
	private AudioSource _aud;
	
	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Start de MonoBehaviour. Busca un audioSource a la espera de activarse cuando colisione con otro elemento del juego.
	/// </summary>
	void Start () {
		_aud = GetComponent<AudioSource>();
	}

	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour.
	/// </summary>
	void Update () {
	
	}
	
	//-----------------------------------------------------------------------
	// OnCollisionEnter
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>OnCollisionEnter</c>. Detecta cuando collisiona con el al guna cosa, si entonces el objeto con quien colisiona es un Car
	/// active el audioSource donde esta el sonido que gestiona la colisión. _aud guarda el AudioSource. Comprueba que la opción de sonido
	/// este activada y que el audio no este sonando. Luego comprueba que el elemento con el que colisiona tenga el tag Car.
	/// </summary>
	/// <param name="collision">Collision</param> 
	private void OnCollisionEnter(Collision collision){
		// If the AudioSource was missing at Start, it is looked up again here, but this first
		// collision plays no sound.
		if(!_aud) {
			_aud = GetComponent<AudioSource>();
			return;
		}
		// The sound plays only when enabled in settings, only for cars tagged Car, and is not
		// restarted while it is already playing.
		if(Configuration.Instance.getSound() && !_aud.isPlaying && collision.gameObject.tag == "Car"){
			_aud.Play();
		}
	}
}
