/*
 * Holds position and aspect-ratio fields plus the Inspector values PosicionEn800 and IsChild.
 * Start and Update have empty bodies. Debuguear prints the ratio, sizes and positions to the Unity
 * console.
 */
using UnityEngine;

public class ScriptReposicionamiento : MonoBehaviour {

	[SerializeField]
	float PosicionEn800;

	float RatioStandart = 1.666f;

	float SizeX;
	float SizeY;
	float RatioActual;
	float posX;
	float posY;

	float posXPadre;
	float posYPadre;

	float NewPosX;
	float NewPosY;
	float NewPosYRegladeTres;

	float DiferenciaY;


	[SerializeField]
	bool IsChild;


	void Start () {
	}

	void Update(){



	}

	void Debuguear(){
		
		Debug.Log ("Ratio Actual: " + RatioActual);
		Debug.Log ("Size X: " + SizeX);
		Debug.Log ("Pos X: " + posX);
		Debug.Log ("New Pos X: " + NewPosX);
		
		Debug.Log ("Size Y: " + SizeY);
		Debug.Log ("Pos Y: " + posY);
		Debug.Log ("New Pos Y Regla 3: " + NewPosYRegladeTres);
		
		Debug.Log ("DiferenciaY: " + DiferenciaY);
		Debug.Log ("NewPosY: " + NewPosY);
		
		
		
	}
}
