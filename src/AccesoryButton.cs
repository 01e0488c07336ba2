/*
 * Switches a button's child objects between active, inactive, gift and unselectable looks.
 */
using UnityEngine;

public class AccesoryButton : MonoBehaviour {

	[SerializeField] private GameObject _active;
	[SerializeField] private GameObject _inactive;
	[SerializeField] private GameObject _gift;
	[SerializeField] private GameObject _unSelectable;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetActive(bool pActive, bool unActivable){
		_active.SetActive(pActive);
		_inactive.SetActive(!pActive);
		_unSelectable.SetActive(unActivable);
		if(unActivable){
			// The collider is destroyed, not disabled, so a later call with unActivable false
			// shows the button as selectable again but cannot restore the collider.
			Destroy(gameObject.GetComponent<BoxCollider>());
		}
	}

	public void SetGift(bool pActive){
		_gift.SetActive(pActive);
	}
}
