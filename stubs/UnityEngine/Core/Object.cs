// Stand-in for UnityEngine's Object (engine core): names, Unity's null for destroyed objects, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) => _name = value;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

		/// <summary>Destroys the object at the end of the frame, or once t seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t = 0f) => Lifecycle.QueueDestroy(obj, t);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		/// <summary>Components (or GameObjects) of the type on active scene objects, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.Live())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components) if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
