// Stand-in for UnityEngine's Debug (engine core): logs go to standard output with their level; drawing and Break do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("[Log] " + message);
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}
}
