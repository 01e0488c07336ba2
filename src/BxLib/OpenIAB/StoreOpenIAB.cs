/*
 * Connects the shared Store to the OpenIAB billing plugin. Initialize maps each in-app product to
 * its Google Play id and starts the plugin, and the billing-supported events then set
 * isInitialized. Restores and inventory queries keep their callbacks in fields and subscribe to
 * the plugin's static events. When a final success or failure event arrives, they unsubscribe and
 * clear those fields. Only one restore and one query are tracked at a time, because each uses a
 * single set of fields.
 */
using UnityEngine;
using OnePF;
using OI = OnePF.OpenIAB;

namespace BxLib.OpenIAB {
	[RequireComponent(typeof(OpenIABEventManager))]
	public class StoreOpenIAB : MonoBehaviour {
		[SerializeField]
		private BxLib.Store.IAPIdProvider m_marketIdProvider;

		private BxLib.Store.Store m_store;
		private System.Action<OnePF.SkuDetails[]> m_queryInventoryCallback;
		private string[] m_queryInventoryProductIds;
		private System.Action m_allTransactionsRestoredCallback;
		private System.Action<string> m_allTransactionsNotRestoredCallback;
		private System.Action<BxLib.Store.Product> m_transactionRestoredCallback;
		private bool m_isInitialized;

		/*****************************/
		//*** Getters and Setters ***//
		/***************************/
		public BxLib.Store.IAPIdProvider marketIdProvider {
			get {
				return m_marketIdProvider;
			}
			set {
				m_marketIdProvider = value;
			}
		}

		public BxLib.Store.Store store {
			get {
				return m_store;
			}
			set {
				m_store = value;
			}
		}

		public bool isInitialized {
			get {
				return m_isInitialized;
			}
		}

		/// <summary>
		/// The billing events are static, so the handlers are hooked here and removed in OnDestroy.
		/// isInitialized changes only if Start has run before the plugin reports billing support.
		/// </summary>
		protected virtual void Start () {
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
			OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		}

		/// <summary>
		/// Each product whose IsIAP is true is mapped from its own id to its Google Play id, so
		/// later plugin calls can use product ids. The Google Play key comes from marketIdProvider,
		/// which must be set through the serialized field or the property before this runs.
		/// isInitialized stays false until OnBillingSupported fires.
		/// </summary>
		public virtual void Initialize (Store.Store store)
		{
			this.store = store;

			foreach (Store.Product curProduct in this.store.products) {
				if (curProduct.IsIAP()) {
					OI.mapSku (curProduct.id, OpenIAB_Android.STORE_GOOGLE, curProduct.iapIdProvider.googlePlay);
				}
			}

			Options mOpenIABOptions = new Options ();
			// Verify purchase signatures on the device with the store keys
			mOpenIABOptions.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
			// Default behavior
			mOpenIABOptions.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;
			//We are not checking inner inventory
			mOpenIABOptions.checkInventory = false;
			
			mOpenIABOptions.storeKeys = new System.Collections.Generic.Dictionary<string, string> ();
			mOpenIABOptions.storeKeys.Add (OpenIAB_Android.STORE_GOOGLE, marketIdProvider.googlePlay);
			OI.init(mOpenIABOptions);
		}
		
		protected virtual void OnDestroy () {
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;

			// Unbinds the billing service along with the event handlers when this component goes
			// away.
			OI.unbindService();
		}

		/**************************/
		//**** Event Handlers ****//
		/************************/
		void OnBillingSupported() {
			m_isInitialized = true;
		}

		void OnBillingNotSupported(string obj) {
			m_isInitialized = false;
			Debug.LogError ("BxLib.StoreOpenIAB billing could not be initialized - " + obj);
		}

		/***********************/
		//*** Methods -Panel ***//
		/*********************/
		public virtual void RestoreTransactions(System.Action allTransactionsRestoredCallback, System.Action<string> allTransactionsNotRestoredCallback, System.Action<Store.Product> transactionRestoredCallback)
		{
			// The three callbacks are kept until a restoreSucceeded or restoreFailed event ends
			// the restore. Per-item transactionRestored events can arrive before that, and each
			// one calls transactionRestoredCallback.
			m_allTransactionsRestoredCallback = allTransactionsRestoredCallback;
			m_allTransactionsNotRestoredCallback = allTransactionsNotRestoredCallback;
			m_transactionRestoredCallback = transactionRestoredCallback;
			OpenIABEventManager.restoreSucceededEvent += AllTransactionsRestored;
			OpenIABEventManager.restoreFailedEvent += AllTransactionsNotRestored;
			OpenIABEventManager.transactionRestoredEvent += SingleTransactionRestored;
			OI.restoreTransactions();
		}
		
		/**************************/
		//**** Event Handlers ****//
		/************************/
		protected virtual void SingleTransactionRestored(string sku)
		{
			// The sku reported by the plugin is looked up as a product id, which relies on
			// Initialize having mapped product ids to store ids. The callback receives whatever
			// FindProduct returns.
			Store.Product product = store.FindProduct(sku);
			if(m_transactionRestoredCallback != null) {
				m_transactionRestoredCallback(product);
			}
		}
		
		protected virtual void AllTransactionsNotRestored(string error)
		{
			if(m_allTransactionsNotRestoredCallback != null) {
				m_allTransactionsNotRestoredCallback(error);
			}
			// Either final outcome removes all three handlers and clears all three callbacks, so a
			// later RestoreTransactions starts from nothing.
			OpenIABEventManager.restoreSucceededEvent -= AllTransactionsRestored;
			m_allTransactionsRestoredCallback = null;
			OpenIABEventManager.transactionRestoredEvent -= SingleTransactionRestored;
			m_transactionRestoredCallback = null;
			OpenIABEventManager.restoreFailedEvent -= AllTransactionsNotRestored;
			m_allTransactionsNotRestoredCallback = null;
		}
		
		protected virtual void AllTransactionsRestored()
		{
			if(m_allTransactionsRestoredCallback != null) {
				m_allTransactionsRestoredCallback();
			}
			OpenIABEventManager.restoreSucceededEvent -= AllTransactionsRestored;
			m_allTransactionsRestoredCallback = null;
			OpenIABEventManager.transactionRestoredEvent -= SingleTransactionRestored;
			m_transactionRestoredCallback = null;
			OpenIABEventManager.restoreFailedEvent -= AllTransactionsNotRestored;
			m_allTransactionsNotRestoredCallback = null;
		}

		/***********************/
		//*** Methods - Shop ***//
		/*********************/
		public virtual void QueryProductDetails(Store.Product[] products, System.Action<OnePF.SkuDetails[]> callback)
		{
			string[] ids = new string[products.Length];
			for(int i = 0; i < ids.Length; i++) {
				ids[i] = products[i].id;
			}
			QueryProductDetails(ids, callback);
		}

		public virtual void QueryProductDetails(string[] ids, System.Action<OnePF.SkuDetails[]> callback)
		{
			// Before billing is supported, the callback gets an empty array at once and no query
			// is sent.
			if(isInitialized) {
				// Only one query is tracked; a second call before the first finishes overwrites
				// the callback and id list, and the handlers stay subscribed once.
				m_queryInventoryCallback = callback;
				m_queryInventoryProductIds = ids;

				OpenIABEventManager.queryInventorySucceededEvent -= QueryProductDetailSucceded;
				OpenIABEventManager.queryInventoryFailedEvent -= QueryProductDetailFailed;
				OpenIABEventManager.queryInventorySucceededEvent += QueryProductDetailSucceded;
				OpenIABEventManager.queryInventoryFailedEvent += QueryProductDetailFailed;
				OI.queryInventory(ids);
			} else {
				if(callback != null) {
					callback(new OnePF.SkuDetails[0]);
				}
			}
		}
		
		/**************************/
		//**** Event Handlers ****//
		/************************/
		protected virtual void QueryProductDetailSucceded(OnePF.Inventory inventory)
		{
			OpenIABEventManager.queryInventorySucceededEvent -= QueryProductDetailSucceded;
			OpenIABEventManager.queryInventoryFailedEvent -= QueryProductDetailFailed;
			System.Collections.Generic.List<OnePF.SkuDetails> details = new System.Collections.Generic.List<OnePF.SkuDetails>();
			// Only the requested ids are read from the inventory, in request order, and ids
			// without details are dropped. For example, asking for a, b and c when only a and c
			// are known returns [a, c].
			for(int i = 0; i < m_queryInventoryProductIds.Length; i++) {
				OnePF.SkuDetails skuDetails = inventory.GetSkuDetails(m_queryInventoryProductIds[i]);
				if(skuDetails != null) {
					details.Add(skuDetails);
				}
			}
			if(m_queryInventoryCallback != null) {
				m_queryInventoryCallback(details.ToArray());
			}
			m_queryInventoryCallback = null;
			m_queryInventoryProductIds = null;
		}

		protected virtual void QueryProductDetailFailed ( string error)
		{
			OpenIABEventManager.queryInventorySucceededEvent -= QueryProductDetailSucceded;
			OpenIABEventManager.queryInventoryFailedEvent -= QueryProductDetailFailed;
			if(m_queryInventoryCallback != null) {
				// A failed query also reports an empty array, so callers get the same result as
				// for an uninitialized store.
				m_queryInventoryCallback(new OnePF.SkuDetails[0]);
			}
			m_queryInventoryCallback = null;
			m_queryInventoryProductIds = null;
		}
	}
}
