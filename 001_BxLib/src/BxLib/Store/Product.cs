using UnityEngine;
using System.Collections.Generic;

namespace BxLib.Store {
	/// <summary>
	/// One item of the store. A stock above zero means the player owns it; it is an in-app purchase
	/// when its id provider holds a market id.
	/// </summary>
	[System.Serializable]
	public class Product {
		[SerializeField]
		private string m_id;
		[SerializeField]
		private IAPIdProvider m_iapIdProvider;
		[SerializeField]
		private string m_name;
		[SerializeField]
		private string m_description;
		[SerializeField]
		private float m_stock;

		public Product (string id, IAPIdProvider iapIdProvider, string name, string description, float quantity)
		{
			m_id = id;
			m_iapIdProvider = iapIdProvider;
			m_name = name;
			m_description = description;
			m_stock = quantity;
		}

		public string id {
			get {
				return m_id;
			}
		}

		public IAPIdProvider iapIdProvider {
			get {
				return m_iapIdProvider;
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

		public bool IsIAP ()
		{
			return iapIdProvider != null && iapIdProvider.AnyValidId ();
		}

		public bool IsBought ()
		{
			return stock > 0;
		}

		public virtual Dictionary <string, string> Serialize ()
		{
			Dictionary <string, string> ret = new Dictionary<string, string> ();
			ret.Add ("Stock", stock.ToString());
			return ret;
		}

		public virtual bool Deserialize (Dictionary<string, string> keys)
		{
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
