/*
 * Stores a string ID and writes price text into this object's TextMesh.
 */
using UnityEngine;

public class IdentificatorTextStore : MonoBehaviour {

	[SerializeField] string ID;


	public void setId(string id){
		ID = id;
	}

	public string getId(){
		return ID;
	}

	public void setPrice(string price){
		GetComponent<TextMesh>().text = price;
	}
}
