// Stand-in for the Prime31 Google In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// It answers unpaid: billing is supported, the inventory holds no purchases, a purchase and a consume fail. Only a
// test's own call (TestMarkPaid) makes the next purchase of a sku succeed. Events fire at once, on the call.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId { get; set; }
	public string orderId { get; set; }
	public string purchaseToken { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }
	public string priceCurrencyCode { get; set; }
}

#pragma warning disable 0067 // billing is always supported and the inventory query never fails here
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void Purchased(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void Consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	static readonly List<string> _paid = new List<string>();
	static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
	static int _orders;

	// A test's own call: the next purchase of pSku is paid.
	public static void TestMarkPaid(string pSku) { _paid.Add(pSku); }

	public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

	public static void queryInventory(string[] skus)
	{
		// Each sku gets a fixed price of 0.00 EUR, with its own id as title and description, where
		// the real plugin reports what Google Play lists for it.
		List<GoogleSkuInfo> info = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			info.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "0.00", priceCurrencyCode = "EUR" });
		GoogleIABManager.InventorySucceeded(new List<GooglePurchase>(_owned), info);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!_paid.Remove(sku)) { GoogleIABManager.PurchaseFailed("unpaid: " + sku); return; }
		// Order ids and tokens are numbered locally, so the first paid purchase gets order.1 and
		// token.1, where the real ones come from Google Play.
		GooglePurchase p = new GooglePurchase { productId = sku, orderId = "order." + ++_orders, purchaseToken = "token." + _orders };
		_owned.Add(p);
		GoogleIABManager.Purchased(p);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = _owned.Find(o => o.productId == sku);
		if (p == null) { GoogleIABManager.ConsumeFailed("not owned: " + sku); return; }
		_owned.Remove(p);
		GoogleIABManager.Consumed(p);
	}
}
