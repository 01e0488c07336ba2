/*
 * Shows one car name logo and one class badge at a time. Init must run first: it finds the
 * children named Logos and Class, then collects and hides their children. ShowLogo activates the
 * entry whose object name matches the enum value's name and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarLogos : MonoBehaviour {

	private List<GameObject> _listaNombres;
	private List<GameObject> _listaClases;

	// Use this for initialization
	public void Init ()
    {
		_listaNombres = new List<GameObject> ();
		_listaClases = new List<GameObject> ();


		Transform clases = null;
		Transform nombres = null;
		foreach (Transform t in this.transform)
		{
			if(t.name == "Logos")
			{
				nombres = t;
			}

			if(t.name == "Class")
			{
				clases = t;
			}
		}

		foreach (Transform g in nombres) 
		{
			g.gameObject.SetActive (false);
			_listaNombres.Add (g.gameObject);
		}

		foreach (Transform g in clases) 
		{
			g.gameObject.SetActive (false);
			_listaClases.Add (g.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Ves, el logo del coche que elegisete
	/// </summary>
	public void ShowLogo(eCar carName, eCarClass carClass)
	{
		foreach (var g in _listaNombres) 
		{
			// Matching uses the enum's ToString, so object names must equal enum member names
			// exactly; with no match every entry is hidden.
			if(g.name == carName.ToString())
			{
                g.gameObject.SetActive (true);
			}else
				g.gameObject.SetActive (false);
		}

		foreach (var g in _listaClases)
		{
			if(g.name == carClass.ToString())
			{
				g.gameObject.SetActive(true);
			}
			else
				g.gameObject.SetActive(false);
		}
	}
}
