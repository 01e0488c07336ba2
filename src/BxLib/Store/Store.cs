using UnityEngine;
using System.Collections.Generic;

namespace BxLib.Store {
	/// <summary>
	/// Holds the products and currencies of the game store and grants them. Saving is left to the
	/// subclass.
	/// </summary>
	public class Store : MonoBehaviour {
		private List<Product> m_products = new List<Product> ();
		private List<Currency> m_currencies = new List<Currency> ();

		public List<Product> products {
			get {
				return m_products;
			}
		}

		public List<Currency> currencies {
			get {
				return m_currencies;
			}
		}

		public void AddProduct (Product product)
		{
			m_products.Add (product);
		}

		public void AddCurrency (List<Currency> currencies)
		{
			m_currencies.AddRange (currencies);
		}

		/// <summary>
		/// Returns null when no product has this id.
		/// </summary>
		public Product FindProduct (string id)
		{
			return m_products.Find (p => p.id == id);
		}

		/// <summary>
		/// Returns null when no currency has this id.
		/// </summary>
		public Currency FindCurrency (string id)
		{
			return m_currencies.Find (c => c.id == id);
		}

		/// <summary>
		/// Finds the currency whose id is the name of the value, e.g. coin1.
		/// </summary>
		public Currency FindCurrency (System.Enum id)
		{
			return FindCurrency (id.ToString ());
		}

		public bool Give (Currency currency, float stock)
		{
			currency.stock += stock;
			return true;
		}
	}
}
