using UnityEngine;

/// <summary>
/// Clase <c>IaSpawnPoint</c>. Clase que gestiona las posiciones de los spawns de los coches IA car, determinando su posición,
/// el estado en que se encuentra y el waypoint que define hacia donde deberan moverse por la zona.
/// </summary>
public class IaSpawnPoint : MonoBehaviour {
	/// <summary>
	/// Variable <c>_objectiveWaypoint</c>. Waypoint hacia donde debe dirigirse un coche IA .
	/// </summary>
	[SerializeField]
	private WayPoint _objectiveWaypoint;
	/// <summary>
	/// Variable <c>_SpawnerUsed</c>. Boolean que determina si el punto de spawn esta siendo usado o no.
	/// </summary>
	[SerializeField]
	private bool _SpawnerUsed;
	/// <summary>
	/// Variable <c>_usedTime</c>. Calcula el tiempo que esta siendo usado un punto de spawn.
	/// </summary>
	private float _usedTime;

	/// <summary>
	/// This attribute is placed on a property, so it does not make the property show in the
	/// Inspector.
	/// </summary>
	[SerializeField]
	//-----------------------------------------------------------------------
	// SpawnerUsed
	//-----------------------------------------------------------------------
	public bool SpawnerUsed{
		//-----------------------------------------------------------------------
		// Lectura
		//-----------------------------------------------------------------------
		get {return _SpawnerUsed;}
		
		//-----------------------------------------------------------------------
		// Escritura
		//-----------------------------------------------------------------------
		set {_SpawnerUsed = value;}
	}

	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Start de MonoBehaviour.
	/// </summary>
	void Start () {
	
	}

	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour. Si el punto de spawn esta siendo usado comprueba el tiempo que ha pasado y a partir de 3 segundos
	/// vuelve a ponerse en disponible.
	/// </summary>
	void Update () {
		// A used spawn point becomes free again on its own after a little more than 3 seconds.
		if(_SpawnerUsed){
			_usedTime += Time.deltaTime;
			if(_usedTime > 3.0f){
				// The timer is cleared so the next use counts its full 3 seconds.
				_usedTime = 0f;
				_SpawnerUsed = false;
			}
		}
	}

	//-----------------------------------------------------------------------
	// getWaypoint
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>getWaypoint</c>. Devuelve el waypoint con la posición hacia donde debe dirigirse el coche IA al iniciar el juego.
	/// </summary>
	/// <returns>Transform</returns> 
	public Transform getWaypoint(){
		// This throws if no _objectiveWaypoint was assigned.
		return _objectiveWaypoint.transform;
	}
}
