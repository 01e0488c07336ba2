// Stand-in for Unity's serializer (engine core): which fields are serialized, and blank values/placeholders for the null ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Type[] CoreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };
		static int _placed, _depth;

		internal static void Reset() => _placed = 0;

		static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;
		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

		/// <summary>The fields a copy carries: all of an engine type's own state, a script's serialized fields.</summary>
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (IsEngine(t) ? !f.IsInitOnly : IsSerialized(f))) yield return f;
		}

		static bool IsSerialized(FieldInfo f) =>
			!f.IsInitOnly && IsSerializable(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))
				|| f.Name.EndsWith(">k__BackingField") && f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), Declared)?.IsDefined(typeof(SerializeField)) == true);

		static bool IsSerializable(Type t, bool inCollection = false)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || IsList(t)) return !inCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(ElementOf(t), true);
			if (IsEngine(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute));
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static object New(Type t) => t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		/// <summary>Gives a new script's null serialized fields what Unity's deserializer would, plus placeholders for missing inspector links.</summary>
		internal static void Fill(Component c)
		{
			if (Engine.FillPlaceholders && !IsEngine(c.GetType())) FillFields(c, c, 0);
		}

		static void FillFields(object target, Component owner, int nesting)
		{
			foreach (FieldInfo f in Fields(target.GetType()).Where(f => !IsEngine(f.DeclaringType) && !f.FieldType.IsValueType))
				if (f.GetValue(target) == null && Blank(f.FieldType, f.Name, owner, nesting) is object v) f.SetValue(target, v);
		}

		static object Blank(Type t, string name, Component owner, int nesting)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			// When this depth allows, a null link to an engine object gets a made-up placeholder
			// here, unlike Unity, whose deserializer leaves an unassigned object reference null.
			if (typeof(Object).IsAssignableFrom(t)) return _depth < 2 ? Placeholder(t, name, owner) : null;
			if (nesting >= 7) return null;
			object o = New(t);
			FillFields(o, owner, nesting + 1);
			return o;
		}

		/// <summary>A GameObject or Component link gets a child named after the field, with a unit BoxCollider, each at its own place; an asset link a blank asset.</summary>
		static Object Placeholder(Type t, string name, Component owner)
		{
			bool isComponent = typeof(Component).IsAssignableFrom(t);
			if (t != typeof(GameObject) && !isComponent)
			{
				if (t.IsAbstract) return null;
				var asset = (Object)New(t);
				asset.name = name;
				return asset;
			}
			if (t.IsAbstract && !t.IsAssignableFrom(typeof(BoxCollider))) return null;
			var child = new GameObject(name);
			child.transform.parent = owner.transform;
			child.transform.position = new Vector3(1000 + 2 * _placed++, 0, 0);
			_depth++;
			try
			{
				Component box = child.AddComponent(typeof(BoxCollider));
				if (t == typeof(GameObject)) return child;
				if (t.IsInstanceOfType(box)) return box;
				return child.GetComponent(t) ?? child.AddComponent(t);
			}
			finally { _depth--; }
		}
	}
}
