// Stand-in for Google Play Games' PlayGamesPlatform (sign-in, achievements, leaderboards, saved games, real-time rooms):
// sign-in succeeds for one local player unless the host set HostSignInFails; reported achievements and scores are kept
// in memory (readable by tests) and logged; the UIs log. Answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using PluginStandIns;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		/// <summary>Host hook: sign-in attempts fail while this is set.</summary>
		public static bool HostSignInFails;
		public static bool DebugLogEnabled;
		static PlayGamesPlatform s_instance;

		bool _authenticated;
		readonly PlayGamesLocalUser _localUser;

		/// <summary>Achievement progress reported (percent), by id.</summary>
		public readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
		/// <summary>Achievement steps incremented, by id.</summary>
		public readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
		/// <summary>Scores reported, in order, by leaderboard id.</summary>
		public readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			Configuration = configuration;
			_localUser = new PlayGamesLocalUser(this);
			SavedGame = new SavedGameClient(this);
			RealTime = new RealTimeMultiplayerClient(this);
		}

		public static PlayGamesPlatform Instance {
			get {
				if (s_instance == null)
					s_instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
				return s_instance;
			}
		}

		/// <summary>Test hook: forgets the platform (sign-in, reports, rooms) and the host flags.</summary>
		public static void HostReset()
		{
			if (s_instance != null)
				s_instance._authenticated = false;
			s_instance = null;
			HostSignInFails = false;
			SavedGameClient.HostSelection = null;
		}

		public PlayGamesClientConfiguration Configuration { get; private set; }
		public ISavedGameClient SavedGame { get; private set; }
		public RealTimeMultiplayerClient RealTime { get; private set; }
		public ILocalUser localUser { get { return _localUser; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (s_instance == null)
				s_instance = new PlayGamesPlatform(configuration);
			else
				s_instance.Configuration = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent = false)
		{
			bool success = !HostSignInFails;
			NextFrame.Run(() => {
				_authenticated = success;
				Debug.Log("PlayGames: sign-in " + (success ? "succeeded" : "failed"));
				if (callback != null)
					callback(success);
			});
		}

		public bool IsAuthenticated() { return _authenticated; }

		public void SignOut()
		{
			_authenticated = false;
			Debug.Log("PlayGames: signed out");
		}

		// Reports need a signed-in player; they are kept and logged, and the callback hears the outcome on the next frame.
		void Report(string what, Action record, Action<bool> callback)
		{
			bool ok = _authenticated;
			if (ok)
				record();
			Debug.Log("PlayGames: " + what + (ok ? "" : " not reported, not signed in"));
			if (callback != null)
				NextFrame.Run(() => callback(ok));
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Report("achievement " + achievementID + " progress " + progress, () => AchievementProgress[achievementID] = progress, callback);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Report("achievement " + achievementID + " +" + steps + " steps", () => {
				int total;
				AchievementSteps.TryGetValue(achievementID, out total);
				AchievementSteps[achievementID] = total + steps;
			}, callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Report("score " + score + " on " + board, () => {
				if (!Scores.ContainsKey(board))
					Scores[board] = new List<long>();
				Scores[board].Add(score);
			}, callback);
		}

		public void ShowAchievementsUI() { Debug.Log("PlayGames: achievements UI"); }
		public void ShowLeaderboardUI() { Debug.Log("PlayGames: leaderboard UI"); }

		class PlayGamesLocalUser : ILocalUser {
			readonly PlayGamesPlatform _platform;
			public PlayGamesLocalUser(PlayGamesPlatform platform) { _platform = platform; }
			public bool authenticated { get { return _platform.IsAuthenticated(); } }
		}
	}
}
