// Stand-in for Unity's Instantiate (engine core): copies a GameObject hierarchy and its components field by field, remapping inner links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, (Vector3 position, Quaternion rotation)? at)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)CloneValue(original, null, 0, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = at?.position ?? source.transform.position;
			root.transform.localRotation = at?.rotation ?? source.transform.rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
			{
				if (pair.Value is Behaviour b) b._enabled = ((Behaviour)pair.Key)._enabled;
				foreach (var f in Serialization.Fields(pair.Key.GetType())) f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map, 0));
			}
			foreach (Component c in map.Values.OfType<Component>().ToArray()) Serialization.Fill(c);
			Lifecycle.Refresh(root);
			return map[original];
		}

		/// <summary>Copies the objects, transforms and blank components of the tree; fields are copied once every counterpart exists.</summary>
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
			Transform from = source.transform, to = go.transform;
			to.SetParentRaw(parent);
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source._components.Skip(1).Where(c => !c._destroyed))
				map[c] = go.Attach((Component)Serialization.New(c.GetType()));
			foreach (Transform child in from._children.ToArray()) CloneTree(child.gameObject, to, map);
			return go;
		}

		/// <summary>A copy of a serialized value: links into the copied tree follow it, collections and serializable classes are copied deeply.</summary>
		static object CloneValue(object value, Dictionary<Object, Object> map, int depth, bool top = false)
		{
			switch (value)
			{
				case null: return null;
				case Object o when !top: return map != null && map.TryGetValue(o, out Object m) ? m : o;
				case string _: return value;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
					return arr;
				case IList list when Serialization.IsList(value.GetType()):
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(CloneValue(item, map, depth));
					return copy;
			}
			Type t = value.GetType();
			// Below seven nested levels of serializable classes, the clone shares the original's
			// objects instead of copies; Unity's serializer copies up to ten levels and none
			// deeper.
			if (t.IsValueType || depth >= 7 || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return value;
			object clone = Serialization.New(t);
			foreach (var f in Serialization.Fields(t)) f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
			return clone;
		}
	}
}
