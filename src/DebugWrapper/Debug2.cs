using UnityEngine;

namespace DebugWrapper {
	/// <summary>
	/// Project log entry point; forwards to the engine log.
	/// </summary>
	public static class Debug2 {
		public static void Log(object message)
		{
			Debug.Log(message);
		}
	}
}
