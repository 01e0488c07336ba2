// Stand-in for Google Play Games' saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a file
// "<name>.savedgame" in Application.persistentDataPath holding its description, total played time and data; the
// file's write time is its last-modified time. Callbacks come on the next frame; without sign-in they fail.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using PluginStandIns;

namespace GooglePlayGames.BasicApi.SavedGame {
	/// <summary>
	/// Saved games live in local files rather than with the player's account, and each request is
	/// checked before any file is touched: not signed in gives AuthenticationError, while null or
	/// closed metadata gives BadInputError. Opening reads the whole file. Committing rewrites the
	/// whole file and returns metadata whose IsOpen is false, so a further commit or read with it
	/// fails as BadInputError until the game is opened again.
	/// </summary>
	public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }

	public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

	public enum DataSource { ReadCacheOrNetwork }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata {
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	public struct SavedGameMetadataUpdate {
		public string UpdatedDescription { get; private set; }
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public class Builder {
			SavedGameMetadataUpdate _update;

			public Builder WithUpdatedDescription(string description) { _update.UpdatedDescription = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { _update.UpdatedPlayedTime = playedTime; return this; }
			public SavedGameMetadataUpdate Build() { return _update; }
		}
	}

	public interface ISavedGameClient {
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	internal class SavedGameMetadata : ISavedGameMetadata {
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
	}

	public class SavedGameClient : ISavedGameClient {
		const string Extension = ".savedgame";
		readonly PlayGamesPlatform _platform;

		internal SavedGameClient(PlayGamesPlatform platform) { _platform = platform; }

		static string PathOf(string filename) { return Path.Combine(Application.persistentDataPath, filename + Extension); }

		// Reads the header of a saved game file; a name with no file is a new, empty saved game.
		static SavedGameMetadata Read(string filename, out byte[] data)
		{
			SavedGameMetadata game = new SavedGameMetadata { IsOpen = true, Filename = filename, Description = string.Empty };
			data = new byte[0];
			string path = PathOf(filename);
			if (File.Exists(path)) {
				using (BinaryReader r = new BinaryReader(File.OpenRead(path))) {
					game.Description = r.ReadString();
					game.TotalTimePlayed = TimeSpan.FromTicks(r.ReadInt64());
					data = r.ReadBytes(r.ReadInt32());
				}
				game.LastModifiedTimestamp = File.GetLastWriteTime(path);
			}
			return game;
		}

		/// <summary>
		/// The data source and conflict strategy are ignored, because a single local file never has
		/// a conflict to resolve.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			byte[] data;
			SavedGameMetadata game = _platform.IsAuthenticated() ? Read(filename, out data) : null;
			NextFrame.Run(() => completedCallback(game != null ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, game));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			byte[] data = null;
			SavedGameRequestStatus status = Check(metadata);
			if (status == SavedGameRequestStatus.Success)
				Read(metadata.Filename, out data);
			NextFrame.Run(() => completedCallback(status, data));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check(metadata);
			SavedGameMetadata game = null;
			if (status == SavedGameRequestStatus.Success) {
				string path = PathOf(metadata.Filename);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				game = new SavedGameMetadata {
					Filename = metadata.Filename,
					Description = updateForMetadata.UpdatedDescription ?? metadata.Description,
					TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed
				};
				using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
					w.Write(game.Description ?? string.Empty);
					w.Write(game.TotalTimePlayed.Ticks);
					w.Write(updatedBinaryData.Length);
					w.Write(updatedBinaryData);
				}
				game.LastModifiedTimestamp = File.GetLastWriteTime(path);
				Debug.Log("PlayGames: saved game " + game.Filename + " written (" + updatedBinaryData.Length + " bytes)");
			}
			NextFrame.Run(() => callback(status, game));
		}

		SavedGameRequestStatus Check(ISavedGameMetadata metadata)
		{
			if (!_platform.IsAuthenticated())
				return SavedGameRequestStatus.AuthenticationError;
			return metadata == null || !metadata.IsOpen ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.Success;
		}

		/// <summary>Host hook: the saved game (file name without extension) the player picks in the select UI; when
		/// null the first saved game is picked, and with none the player backs out of the UI.</summary>
		public static string HostSelection;

		/// <summary>
		/// No picker is shown: the title is only logged, and the display limit and the create and
		/// delete options are ignored. A HostSelection that names no existing file ends as
		/// UserClosedUI.
		/// </summary>
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			Debug.Log("PlayGames: select saved game UI \"" + uiTitle + "\"");
			string[] names = Directory.Exists(Application.persistentDataPath) ? Directory.GetFiles(Application.persistentDataPath, "*" + Extension)
				.Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
			string name = HostSelection ?? names.FirstOrDefault();
			byte[] data;
			ISavedGameMetadata game = _platform.IsAuthenticated() && names.Contains(name) ? Read(name, out data) : null;
			NextFrame.Run(() => callback(game != null ? SelectUIStatus.SavedGameSelected : SelectUIStatus.UserClosedUI, game));
		}
	}
}
