/*
 * A popup that shows details for either a shop item or a feed pack and buys it when OK is pressed.
 * The first instance to wake becomes Instance, and child references are gathered in Start, so Show
 * needs Start to have run. Show records which kind is on display and clears the other, and that
 * record picks the buy path on OK. While the box is open, the shared HUD mask sits just below it
 * and closes it on release, and Hide restores the mask's earlier sort order.
 */
using UnityEngine;

public class ShopItemDetailBox : MonoBehaviour {
	private const string FREE_STRING = "FREE";

	private static ShopItemDetailBox _instance = null;
	public static ShopItemDetailBox Instance {
        get {
            return _instance;
        }
    }
	
	GameObject _bg;
	UI2DSprite _itemPic;
	UI2DSprite _currencySprite;
	UILabel _price;
	UILabel _duration;
	UILabel _itemName;
	UILabel _itemDescription;
	
	/// <summary>
	/// Show keeps only one of these two non-null, and OnOKButtonPressed tests the shop item first.
	/// </summary>
	ShopItemData _currentShopItemData;
	FeedPackData _currentFeedPackData;
	public string EQUIPPED_STRING = "EQUIPPED";
	public string BOUGHT_STRING = "BOUGHT";
	public string INFINITE_DURATION = string.Empty;
	
	int _originalMaskOrder = -1;
	
	void Awake () {
		if(_instance == null){
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		BuildObjReference();
	}
	
	void BuildObjReference ()
	{
		_bg = transform.FindChild("BG").gameObject;
		_itemPic = _bg.transform.FindChild("Pic").gameObject.GetComponent<UI2DSprite>();
		_price = _bg.transform.FindChild("Price").gameObject.GetComponent<UILabel>();
		_currencySprite = _price.transform.FindChild("Currency").gameObject.GetComponent<UI2DSprite>();
		_duration = _bg.transform.FindChild("Duration").gameObject.GetComponent<UILabel>();
		_itemName = _bg.transform.FindChild("Name").gameObject.GetComponent<UILabel>();
		_itemDescription = _bg.transform.FindChild("Description").gameObject.GetComponent<UILabel>();
	}
	
	void ShowItemDetail (ShopItemData itemData)
	{
		_itemPic.sprite2D = itemData.Image;
	
		// A coin price wins over a gem price. Price 0 with gemPrice 3 shows "3", and both zero
		// shows FREE.
		if(itemData.price > 0){
			_price.text = string.Empty + itemData.price;
		}
		else if(itemData.gemPrice > 0){
			_price.text = string.Empty + itemData.gemPrice;
		}
		else{
			_price.text = FREE_STRING;
		}
	
		// A duration of zero or less shows INFINITE_DURATION, which is empty unless it is set in
		// the inspector.
		if(itemData.duration > 0){
			_duration.gameObject.SetActive(true);
			_duration.text = string.Empty + itemData.duration;
		}
		else{
			_duration.gameObject.SetActive(true);
			_duration.text = INFINITE_DURATION;
		}
		_itemName.text = itemData.itemDisplayName;
		_itemDescription.text = itemData.itemDisplayDescription;
	}
	
	void ShowFoodpackDetail (FeedPackData packData)
	{
		_itemPic.sprite2D = packData.Image;
		// A pack costs the coins of the shop item of its id, as OK buys it through NewShopController.
		NewShopData shopData = GameDataCenter.Instance.NewShopData.GetShopItemData(packData.id);
		_price.text = (shopData != null && shopData.Coin > 0) ? string.Empty + shopData.Coin : FREE_STRING;
		_duration.gameObject.SetActive(false);
		_itemName.text = packData.TEXT_Name;
		_itemDescription.text = packData.TEXT_Description;
	}
	
	public void Show (ShopItemData data)
	{
		SetMask();
		_currentShopItemData = data;
		_currentFeedPackData = null;
		_bg.SetActive(true);
		ShowItemDetail(data);
	}
	
	public void Show (FeedPackData data)
	{
		SetMask();
		_currentShopItemData = null;
		_currentFeedPackData = data;
		_bg.SetActive(true);
		ShowFoodpackDetail(data);
	}
	
	void SetMask ()
	{
		HudController.Instance.mask.isVisible = true;
		// The mask's order is saved for Hide, then placed one below the BG panel's sorting order
		// so the mask covers what lies behind the box but not the box itself.
		_originalMaskOrder = HudController.Instance.mask.sortOrder;
		HudController.Instance.mask.sortOrder = transform.FindChild("BG").GetComponent<UIPanel>().sortingOrder - 1; 
		HudController.Instance.mask.onMaskPressed = null;
		HudController.Instance.mask.onMaskReleased = Hide;
	}
	
	public void Hide ()
	{
		HudController.Instance.mask.sortOrder = _originalMaskOrder;
		HudController.Instance.mask.isVisible = false;
		_bg.SetActive(false);
	}
	
	public void OnOKButtonPressed ()
	{
		ShopController.EBuyResult result = ShopController.EBuyResult.FAILED_UNKNOWN;
		if(_currentShopItemData != null){
			result = ShopController.Instance.Buy(_currentShopItemData);
		}
		else if(_currentFeedPackData != null){
			// A feed pack is bought by id through NewShopController, and the box closes without a
			// result message.
			NewShopController.Instance.BuyItem(_currentFeedPackData.id);
			Hide();
			return;
		}
		
		// For a shop item, the buy result's enum name is shown in a message box. With nothing on
		// display, the message reads FAILED_UNKNOWN.
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = result.ToString();
		setting.onButtonPressed = null;
		setting.onButtonReleased = MessageBox.Instance.Hide;
		MessageBox.Instance.Show(setting);
		
		Hide();
	}
	
	public void OnCancelButtonPressed ()
	{
		Hide();
	}
}
