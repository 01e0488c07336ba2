// The Player: the host's part of the game. It builds the scenes the code loads, runs frames, turns typed commands
// into touches and keys, and prints what the screen would show.
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Register();
			UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode()); // Unity seeds Random afresh at each start: two Players differ
			if (!Scenes.Boot()) Console.WriteLine("[Player] the showroom did not show");
			bool any = false;
			string line;
			while (!Engine.Quit && (line = Console.ReadLine()) != null)
			{
				if (string.IsNullOrWhiteSpace(line)) continue;
				any = true;
				Console.WriteLine("> " + line);
				if (!Commands.Run(line.Trim())) break;
			}
			if (!any) Console.Write(Commands.Screen());
			if (!Engine.Quit) Engine.QuitApplication();
			Console.WriteLine("[Player] ended");
			return 0;
		}
	}
}
