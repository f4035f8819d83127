// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): prices come from the product list below, and every purchase answers canceled unless a test has called GoogleIAB.TestSucceedNextPurchase(). Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using P31RestKit;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

// The events are plain delegate fields so the stand-in can raise them.
public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	// (error, response code); -1005 is a purchase the user canceled.
	public static Action<string, int> purchaseFailedEvent;
}

public static class GoogleIAB
{
	// Prices by the last part of a product id (the part after the app's package name).
	static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		{ "revivenow", "$0.99" },
		{ "coin_pack_500", "$1.99" },
	};
	static bool succeedNextPurchase;

	// For tests only: the next purchase is paid.
	public static void TestSucceedNextPurchase() { succeedNextPurchase = true; }

	public static void init(string publicKey)
	{
		Console.Error.WriteLine("GoogleIAB: init");
		P31Dispatcher.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke());
	}

	// Answers the asked products that the list knows; nothing is owned.
	public static void queryInventory(string[] skus)
	{
		Console.Error.WriteLine("GoogleIAB: queryInventory " + string.Join(",", skus));
		var known = skus.Where(s => prices.ContainsKey(Name(s))).Select(s => new GoogleSkuInfo { productId = s, price = prices[Name(s)] }).ToList();
		P31Dispatcher.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), known));
	}

	public static void purchaseProduct(string sku)
	{
		Console.Error.WriteLine("GoogleIAB: purchaseProduct " + sku);
		bool paid = succeedNextPurchase && prices.ContainsKey(Name(sku));
		succeedNextPurchase = false;
		P31Dispatcher.Later(() =>
		{
			if (paid) GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			else GoogleIABManager.purchaseFailedEvent?.Invoke("User canceled.", -1005);
		});
	}

	static string Name(string sku) { return sku.Substring(sku.LastIndexOf('.') + 1).ToLower(); }
}
