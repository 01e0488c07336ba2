/*
 * Runs one purchase of a Store product through OpenIAB and grants its stock through the Store when
 * the purchase succeeds. Excecute subscribes this object to the plugin's static purchase and
 * billing events. Whichever of success, failure or billing-not-supported arrives first
 * unsubscribes all three handlers and reports the result once through the stored callback.
 */
using UnityEngine;
using OI = OnePF.OpenIAB;
using BxLib.Store;
using DebugWrapper;

namespace BxLib.OpenIAB {
	public class TransactionOpenIAB {
		public delegate void ExcecuteDelegate (TransactionOpenIAB transaction, bool success);

		protected float m_stock;
		protected Product m_product;
		private bool m_buyOnce;
		private Store.Store m_store;

		private ExcecuteDelegate m_callback;

		public TransactionOpenIAB(Product product, float stock, bool buyOnce)
		{
			this.product = product;
			this.buyOnce = buyOnce;
			this.stock = stock;
		}

		public float stock {
			get {
				return m_stock;
			}
			set {
				m_stock = value;
			}
		}

		public Product product {
			get {
				return m_product;
			}
			set {
				m_product = value;
			}
		}

		public bool buyOnce {
			get {
				return m_buyOnce;
			}
			set {
				m_buyOnce = value;
			}
		}

		public virtual void Excecute (Store.Store store, ExcecuteDelegate callback)
		{
			// A buy-once product that is already owned fails at once without contacting the store.
			if (buyOnce && product.IsBought ()) {
				if (callback != null)
					callback (this, false);
				return;
			}

			if (product.IsIAP ()) {
				m_callback = callback;
				m_store = store;
				OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
				OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
				OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
				OI.purchaseProduct(product.id, string.Empty);
			} else {
				// A product that is not an IAP is only logged, and its callback is never called.
				Debug2.Log(string.Format("Not IAP Product, {0}", product.iapIdProvider.googlePlay));
			}
		}
		
		/**************************/
		//**** Event Handlers ****//
		/************************/
		protected virtual void OnPurchaseSucceded(OnePF.Purchase purchase)
		{
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
			OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			// Repeatable purchases are consumed so the same item can be bought again, while
			// buy-once items stay owned.
			if(!buyOnce)
				OI.consumeProduct(purchase);
			// The reported success is whatever Give returns, so a completed payment can still be
			// reported as false.
			bool success = m_store.Give(product, stock);
			if (m_callback != null) {
				m_callback(this, success);
				m_callback = null; 
				m_store = null;
			}
		}
		
		protected virtual void OnPurchaseFailed(int codError, string message)
		{
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
			OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			if (m_callback != null) {
				m_callback(this, false);
				m_callback = null;
				m_store = null;
			}
		}

		protected virtual void OnBillingNotSupported(string obj)
		{
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
			OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			if (m_callback != null) {
				m_callback(this, false);
				m_callback = null;
				m_store = null;
			}
		}
	}
}
