using UnityEngine;

/// <summary>
/// Clase <c>Collisionador</c>. Script personalizado que da una mayor estabilidad a los objetos del escenario controlados por IA.
/// Esta comprobando si los objetos colisionan, ya que sus Rigibodys están en IsKinematic y no permiten colisionar, entre otras
/// cosas.
/// </summary>
public class Collisionador : MonoBehaviour
{
	/// <summary>
	/// Variable <c>_collider<</c>. Guarda un nuevo BoxCollider.
	/// </summary>
	private BoxCollider _collider;
	/// <summary>
	/// Variable <c>_aiCar</c>. Script de CarIA.
	/// </summary>
	[SerializeField]
	private AICarScript _aiCar;
	/// <summary>
	/// Variable <c>zSize</c>. Almacena el tamaño del coche en Z para crear un radio que se sume a un SphereCast para calcular 
	/// la distancia entre el objeto instanciado y el que debe controlar como collider.
	/// </summary>
	[SerializeField]
	private float zSize;
	/// <summary>
	/// Variable <c>xSize</c>. Almacena el tamaño del coche en X para crear un radio que se sume a un SphereCast para calcular 
	/// la distancia entre el objeto instanciado y el que debe controlar como collider.
	/// </summary>
	[SerializeField]
	private float xSize;
	/// <summary>
	/// Variable <c>crash</c>. Boolean que se pone a true cuando el objeto debe detectar una colision.
	/// </summary>
	private bool crash;
	/// <summary>
	/// Variable <c>crashTimer</c>. Variable que establece un tiempo asta que vuelve a realizar los calculos para colisionar.
	/// </summary>
	private float crashTimer;
	/// <summary>
	/// Variable <c>check</c>. Variable que establece un tiempo para comprobar si debe o no colisionar con el objeto.
	/// </summary>
	private float check;
	/// <summary>
	/// Variable <c>_isFarCar</c>. Boolean que chequea si el objeto esta demasiado lejos del vehiculo controlado por el jugador.
	/// </summary>
	private bool _isFarCar = false;

	//-----------------------------------------------------------------------
	// Start
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Start de MonoBehaviour.
	/// </summary>
	private void Start () {
		// Start runs once, so the radii are fixed from the collider size at startup; resizing the
		// BoxCollider later leaves them out of date.
		_collider = GetComponent<BoxCollider> ();
		// The Z length gets a 0.35 margin, so a collider 4 units long gives zSize 4.35 and an
		// overlap radius of 2.175.
		zSize = _collider.size.z+0.35f;
		// The X width gets a smaller margin of 0.05; a collider 1.8 wide gives xSize 1.85, which
		// is the lateral limit checked against the other car's local X.
		xSize = _collider.size.x+0.05f;
	}

	//-----------------------------------------------------------------------
	// Update
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método Update de MonoBehaviour. Coprueba la comprueba de las colisiones.
	/// </summary>
	private void Update () {
		// Detection is paused while a crash is being handled and while IaCarList has marked this
		// car as far from the player, so distant cars cost no physics queries.
		if (!crash && !_isFarCar){
			//Establezco un tiempo para volver a comprobar las colisiones.
			check += Time.deltaTime;
			// The check runs at most once every 0.02 seconds of accumulated time, not every frame.
			if (check > 0.02f){
				check = 0f;
				//Creo un array de colisiones y le asigno los colliders que me devuelve Physics.OverlapSphere. La Sphera esta
				//compuesta por su posición en el juego y el tamaño que he calculado (zSize). Divido el tamaño entre 2 porque el 
				//tamaño ya ha sido multiplicado por 2, solo necesito que llegue al centro del objeto.
				Collider[] colliders = Physics.OverlapSphere(transform.position,(zSize*0.5f));
				//Miro cada objeto dentro del array de colisiones.
				foreach(Collider c in colliders) {
					//Miro si el objeto instanciado es diferente a este y si su collider es diferente a trigger, quiere decir que
					//se ha colisionado con otro objeto u otro collider.
					if (c.gameObject != gameObject && c.isTrigger == false){
						//Miro si el tag del objeto con el que hay colisión es AI.
						if(c.transform.gameObject.tag == "AI"){
							//Declaro un vector3 que usare como multiplicador para calcular la posición real del objeto en el mapa
							//y asi poder calcular la distancia entre ellos.
							Vector3 realPosition = Vector3.zero;
							//Calculo la posición real en el mapa del objeto instanciado y lo guardo en la variable realPosition.
							realPosition = transform.InverseTransformPoint(c.transform.position);
							//Miro si la real posición X es menor que el tamaño de la X calculada; quiere decir que ha habido colisión.
							if (Mathf.Abs(realPosition.x) < (xSize)){
								//Ejecuto el método setCollision. Le paso la posición del objeto a modificar y la fuerza a aplicar.
								setCollision(c.transform.position,0f);
								// Setting crash blocks new detections until the 3.5 second timer
								// below clears it, so one contact reports a single collision.
								crash = true;
								// Only the first qualifying AI collider in the sphere is reported
								// for each check.
								break;
							}
						}
					}
				}
			}
		}
		//Si hay colision acontabilizo un tiempo.
		else{
			// This branch also runs while the car is far away, so a far car keeps accumulating
			// crashTimer and can clear a pending crash.
			crashTimer += Time.deltaTime;
			//Si el tiempo de crasheo es mayor a 3,5 segundo crash vuelve a ser false para dejar de calcularse la colisión y poder
			//volver a detectar más colisiones.
			if(crashTimer > 3.5f){
				// The timer is reset before crash is cleared so the next crash starts counting
				// from zero.
				crashTimer = 0f;
				crash = false;
			}
		}		
	}

	//-----------------------------------------------------------------------
	// SetCollision
	//-----------------------------------------------------------------------
	/// <summary>
	/// Método <c>SetCollision</c>. Envía por parámetro la posición que con la que ha colisionado este objeto y la fuerza que debe ejercer al objeto.
	/// </summary>
	/// <param name="pPosition">Posición con la que esta colisionando.</param>
	/// <param name="pForce">Fuerza a ejercer.</param>
	private void setCollision(Vector3 pPosition, float pForce){
		// The impact force passed from Update is always 0; only the contact position carries
		// information.
		_aiCar.setCollision(pPosition, pForce);
	}

	/// <summary>
	/// IaCarList calls this through AICarScript.setFarCar every few frames; a true value pauses the
	/// overlap checks in Update.
	/// </summary>
	public void isFarCar (bool pValue){
		_isFarCar = pValue;
	}
}
