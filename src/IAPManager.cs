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

	public void RequestProductData()
	{
	}

	public void TryToBuyIAP(string productId)
	{
	}

	public EProductType GetProductType(string productId)
	{
		return EProductType.Gem;
	}
}
