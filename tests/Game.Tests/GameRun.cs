using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts the game as a new process would: its own data folder, no singletons left from an earlier run, the Player's scene builders.</summary>
	public static class GameRun
	{
		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A fresh start on the data folder (a new one unless given), as after a process restart.</summary>
		public static string Start(string dataFolder = null)
		{
			dataFolder = dataFolder ?? NewDataFolder();
			Engine.Reset(); // the earlier run ends (its objects save) before the data folder changes
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataFolder);
			foreach (FieldInfo f in typeof(Main).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				.Where(f => !f.IsLiteral && !f.IsInitOnly && f.FieldType == f.DeclaringType))
				f.SetValue(null, null);
			BxLib.BxAds.BxAds.HostReset();
			GooglePlayGames.PlayGamesPlatform.HostReset();
			OnePF.OpenIAB.HostReset();
			Scenes.Register();
			return dataFolder;
		}

		/// <summary>Starts and boots to the showroom.</summary>
		public static string Boot(string dataFolder = null)
		{
			dataFolder = Start(dataFolder);
			Assert.True(Scenes.Boot(), "the showroom did not show");
			return dataFolder;
		}

		/// <summary>A new player as a user goes on (on a new data folder unless given): boots, skips the tutorial once its first step's
		/// gift is there, and buys car 0 with it (2,000 coins are left).</summary>
		public static string NewPlayer(string dataFolder = null)
		{
			dataFolder = Boot(dataFolder);
			Assert.True(Scenes.RunUntil(() => Commands.Find("_btnState1") != null, 300));
			Do("tap _btnSkip", "tap _btnBuyCar", "tap _btnYes");
			Assert.True(MyStore.Instance.FindCar(eCar.carGolf).IsBought());
			return dataFolder;
		}

		/// <summary>Runs Player commands, as typed.</summary>
		public static void Do(params string[] commands) { foreach (string c in commands) Commands.Run(c); }

		/// <summary>What the game and the stand-ins print while the commands run.</summary>
		public static string Logged(params string[] commands)
		{
			TextWriter was = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { Do(commands); } finally { Console.SetOut(was); }
			return log.ToString();
		}
	}
}
