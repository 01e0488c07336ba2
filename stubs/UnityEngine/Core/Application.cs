// Stand-in for UnityEngine's Application (engine core): Quit raises the host's flag, OpenURL logs, data lives in GAME_DATA_PATH.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder named by GAME_DATA_PATH, else ./PlayerData, as an absolute path.</summary>
		public static string persistentDataPath =>
			Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") is string p && p != "" ? p : "PlayerData");

		/// <summary>Ends the run at the end of this frame (see Engine.Quit).</summary>
		public static void Quit() => Engine.Quit = true;

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}
}
