// Stand-in for OpenIAB's OnePF.OpenIAB (in-app billing): billing is supported once init is called; inventory queries answer
// with the SKUs asked for and no price; every purchase fails as unpaid unless a test called HostNextPurchaseSucceeds for
// that SKU; restores find nothing. Answers come as OpenIABEventManager events on the next frame.
using System.Collections.Generic;
using UnityEngine;
using PluginStandIns;

namespace OnePF {
	public class OpenIAB {
		public const int UnpaidErrorCode = 1;
		static readonly Dictionary<string, string> s_skuMap = new Dictionary<string, string>();
		static readonly List<string> s_paidSkus = new List<string>();
		static bool s_initialized;

		/// <summary>Test hook: the next purchase of this SKU succeeds (once). Only a test calls it.</summary>
		public static void HostNextPurchaseSucceeds(string sku) { s_paidSkus.Add(sku); }

		/// <summary>Test hook: forgets init, SKU mappings and pending test purchases.</summary>
		public static void HostReset() { s_skuMap.Clear(); s_paidSkus.Clear(); s_initialized = false; }

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			s_skuMap[sku] = storeSku;
		}

		public static void init(Options options)
		{
			s_initialized = true;
			Debug.Log("OpenIAB: billing initialized");
			NextFrame.Run(OpenIABEventManager.RaiseBillingSupported);
		}

		public static void unbindService()
		{
			s_initialized = false;
		}

		public static void queryInventory(string[] skus)
		{
			if (!s_initialized) {
				NextFrame.Run(() => OpenIABEventManager.RaiseQueryInventoryFailed("Billing not initialized"));
				return;
			}
			Inventory inventory = new Inventory(skus);
			NextFrame.Run(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			string storeSku;
			s_skuMap.TryGetValue(sku, out storeSku);
			if (s_initialized && s_paidSkus.Remove(sku)) {
				Debug.Log("OpenIAB: purchase paid " + sku + " (" + storeSku + ")");
				Purchase purchase = new Purchase(sku, developerPayload);
				NextFrame.Run(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
			} else {
				Debug.Log("OpenIAB: purchase unpaid " + sku + " (" + storeSku + ")");
				NextFrame.Run(() => OpenIABEventManager.RaisePurchaseFailed(UnpaidErrorCode, "Purchase not paid: " + sku));
			}
		}

		/// <summary>Finds no purchases to restore: the restore succeeds with none (fails before init).</summary>
		public static void restoreTransactions()
		{
			if (s_initialized) NextFrame.Run(OpenIABEventManager.RaiseRestoreSucceeded);
			else NextFrame.Run(() => OpenIABEventManager.RaiseRestoreFailed("Billing not initialized"));
		}

		public static void consumeProduct(Purchase purchase)
		{
			Debug.Log("OpenIAB: consumed " + purchase.Sku);
		}
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}
}
