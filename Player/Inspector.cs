// The Player's stand-in for the Unity inspector: scene builders set a script's serialized fields by name, as a scene file would.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class Inspector
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Sets the field (or auto-property) named <paramref name="field"/> on the object or its base classes.</summary>
		public static T Set<T>(this T target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, Any | BindingFlags.DeclaredOnly) ?? t.GetField("<" + field + ">k__BackingField", Any | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value);
				return target;
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static object Get(object target, string field)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				if (t.GetField(field, Any | BindingFlags.DeclaredOnly) is FieldInfo f) return f.GetValue(target);
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>A child object under <paramref name="parent"/> at a local position.</summary>
		public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>The game's script type of that name, if there is one.</summary>
		public static Type ScriptType(string name)
		{
			Type t = typeof(Main).Assembly.GetType(name);
			return t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract ? t : null;
		}
	}
}
