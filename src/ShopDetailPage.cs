// Class of shop common item detail page.
// This class operates on UI elements in the detail popup window.
using UnityEngine;

/// <summary>
/// Drives the shared detail popup: fills name, icon, level and price, picks which of
/// Research/Upgrade/Use/Buy/Rent shows and where it docks, and forwards presses to
/// NewShopController.
/// </summary>
public class ShopDetailPage : MonoBehaviour {
	private const string MAX_LEVEL_STRING = "LV Max";
	private const string ITEM_LOCKED_STRING = "Locked";
	//=================================================================
	//buttons name
	public string RESEARCH_STRING;
	public string UPGRADE_STRING;
	public string BUY_STRING;
	public string REEQUIPPED_STRING;
	public string RENT_STRING;
	public string USE_STRING;
	
	//=================================================================
	public NewShopData data;
	
	//=================================================================
	//references to object
	private UILabel _name;
	private UILabel _lv;
	private GameObject _priceObj;
	private GameObject _coinIconObj;
	private UILabel _price;
	private UI2DSprite _icon;
	private UILabel _description;
	private UILabel _duration;
	private GameObject _buttonUpgrade;
	private GameObject _buttonBuy;
	private GameObject _buttonUse;
	private Transform _buttonCenterDock;
	private Transform _buttonRightDock;
	private Transform _buttonLeftDock;
	private GameObject _itemInCD;		//the UIShop_Info - buttonGroup - ItemInCD
	private GameObject _itemIsLocked;
	//=================================================================
	private float _openPanelTimeStamp;
	/// <summary>
	/// Presses within this many seconds of Show are ignored, so the tap that opened the popup
	/// cannot also press a button in it.
	/// </summary>
	private float PRESS_LOCK_DURATION = 0.5f;
	
	//=================================================================
	void Awake () {
		// References are looked up in Awake so they exist before any SetDetailPage call; every
		// path here must match the prefab hierarchy or FindChild returns null and this throws.
		BuildObjReference();
	}
	
	// Use this for initialization
	void Start () {
		RegisterDelegates();
	}
	
	//=================================================================
	private void BuildObjReference(){
		_name = this.transform.FindChild("UIShop_Info").FindChild("Status").FindChild("Name").gameObject.GetComponent<UILabel>();
		_lv = this.transform.FindChild("UIShop_Info").FindChild("Status").FindChild("Level").gameObject.GetComponent<UILabel>();
		_priceObj = this.transform.FindChild("UIShop_Info").FindChild("price").gameObject;
		_price = _priceObj.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		_coinIconObj = _priceObj.transform.FindChild("UIShop_Info_Gem").gameObject;
		_icon = this.transform.FindChild("UIShop_Info").FindChild("Status").FindChild("Icon").gameObject.GetComponent<UI2DSprite>();
		_description = this.transform.FindChild("UIShop_Info").FindChild("Status").FindChild("Description").gameObject.GetComponent<UILabel>();
		_duration = this.transform.FindChild("UIShop_Info").FindChild("Status").FindChild("Duration").gameObject.GetComponent<UILabel>();
		_buttonUpgrade = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonUpgrade").gameObject;
		_buttonBuy = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonBuyable").gameObject;
		_buttonUse = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonUsable").gameObject;
		_buttonCenterDock = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonDock").FindChild("Center");
		_buttonRightDock = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonDock").FindChild("Right");
		_buttonLeftDock = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ButtonDock").FindChild("Left");
		_itemInCD = this.transform.FindChild("UIShop_Info").FindChild("buttonGroup").FindChild("ItemInCD").gameObject;
		_itemIsLocked = this.transform.FindChild("UIShop_Info").FindChild("locked").gameObject;
	}
	
	private void RegisterDelegates(){
		// Removing before adding keeps exactly one subscription if this runs again, so a purchase
		// is never handled twice.
		NewShopController.Instance.onFoodpackBought -= new NewShopController.OnFoodpackBought(OnFoodpackBought);
		NewShopController.Instance.onFoodpackBought += new NewShopController.OnFoodpackBought(OnFoodpackBought);
		NewShopController.Instance.onItemBought -= new NewShopController.OnItemBought(this.OnItemBought);
		NewShopController.Instance.onItemBought += new NewShopController.OnItemBought(this.OnItemBought);
		ItemEffectManager.Instance.onItemExpireEffect -= new ItemEffectManager.OnItemExpireEffect(OnItemExpire);
		ItemEffectManager.Instance.onItemExpireEffect += new ItemEffectManager.OnItemExpireEffect(OnItemExpire);
	}
	
	//=================================================================
	//showing and hiding
	public void Show(){
		_openPanelTimeStamp = Time.realtimeSinceStartup;
		// While the popup is open the list buttons are locked; Hide is the only place shown here
		// that releases them.
		NewShopController.Instance.isGridButtonLocked = true;
		transform.GetChild(0).gameObject.SetActive(true);
	}
	
	public void Hide(){
		NewShopController.Instance.isGridButtonLocked = false;
		transform.GetChild(0).gameObject.SetActive(false);
	}
	
	//=================================================================
	//the main set page function
	public void SetDetailPage(NewShopData _data){
		data = _data;
		
		Debug.Log("SetDetail: " + _data.id);
	
		//set buttom state
		if(GameDataCenter.Instance.NewShopData.CanCategoryGroupUpgrade(data.Category, data.Group)){
			SetButton_CanUpgrade();
		}
		else if(data.GetShopCategory() == NewShopData.EShopCategory.FoodPack){
			SetButton_Buy();
		}
		else{
			// Throws if the id is not in the common item table, so every non-foodpack shop id
			// needs an entry there.
			ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[_data.id];
			// A positive Time marks a rentable item with a duration.
			if(itemData.Time > 0){
				SetButton_Rent();
			}
			else{	//non category upgradeable box, non foodpack page, non rent data item
				SetButton_Buy();
			}
		}
		
		//set current data
		switch(data.GetShopCategory()){
			case NewShopData.EShopCategory.FoodPack:
				SetFoodpack(data.id);
			break;
			case NewShopData.EShopCategory.Crystal:
			case NewShopData.EShopCategory.Necklace:
			case NewShopData.EShopCategory.Other:
			case NewShopData.EShopCategory.Costume:
			case NewShopData.EShopCategory.ProgPack:
				SetCommonItem(data.id);
			break;
			// Any other category, IAP included, is shown as a common item too.
			default:
				SetCommonItem(data.id);
			break;
		}
		
		if(TitleManager.Instance.isItemLocked(data.UnlockTitle)){
			SetItemLocked();
		}
		else{
			_itemIsLocked.SetActive(false);
		}
	}
	
	//=================================================================
	public void SetButton_CanUpgrade(){
		NewShopItemGroup group = GameDataCenter.Instance.NewShopData.ShopItemStructure[data.Category].GroupDict[data.Group];
		int _currentLevel = GameDataCenter.Instance.NewShopData.GetCategoryGroupCurrentGrade(data.Category, data.Group);
		int _maxLevel = GameDataCenter.Instance.NewShopData.GetGroupMaxGrade(data.Category, data.Group);
		Debug.Log("_currentLevel: " + _currentLevel);
		_itemInCD.SetActive(false);
		_buttonBuy.SetActive(false);
		// A group with one grade or fewer has nothing to upgrade, so level and price stay hidden.
		if(_maxLevel <= 1){
			_lv.text = string.Empty;
			_priceObj.SetActive(false);
		}
		else if(_currentLevel == _maxLevel){
			_lv.text = MAX_LEVEL_STRING;
			_priceObj.SetActive(false);
		}
		else{
			_priceObj.SetActive(true);
			_lv.text = "LV" + _currentLevel + "->" + (_currentLevel + 1).ToString();
			
			if(group.item[_currentLevel].Coin == 0){
				_coinIconObj.SetActive(false);
			}
			else{
				_coinIconObj.SetActive(true);
			}

			_price.text = string.Empty + NewShopController.DealPriceString(group.item[_currentLevel]);
		}
		
		// Level 0 shows only Research in the center; max level shows only Use in the center; in
		// between, Upgrade goes left and Use right.
		if(_currentLevel == 0){	//disable the use button. No one shares the same dock.
			_buttonUse.SetActive(false);
			_buttonUpgrade.SetActive(true);
			_buttonUpgrade.transform.position = _buttonCenterDock.position;
			_buttonUpgrade.GetComponent<UILabel>().text = RESEARCH_STRING;
		}
		else if(_currentLevel == _maxLevel){	//The Use button shares the dock with Upgrade button.
			_buttonUse.transform.position = _buttonCenterDock.position;
			_buttonUse.SetActive(true);
			_buttonUse.GetComponent<UILabel>().text = USE_STRING;
			_buttonUpgrade.SetActive(false);
		}
		else{
			_buttonUse.transform.position = _buttonRightDock.position;
			_buttonUse.SetActive(true);
			_buttonUse.GetComponent<UILabel>().text = USE_STRING;
			_buttonUpgrade.SetActive(true);
			_buttonUpgrade.transform.position = _buttonLeftDock.position;
			_buttonUpgrade.GetComponent<UILabel>().text = UPGRADE_STRING;
		}
		
		_duration.gameObject.SetActive(false);
	}
	
	//=================================================================
	public void SetButton_Rent(){
		_buttonUpgrade.SetActive(false);
		_buttonUse.SetActive(false);
		_lv.text = MAX_LEVEL_STRING;
		_priceObj.SetActive(true);
		_price.text = string.Empty + NewShopController.DealPriceString(data);
		if(data.Coin == 0){
			_coinIconObj.SetActive(false);
		}
		else{
			_coinIconObj.SetActive(true);
		}
		if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Contains(data.id)){
			int _index = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.IndexOf(data.id);
			// Remaining seconds are the stored expiry minus realtimeSinceStartup, so the stored
			// expiry has to be on that same clock.
			float _remainingTime = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime[_index] - Time.realtimeSinceStartup;
			_buttonBuy.SetActive(false);
			_itemInCD.SetActive(true);
			_itemInCD.transform.position = _buttonCenterDock.position;
			_duration.gameObject.SetActive(true);
			_duration.GetComponent<TimeFormatText>().isAutoCountDown = true;
			// The cast truncates the fraction, e.g. 59.8 seconds left shows as 59.
			_duration.GetComponent<TimeFormatText>().SetTimeInSecond((int)_remainingTime);
			_itemInCD.GetComponent<TimeFormatText>().isAutoCountDown = true;
			_itemInCD.GetComponent<TimeFormatText>().SetTimeInSecond((int)_remainingTime);
		}
		else{
			_buttonBuy.transform.position = _buttonCenterDock.position;
			_buttonBuy.GetComponent<UILabel>().text = RENT_STRING;
			_buttonBuy.SetActive(true);
			_itemInCD.SetActive(false);
			_duration.gameObject.SetActive(false);
		}
	}
	
	//=================================================================
	//also non categorized upgradeable items
	public void SetButton_Buy(){
		_lv.text = MAX_LEVEL_STRING;
		_priceObj.SetActive(true);
		_price.text = string.Empty + NewShopController.DealPriceString(data);
		if(data.Coin == 0){
			_coinIconObj.SetActive(false);
		}
		else{
			_coinIconObj.SetActive(true);
		}
		_buttonUpgrade.SetActive(false);
		_buttonUse.SetActive(false);
		_itemInCD.SetActive(false);
		_buttonBuy.transform.position = _buttonCenterDock.position;
		_buttonBuy.SetActive(true);
		if(data.GetShopCategory() == NewShopData.EShopCategory.Costume
			|| data.GetShopCategory() == NewShopData.EShopCategory.ProgPack
			){
			if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(data.id)){
				_buttonBuy.GetComponent<UILabel>().text = REEQUIPPED_STRING;
			}
			else{
				_buttonBuy.GetComponent<UILabel>().text = BUY_STRING;
			}
		}
		else{
			_buttonBuy.GetComponent<UILabel>().text = BUY_STRING;
		}
		_buttonUse.GetComponent<UILabel>().text = USE_STRING;
		_duration.gameObject.SetActive(false);
	}
	
	public void SetFoodpack(string id){
		FeedPackData feedpackData = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(id);
		_name.text = feedpackData.TEXT_Name;
		_icon.sprite2D = feedpackData.Image;
		_description.text = feedpackData.TEXT_Description;
	}
	
	public void SetCommonItem(string id){
		Debug.Log("SetCommonItem: " + id);
		ItemData itemData = GameDataCenter.Instance.CommonItemData.itemDataDict[id];
		_name.text = itemData.TEXT_Name;
		_icon.sprite2D = FeedPackDataCenter.GetFeedpackSprite(itemData.img);
		_description.text = itemData.TEXT_Description;
	}
	
	public void SetItemLocked(){
		_itemIsLocked.SetActive(true);
		_itemIsLocked.transform.FindChild("TitleNameLabel").gameObject.GetComponent<UILabel>().text = GameDataCenter.Instance.TitleData.GetTitleStringFromCollectionNumber(data.UnlockTitle);
		_itemIsLocked.transform.FindChild("LockedHint").gameObject.GetComponent<UILabel>().text = ITEM_LOCKED_STRING;
		_buttonUpgrade.SetActive(false);
		_buttonBuy.SetActive(false);
		_buttonUse.SetActive(false);
		_priceObj.SetActive(false);
		_lv.text = string.Empty;
	}
	
	//=================================================================
	public void UpgradeItem(){
		if(Time.realtimeSinceStartup - _openPanelTimeStamp < PRESS_LOCK_DURATION){
			Debug.Log("[ress but locked: + " + Time.realtimeSinceStartup + " v.s. " + _openPanelTimeStamp + _openPanelTimeStamp);
			return;
		}
		
		if(TitleManager.Instance.isItemLocked(data.UnlockTitle)){
			return;
		}
		
		NewShopItemGroup group = GameDataCenter.Instance.NewShopData.ShopItemStructure[data.Category].GroupDict[data.Group];
		int _currentLevel = GameDataCenter.Instance.NewShopData.GetCategoryGroupCurrentGrade(data.Category, data.Group);
		Debug.Log("UpgradeItem: " + _currentLevel);
		if(_currentLevel == 0){
			NewShopController.Instance.BuyItem(data.id);	//Upgrade Index 0 = buying the item
		}
		else{
			NewShopController.Instance.BuyItem(group.item[_currentLevel].id);	//item will +1
		}
	}
	
	public void BuyItem(){
		if(Time.realtimeSinceStartup - _openPanelTimeStamp < PRESS_LOCK_DURATION){
			Debug.Log("[ress but locked: + " + Time.realtimeSinceStartup + " v.s. " + _openPanelTimeStamp + _openPanelTimeStamp);
			return;
		}
		Debug.Log("BuyItem");
		TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.BUY_BUTTON_PRESSED);
		NewShopController.Instance.BuyItem(data.id);
	}
	
	public void PressItemInCD(){
		Debug.Log("Item in CD");
	}

	public void UseItem(){
		if(Time.realtimeSinceStartup - _openPanelTimeStamp < PRESS_LOCK_DURATION){
			Debug.Log("[ress but locked: + " + Time.realtimeSinceStartup + " v.s. " + _openPanelTimeStamp + _openPanelTimeStamp);
			return;
		}
		
		if(TitleManager.Instance.isItemLocked(data.UnlockTitle)){
			return;
		}
		
		Debug.Log("UseItem");
		NewShopController.Instance.BuyItem(data.id);
	}
	
	//=================================================================
	public void OnItemBought(NewShopData itemData, NewShopController.EBuyResult result){
		// Any result closes the popup; the list is rebuilt only on success, but a save check runs
		// either way.
		Hide();
		Debug.Log("OnItemBought: " + itemData.id);
		if(NewShopController.IsPurchaseSuccess(result)){
			NewShopController.Instance.RefreshScrollView();
		}
		
		SaveDataCenter.Instance.CheckAndSave();
	}
	
	public void OnFoodpackBought(FeedPackData packData, NewShopController.EBuyResult result){
		Hide();
		// FAILED_ALREADY_HAVE closes silently; every other result, success included, is shown by
		// its enum name.
		if(result != NewShopController.EBuyResult.FAILED_ALREADY_HAVE){
			MessageBoxSetting setting = new MessageBoxSetting();
			setting.message = result.ToString();
			setting.onButtonPressed = null;
			setting.onButtonReleased = MessageBox.Instance.Hide;
			MessageBox.Instance.Show(setting);
		}
		Debug.Log("Buy/Use: " + packData.id);
	}
	
	//=================================================================
	public void OnItemExpire(ItemData _data){
		Debug.Log("OnItemExpire: " + _data.id + " vs " + data.id);
		// Only the item this popup shows is redrawn; other items expiring are ignored.
		if(string.Compare(_data.id, data.id) == 0){
			SetDetailPage(data);
		}
	}
}
