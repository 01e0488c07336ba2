using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Clase <c>Gps</c>. Es la clase que controla el mini mapa con el que se le indica al jugador si existen objetivos en la 
/// posición señalada en el minimapa. El Gps tiene en cuenta el tipo de misión y realiza los siguientes cálculos:
/// Dependiendo de si estas en modo multijugador o no, el minimapa sufrira cambios para mostrarte o no los coches de tus amigos en el juego.
/// Si estas en una misión dependiendo el tipo te mostrará más o menos información: 
/// - Si es tipo Libre, drift, bills, time o race, te muestra la posición de las misiones en el mapa, entre otras cosas.
/// - Si es tipo start, finish o checkpoint le indica la posición del próximo waypoint.
/// Para lograr una buena intuición para el jugador usa sprites que indican la posición de los objetos (coches) pasando los valores
/// de la escala real del juego a meroz sprites que se encuentran en el Gps.
/// </summary>
public class Gps : MonoBehaviour {

	/// <summary>
	/// Variable <c>_root</c>. Transform que contiene la posición del origen del GPS.
	/// </summary>
	[SerializeField]
	private Transform _root;
	/// <summary>
	/// Variable <c>_arrow</c>. Guarda la posición en la que arrojara el Gps.
	/// </summary>
	[SerializeField]
	private Transform _arrow;
	/// <summary>
	/// Variable <c>_minimap</c>. Guarda la posición del minimapa que contiene algunos sprites como bordes el mismo minimap, etc.
	/// </summary>
	[SerializeField]
	private Transform _minimap;
	/// <summary>
	/// Variable <c>_multiplicadorX</c>. Multiplicador para la escala del root que contiene a los coches para indicar su posición.
	/// </summary>
	[SerializeField]
	private float _multiplicadorX;
	/// <summary>
	/// Variable <c>_multiplicadorY</c>. Multiplicador para la escala del root que contiene a los coches para indicar su posición.
	/// </summary>
	[SerializeField]
	private float _multiplicadorY;
	/// <summary>
	/// Variable <c>_pointerMultiplicadorX</c>. Multiplicador para la escala del pointer que contiene a los puntos.
	/// </summary>
	[SerializeField]
	private float _pointerMultiplicadorX;
	/// <summary>
	/// Variable <c>_pointerMultiplicadorY</c>. Multiplicador para la escala del pointer que contiene a los puntos.
	/// </summary>
	[SerializeField]
	private float _pointerMultiplicadorY;
	/// <summary>
	/// Variable <c>repositionX</c>. Establece la distancia que te debes mover en el eje X para que el Gps se mueva a la nueva posición.
	/// </summary>
	[SerializeField]
	private float repositionX = 8f;
	/// <summary>
	/// Variable <c>repositionZ</c>. Establece la distancia que te debes mover en el eje Z para que el Gps se mueva a la nueva posición.
	/// </summary>
	[SerializeField]
	private float repositionZ = 8f;
	/// <summary>
	/// Variable <c>_nextWaypoint</c>. Gameobject con la posición del punto hacia donde debemos ir.
	/// </summary>
	[SerializeField]
	private GameObject _nextWaypoint;
	/// <summary>
	/// Variable <c>_mpCarSpritePrefab</c>. Sprite para representar a los coches de los jugadores en modo multijugador o los coches ia en el modo race.
	/// </summary>
	[SerializeField]
	private GameObject _mpCarSpritePrefab;
	/// <summary>
	/// Variable <c>_mpCarSprite</c>. Lista de coches a mostrar que pueden ser multijugador o carreras de ia.
	/// </summary>
	[SerializeField]
	private List<GameObject> _mpCarSprite;
	/// <summary>
	/// Variable <c>_missionManager</c>. Manager de misiones instanciado en el nivel actual.
	/// </summary>
	MissionManager _missionManager;
	/// <summary>
	/// Variable <c>_actualMissionType</c>. Guarda el tipo de misión actual. El tipo puede ser uno de los siguientes: Libre, Drift, Bills,
	/// Time, Race, Start, Finish o checkpoint.
	/// </summary>
	eMission _actualMissionType;
	/// <summary>
	/// Variable <c>_missionsAccessPoints</c>. Gestiona las posiciones donde están dibujados los puntos del gps.
	/// </summary>
	MissionsAccessController _missionsAccessPoints;
	/// <summary>
	/// Variable <c>_accessPoints</c>. Lista con los puntos que muestra el gps.
	/// </summary>
	MissionsAccessPoint[] _accessPoints;
	/// <summary>
	/// Variable <c>_Car</c>. Transform con la posición del coche.
	/// </summary>
	Transform _Car;
	/// <summary>
	/// Variable <c>_mpCars</c>. Lista que contiene los coches multiplayer._
	/// </summary>
	private List<CarController> _mpCars;
	/// <summary>
	/// Variable <c>_spriteMissionsFreeride</c>. Sprite con las posiciones del modo freeride.
	/// </summary>
	[SerializeField]
	private GameObject _spriteMissionsFreeride;
	/// <summary>
	/// Variable <c>_missionsFreerideManager</c>. Manage del modo freeride._
	/// </summary>
	[SerializeField]
	private MissionsFreeRideManager _missionsFreerideManager;
	/// <summary>
	/// Variable <c>_missionFreeridePositions</c>. Lista con las posiciones del modo freeride.
	/// </summary>
	[SerializeField]
	private List<Vector3> _missionFreeridePositions;
	/// <summary>
	/// Variable <c>_missionFreerideAccess</c>. Lista con los sprites de las posiciones del modo freeride.
	/// </summary>
	private List<GameObject> _missionFreerideAccess;
	/// <summary>
	/// Variable <c>_rootPointers</c>. Transform que determina la posición del pointer que contiene las posiciones.
	/// </summary>
	[SerializeField]
	private GameObject _rootPointers;
	/// <summary>
	/// Variable <c>_rootPointersCenter</c>. Transform que determina la posición del centro del pointer que contiene las posiciones.
	/// </summary>
	[SerializeField]
	private GameObject _rootPointersCenter;
	/// <summary>
	/// Variable <c>_billsCar</c>. Transform con la posición del bills.
	/// </summary>
	private GameObject _billsCar;
	/// <summary>
	/// Variable <c>_iaCar</c>. Script del coche del bills.
	/// </summary>
	private AICarScript _iaCar;
	//-----------------------------------------------------------------------
	// Setup
	//-----------------------------------------------------------------------
	/// <summary>
	/// Llamado desde Update al encontrar el coche del jugador, cuando los coches ya existen. Si la misión es de tipo Freeride se va a crear la posición en el mapa de los misiones.
	/// Si la misión es de tipo Bills o Race o MULTIPLAYER se crearan sprites de cada coche para su control.
	/// </summary>
	void Setup () {
		//Llamada al método para recibir los puntos de la minimap.
		_missionsAccessPoints = FindObjectOfType<MissionsAccessController>();
		//Guardamos la lista de misiones en el minimapa.
		_accessPoints = _missionsAccessPoints.getMissionsAccessPoints();
		// FindObjectOfType returns null when no MissionManager is in the scene, and the next line
		// would then throw.
		_missionManager = FindObjectOfType<MissionManager>();
		// The mission type is cached here, but Update and the other branches read
		// MissionInfo.MissionType again each time.
		_actualMissionType = _missionManager.MissionInfo.MissionType;
		
		//MODO FREERIDE
		if(_missionManager.MissionInfo.MissionType == eMission.freeride){
			//Establecemos la posición del sprite de las misiones freeride, tomando de referencia el root como posición inicial.
			foreach (MissionsAccessPoint access in _accessPoints){
				// World X and Z map to minimap X and Y around _root, scaled by the pointer
				// multipliers, and -0.1 on Z draws the point in front of the map.
				access.getMinimapPoint().transform.position = _root.position + new Vector3(access.transform.position.x*_pointerMultiplicadorX,
				                                                                           access.transform.position.z*_pointerMultiplicadorY,
				                                                                           -0.1f);
				// The rotation is reset so the icon does not inherit the access point's world
				// rotation.
				access.getMinimapPoint().transform.rotation = Quaternion.identity;
				// Parenting under _rootPointers makes the point move with the map container.
				access.getMinimapPoint().transform.parent = _rootPointers.transform;
			}
			// Free ride has no single objective, so the next waypoint arrow stays hidden.
			_nextWaypoint.SetActive(false);
			// Both lists are created before the delayed call, because UpdateMissionsPoints walks
			// _missionFreeridePositions every frame.
			_missionFreeridePositions = new List<Vector3>();
			_missionFreerideAccess = new List<GameObject>();
			// The free ride positions are read one second later, and that call keeps retrying
			// while the list is empty.
			Invoke("createMissionFreeridePoints", 1f);
		}
		//MODO MISIONES DE IA COMO RACE
		else if(_missionManager.MissionInfo.MissionType != eMission.drift 
		        &&_missionManager.MissionInfo.MissionType != eMission.bills 
		        &&_missionManager.MissionInfo.MissionType != eMission.velocity){
			// The waypoint arrow is shown for every mission type except freeride, drift, bills and
			// velocity.
			_nextWaypoint.SetActive(true);
		}
		else {
			_nextWaypoint.SetActive(false);
		}

		//FUNCIONALIDAD PARA EL MODO MULTIPLAYER
		if (MultiplayerController.Instance.IsMultiplayerGame){
			// In multiplayer the opponents are the other players' cars; this takes priority over
			// the race check below.
			_mpCars = Game.Instance.OpponentCarControllers;
		}
		else if (_missionManager.MissionInfo.MissionType == eMission.race){
			// In single player races the rival AI cars are shown instead; other modes leave
			// _mpCars null and create no sprites.
			_mpCars = Game.Instance.OpponentIaCarControllers;
		}

		// When opponents are shown, the mission access points are turned off so the two sets of
		// icons do not mix.
		if(_mpCars != null){
			//En caso de ser multijugador desactivo los puntos de misión.
			foreach (MissionsAccessPoint access in _accessPoints){
				access.gameObject.SetActive(false);
			}
			// Sprites are added in the same order as _mpCars, and UpdateMPCars relies on that
			// shared index.
			_mpCarSprite = new List<GameObject>();
			foreach(CarController opponentCar in _mpCars){
				// Each sprite is parented under the GPS transform and tinted with the opponent's
				// paint colour so the player can tell cars apart.
				GameObject carSprite = Instantiate(_mpCarSpritePrefab) as GameObject;
				carSprite.transform.parent = transform;
				//Asignamos el color del sprite a el color de pintura del coche
				Color pintColor = opponentCar.GetComponent<CarAccesories>().PaintMaterial.color;
				carSprite.GetComponent<SpriteRenderer>().color = pintColor;
				_mpCarSprite.Add(carSprite);
			}
		}

		//Si la misión encendida es del tipo bills creamos la instancia del sprite donde cambiará el color.
		if(_missionManager.MissionInfo.MissionType == eMission.bills){
			// The bills target gets its own green sprite; its position is only updated once an
			// AICarScript has been found in Update.
			_billsCar = Instantiate(_mpCarSpritePrefab) as GameObject;
			_billsCar.transform.parent = transform;
			_billsCar.GetComponent<SpriteRenderer>().color = Color.green;
		}
		// The prefab is disabled only after every clone has been made, so the clones are created
		// active.
		_mpCarSpritePrefab.SetActive(false);
	}

	//--------------------------------------------------------------
	// createMissionFreeridePoints
	//--------------------------------------------------------------
	/// <summary>
	/// Método <c>createMissionFreeridePoints</c>. En el caso de que la misión sea del tipo freeride este método recorre las misiones disponibles en el freeride
	/// y les asigna un punto en el minimapa.
	/// </summary>
	void createMissionFreeridePoints(){
		// The free ride manager may not have its positions ready yet; an empty list triggers
		// another try one second later.
		_missionFreeridePositions = _missionsFreerideManager.getAccessPositions();
		if(_missionFreeridePositions.Count == 0){
			Invoke("createMissionFreeridePoints", 1f);
			return;
		}
		foreach (Vector3 position in _missionFreeridePositions) {
			// Each mark is created at the origin and then placed with the same world to map
			// mapping used for access points.
			GameObject mark = (GameObject)Instantiate(_spriteMissionsFreeride, Vector3.zero, Quaternion.identity);
			mark.transform.parent = _rootPointers.transform;
			mark.transform.position = _root.position + 
				new Vector3((position.x*_pointerMultiplicadorX), (position.z*_pointerMultiplicadorY), -0.1f);
			// _missionFreerideAccess and _missionFreeridePositions must stay the same length,
			// because UpdateMissionsPoints indexes one by the other.
			_missionFreerideAccess.Add(mark);
		}
	}

	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour. Encuentra el objeto car representado por el jugador y establece su posición y ubicación al minimap.
	/// Si la misión no es del tipo Start, Finish o Checkpoint de encuentra la posición de los accesos de las misiones y se calcula su posición
	/// en el minimap. En el caso de que no tenga próximo punto para una misión freeride se desactiva el pointer para no indicar a lugar incorrecto.
	/// En el caso de que sean misiones de tipo Start, Finish o Checkpoint actualiza la posición del siguiente waypoint en la carrera en el minimap.
	/// </summary>
	void Update () {
		//Buscamos el coche para encontrar el transform y ubicarlo.
		//Si _Car no existe
		if(_Car== null){
			//Encontramos el coche del jugador
			CarController car = Game.Instance.CarController;
			//Si existe ese coche
			if(car){
				Setup();
				// Until the player car exists, each frame only retries this lookup; the arrow is
				// tinted once, when the car is first found.
				_Car = car.transform;
				//Buscamos su color y se lo asignamos al de la flecha del gps
				Color pintColor = car.GetComponent<CarAccesories>().PaintMaterial.color;
				_arrow.gameObject.GetComponent<SpriteRenderer>().color = pintColor;
			}
			// Returning here skips the rest of the frame, including the frame in which the car is
			// first found.
			return;
		}

		//Ubicamos la flecha del gps con la posicion y la rotacion del vehículo.
		_arrow.eulerAngles = new Vector3(0f,0f,-_Car.eulerAngles.y);
		// The map moves opposite to the car so the player stays at the centre, with both the
		// reposition factor and the multiplier applied; for example x = 10, repositionX = 8 and
		// _multiplicadorX = 0.01 give a local X of -0.8.
		_root.localPosition = new Vector3 ((-(_Car.position.x * repositionX) * _multiplicadorX), 
		                                   (-(_Car.position.z * repositionZ) * _multiplicadorY),1f);			
		//Si la misión es del tipo freeride.
		if(_missionManager.MissionInfo.MissionType == eMission.freeride){
			//Si no es del tipo multiplayer.
			if(!MultiplayerController.Instance.IsMultiplayerGame){
				// Single player free ride updates the mission points; in multiplayer free ride the
				// other players' cars are updated instead.
				UpdateMissionsPoints();
			}
			else{
				// In multiplayer free ride, _mpCars was filled in Setup, so the sprite list
				// already exists.
				UpdateMPCars();
			}

		}
		//Si la misión es de un tipo con próximo waypoint
		else if (_missionManager.MissionInfo.MissionType != eMission.freeride 
		         && _missionManager.MissionInfo.MissionType != eMission.drift
		         && _missionManager.MissionInfo.MissionType != eMission.bills
		         && _missionManager.MissionInfo.MissionType != eMission.velocity){
			// This covers the same mission types that turned the waypoint on in Setup.
			UpdateNextWaypoint();
		}

		// Outside free ride the opponents' sprites (race AI cars or other players) follow here.
		if(_mpCars != null && _missionManager.MissionInfo.MissionType != eMission.freeride){
			UpdateMPCars();
		}

		if(_missionManager.MissionInfo.MissionType == eMission.bills){
			if(_iaCar){
				// _iaCar is looked up every frame until one exists, and later frames use the
				// cached reference.
				updateBillsCar();
				
			}
			else{
				// This takes the first AICarScript found, so the scene must hold the bills car as
				// its only active AICarScript, or the wrong car may be tracked.
				_iaCar = FindObjectOfType<AICarScript>();
			}
		}
	}

	//-----------------------------------------------------------------------
	// updateBillsCar
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>updateBillsCar</c>. Si la misión es del tipo bills se busque la posición del objetivo y se calcula su posición en el minimap.
	/// </summary>
	private void updateBillsCar(){
		// The target icon uses the same world to map mapping as the other markers, and its Z
		// rotation mirrors the car's yaw.
		_billsCar.transform.position = _root.position + new Vector3((_iaCar.transform.position.x*_pointerMultiplicadorX),(_iaCar.transform.position.z*_pointerMultiplicadorY),-0.1f);
		_billsCar.transform.eulerAngles = new Vector3(0f,0f,-_iaCar.transform.eulerAngles.y);

		// A marker more than 1 unit from the minimap centre is moved back to the rim at exactly 1
		// unit in the same direction, so targets outside the map stay visible on its edge.
		if(Vector3.Distance(_billsCar.transform.position, _minimap.position) > 1f){
			Vector3 position = _minimap.position - _billsCar.transform.position;
			// Negating the direction from marker to centre gives the direction from the centre
			// outward toward the marker.
			position = -1f*position.normalized;
			_billsCar.transform.position = _minimap.position + new Vector3(position.x, position.y, -0.1f);
		}
	}

	//-----------------------------------------------------------------------
	// UpdateMissionsPoints
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>UpdateMissionsPoints</c>. Recorre todas las misiones y calcula su posición en el minimap.
	/// </summary>
	void UpdateMissionsPoints(){
		// Access points and free ride marks are both clamped to a radius of 1 around
		// _rootPointersCenter, not around _minimap.
		foreach (MissionsAccessPoint access in _accessPoints) {
			access.getMinimapPoint().transform.position = _root.position + new Vector3(access.transform.position.x*_pointerMultiplicadorX,
			                                                                           access.transform.position.z*_pointerMultiplicadorY,
			                                                                           -0.1f);
			if(Vector3.Distance(access.getMinimapPoint().transform.position, _rootPointersCenter.transform.position) > 1f){
				Vector3 position = _rootPointersCenter.transform.position - access.getMinimapPoint().transform.position;
				position = -1f*position.normalized;
				access.getMinimapPoint().transform.position = _rootPointersCenter.transform.position + new Vector3(position.x, position.y, -0.1f);
			}

		}
		int cont = 0;
		// If the delayed setup has not filled the positions yet, this loop does nothing.
		foreach (Vector3 position in _missionFreeridePositions) {
			_missionFreerideAccess[cont].transform.position = _root.position + new Vector3(position.x*_pointerMultiplicadorX, position.z*_pointerMultiplicadorY, -0.1f);
			if(Vector3.Distance(_missionFreerideAccess[cont].transform.position, _rootPointersCenter.transform.position) > 1f){
				Vector3 posRoot = _rootPointersCenter.transform.position - _missionFreerideAccess[cont].transform.position;
				posRoot = -1f*posRoot.normalized;
				_missionFreerideAccess[cont].transform.position = _rootPointersCenter.transform.position + 
					new Vector3(posRoot.x, posRoot.y, -0.1f);
			}
			cont ++;
		}
	}

	//-----------------------------------------------------------------------
	// UpdateMPCars
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>UpdateMPCars</c>. Recorre todos los coches y calcula su posición en el minimap.
	/// </summary>
	void UpdateMPCars(){
		// cont pairs each opponent car with the sprite created for it in Setup at the same index.
		int cont = 0;
		foreach (CarController opponentCar in _mpCars) {
			_mpCarSprite[cont].transform.position = _root.position + new Vector3((opponentCar.transform.position.x*_pointerMultiplicadorX), (opponentCar.transform.position.z*_pointerMultiplicadorY), -0.1f);
			_mpCarSprite[cont].transform.eulerAngles = new Vector3(0f,0f,-opponentCar.transform.eulerAngles.y);
			// Opponent cars outside the map are pinned to its edge, in the same way as the bills
			// target.
			if(Vector3.Distance(_mpCarSprite[cont].transform.position, _minimap.position) > 1f){
				Vector3 posRoot = _minimap.position - _mpCarSprite[cont].transform.position;
				posRoot = -1f*posRoot.normalized;
				_mpCarSprite[cont].transform.position = _minimap.position + new Vector3(posRoot.x, posRoot.y, -0.1f);
			}
			cont ++;
		}
	}

	//-----------------------------------------------------------------------
	// UpdateNextWaypoint
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>UpdateNextWaypoint</c>. Encuentra la próxima posición está en el minimap.
	/// </summary>
	void UpdateNextWaypoint(){
		//Si existe la misión.
		if(_missionManager.MissionInstance)
		{
			//Si la misión fue inicializada.
			if(_missionManager.MissionInstance.Initated)
			{
				//Actualiza la posición del próximo objetivo y la calcula en el minimap.
				Vector3 nextWaypointPosition = _missionManager.MissionInstance.GetObjetivePosition();
				// The objective is placed only after the mission has started.
				_nextWaypoint.transform.position = 
					_root.position + new Vector3((nextWaypointPosition.x*_pointerMultiplicadorX), (nextWaypointPosition.z*_pointerMultiplicadorY), -0.1f);		
	
				if(Vector3.Distance(_nextWaypoint.transform.position, _minimap.position) > 1f){
					Vector3 position = _minimap.position - _nextWaypoint.transform.position;
					position = -1f*position.normalized;
					_nextWaypoint.transform.position = _minimap.position + new Vector3(position.x, position.y, -0.1f);
				}
			}
			//Recolocamos el waypoint para que no se vea en el mapa
			else
			{
				// Before the mission starts the marker is moved far off screen instead of being
				// disabled.
				_nextWaypoint.transform.position = new Vector3(1000,1000,1000);	
			}
		}
	}
}
