/*
 * A shop grid button that shows an item's picture and its coin and gem prices, and opens the item
 * detail box when tapped. Press and drag events are passed on to an enclosing ForbidCrossDrag
 * object if there is one. A release opens the box only when no drag came between the press and the
 * release.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour {
	private const string FREE_STRING = "FREE";
	
	public ShopItemData itemData;
	
	UILabel _nameLabel;
	UILabel _descriptionLabel;
	UILabel _coinPriceLabel;
	UILabel _gemPriceLabel;
	
	UI2DSprite _itemSprite;
	
	/// <summary>
	/// These are the starting positions of the two price labels, and SetInfo moves the gem label
	/// into the coin slot when there is no coin price.
	/// </summary>
	Vector3 _defaultCoinPricePos;
	Vector3 _defaultGemPricePos;
	
	private bool _isPressInterruptedByDrag;
	
	public Transform _forbidCross;

	void Awake () {
		BuildObjReference();
	}
	
	// Use this for initialization
	void Start () {
		// The ancestor is looked up once here, and press and drag forwarding is skipped when none
		// exists.
		if(NGUITools.FindInParents<ForbidCrossDrag>(transform) != null){
			_forbidCross = NGUITools.FindInParents<ForbidCrossDrag>(transform).transform;
		}
	}
	
	void BuildObjReference ()
	{	
		_coinPriceLabel = transform.FindChild("CoinPriceLabel").gameObject.GetComponent<UILabel>();
		_gemPriceLabel = transform.FindChild("GemPriceLabel").gameObject.GetComponent<UILabel>();
		_defaultCoinPricePos = _coinPriceLabel.transform.localPosition;
		_defaultGemPricePos = _gemPriceLabel.transform.localPosition;
		_itemSprite = transform.FindChild("ItemSprite").gameObject.GetComponent<UI2DSprite>();
		
	}
	
	public void OnTooltip () {
		
	}
	
	public void OnHover (bool isHover)
	{	
		
	}
	
	public void OnPress (bool isDown)
	{
		if(_forbidCross != null){
			_forbidCross.gameObject.SendMessage("OnPress", isDown, SendMessageOptions.DontRequireReceiver);
		}
		// A press-down only resets the drag flag, and the detail box is considered on release.
		if(isDown){
			_isPressInterruptedByDrag = false;
			return;
		}
		if(_isPressInterruptedByDrag){
			return;
		}
		if(itemData != null){
			ShopItemDetailBox.Instance.Show(itemData);
		}	
	}
	
	public void OnDrag (Vector2 delta) {
		_isPressInterruptedByDrag = true;
		
		if(_forbidCross != null){
			_forbidCross.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void SetInfo (ShopItemData data)
	{
		itemData = data;
		_itemSprite.sprite2D = data.Image;
		// When both prices are zero, the coin label shows FREE and the gem label is hidden.
		if(data.price == 0 && data.gemPrice == 0){
			_coinPriceLabel.gameObject.SetActive(true);
			_gemPriceLabel.gameObject.SetActive(false);
			_coinPriceLabel.text = FREE_STRING;
			return;
		}
		
		// With price 10 and gemPrice 0, only "10" shows. With price 0 and gemPrice 5, the coin
		// label is hidden and "5" shows at the coin label's default spot.
		if(data.price > 0){
			_coinPriceLabel.gameObject.SetActive(true);
			_coinPriceLabel.text = string.Empty + data.price;
			_gemPriceLabel.transform.localPosition = _defaultGemPricePos;
		}
		else{
			_coinPriceLabel.gameObject.SetActive(false);
			_coinPriceLabel.text = string.Empty;
			_gemPriceLabel.transform.localPosition = _defaultCoinPricePos;
		}
		if(data.gemPrice > 0){
			_gemPriceLabel.gameObject.SetActive(true);
			_gemPriceLabel.text = string.Empty + data.gemPrice;
		}
		else{
			_gemPriceLabel.gameObject.SetActive(false);
			_gemPriceLabel.text = string.Empty;
		}
	}
}
