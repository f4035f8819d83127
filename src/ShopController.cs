/*
 * Buys ShopItemData entries. Buy checks that the item is enabled and affordable, then broadcasts
 * the item type as a message name, with item.param, to the child of Function named after that
 * type. It then updates which items are displayed, deducts coin or gem, and rebuilds the
 * ShopButtonController buttons when any display flag changed. Start registers this object with
 * MenuController as the SHOP menu.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {
	private static ShopController _instance = null;

	public delegate void OnItemBought(ShopItemData itemData, EBuyResult result);
	public delegate void OnFoodpackBought(FeedPackData packData, EBuyResult result);

	public OnItemBought			onItemBought;
	public OnFoodpackBought		onFoodpackBought;


	private Transform _functionRoot;

	/// <summary>
	/// Values before FAILED_UNKNOWN are successes, from PAY_COIN (0) to BOUGHT (3).
	/// </summary>
	public enum EBuyResult{
		PAY_COIN,
		PAY_GEM,
		FREE,
		BOUGHT,
		FAILED_UNKNOWN,
		FAILED_INSUFFICIENT_MONEY,
		FAILED_NO_SUCH_ITEM,
		FAILED_ITEM_CLOSED,
		MAX,
	}

	public static ShopController Instance{
		get { return _instance; }
	}

	void Awake(){
		if (_instance == null){
			_instance = this;
		}
		// Function must be a direct child, because CheckTarget looks up the item-type handlers
		// under it.
		_functionRoot = transform.FindChild("Function");
	}

	// Use this for initialization
	void Start () {
		MenuController.Instance.RegisterMenu(MenuController.EMenuType.SHOP, this.transform);
	}
	
	public void EnterShopUI()
	{
		CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Menu;
	}

	public void LeaveShopUI()
	{
		CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Eating;
	}

	public EBuyResult Buy(ShopItemData item)
	{
		if (item.isEnabled == false)
		{
			return EBuyResult.FAILED_ITEM_CLOSED;
		}

		// CheckMoney returns either a success or FAILED_INSUFFICIENT_MONEY, so this warning is the
		// only failure shown at this point.
		EBuyResult result = CheckMoney(item);
		if (IsPurchaseSuccess(result) == false)
		{
			WarningController.Instance.ShowWarningMsg(WarningController.Instance.NOT_ENOUGH_MONDY, Color.red);
			return result;
		}
		
		Transform target = CheckTarget(item);
		if (target == null)
			return EBuyResult.FAILED_NO_SUCH_ITEM;

		// The receiving components need a method named exactly like the item type.
		// BroadcastMessage reaches the target and all its descendants.
		target.gameObject.BroadcastMessage(item.itemType.ToString(), item.param);

		bool shouldRefresh = false;
		// Ids in openItemList become displayed and ids in closeItemList become hidden. Ids not in
		// itemDict are skipped, and any hit sets shouldRefresh.
		if (item.openItemList != null && item.openItemList.Count > 0)
		{
			for (int i = 0; i < item.openItemList.Count; i++)
			{
				if (GameDataCenter.Instance.ShopData.itemDict.ContainsKey(item.openItemList[i]))
				{
					GameDataCenter.Instance.ShopData.itemDict[item.openItemList[i]].isDisplayed = true;
					if (shouldRefresh == false)
					{
						shouldRefresh = true;
					}
				}
			}
		}

		if (item.closeItemList != null && item.closeItemList.Count > 0)
		{
			for (int i = 0; i < item.closeItemList.Count; i++)
			{
				if (GameDataCenter.Instance.ShopData.itemDict.ContainsKey(item.closeItemList[i]))
				{
					Debug.Log ("Disable " + item.closeItemList[i]);
					GameDataCenter.Instance.ShopData.itemDict[item.closeItemList[i]].isDisplayed = false;
					if (shouldRefresh == false)
					{
						shouldRefresh = true;
					}
				}
			}
		}

		// Money is taken after the handler message, and only in the currency CheckMoney chose.
		// FREE takes nothing.
		if (result == EBuyResult.PAY_COIN)
		{
			GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin -= item.price;
		}
		else if (result == EBuyResult.PAY_GEM)
		{
			GameDataCenter.Instance.BribelixData.bribelixDynamic.totalGem -= item.gemPrice;
		}

		if (onItemBought != null)
		{
			onItemBought.Invoke(item, result);
		}

		// Buttons are rebuilt after the listeners run, by clearing and rescanning the grid.
		if (shouldRefresh)
		{
			ShopButtonController.Instance.Clear();
			ShopButtonController.Instance.ScanButtons();
		}

		Debug.Log ("Try to buy " + item.ID + ": " + result);
		return result;
	}

	private EBuyResult CheckMoney(ShopItemData item)
	{
		// Coin is preferred when both prices can be paid. With price 100, gemPrice 5, 80 coins and
		// 10 gems the result is PAY_GEM, while 120 coins give PAY_COIN.
		if (item.price <= 0 && item.gemPrice <= 0)
		{
			Debug.LogWarning ("The item is FREE! u sure?");
			return EBuyResult.FREE;
		}
		EBuyResult result = EBuyResult.FAILED_INSUFFICIENT_MONEY;
		if (item.price > 0 && GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin >= item.price)
		{
			result = EBuyResult.PAY_COIN;
		}
		else if (item.gemPrice > 0 && GameDataCenter.Instance.BribelixData.bribelixDynamic.totalGem >= item.gemPrice)
		{
			result = EBuyResult.PAY_GEM;
		}
		return result;
	}

	public EBuyResult BuyFoodPack(FeedPackData feedpack)
	{
		EBuyResult result = EBuyResult.FAILED_UNKNOWN;
		ShopItemData item = new ShopItemData();
		// notify delegate
		if (onFoodpackBought != null)
		{
			onFoodpackBought.Invoke(feedpack, result);
		}
		return result;
	}

	public ShopItemData FindMostCheapInType(ShopItemData.EItemType type)
	{
		// -1 marks that nothing has matched yet. A later item wins only with a strictly lower
		// price, and null is returned when no enabled item has the type.
		int cost = -1;
		ShopItemData ret = null;
		foreach (var item in GameDataCenter.Instance.ShopData.itemDict)
		{
			if (item.Value.itemType == type && item.Value.isEnabled == true)
			{
				if (cost == -1 || cost > item.Value.price)
				{
					cost = item.Value.price;
					ret = item.Value;
				}
			}
		}
		return ret;
	}

	private Transform CheckTarget(ShopItemData item)
	{
		Transform client = _functionRoot.FindChild(item.itemType.ToString());
		if (client == null)
		{
			Debug.LogError("buying failed: no such item type => " + item.itemType.ToString());
			return null;
		}
		return client;
	}

	public void OnPress(bool isPressed)
	{
		MenuController.Instance.OnPress(isPressed);
	}

	public static bool IsPurchaseSuccess(EBuyResult result)
	{
		if ((int)result < (int)EBuyResult.FAILED_UNKNOWN)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
