using UnityEngine;

namespace BxLib.Store {
	/// <summary>
	/// One item of the store. A stock above zero means the player owns it; it is an in-app purchase
	/// when its id provider holds a market id.
	/// </summary>
	[System.Serializable]
	public class Product : Currency {
		[SerializeField]
		private IAPIdProvider m_iapIdProvider;
		[SerializeField]
		private string m_description;

		public Product (string id, IAPIdProvider iapIdProvider, string name, string description, float quantity) : base (id, quantity, name)
		{
			m_iapIdProvider = iapIdProvider;
			m_description = description;
		}

		public IAPIdProvider iapIdProvider {
			get {
				return m_iapIdProvider;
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
	}
}
