using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's wrapper around in-app billing: product prices, purchases and their results.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public enum EProductType
	{
		Gem,
		REVIVE
	}

	// The app's licence key from the store's console; none in this build.
	private const string PUBLIC_KEY = "";

	public delegate void OnPurchaseCompleted(GooglePurchase purchase);
	public OnPurchaseCompleted onPurchaseCompleted;

	public delegate void OnPurchaseCanceledOrFailed();
	public OnPurchaseCanceledOrFailed onPurchaseCanceledOrFailed;

	// Keyed by the lower-cased product id.
	public Dictionary<string, string> productPriceStringDict = new Dictionary<string, string>();

	private static IAPManager _instance = null;
	public static IAPManager Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Start()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;

		GoogleIAB.init(PUBLIC_KEY);
	}

	void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	private void OnBillingSupported()
	{
		RequestProductData();
	}

	/// <summary>
	/// Asks the prices of the shop's coin packs (the IAP items' IAP_ID); they arrive in productPriceStringDict.
	/// </summary>
	public void RequestProductData()
	{
		List<string> skus = new List<string>();
		foreach (ItemData item in GameDataCenter.Instance.CommonItemData.iapItemDataDict.Values)
		{
			if (!string.IsNullOrEmpty(item.IAP_ID))
			{
				skus.Add(item.IAP_ID);
			}
		}
		GoogleIAB.queryInventory(skus.ToArray());
	}

	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			productPriceStringDict[sku.productId.ToLower()] = sku.price;
		}
	}

	/// <summary>
	/// The answer comes later through onPurchaseCompleted or onPurchaseCanceledOrFailed.
	/// </summary>
	public void TryToBuyIAP(string productId)
	{
		Debug.Log("TryToBuyIAP: " + productId);
		GoogleIAB.purchaseProduct(productId);
	}

	private void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		Debug.Log("OnPurchaseSucceeded: " + purchase.productId);
		if (onPurchaseCompleted != null)
		{
			onPurchaseCompleted(purchase);
		}
	}

	private void OnPurchaseFailed(string error, int response)
	{
		Debug.Log("OnPurchaseFailed: " + error + " (" + response + ")");
		if (onPurchaseCanceledOrFailed != null)
		{
			onPurchaseCanceledOrFailed();
		}
	}

	/// <summary>
	/// The coin packs are the shop's IAP items; any other product is the revive.
	/// </summary>
	public EProductType GetProductType(string productId)
	{
		if (GameDataCenter.Instance.CommonItemData.iapIDtoItemDict.ContainsKey(productId.ToLower()))
		{
			return EProductType.Gem;
		}
		return EProductType.REVIVE;
	}
}
