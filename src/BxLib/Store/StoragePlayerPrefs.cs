using UnityEngine;
using System.Collections.Generic;

namespace BxLib.Store {
	/// <summary>
	/// Keeps serialized products and currencies in PlayerPrefs: one string under each id, holding
	/// its keys and values as "key#value#key#value".
	/// </summary>
	public class StoragePlayerPrefs : MonoBehaviour {
		public void SetProduct (string id, Dictionary<string, string> keys)
		{
			Set (id, keys);
		}

		public void SetCurrency (string id, Dictionary<string, string> keys)
		{
			Set (id, keys);
		}

		/// <summary>
		/// Returns defaultKeys when nothing is stored under the id.
		/// </summary>
		public Dictionary<string, string> GetProduct (string id, Dictionary<string, string> defaultKeys)
		{
			return Get (id, defaultKeys);
		}

		public Dictionary<string, string> GetCurrency (string id, Dictionary<string, string> defaultKeys)
		{
			return Get (id, defaultKeys);
		}

		public void Save ()
		{
			PlayerPrefs.Save ();
		}

		private void Set (string id, Dictionary<string, string> keys)
		{
			List<string> parts = new List<string> ();
			foreach (KeyValuePair<string, string> key in keys) {
				parts.Add (key.Key);
				parts.Add (key.Value);
			}
			PlayerPrefs.SetString (id, string.Join ("#", parts.ToArray ()));
		}

		private Dictionary<string, string> Get (string id, Dictionary<string, string> defaultKeys)
		{
			if (!PlayerPrefs.HasKey (id)) {
				return defaultKeys;
			}
			string[] parts = PlayerPrefs.GetString (id).Split ('#');
			Dictionary<string, string> keys = new Dictionary<string, string> ();
			for (int i = 0; i + 1 < parts.Length; i += 2) {
				keys [parts [i]] = parts [i + 1];
			}
			return keys;
		}
	}
}
