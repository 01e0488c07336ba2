/*
 * Holds serialized products and currencies, each an id with string keys and values, and packs them
 * into bytes and back. SetProduct and SetCurrency fill the two maps; SerializeToByteArray writes
 * products then currencies, and DeserializeFromByteArray reads them in that same order and
 * replaces both maps.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace BxLib.Store {
	/// <summary>
	/// Packs serialized products and currencies into bytes (for a cloud save) and reads them back.
	/// </summary>
	public class StoreInventorySerializer : MonoBehaviour {
		private Dictionary<string, Dictionary<string, string>> m_products = new Dictionary<string, Dictionary<string, string>> ();
		private Dictionary<string, Dictionary<string, string>> m_currencies = new Dictionary<string, Dictionary<string, string>> ();

		public Dictionary<string, Dictionary<string, string>> products {
			get {
				return m_products;
			}
		}

		public Dictionary<string, Dictionary<string, string>> currencies {
			get {
				return m_currencies;
			}
		}

		public void SetProduct (string id, Dictionary<string, string> keys)
		{
			// A second set under the same id replaces the first; the caller's dictionary itself is
			// kept, so later changes to it show here.
			m_products [id] = keys;
		}

		public void SetCurrency (string id, Dictionary<string, string> keys)
		{
			m_currencies [id] = keys;
		}

		public byte[] SerializeToByteArray ()
		{
			MemoryStream stream = new MemoryStream ();
			BinaryWriter writer = new BinaryWriter (stream);
			Write (writer, m_products);
			Write (writer, m_currencies);
			// Flushes the writer so that all written bytes are in the stream before it is copied
			// out.
			writer.Flush ();
			return stream.ToArray ();
		}

		/// <summary>
		/// Replaces both lists with what the bytes hold.
		/// </summary>
		public void DeserializeFromByteArray (byte[] data)
		{
			BinaryReader reader = new BinaryReader (new MemoryStream (data));
			// Products must be read first, because Write stores them before currencies.
			m_products = Read (reader);
			m_currencies = Read (reader);
		}

		private static void Write (BinaryWriter writer, Dictionary<string, Dictionary<string, string>> entries)
		{
			// Layout: one product "car" with {"stock":"1"} becomes int 1, "car", int 1, "stock",
			// "1", each string length-prefixed by BinaryWriter.
			writer.Write (entries.Count);
			foreach (KeyValuePair<string, Dictionary<string, string>> entry in entries) {
				writer.Write (entry.Key);
				writer.Write (entry.Value.Count);
				foreach (KeyValuePair<string, string> key in entry.Value) {
					writer.Write (key.Key);
					writer.Write (key.Value);
				}
			}
		}

		private static Dictionary<string, Dictionary<string, string>> Read (BinaryReader reader)
		{
			Dictionary<string, Dictionary<string, string>> entries = new Dictionary<string, Dictionary<string, string>> ();
			// Data that ends early makes the reads throw EndOfStreamException.
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				string id = reader.ReadString ();
				Dictionary<string, string> keys = new Dictionary<string, string> ();
				int keyCount = reader.ReadInt32 ();
				for (int j = 0; j < keyCount; j++) {
					string key = reader.ReadString ();
					// A key repeated within one entry keeps its last value.
					keys [key] = reader.ReadString ();
				}
				entries [id] = keys;
			}
			return entries;
		}
	}
}
