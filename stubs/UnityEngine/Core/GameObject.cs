// Stand-in for UnityEngine's GameObject (engine core): components, tag, layer and the active/inactive hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _asset, _dontDestroy;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			All.Add(this);
		}

		public Transform transform => (Transform)_components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the project is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>In a scene (not a prefab asset), active in the hierarchy and not destroyed: its scripts run.</summary>
		internal bool IsLive => !_destroyed && activeInHierarchy && !transform.root.gameObject._asset;

		/// <summary>Scene objects that are active, in creation order.</summary>
		internal static IEnumerable<GameObject> Live() => All.ToArray().Where(g => g.IsLive);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Lifecycle.Refresh(this);
		}

		internal Component Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) => AddComponent(type, null);

		internal Component AddComponent(Type type, Action<Component> init)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r._type) == null) AddComponent(r._type);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			init?.Invoke(c);
			Serialization.Fill(c);
			Lifecycle.Refresh(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject._components).OfType<T>().Where(c => !((Component)(object)c)._destroyed).ToArray();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!IsLive) return;
			bool received = false;
			foreach (MonoBehaviour b in _components.OfType<MonoBehaviour>().ToArray())
				received |= Messages.Send(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only a whole-name match is found here; Unity also reads a name containing '/' as a path
		/// down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Live().FirstOrDefault(g => g.name == name);

		/// <summary>
		/// A tag that is not defined simply finds nothing here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}
}
