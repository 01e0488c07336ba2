// Stand-in for UnityEngine's Resources (engine core): Load returns what the host registered under the path, else null.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

		/// <summary>Host side: what Load(path) returns (a prefab from Engine.Prefab, an asset...).</summary>
		public static void HostRegister(string path, Object obj) => Registered[path] = obj;

		public static Object Load(string path) => Registered.TryGetValue(path, out Object o) ? o : null;

		internal static void Reset() => Registered.Clear();
	}
}
