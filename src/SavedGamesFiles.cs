/*
 * Stores saved games in two local files: one holds the raw save bytes, the other holds total
 * playtime and a description joined by '#'. Every operation reports its result through a callback,
 * after a coroutine delay of _time scaled by the current time scale.
 */
using UnityEngine;
using System.Collections;
using System;

public class SavedGamesFiles : MonoBehaviour {
	
	[SerializeField]
	private int _time;
	
	/// <summary>
	/// Each operation keeps a single pending callback. Starting the same operation again before the
	/// delay ends replaces it, so both coroutines call the newest one.
	/// </summary>
	private openSavedGameDelegate _openSavedGameDelegate;
	public delegate void openSavedGameDelegate(bool pValue, TimeSpan pDateTime, string Description);
	public void OpenGameData(openSavedGameDelegate pOpenSavedGameDelegate)
	{
		string _encData = null;
		try {
			// A missing or unreadable file leaves the data null, which is reported as false.
			_encData = System.IO.File.ReadAllText(Common.cEncSaveFile);
		} catch {
			
		}
		
		_openSavedGameDelegate = pOpenSavedGameDelegate;
		StartCoroutine(WaitOpen (_encData));
	}
	
	private IEnumerator WaitOpen(string b)
	{
		yield return new WaitForSeconds(_time*Time.timeScale);
		if(b != null) {
			// Splits the text SaveGame wrote as "playtime#description" into its parts. For
			// example, "01:30:00#Chapter" gives 1.5 hours and the description "Chapter".
			string[] _arr = b.Split('#');
			_openSavedGameDelegate(true, TimeSpan.Parse(_arr[0]), _arr[1]);
		} else {
			// When nothing was read, the callback gets false, a zero playtime and the current time
			// as text.
			_openSavedGameDelegate(false, new TimeSpan(0), DateTime.Now.ToString());
		}
	}
	
	public delegate void getArraySavedDelegate(byte[] pValue);
	
	getArraySavedDelegate _LoadCallback;
	
	public void LoadGameData(getArraySavedDelegate pGetArraySavedDelegate)
	{
		byte[] _encData = null;
		try {
			_encData = System.IO.File.ReadAllBytes(Common.cSaveFile);
		} catch {
			
		}
		
		_LoadCallback = pGetArraySavedDelegate;
		StartCoroutine(WaitLoad (_encData));
	}
	
	private IEnumerator WaitLoad(byte[] b)
	{
		yield return new WaitForSeconds(_time*Time.timeScale);
		// Receives null when the save file could not be read.
		_LoadCallback(b);
		_LoadCallback = null;
	}
	
	public delegate void getSaveGameDelegate(bool pValue);
	
	getSaveGameDelegate _SaveGameDelegate;
	
	public void SaveGame(byte[] savedData, TimeSpan totalPlaytime, string description, getSaveGameDelegate pGetSaveGameDelegate)
	{
		_SaveGameDelegate = pGetSaveGameDelegate;

		try {	
			// The text file is written first. If it fails, the bytes are not written and false is
			// reported; if only the byte write fails, a new text file sits beside an older byte
			// file.
			System.IO.File.WriteAllText(Common.cEncSaveFile, totalPlaytime + "#" + description);
			System.IO.File.WriteAllBytes(Common.cSaveFile, savedData);
			StartCoroutine(WaitSave (true));
		} catch {
			StartCoroutine(WaitSave (false));
		}
	}
	
	private IEnumerator WaitSave(bool pValue)
	{
		yield return new WaitForSeconds(_time*Time.timeScale);
		_SaveGameDelegate(pValue);
		_SaveGameDelegate = null;
	}
	
}
