/*
 * A collectible that faces the camera and grants a car, a paint for a car, or coins when a car
 * touches it. On scene start it removes itself if that reward is already owned or recorded as
 * collected. Only the first flag that is set, checked in the order car, paint, coins, is used.
 */
using UnityEngine;
public class SecretObject : MonoBehaviour {

    [SerializeField]
    private bool _car;
    [SerializeField]
    private bool _paint;
    [SerializeField]
    private bool _coins;

    [SerializeField]
    private eCar _carType;
    [SerializeField]
    private int _skinIndex;
	
	[SerializeField]
	private int _SOId;
	[SerializeField]
	private int _coinsQuantity;

	private Transform _camera;

    void Start() {
        if (_car) {
            if (MyStore.Instance.FindCar(_carType).IsBought()) {
                Destroy(gameObject);
            }
        } else if (_paint) {
            if (MyStore.Instance.FindAccesory(_carType, eAccesory.paint, _skinIndex).IsBought()) {
                Destroy(gameObject);
            }
        }else if(_coins){
			// The coin pickup leaves no ownership record, so its id is stored on collection and
			// checked here instead.
			if(Configuration.Instance.getSecretObjectCollected(_SOId)){
				Destroy(gameObject);
			}
		}
    }
	bool _collided;

	void Update(){
		// Keeps searching for the tagged camera each frame until one exists, then turns to face
		// it.
		if(!_camera){
			GameObject aux = GameObject.FindGameObjectWithTag("MainCamera");
			if(aux){
				_camera = aux.transform;
			}
		}else{
			transform.LookAt(_camera);
		}
	}	
	void OnTriggerEnter (Collider other) {
		// Blocks a second trigger before the deferred Destroy takes effect.
		if(!_collided){
			if (other.gameObject.tag == "Car" && !other.isTrigger) {
                if (_car) {
                    MyStore.Instance.GiveCar(_carType);
					Destroy(gameObject);
                } else if (_paint) {
                    MyStore.Instance.GiveAccesory(_carType, eAccesory.paint, _skinIndex);
					DebugWrapper.Debug2.Log("Paint " + _skinIndex + " " + _carType +" Unlocked");
					Destroy(gameObject);
				}else if(_coins){
					MyStore.Instance.GiveCoins(_coinsQuantity, eCurrency.coin1);
					Configuration.Instance.setSecretObjectCollected(_SOId);
					DebugWrapper.Debug2.Log(_coinsQuantity + " coins won");
					Destroy(gameObject);
				}

				_collided = true;
				Destroy(gameObject);
            }

		}
	}

}
