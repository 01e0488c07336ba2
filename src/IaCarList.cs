using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Clase <c>IaCarList</c>. Es la clase que creará el lote de coches que se encontraran en el juego y detectará si tiene que
/// moverse o no dependiendo de la proximidad del coche controlado por el jugador. A demás en el caso de que sean los coches de la misión
/// Bills_Controll uno de los coches cambiará a su comportamiento normal y el otro se parara y no actualizará su comportamiento dependiendo
/// de la proximidad del coche del jugador.
/// </summary>
public class IaCarList : MonoBehaviour {

	/// <summary>
	/// Variable <c>_IaCars</c>. Lista con los coches ia.
	/// </summary>
	[SerializeField]
	private List<AICarScript> _IaCars;
	/// <summary>
	/// Variable <c>_Car</c>. Posición del coche controlado por el jugador.
	/// </summary>
	private Transform _Car;
	/// <summary>
	/// Variable <c>_iaCarsCont</c>. Contador para determinar la cantidad de coches encontrados dentro del alcance indicado en la lógica.
	/// </summary>
	private int _iaCarsCont;
	/// <summary>
	/// Variable <c>_frameCount</c>. Determina el tiempo que ha pasado desde la última consulta para entrar en la lógica.
	/// </summary>
	private int _frameCount;
	/// <summary>
	/// Variable <c>_farIaCar</c>. IA car más lejano al jugador.
	/// </summary>
	private AICarScript _farIaCar;
	/// <summary>
	/// Variable <c>_billsMission</c>. Boolean que determina si la misión es del tipo bills o no.
	/// </summary>
	private bool _billsMission;

	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Start de MonoBehaviour. Aleja todos los coches IA de la zona del spawn. Comprueba si es necesario destruir el lote de
	/// IA cars según el tipo de misión.
	/// </summary>
	void Start () {
		//Quitamos los coches cercanos al spawn
		clearZone();
		//Si la misión es del tipo que no necesita tener coches ia se destruyen los carros de la misión y se destruye este objeto.
		StartCoroutine(manageHaveIaCars());
	}

	//-----------------------------------------------------------------------
	// manageHaveIaCars
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>manageHaveIaCars</c>. Espera dos segundos y, si la misión es del tipo que no necesita tener coches ia, se destruyen
	/// los coches que no son del bills y se destruye este objeto.
	/// </summary>
	/// <returns>IEnumerator</returns>
	IEnumerator manageHaveIaCars(){
		// The two second wait lets the mission manager become ready before it is asked whether
		// this mission uses AI cars.
		yield return new WaitForSeconds(2f);
		if(!Game.Instance.MissionManager.getHaveIaCars())
		{
			foreach (AICarScript iaCar in _IaCars) {
				// The bills car is kept even when traffic is removed, because the bills mission
				// still needs it.
				if(!iaCar.IsBillsCar) Destroy(iaCar.gameObject);
			}
			// This object is destroyed as well, which stops further distance updates for the cars
			// that remain.
			Destroy(gameObject);
		}
	}

	//-----------------------------------------------------------------------
	// removeIaCars
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>removeIaCars</c>. Destruye todos los coches IA car.
	/// </summary>
	public void removeIaCars(){
		// Unlike the delayed check, this removes the bills car too.
		foreach (AICarScript iaCar in _IaCars) {
			Destroy(iaCar.gameObject);				
		}
		Destroy(gameObject);
	}

	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour. Encuentra la posición del veíhulo controlado por el jugador.
	/// En el caso que ya hayan pasado más de 5 frames el método <c>updateIaCars</c> volverá a recalcular la cercanía de los coches
	/// con el jugador para aplicarle las propiedades correspondientes.
	/// </summary>
	void Update () {
		// Nothing else runs until the player car exists.
		if(_Car == null){
			CarController car = Game.Instance.CarController;
			if(car){
				_Car = car.transform;
			}
			return;
		}

		// The distance pass runs every 7th frame, because the counter goes from 0 up to 6 before
		// it fires.
		if(_frameCount > 5){
			updateIaCars();
			_frameCount = 0;
		}
		else{
			_frameCount ++;
		}
	}

	//-----------------------------------------------------------------------
	// updateIaCars
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>updateIaCars</c>. Recorre todos los coches y calcula su distancia con el jugador, si el coche está a mayor distancia de 125 metros
	/// se marca como coche lejano.
	/// </summary>
	void updateIaCars(){
		float tlDistance = 0f;
		foreach (AICarScript iaCar in _IaCars) {
			tlDistance = Vector3.Distance(_Car.position, iaCar.transform.position);
			// Cars more than 125 units from the player are marked far, which pauses their
			// Collisionador checks.
			iaCar.setFarCar (tlDistance>125f);
		}
	}

	//-----------------------------------------------------------------------
	// getIaCar
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>getIaCar</c>. Selecciona y prepara un coche IA car como Iacar.
	/// </summary>
	/// <returns>AICarScript</returns>
	public AICarScript getIaCar(){
		AICarScript iaSelected = null;

		// Cars are handed out in list order first; once all of them have been used, one is reused.
		if(_iaCarsCont < _IaCars.Count){
			iaSelected = _IaCars[_iaCarsCont];
			_iaCarsCont ++;
		}
		else {
			float maxDistance = 0f;
			foreach (AICarScript iaCar in _IaCars) {
				float distance = Vector3.Distance(_Car.position, iaCar.transform.position);
				// A car more than 300 units away is taken at once.
				if(distance > 300f){
					iaSelected = iaCar;
					break;
				}
				else{
					Vector3 realPosition;
					realPosition = _Car.InverseTransformPoint(iaCar.transform.position);
					// A car more than 50 units behind the player, in the player's local Z, is
					// taken next.
					if(realPosition.z < -50f){
						iaSelected = iaCar;
						break;
					}
					else if(maxDistance < Mathf.Abs(realPosition.x) && distance > 200f){
						maxDistance = Mathf.Abs(realPosition.x);
						iaSelected = iaCar;
					}
				}				
			}
			// If no car meets these rules, the farthest car is used instead; this returns null
			// only when the list is empty.
			if(iaSelected == null)
			{
				float distMax = 0f;
				foreach (AICarScript iaCar in _IaCars) {
					float distance = Vector3.Distance(_Car.position, iaCar.transform.position);
					if(distance > distMax){
						distMax = distance;
						iaSelected = iaCar; 
					}
				}
			}
		}
		return iaSelected;
	}

	//-----------------------------------------------------------------------
	// clearZone
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>clearZone</c>. Cada coche IA car se mueve lejos de la posición del spawn.
	/// </summary>
	public void clearZone(){
		foreach (AICarScript iaCar in _IaCars) {
			iaCar.moveAwey();			
		}
	}
}
