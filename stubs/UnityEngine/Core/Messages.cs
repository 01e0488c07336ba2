// Stand-in for Unity's script messaging (engine core): finds message methods by name through reflection, private ones too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> Cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (Cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
			return Cache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls the message on the behaviour with the value when the method takes one argument; false when it has none.</summary>
		internal static bool Send(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo[] methods = Find(b.GetType(), name);
			MethodInfo m = (value == null ? null : methods.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static bool Has(MonoBehaviour b, string name) => Find(b.GetType(), name).Length > 0;
	}
}
