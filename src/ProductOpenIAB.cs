/*
 * A Product that also carries OnePF SkuDetails for its item; its constructor passes everything
 * straight to Product.
 */
using UnityEngine;
using BxLib.Store;
using OnePF;

[System.Serializable]
public class ProductOpenIAB : Product {
	private SkuDetails m_details;

	public ProductOpenIAB (string id, IAPIdProvider iaps, string name, string description, float quantity) : base (id, iaps, name, description, quantity)
	{
	}

	public SkuDetails details {
		get {
			return m_details;
		}
		set {
			m_details = value;
		}
	}
}
