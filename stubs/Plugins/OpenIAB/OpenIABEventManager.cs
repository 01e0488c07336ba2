// Stand-in for OpenIAB's OpenIABEventManager (global namespace): the billing events the game subscribes to; the OnePF.OpenIAB
// stand-in raises them.
using System;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour {
	public static event Action billingSupportedEvent;
	/// <summary>
	/// No method here raises this event or transactionRestoredEvent, so their handlers never run,
	/// whereas OpenIAB raises both from the store's callbacks.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action restoreSucceededEvent;
	public static event Action<string> restoreFailedEvent;
	public static event Action<string> transactionRestoredEvent;

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
	internal static void RaiseQueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void RaisePurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void RaisePurchaseFailed(int code, string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, e); }
	internal static void RaiseRestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }
	internal static void RaiseRestoreFailed(string e) { if (restoreFailedEvent != null) restoreFailedEvent(e); }
}
