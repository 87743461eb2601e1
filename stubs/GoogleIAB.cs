// Stand-in for Prime31's Google Play in-app billing plug-in (billing service). It answers unpaid: a purchase
// is refused unless a test's own call has set paysForTest; what was bought stays owned in memory.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase {
	public string productId;
	public long purchaseTime;
}

public class GoogleSkuInfo {
	public string productId;
	public string price;
}

public static class GoogleIABManager {
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent, purchaseFailedEvent, consumePurchaseFailedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
}

public static class GoogleIAB {
	public static bool paysForTest;
	public static List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey) {
		if (string.IsNullOrEmpty(publicKey)) GoogleIABManager.billingNotSupportedEvent?.Invoke("no public key");
		else GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	/// <summary>
	/// Sku details here cover only unowned products and carry no price; the plug-in returns details
	/// for every queried product.
	/// </summary>
	public static void queryInventory(string[] skus) =>
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(owned.ToList(),
			skus.Where(s => !owned.Any(p => p.productId == s)).Select(s => new GoogleSkuInfo { productId = s }).ToList());

	public static void purchaseProduct(string sku) {
		if (!paysForTest) {
			UnityEngine.Debug.Log("purchase of " + sku + " refused");
			GoogleIABManager.purchaseFailedEvent?.Invoke("payment refused");
			return;
		}
		var p = new GooglePurchase { productId = sku, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
		owned.Add(p);
		GoogleIABManager.purchaseSucceededEvent?.Invoke(p);
	}

	public static void consumeProduct(string sku) {
		var p = owned.Find(o => o.productId == sku);
		if (p == null) {
			GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned");
			return;
		}
		owned.Remove(p);
		GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(p);
	}
}
