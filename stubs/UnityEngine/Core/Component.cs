// Stand-in for UnityEngine's Component (engine core): a part of a GameObject; forwards lookups and messages to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		internal override string GetName() => _gameObject.name;
		internal override void SetName(string value) => _gameObject.name = value;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		/// <summary>
		/// Any string compares here; Unity throws when the tag is not defined in the project's tag
		/// list.
		/// </summary>
		public bool CompareTag(string tag) => _gameObject.tag == tag;

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			_gameObject.SendMessage(methodName, value, options);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
