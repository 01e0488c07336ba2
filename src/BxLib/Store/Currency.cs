/*
 * A serializable currency with an id, a name and an amount in stock. Serialize and Deserialize
 * save and load only the stock, under the "Stock" key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BxLib.Store {
	[System.Serializable]
	public class Currency {
		[SerializeField]
		private string m_id;
		[SerializeField]
		private float m_stock;
		[SerializeField]
		private string m_name;
		
		public Currency (string id, float stock, string name)
		{
			this.id = id;
			this.stock = stock;
			this.name = name;
		}
		
		public string id {
			get {
				return m_id;
			}
			set {
				m_id = value;
			}
		}
		
		public float stock {
			get {
				return m_stock;
			}
			set {
				m_stock = value;
			}
		}

		public string name {
			get {
				return m_name;
			}
			set {
				m_name = value;
			}
		}

		public virtual Dictionary <string, string> Serialize ()
		{
			Dictionary <string, string> ret = new Dictionary<string, string> ();
			ret.Add ("Stock", stock.ToString());
			return ret;
		}

		public virtual bool Deserialize (Dictionary<string, string> keys)
		{
			// A null dictionary fails. A missing key leaves stock unchanged and still succeeds,
			// and a malformed number throws from float.Parse.
			if(keys == null) {
				return false;
			}
			
			if(keys.ContainsKey("Stock")) {
				stock = float.Parse(keys ["Stock"]);
			}
			return true;
		}
	}
}
