/*
 * Runs the category-based shop. Category buttons set currentPage and move the camera to the sub
 * page, whose scroll view lists that category, and a selected item opens the detail page. BuyItem
 * picks an EBuyResult from the saved ownership, rental and coin data, applies a success to that
 * shared player data, then reports it to listeners and offers the IAP page when coins run short.
 * Store purchases, video ads and one-time social links each add a configured item's Parameter to
 * totalCoin. Awake builds child references before Start subscribes to IAPManager.
 */
using UnityEngine;

public class NewShopController : MonoBehaviour {
	private const string THANK_YOU_MESSAGE = "Shop_Msg_ThankYou";
	private const string NO_MONEY_MESSAGE = "Shop_Msg_NotEnoughGem";

	private static NewShopController _instance;

	/// <summary>
	/// Listeners of both delegates get the result even on failure. Food pack purchases go only to
	/// onFoodpackBought, and all others go to onItemBought.
	/// </summary>
	public delegate void OnItemBought(NewShopData itemData, EBuyResult result);
	public delegate void OnFoodpackBought(FeedPackData packData, EBuyResult result);
	
	public OnItemBought			onItemBought;
	public OnFoodpackBought		onFoodpackBought;

	public bool					isGridButtonLocked = false;
	/// <summary>
	/// Set by each category button before the sub page is shown. Its name is passed to the scroll
	/// view as the category key.
	/// </summary>
	public NewShopData.EShopCategory currentPage = NewShopData.EShopCategory.None;

	/// <summary>
	/// Keys into CommonItemData.itemDataDict. Each one's Parameter is parsed as the number added to
	/// totalCoin for that reward.
	/// </summary>
	private const string		FACEBOOK_LIKE_ITEM_ID = "IAP_Gem_Fb_G1";
	private const string		TWITTER_LIKE_ITEM_ID = "IAP_Gem_Twitter_G1";
	private const string		VIDEO_AD_ITEM_ID = "IAP_Gem_Ad_G1";

	public const string			FACEBOOK_LINK = "https://www.facebook.com/profile.php?id=000000000000000";
	public const string			TWITTER_LINK = "https://twitter.com/example_studio";

	private GameObject			_subpageObj;

	public ShopScrollViewController	_scrollView;
	public ShopDetailPage			_shopDetailPage;

	/// <summary>
	/// Order matters: IsPurchaseSuccess treats every value declared before FAILED_UNKNOWN as a
	/// success, so new success results must go above it and new failures below it.
	/// </summary>
	public enum EBuyResult{
		PAY_COIN,
		PAY_GEM,
		FREE,
		REEQUIPPED,
		FAILED_UNKNOWN,
		FAILED_INSUFFICIENT_MONEY,
		FAILED_NO_SUCH_ITEM,
		FAILED_ITEM_CLOSED,
		FAILED_ALREADY_HAVE,
		MAX,
	}

	public static NewShopController Instance{
		get { return _instance; }
	}

	void Awake(){
		BuildObjReference();
		if (_instance == null){
			_instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		// Requires IAPManager.Instance to be non-null by the time this Start runs.
		IAPManager.Instance.onPurchaseCompleted += OnIAPCompleted;
		IAPManager.Instance.onPurchaseCanceledOrFailed += OnIAPCancelOrFailed;
	}

	/// <summary>
	/// Depends on the hierarchy names SubPage, SubPage/ScrollView and DetailPage all existing under
	/// this object when Awake runs.
	/// </summary>
	private void BuildObjReference(){
		_subpageObj = transform.FindChild("SubPage").gameObject;
		_scrollView = _subpageObj.transform.FindChild("ScrollView").gameObject.GetComponent<ShopScrollViewController>();

		_shopDetailPage = transform.FindChild("DetailPage").gameObject.GetComponent<ShopDetailPage>();
	}

	public void HideGrid()
	{
		_scrollView.HideGrid();
	}

	public void OnFoodpackButtonPressed()
	{
		TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.PROGFOOD_BUTTON_PRESSED);
		currentPage = NewShopData.EShopCategory.ProgPack;
		WarpToSubPage();
		// SetCategory runs after WarpToSubPage, whose Hide call closes any open detail page first.
		_scrollView.SetCategory(currentPage.ToString());
	}

	public void OnCrystalButtonPressed()
	{
		TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.CRYSTAL_BUTTON_PRESSED);
		currentPage = NewShopData.EShopCategory.Crystal;
		WarpToSubPage();
		_scrollView.SetCategory(currentPage.ToString());
	}

	public void OnNecklaceButtonPressed()
	{
		currentPage = NewShopData.EShopCategory.Necklace;
		WarpToSubPage();
		_scrollView.SetCategory(currentPage.ToString());
	}

	public void OnOthersButtonPressed()
	{
		currentPage = NewShopData.EShopCategory.Costume;
		WarpToSubPage();
		_scrollView.SetCategory(currentPage.ToString());
	}

	public void OnIAPButtonPressed()
	{
		// Prices are requested only when none are cached yet, so repeat visits reuse the existing
		// dictionary.
		if (IAPManager.Instance.productPriceStringDict == null || IAPManager.Instance.productPriceStringDict.Count == 0){
			IAPManager.Instance.RequestProductData();
		}
		currentPage = NewShopData.EShopCategory.IAP;
		WarpToSubPage();
		_scrollView.SetIAP();
	}

	///////////////////////////////DETAIL PAGE!!////////////////////////////////////

	public void WarpToSubPage()
	{
		_shopDetailPage.Hide();
		CameraMover.Instance.WarpToMenu(_subpageObj);
	}

	public void SetDetailPage(NewShopData data)
	{
		CameraMover.Instance.WarpToMenu(_shopDetailPage.gameObject);
		_shopDetailPage.Show();
		_shopDetailPage.SetDetailPage(data);
	}

	/// <summary>
	/// Runs the whole purchase for one shop id. It picks a result, applies a success to the saved
	/// player data, notifies listeners, and on a coin shortfall shows a two-button box offering the
	/// IAP page.
	/// </summary>
	public void BuyItem(string id)
	{		
		EBuyResult result = EBuyResult.FAILED_UNKNOWN;
		// check if item exist
		NewShopData shopItem = GameDataCenter.Instance.NewShopData.GetShopItemData(id);
		string itemName = string.Empty;
		// The checks run in order and the first match wins: unknown id, already bought (reequip),
		// currently rented, coin price, then free item. An item with Coin 0 and a non-zero iap
		// reaches the early return below, and no one is notified.
		if (shopItem == null)
		{
			result = EBuyResult.FAILED_NO_SUCH_ITEM;
		}
		// check if this item is already own 
		else if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(id))
		{
			result = EBuyResult.REEQUIPPED;
		}
		else if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Contains(id))
		{
			result = EBuyResult.FAILED_ALREADY_HAVE;
		}
		else if (shopItem.Coin != 0)
		{
			// Equality is enough here. Coin 300 with totalCoin 250 gives
			// FAILED_INSUFFICIENT_MONEY, while totalCoin 300 gives PAY_COIN.
			if(GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin >= shopItem.Coin)
			{
				result = EBuyResult.PAY_COIN;
			}
			else
			{
				result = EBuyResult.FAILED_INSUFFICIENT_MONEY;
			}
		}
		else if(shopItem.iap == 0)
		{
			Debug.LogWarning("Buying item " + id + " for free, you sure?");
			result = EBuyResult.FREE;
		}
		else
		{
			// iap item, free buy is impossible
			return;
		}

		// The code from here runs for failures too. The success block below also runs for
		// REEQUIPPED and FREE, which take no coins.
		Debug.Log("Try to buy item #" + id + ": " + result);

		// check is purchase success
		if (IsPurchaseSuccess(result))
		{
			// remove from buyable list
			GameDataCenter.Instance.NewShopData.itemBuyableDict[shopItem.Category].RemoveItem(shopItem.id, shopItem.Coin);
			// cut the coin
			if (IsPurchaseCostMoney(result))
			{
				// flurry record has to be before removing coin to record the original currency
				FlurryController.Instance.paramDict.Clear();
				// paramDict is shared by every analytics call in this class, so it is cleared
				// first. Length is logged as bodyCount plus one.
				FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
				FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_.ToString() + id, FlurryController.Instance.paramDict, false);				

				// Only PAY_COIN reaches this in BuyItem, since no branch above yields PAY_GEM.
				GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin -= shopItem.Coin;
				AudioManager.Instance.Play(AudioManager.ESFXType.GemSpend, false);
			}
			if (GameDataCenter.Instance.NewShopData.CanCategoryGroupUpgrade(shopItem.Category, shopItem.Group))
			{
				// update widget level
				GameDataCenter.Instance.NewShopData.SetCategoryGroupCurrentGrade(shopItem.Category, shopItem.Group, shopItem.Grade);
			}
			// foodPack is special, since they are push into user's inventory
			if (shopItem.Category == NewShopData.EShopCategory.FoodPack.ToString())
			{
				// A food pack is recorded as bought only once, and it skips the equip and rental
				// handling below.
				if (!GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(shopItem.id))
				{
					GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Add(shopItem.id);
				}
			}
			else
			{
				// Every shop id outside the food pack category must have an entry in itemDataDict.
				// Time 0 means the item is owned permanently, and any other value is a rental
				// length.
				ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[shopItem.id];
				// item is owned forever, no rental
				if (itemData.Time == 0)
				{
					// first time buying, push into bought array
					if (!GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(shopItem.id))
					{
						GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Add(shopItem.id);
					}
					// If the item is the same type with the one you have worn, remove it
					System.Collections.Generic.List<int> removeList = new System.Collections.Generic.List<int>();
					// Every equipped item with the same Function string as the new one loses its
					// effect and is marked for removal. On a reequip the item matches itself, so
					// it is removed here and appended again below.
					for (int i = 0; i < GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID.Count; i++)
					{
						ItemData tempData = GameDataCenter.Instance.CommonItemData.itemDataDict[GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID[i]];
						if (string.Compare(tempData.Function, itemData.Function) == 0)
						{
							Debug.Log("Remove #" + i + ": " + tempData.TEXT_Name);
							removeList.Add(i);
							// remove the effect from this item
							ItemEffectManager.Instance.OnItemLoseEffect(tempData);
						}
					}
					// remove from back
					for (int i = removeList.Count - 1; i >= 0; i--)
					{
						// Indices were collected in ascending order, so removing from the end
						// keeps the earlier ones valid. With removeList [1, 3], index 3 goes first
						// and index 1 still names the same entry.
						GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID.RemoveAt(removeList[i]);
					}
					// put into equip array
					GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID.Add(shopItem.id);
				}
				// item is for rent
				else
				{
					Debug.Log ("Rent");
					// rentingShopItemID and rentingShopItemExpireTime are parallel lists that are
					// appended together. The expiry is realtimeSinceStartup plus Time, so Time 600
					// bought at 100 seconds is stored as 700.
					GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Add(shopItem.id);
					// expire time of the item
					GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.Add(Time.realtimeSinceStartup + itemData.Time);
				}
			}
			// remove new mark when first bought
			if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Contains(shopItem.id))
			{
				// The new mark is dropped on the first successful purchase, and the menu hint is
				// refreshed to match.
				GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Remove(shopItem.id);
				PressMenuController.Instance.RefreshButtonHint();
			}
		}
		// notify delegate
		if (shopItem != null && shopItem.Category == NewShopData.EShopCategory.FoodPack.ToString())
		{
			FeedPackData foodpackData = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(id);
			if (onFoodpackBought != null)
			{
				onFoodpackBought.Invoke(foodpackData, result);
			}
		}
		else
		{
			if (onItemBought != null)
			{
				// For an unknown id, shopItem is null here, so listeners receive null together
				// with FAILED_NO_SUCH_ITEM.
				onItemBought.Invoke(shopItem, result);
			}
		}

		// redirect to shop to buy gem if player has not enough money
		if (result == EBuyResult.FAILED_INSUFFICIENT_MONEY)
	    {
			// FAILED_INSUFFICIENT_MONEY comes only from the coin branch, so shopItem is non-null
			// here.
			ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[shopItem.id];
			// yell "no enough money, go to the store"
			itemName = itemData.TEXT_Name;
			MessageBoxSetting setting = new MessageBoxSetting();
	        setting.type = MessageBoxSetting.EMessageBoxType.TWO_BUTTONS;

	        Debug.Log("_itemName: " + itemName);
			FlurryController.Instance.paramDict.Clear();
			FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
			FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Redirect_Popup.ToString(), FlurryController.Instance.paramDict, false);
			// The %d placeholder in the localized text is replaced by the item name, not by a
			// number.
			setting.message = LocalizationManager.Instance.GetText(NO_MONEY_MESSAGE).Replace("%d", itemName);
	        setting.title = LocalizationManager.Instance.GetText("Shop_Msg_NotEnoughGem_Title");
	        // Yes leads to ChangePageToIAP and no leads to DontChangePageToIAP. Each logs the
	        // choice before hiding the box.
	        setting.onButtonReleased = ChangePageToIAP;
			setting.onNoButtonReleased = DontChangePageToIAP;
	        MessageBox.Instance.Show(setting);
	    }
	}

	public void RefreshScrollView()
	{
		_scrollView.Refresh();
	}

	public static bool IsPurchaseSuccess(EBuyResult result)
	{
		// With the declared order, PAY_COIN (0) through REEQUIPPED (3) succeed, and FAILED_UNKNOWN
		// (4) through MAX (9) fail.
		if ((int)result < (int)EBuyResult.FAILED_UNKNOWN)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static bool IsPurchaseCostMoney(EBuyResult result)
	{
		if (IsPurchaseSuccess(result) == false)
		{
			return false;
		}
		
		// Only PAY_COIN and PAY_GEM still return true, since FREE and REEQUIPPED are successes
		// that take no money.
		if (result == EBuyResult.FREE || result == EBuyResult.REEQUIPPED)
		{
			return false;
		}
		return true;
		
	}

	/// <summary>
	/// Builds the label from Coin and iap. Coin 50 with iap 0 gives 50, and Coin 0 with iap 2 gives
	/// a leading space and then 2 USD wrapped in colour markup.
	/// </summary>
	public static string DealPriceString(NewShopData data)
	{
		string price = string.Empty;
		// prepare coin string
		if (data.Coin != 0)
		{
			price = string.Empty + data.Coin;
		}
		else
		{
			price = string.Empty;
		}
		// attach iap string
		if (data.iap != 0)
		{
			price += " [FFFF00]" + data.iap + " USD[-]";
		}
		return price;
	}

	public void DontChangePageToIAP()
	{
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Decision"] = "No";
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Redirect_Action.ToString(), FlurryController.Instance.paramDict, false);
		
		MessageBox.Instance.Hide();
	}

	public void ChangePageToIAP()
	{
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Decision"] = "Yes";
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Redirect_Action.ToString(), FlurryController.Instance.paramDict, false);

		MessageBox.Instance.Hide();
		// The current grid is cleared and the scroll position reset before OnIAPButtonPressed
		// switches to the IAP page.
		_scrollView.KillGrid();
		_scrollView.ResetPosition();
		OnIAPButtonPressed();
	}

	/////////////// IAP, VIDEO AD ///////////////
	public void OnIAPCompleted(GooglePurchase purchase)
	{
		Debug.Log ("OnIAP completed " + purchase.productId);
		// Purchases of any product type other than Gem are ignored here.
		if (IAPManager.Instance.GetProductType(purchase.productId) != IAPManager.EProductType.Gem)
		{
			return;
		}
		// iapIDtoItemDict is keyed by lowercased product ids, so each Gem product id needs a
		// lowercase entry there.
		ItemData itemData = GameDataCenter.Instance.CommonItemData.iapIDtoItemDict[purchase.productId.ToLower()];
		// flurry immediately
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_.ToString() + itemData.id, FlurryController.Instance.paramDict, false);

		Debug.Log ("Gain gem: " + itemData.Parameter);
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = LocalizationManager.Instance.GetText(THANK_YOU_MESSAGE);
		MessageBox.Instance.Show(setting);
		// Parameter is parsed as an integer and added to totalCoin, the same balance BuyItem
		// compares against a shop item's Coin.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += int.Parse(itemData.Parameter);		
	}

	public void OnIAPCancelOrFailed()
	{
	}

	public void OnVideoADCompleted(bool isSuccessed)
	{
		// The handler removes itself first, so each subscription is handled once.
		ADController.Instance.onVideoCompleted -= Instance.OnVideoADCompleted;
		Debug.Log ("OnVideoADCompleted: " + isSuccessed);
		// No reward is given unless the ad succeeded and the press menu is in Research mode.
		if (!isSuccessed
			|| PressMenuController.Instance.menuType != PressMenuController.EMenuType.Research)
		{
			return;
		}
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[VIDEO_AD_ITEM_ID];
		
		Debug.Log ("Gain gem: " + itemData.Parameter);
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = LocalizationManager.Instance.GetText(THANK_YOU_MESSAGE);
		MessageBox.Instance.Show(setting);
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += int.Parse(itemData.Parameter);
		// The reward time is stored as local DateTime.Now, and SetIAP then redraws the IAP page.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.lastClickedADTime = System.DateTime.Now;
		_scrollView.SetIAP();
		// flurry immediately
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_.ToString() + itemData.id, FlurryController.Instance.paramDict, false);
	}

	public void RedirectFB()
	{
		// The flag is set before the page opens, so a second call returns here and the reward is
		// granted once per saved flag.
		if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isFBLiked)
		{
			return;
		}
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isFBLiked = true;
		Application.OpenURL(FACEBOOK_LINK);
		
		// GetFBReward is called by name two seconds later, so renaming that method breaks this
		// Invoke.
		Invoke("GetFBReward", 2);
	}

	public void GetFBReward()
	{
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[FACEBOOK_LIKE_ITEM_ID];
		
		Debug.Log ("Gain gem: " + itemData.Parameter);
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = LocalizationManager.Instance.GetText(THANK_YOU_MESSAGE);
		MessageBox.Instance.Show(setting);
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += int.Parse(itemData.Parameter);
		_scrollView.SetIAP();
	}

	public void RedirectTwitter()
	{
		if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isTwitterFollowed)
		{
			return;
		}
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isTwitterFollowed = true;
		Application.OpenURL(TWITTER_LINK);
		// This uses the same delayed pattern as RedirectFB: GetTWITTERReward runs by name after
		// two seconds.
		Invoke("GetTWITTERReward", 2);
	}
	
	public void GetTWITTERReward()
	{
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[TWITTER_LIKE_ITEM_ID];
		
		Debug.Log ("Gain gem: " + itemData.Parameter);
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = LocalizationManager.Instance.GetText(THANK_YOU_MESSAGE);
		MessageBox.Instance.Show(setting);
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += int.Parse(itemData.Parameter);
		_scrollView.SetIAP();
	}
}
