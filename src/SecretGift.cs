/*
 * A world collectible whose active flag and gift type are saved in PlayerPrefs under keys built
 * from its position. SecretsGiftsManager picks the active gifts and their types, and
 * manageActivation restores both from the saved values. While active the gift faces the main
 * camera. A car touching it in freeride collects it: the gift turns itself off, opens
 * GuiSecretObject with its type, and tells the manager to drop it.
 */
using UnityEngine;


public class SecretGift : MonoBehaviour {

	[SerializeField] private eZone zone;
	[SerializeField] private bool _isActive;
	[SerializeField] private GameObject _billsIcon;
	[SerializeField] private GameObject _ingotIcon;
	[SerializeField] private GameObject _mysteryIcon;
	private eGiftType _giftType;
	private Transform _camera;
	private GameObject _icon;

	// Use this for initialization
	void Start () {
	
	}
	
	public void setIsActive(bool pValue){
		int secret = 0;
		if(pValue){
			secret = 1;
		}
		// The key includes the position as text, so moving the object in the scene makes it read
		// and write different saved values.
		PlayerPrefs.SetInt("SecretGift"+transform.position,secret);
		_isActive = pValue;
		// Deactivating the GameObject also stops Update and trigger events until it is activated
		// again.
		gameObject.SetActive(pValue);
	}
	
	public bool getIsActive(){
		return _isActive;
	}
	
	public void manageActivation(){
		setIsActive(PlayerPrefs.GetInt("SecretGift"+transform.position,0) == 1);
		if(_isActive){
			// A missing saved type falls back to ingots.
			setIcon((eGiftType)(PlayerPrefs.GetInt("SecretGiftType"+transform.position,(int)eGiftType.ingots)));
		}
	}
	
	public void setGiftType(eGiftType pValue){
		PlayerPrefs.SetInt("SecretGiftType"+transform.position, (int)pValue);
		setIcon(pValue);
	}
	
	void setIcon(eGiftType pValue){
		_giftType = pValue;
		// The previous icon is removed first so that repeated calls leave only one icon.
		Destroy(_icon);
		// The icon is placed 1.5 units above the gift and parented to it, so it turns with the
		// gift toward the camera.
		Vector3 pos = transform.position + Vector3.up * 1.5f;
		switch(pValue){
		case eGiftType.bills:
			_icon = Instantiate(_billsIcon, pos, Quaternion.identity) as GameObject;
			break;
		case eGiftType.ingots:
			_icon = Instantiate(_ingotIcon, pos, Quaternion.identity) as GameObject;
			break;
		case eGiftType.mysteryObject:
			_icon = Instantiate(_mysteryIcon, pos, Quaternion.identity) as GameObject;
			break;
		}
		_icon.transform.parent = transform;
	}
	
	public eZone getZone(){
		return zone;
	}
	
	void Update () {
		if (_camera) {
			transform.LookAt(_camera);
		} else {
			GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
			if(camera){
				_camera = camera.transform;
			}
		}
	}
	
	void OnTriggerEnter(Collider other ){
		// Only a "Car"-tagged collider collects the gift, and only when the current mission is
		// freeride.
		if(other.gameObject.tag == "Car" && Game.Instance.MissionManager.MissionInfo.MissionType == eMission.freeride){
			setIsActive(false);
			GameObject gui = GuiManager.Instance.AddGui("GuiSecretObject");
			gui.GetComponent<GuiSecretObject>().setGiftType(_giftType);
			// GetComponentInParent searches from this object upward, so the manager must sit on
			// this object or an ancestor.
			GetComponentInParent<SecretsGiftsManager>().removeSecretGiftActive(this);
		}
	}
}
