// Stand-in for UnityEngine's Social: forwards to the active social platform; by default a local one whose user is not signed in, so every report fails and the UIs only log.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated => false;
		}

		sealed class LocalPlatform : ISocialPlatform
		{
			public ILocalUser localUser { get; } = new LocalUser();
			public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
			public void ShowAchievementsUI() => Debug.Log("Social: no user signed in for achievements");
			public void ShowLeaderboardUI() => Debug.Log("Social: no user signed in for leaderboards");
		}

		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		/// <summary>For Engine.Reset: back to the local platform.</summary>
		internal static void Reset() => Active = new LocalPlatform();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
