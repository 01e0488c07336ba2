using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Clase <c>IaCarManager</c>. Clase accesoria que gestiona el spawn de los coches IA.
/// </summary>
public class IaCarManager : MonoBehaviour {
	/// <summary>
	/// Variable <c>_IaCars</c>. Lista con los coches IA.
	/// </summary>
	private List<Transform> _IaCars = new List<Transform>();
	/// <summary>
	/// Variable <c>_Car</c>. Posición del vehículo controlado por el jugador.
	/// </summary>
	private Transform _Car;
	[SerializeField]
	private Vector3 carPosition;
	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Start de MonoBehaviour. Llama al método <c>RefreshCars</c>.
	/// </summary>
	void Start () {
		Initialize();
		RefreshCars();
	}

	//---------------
	//Método que inicializa los coches
	//---------------
	//Método que se encarga de añadir los coches a la lista de AI Cars a refestear.
	/// <summary>
	/// Método <c>Inizialize</c>. Añade los coches a la lista de coches IA.
	/// </summary>
	private void Initialize()
	{
		// Start registers the scene's traffic cars here; addIaCar can add more.
		foreach (AICarScript aicar in FindObjectsOfType<AICarScript>()) {
			_IaCars.Add(aicar.transform);
			aicar.gameObject.SetActive(false);
		}
	}

	//-----------------------------------------------------------------------
	// addIaCar
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>addIaCar</c>. Establece el vehíuclo a un estado desactivado y lo añade a la lista <c>_IaCars</c> de coches IA.
	/// </summary>
	/// <param name="pIaCar">Transform del coche IA.</param> 
	public void addIaCar(Transform pIaCar){
		_IaCars.Add(pIaCar);
		pIaCar.gameObject.SetActive(false);
	}
	
	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour.
	/// </summary>
	void Update () {
		//Ahora mismo no hacemos nada
	}

	//-----------------------------------------------------------------------
	// RefreshCars
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>RefreshCars</c>. Busca el vehículo controlado por el jugador y si no lo encuentra sale de este método.
	/// Recorre la lista de coches calculando su posición respecto al vehículo del jugador.
	/// Si el vehículo queda fuera de la zona cercana al jugador se reinicia y se desactiva; si está dentro, desactivado y a más de
	/// 50 metros, se comprueba que no esté colisionando con un coche IA ni con un vehículo del jugador y se activa, hasta un máximo de 10.
	/// </summary>
	void RefreshCars()
	{
		// The next call is scheduled first, so the one second polling continues even when this
		// call returns early.
		Invoke("RefreshCars", 1f);
		if(_Car == null){
			CarController car = Game.Instance.CarController;
			if(car){
				_Car = car.transform;
			}
			return;
		}
		// carPosition is only exposed in the Inspector and is not used by this logic.
		carPosition = _Car.position;
		int activedCars = 0;
		_IaCars.RemoveAll(aicar => aicar == null);
		foreach (Transform aicar in _IaCars) {
			float distance = Vector3.Distance(_Car.position, aicar.position);
			// At most 10 cars are turned on per pass; once the cap is reached, the remaining cars
			// are not checked, not even for removal.
			if(activedCars < 10){
				// The car's height is replaced with the player's, so the area test ignores slope.
				Vector3 realPosition = _Car.InverseTransformPoint(new Vector3(aicar.position.x, _Car.position.y, aicar.position.z));
				// The active area runs from 210 units ahead to 60 behind, 60 units to the right
				// and 50 to the left, in the player's local frame.
				if(realPosition.z < 210 && realPosition.z > -60 && realPosition.x < 60 && realPosition.x > -50 ){
					// Cars within 50 units stay hidden, so none appear in plain sight next to the
					// player.
					if(!aicar.gameObject.activeSelf && distance > 50){
						RaycastHit _hit = new RaycastHit();
						// A downward sphere of radius 3.5 cast from 2 units above looks for
						// anything already on the spot; a hit tagged AI or Car blocks the spawn.
						if (Physics.SphereCast(aicar.position + (Vector3.up*2f), 3.5f, -aicar.up, out _hit, 2f)){
							GameObject aux = _hit.transform.gameObject;
							if(aux.tag!="AI" && aux.tag !="Car"){
								aicar.gameObject.SetActive(true);
								activedCars ++;
							}
						}
						else{
							aicar.gameObject.SetActive(true);
							activedCars ++;
						}					
					}
				}
				else{
					if(aicar.gameObject.activeSelf){
						// Cars that leave the area are reset before being disabled, so they start
						// clean when turned on again.
						aicar.gameObject.GetComponent<AICarScript>().Reset();
						aicar.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
