/*
 * Drives one row of the scrollable shop grid. SetButtonInfo fills the icon and texts from the food
 * pack, common item or IAP table, then computes the lock and new flags. It then settles a button
 * status: equipped or bought for BUY, and wait-cooldown for an ad already watched today. Only that
 * status's button under _buttonRoot is left active. OnPress treats a release as a tap only if the
 * list barely scrolled, and then acts by status: buy through the detail page, an IAP purchase, a
 * free redirect or video ad, or a wait message. An item expiring resets the row to BUY.
 */
using UnityEngine;

public class ShopListButton : MonoBehaviour {
	private const string ICON_PATH = "Art/Icon/";
	private const string MAX_LEVEL_STRING = "LV MAX";
	private const string TEMP_LENGTH_TITLE_STRING = "Need Title of Collected ";
	/// <summary>
	/// Localization key, not display text: OnPress passes it to LocalizationManager.GetText.
	/// </summary>
	private const string WAIT_LATER_STRING = "Shop_Msg_WaitLater";
	/// <summary>
	/// Largest vertical shift, in the parent's local units, that a press-release may have and still
	/// count as a tap.
	/// </summary>
	private const float DRAG_THRESHOLD = 50;
	
	//button state
	public enum EButtonStatus{
		/// <summary>
		/// MAX is the starting value before SetButtonInfo runs, and OnPress does nothing for it.
		/// Passed to SetButtonInfo, it shows the buy button, since no case changes the default
		/// target.
		/// </summary>
		BUY,
		BOUGHT,
		EQUIPPED,
		BUY_IAP,
		WAIT_CD,
		FREE,
		MAX
	};
	//references
	public Color MONEY_STATUS_COLOR; 
	public Color LOCK_STATUS_COLOR; 
	public EButtonStatus _buttonStatus = EButtonStatus.MAX;
	/// <summary>
	/// Recomputed on every SetButtonInfo: true when the current collection number is below the
	/// item's UnlockTitle.
	/// </summary>
	public bool isLocked = false;
	/// <summary>
	/// True only for grade-1 items listed in newShopItemID.
	/// </summary>
	public bool isNew = false;
	
	public UI2DSprite _iconSprite;
	public UILabel _nameLabel;
	public UILabel _descriptionLabel;
	public UILabel _gemPriceLabel;
	public UILabel _iapPriceLabe;
	/// <summary>
	/// Parent of the status buttons; SetButtonInfo deactivates every child except the chosen one.
	/// </summary>
	public Transform _buttonRoot;
	public GameObject _buyButton;
	public GameObject _equipButton;
	public GameObject _equippedButton;
	public GameObject _iapBuyButton;
	public GameObject _waitCDButton;
	public GameObject _freeButton;
	
	//Data
	public NewShopData data;
	
	private GameObject _targetButton;
	/// <summary>
	/// Holds the parent's local y at press, then is overwritten with the shift at release.
	/// </summary>
	private float delta;
	
	void Start () {
		// The row's direct parent must carry the UIScrollView: it is used for dragging here and
		// for the tap-versus-drag test in OnPress.
		this.gameObject.GetComponent<UIDragScrollView>().scrollView = this.transform.parent.gameObject.GetComponent<UIScrollView>();
		RegisterDelegates();
	}
	
	//=================================================================
	public void RegisterDelegates(){
		ItemEffectManager.Instance.onItemExpireEffect -= new ItemEffectManager.OnItemExpireEffect(OnItemExpire);
		ItemEffectManager.Instance.onItemExpireEffect += new ItemEffectManager.OnItemExpireEffect(OnItemExpire);
	}
	
	void OnDestroy(){
		// Unsubscribes so a destroyed row no longer receives expire callbacks.
		ItemEffectManager.Instance.onItemExpireEffect -= new ItemEffectManager.OnItemExpireEffect(OnItemExpire);
	}
	
	//=================================================================
	public void SetButtonInfo(string shopitemID, EButtonStatus forceSetStatus = EButtonStatus.BUY){
		// An unknown id yields null data, which the other overload logs and ignores.
		NewShopData itemData = GameDataCenter.Instance.NewShopData.GetShopItemData(shopitemID);
		SetButtonInfo(itemData, forceSetStatus);
	}
	
	public void SetButtonInfo(NewShopData itemData, EButtonStatus forceSetStatus = EButtonStatus.BUY){
		//common check
		if(itemData == null){
			Debug.LogError("Unknown shop item");
			return;
		}
		// The row object is renamed to the item id, and isLocked is cleared so a reused row does
		// not keep an old lock.
		this.gameObject.name = itemData.id;
		data = itemData;
		isLocked = false;

		// A category not listed here leaves the icon and texts from a previous call unchanged.
		switch(itemData.GetShopCategory()){
			case NewShopData.EShopCategory.FoodPack:
				SetFoodpack(itemData.id);
				break;
			case NewShopData.EShopCategory.Crystal:
			case NewShopData.EShopCategory.Necklace:
			case NewShopData.EShopCategory.Other:
			case NewShopData.EShopCategory.Costume:
			case NewShopData.EShopCategory.ProgPack:
				SetCommonItem(itemData.id);
				this.gameObject.GetComponent<NewItemHint>().data = itemData;
				// The category sprite for the new-item hint is wired only if a child named after
				// the category exists under NewItem.
				if(this.transform.FindChild("NewItem").FindChild(itemData.GetShopCategory().ToString()) != null){
					this.gameObject.GetComponent<NewItemHint>().BGSprite = this.transform.FindChild("NewItem").FindChild(itemData.GetShopCategory().ToString()).gameObject.GetComponent<UI2DSprite>();
				}
				break;
			case NewShopData.EShopCategory.IAP:
				SetIAPItem(itemData.id);
				break;
		}
		
		//title locked status
		if(CollectionController.Instance.GetCurrentCollectionNumber() < this.data.UnlockTitle){
			isLocked = true;
		}
		
		//new item status
		if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Contains(itemData.id) && itemData.Grade == 1){
			isNew = true;
		}
		else{
			isNew = false;
		}
		
		_buttonStatus = forceSetStatus;

		//special case: has been bought/equipped
		if(forceSetStatus == EButtonStatus.BUY){
			if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID.Contains(data.id)){
				_buttonStatus = EButtonStatus.EQUIPPED;
			}
			else if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(data.id)){
				_buttonStatus = EButtonStatus.BOUGHT;
			}
		}
		else if(forceSetStatus == EButtonStatus.FREE){
			// Only WatchAd items switch to WAIT_CD, and only when the last ad click falls on
			// today's local date. For example, a click at 23:50 yesterday leaves the button FREE
			// today.
			ItemData itemDataRef = GameDataCenter.Instance.CommonItemData.itemDataDict[this.data.id];
			if(string.Compare(itemDataRef.Function, "WatchAd") == 0){
				if(System.DateTime.Now.Date == GameDataCenter.Instance.BribelixData.bribelixDynamic.data.lastClickedADTime.Date){
					_buttonStatus = EButtonStatus.WAIT_CD;
				}
			}
		}
		
		//set the button
		_targetButton = _buyButton;
		switch(_buttonStatus){
			case EButtonStatus.BUY:
				_targetButton = _buyButton;
				// The gem price text is written only for the BUY status.
				_gemPriceLabel.text = string.Empty + itemData.Coin;
				break;
			case EButtonStatus.BOUGHT:
				_targetButton = _equipButton;
				break;
			case EButtonStatus.BUY_IAP:
				_targetButton = _iapBuyButton;
				break;
			case EButtonStatus.EQUIPPED:
				_targetButton = _equippedButton;
				break;
			case EButtonStatus.FREE:
				_targetButton = _freeButton;
				break;
			case EButtonStatus.WAIT_CD:
				_targetButton = _waitCDButton;
				break;
		}
		// The loop hides the others; the chosen one is shown again, as an earlier call may have hidden it.
		for(int i = 0; i < _buttonRoot.childCount; i++){
			if(_buttonRoot.GetChild(i).gameObject != _targetButton){
				_buttonRoot.GetChild(i).gameObject.SetActive(false);
			}
		}
		_targetButton.SetActive(true);
	}
	
	//=================================================================
	public void SetCommonItem(string itemID){
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[itemID];
		_iconSprite.sprite2D = FeedPackDataCenter.GetFeedpackSprite(itemData.img);
		_nameLabel.text = itemData.TEXT_Name;
		_descriptionLabel.text = itemData.TEXT_Description;
	}
	
	//to build displaying the feedpack
	public void SetFoodpack(string itemID){
		FeedPackData feedpackData = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(itemID);
		
		_iconSprite.sprite2D = feedpackData.Image;
		_nameLabel.text = feedpackData.TEXT_Name;
		_descriptionLabel.text = feedpackData.TEXT_Description;
	}
	
	public void SetIAPItem(string itemID){
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[itemID];
		_iconSprite.sprite2D = FeedPackDataCenter.GetFeedpackSprite(itemData.img);
		_nameLabel.text = itemData.TEXT_Name;
		_descriptionLabel.text = itemData.TEXT_Description;
		// The price is looked up under the lower-cased IAP_ID, so "Gems_A" reads the "gems_a"
		// entry. If there is no entry, the label keeps its previous text.
		if(!string.IsNullOrEmpty(itemData.IAP_ID)
		   && IAPManager.Instance.productPriceStringDict.ContainsKey(itemData.IAP_ID.ToLower())
		  ){
			_iapPriceLabe.text = IAPManager.Instance.productPriceStringDict[itemData.IAP_ID.ToLower()];
		}
	}
	
	//=================================================================
	public void OnPress(bool isPressed){
		// While the detail page is open, a press only calls WarpToSubPage and a release is
		// ignored.
		if(NewShopController.Instance.isGridButtonLocked){
			if(isPressed){
				NewShopController.Instance.WarpToSubPage();
			}
			return;
		}
		
		if(!isPressed){
			// For example, a press at y 100 and a release at 130 gives 30, which counts as a tap;
			// a release at 160 gives 60, which counts as a drag and is ignored.
			delta = this.transform.parent.localPosition.y - delta;
			Debug.Log("Press delta y = " + delta);
			if(delta > DRAG_THRESHOLD || delta < -DRAG_THRESHOLD){
				return;
			}
			if(this.isLocked){
				Debug.Log("TEST: no title lock");
			}
			
			TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.SHOPITEM_BUTTON_PRESSED);
			// The detail page's data is replaced first, because its BuyItem reads that field and
			// applies its half-second press lock since its last Show.
			NewShopController.Instance._shopDetailPage.data = this.data;
			switch(this._buttonStatus){
				case EButtonStatus.BOUGHT:
					NewShopController.Instance._shopDetailPage.BuyItem();
					break;
				case EButtonStatus.BUY:
					NewShopController.Instance._shopDetailPage.BuyItem();
					break;
				case EButtonStatus.BUY_IAP:
					if(!ADController.Instance.isInternetAvailable()){
						MessageBoxSetting setting = new MessageBoxSetting();
						setting.message = LocalizationManager.Instance.GetText("Shop_NoConnection");
						MessageBox.Instance.Show(setting);
					}
					else{
						ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[this.data.id];
						// The purchase uses IAP_ID in its original case, while the price lookup
						// used the lower-cased form.
						IAPManager.Instance.TryToBuyIAP(itemData.IAP_ID);
					}
					break;
				case EButtonStatus.FREE:
					if(!ADController.Instance.isInternetAvailable()){
						MessageBoxSetting setting = new MessageBoxSetting();
						setting.message = LocalizationManager.Instance.GetText("Shop_NoConnection");
						MessageBox.Instance.Show(setting);
					}
					else{
						ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[this.data.id];
						switch(itemData.Function){
						case "RedirectFB": //Like us
							NewShopController.Instance.RedirectFB();
							FlurryController.Instance.paramDict.Clear();
							// Each analytics event carries Length as bodyCount + 1. The event name
							// joins the enum name and the item id, so id X gives "Shop_Buy_X".
							FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
							FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_+ this.data.id, FlurryController.Instance.paramDict);
							break;
						case "RedirectTwitter": //follow us
							NewShopController.Instance.RedirectTwitter();
							FlurryController.Instance.paramDict.Clear();
							FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
							FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_+ this.data.id, FlurryController.Instance.paramDict);
							break;
						case "WatchAd": //watch ads
								// Removing before adding keeps one handler however often the row is
								// tapped; OnVideoADCompleted removes it.
								ADController.Instance.onVideoCompleted -= new ADController.OnVideoCompleted(NewShopController.Instance.OnVideoADCompleted);
								ADController.Instance.onVideoCompleted += new ADController.OnVideoCompleted(NewShopController.Instance.OnVideoADCompleted);
								ADController.Instance.ShowVideo();
							break;
						default:
							break;
						}
						
					}
					break;
				case EButtonStatus.EQUIPPED:
					break;
				// A WAIT_CD press logs the waiting event and shows the localized wait message;
				// nothing is bought.
				case EButtonStatus.WAIT_CD:
					{
						FlurryController.Instance.paramDict.Clear();
						FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
						FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Shop_Buy_Wating.ToString(), FlurryController.Instance.paramDict);
						MessageBoxSetting setting = new MessageBoxSetting();
						setting.message = LocalizationManager.Instance.GetText(WAIT_LATER_STRING);
						MessageBox.Instance.Show(setting);
					}
					break;
				case EButtonStatus.MAX:
				default:
					break;
			}
		}
		else{
			// The press records where the list stood, for comparison on release.
			delta = transform.parent.localPosition.y;
		}
	}
	
	//=================================================================
	public void OnItemExpire(ItemData item){
		// Only a matching item resets the row; BUY again checks the equipped and bought lists.
		if(string.Compare(item.id, data.id) == 0){
			SetButtonInfo(data, EButtonStatus.BUY);
		}
	}
	
	//=================================================================
	public void SetButtonGroup(){
		
	}
}
