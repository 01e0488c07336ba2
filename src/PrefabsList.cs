/*
 * Acts as a scene-wide registry of prefabs, fonts, sprites and a sound, reachable through the
 * static Instance. Lookups are linear scans of the inspector-filled arrays by name or by car type.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabsList : MonoBehaviour {
	
	[SerializeField]
	private GameObject[] Cars;
	
	[SerializeField]
	private GameObject[] Gui;
	
	[SerializeField]
	[Header("People")]
	private GameObject[] _Peoples;
	
	[SerializeField]
	[Header("Accesories Images")]
	private List<Sprite> _AccesoryImages;
	
	[SerializeField]
	private string _AccesoryImagesPath;

	[SerializeField]
	private Font _NormalFont;

	[SerializeField]
	private Font _RussianFont;

	[SerializeField]
	private GameObject _skidMarks;

	[SerializeField]
	private GameObject _carShadow;

	[SerializeField]
	private GameObject _RaceOpponentArrow;

	[SerializeField]
	private AudioClip _touchSFX;

	
	/// <summary>
	/// Only the first PrefabsList to wake up is registered. Later copies stay alive but are never
	/// returned by Instance.
	/// </summary>
	private static PrefabsList s_instance = null;
	
	public static PrefabsList Instance
	{
		get { return s_instance; }
	}
	
	// Use this for initialization
	void Awake () {
		if(s_instance == null)
		{
			s_instance = this;
		} else {
			
		}
	}

	void OnDestroy() {
		// Clears the reference only when it points to this copy, so destroying a copy that was
		// never registered keeps the registered one.
		if(s_instance == this) {
			s_instance = null;
		}
	}
	
	public string AccesoryImagesPath {
		get {
			return _AccesoryImagesPath;
		} set {
			_AccesoryImagesPath = value;
		}
	}

	public Font NormalFont {
		get {
			return _NormalFont;
		} set {
			_NormalFont = value;
		}
	}

	public Font RussianFont {
		get {
			return _RussianFont;
		} set {
			_RussianFont = value;
		}
	}

	public GameObject SkidMarks {
		get {
			return _skidMarks;
		}
	}

	public GameObject CarShadow {
		get {
			return _carShadow;
		}
	}

	public GameObject RaceOpponentArrow {
		get {
			return _RaceOpponentArrow;
		}
	}

	public AudioClip TouchSFX {
		get {
			return _touchSFX;
		} set {
			_touchSFX = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public GameObject getGui(string pName) {
		GameObject pGui = null;
		// Scans the whole array, so when names repeat the last match is returned. Null means no
		// match.
		foreach(GameObject g in Gui) {
			if(g.name == pName) {
				pGui = g;
			}
		}
		return pGui;
	}
	
	public GameObject getCar(eCar pType) {
		foreach(GameObject gc in Cars) {
			// Returns the first car whose CarController type matches. Every entry must have a
			// CarController.
			if(gc.GetComponent<CarController>().CarType == pType)
				return gc;
		}
		return null;
	}
	
	public GameObject[] getAllCars () {
		return Cars;
	}
	
	public Sprite GetAccesoryImage (string pName) {
		foreach(Sprite s in _AccesoryImages) {
			if(s.name == pName) {
				return s;
			}
		}
		return null;
	}
	
	public void ClearAccesoryImages () {
		if(_AccesoryImages != null) { 
			_AccesoryImages.Clear();
		}
	}
	
	public void AddAccesoryImages (Sprite pSprite) {
		// The list must exist. ClearAccesoryImages empties it but keeps it, so adding afterwards
		// works.
		_AccesoryImages.Add(pSprite);
	}

	public GameObject getRandomPeople() {
		// The upper bound of Random.Range with ints is exclusive, so every entry can be picked. An
		// empty array throws.
		return _Peoples[Random.Range(0,_Peoples.Length)];
	}
}
