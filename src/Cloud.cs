/*
 * Wraps the Google Play Games saved-game client in a scene singleton that opens, reads and writes
 * one cloud save slot. OpenSavedGame, LoadGameData and SaveGame each store the caller's delegate
 * in a field and then open the slot asynchronously. The library's callback goes to a private
 * handler, which invokes that stored delegate. Loading and saving read or commit only after a
 * successful open; on a failed open they skip straight to the handler with a failure.
 * ShowSavedGames opens the library's save picker.
 */
using UnityEngine;
using DebugWrapper;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class Cloud : MonoBehaviour {

	/// <summary>
	/// Found in the scene on first access and cleared in OnDestroy, so a later access can find a
	/// new one.
	/// </summary>
	private static Cloud _instance;
	public 		delegate void getArraySavedDelegate(byte[] pValue);
	public 		delegate void getSaveGameDelegate(bool pValue);
	/// <summary>
	/// Receives whether the open succeeded, the slot's total played time and its description.
	/// </summary>
	public 		delegate void isSavedGameDelegate(bool pValue, System.TimeSpan pTime, string Description);
	/// <summary>
	/// Holds the bytes from the last successful read and keeps them through later failed reads.
	/// </summary>
	private  byte[] _data;
	private ISavedGameMetadata _game;
	private bool _haveGameSaved;
	/// <summary>
	/// Each of these holds the callback of the latest call of its kind, so a second call before the
	/// first finishes replaces it and both results reach the newer callback.
	/// </summary>
	private isSavedGameDelegate _isSavedGameDelegate;
	private getArraySavedDelegate _getArraySavedDelegate;
	private getSaveGameDelegate _getSaveGameDelegate;
	
	public static Cloud Instance
	{
		get
		{
			if (_instance == null)
			{
				// FindObjectOfType searches the loaded scene and gives null when no Cloud is
				// active, so each access keeps searching until one exists.
				_instance = FindObjectOfType(typeof(Cloud)) as Cloud;
			}
			return _instance;
		}
	}
     
    // Use this for initialization
    void Start () {

    }

	public void OpenSavedGame(isSavedGameDelegate pIsSavedGameDelegate){
		Debug2.Log("Cloud CloudOpenSavedGame");
		_isSavedGameDelegate = pIsSavedGameDelegate;
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// Every call reuses the single save slot "FilenameSaved", and conflicts keep the copy with
		// the longest playtime.
		savedGameClient.OpenWithAutomaticConflictResolution(Common.keyFilenameCloud, DataSource.ReadCacheOrNetwork,
		                                                    ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
	}
	
	private void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		_game = game;
		Debug2.Log("Cloud OnCloudSavedGameOpened: "+game);
		// On failure the metadata may be null, so MinValue time and a null description are passed
		// on.
		_isSavedGameDelegate(status == SavedGameRequestStatus.Success, 	(game != null)?game.TotalTimePlayed:System.TimeSpan.MinValue, (game != null)?game.Description:null);
	}

	public void LoadGameData(getArraySavedDelegate pGetArraySavedDelegate) {
		Debug2.Log("Cloud LoadGameData ");
		_getArraySavedDelegate = pGetArraySavedDelegate;
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution(Common.keyFilenameCloud, DataSource.ReadCacheOrNetwork,
		ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
			// Reading happens only after a successful open; otherwise the handler is called
			// directly with null, so the caller still gets exactly one answer.
			if (status == SavedGameRequestStatus.Success) savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
			else OnSavedGameDataRead(status, null);
		});
	}
	
	public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data) {
		// On failure the callback gets null, which callers take as nothing loaded.
		if (status == SavedGameRequestStatus.Success) {
			_data = data;
			_getArraySavedDelegate(_data);
		}
		else _getArraySavedDelegate(null);
	}
	
	public void SaveGame(byte[] savedData, System.TimeSpan totalPlaytime, string description, getSaveGameDelegate pGetSaveGameDelegate) {
		_getSaveGameDelegate = pGetSaveGameDelegate;
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		
		savedGameClient.OpenWithAutomaticConflictResolution(Common.keyFilenameCloud, DataSource.ReadCacheOrNetwork,
		ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
			Debug2.Log("Cloud Saved Game client: "+savedGameClient);
			// A failed open commits nothing, and the non-success status makes the caller receive
			// false.
			if (status != SavedGameRequestStatus.Success) { OnSavedGameWritten(status, null); return; }
			SavedGameMetadataUpdate updatedMetadata;
			SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
			// The played time sent here is what UseLongestPlaytime compares, so on later conflicts
			// the copy with the longer recorded time wins.
			builder = builder.WithUpdatedPlayedTime(totalPlaytime).WithUpdatedDescription(description);
			updatedMetadata = builder.Build();
			savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
		});
	}
	
	private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			Debug2.Log("Cloud OnSavedGameWritten true");
			// Both outcomes reach the caller.
			_getSaveGameDelegate(true);
		}
		else {
			Debug2.Log("Cloud OnSavedGameWritten false");
			_getSaveGameDelegate(false);

		}
	}
	
	public void ShowSavedGames(){
		// The picker lists at most 5 saves.
		uint maxNumToDisplay = 5;
		bool allowCreateNew = false;
		// The picker allows deletion but not creating new games.
		bool allowDelete = true;
		
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ShowSelectSavedGameUI("Select saved game",
		                                      maxNumToDisplay,
		                                      allowCreateNew,
		                                      allowDelete,
		                                      OnSavedGameSelected);
	}
	
	public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game) {
	}
	
	void OnDestroy(){
		// Only the registered instance clears the field, so destroying a second Cloud leaves the
		// registered one in place.
		if(_instance == this){
			_instance = null;
		}
	}
}
