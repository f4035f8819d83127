/*
 * Shows one feed pack in the shop. SetInfo stores the pack, sets its icon and price, and resolves
 * its feed IDs into feedDataList; isEquipped swaps the price for the equipped text. Presses are
 * forwarded to a ForbidCrossDrag parent if there is one, and a press released without dragging
 * opens the pack's detail box. The button also listens for foodpack purchases and, on success,
 * resets the spawned feed pack.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodPackItemButton : MonoBehaviour
{
	private const string FREE_STRING = "FREE";
		
	public FeedPackData packData;

	public List<FeedData> feedDataList = new List<FeedData>();
	
	private UILabel _nameLabel;
	
	private UI2DSprite _iconSprite;

	private UILabel _coinPriceLabel;

	private UILabel _gemPriceLabel;

	private Vector3 _defaultCoinPricePos;
	
	private Vector3 _defaultGemPricePos;
	
	private Transform _feedRoot;

	private Transform _forbidCross;

	private bool _isPressInterruptedByDrag = false;

	private void Awake()
	{
		BuildObjReference();
	}

	/// <summary>
	/// Write-only: true shows the equipped text in the coin label and hides the gem label; false
	/// calls SetPrice with the stored pack.
	/// </summary>
	public bool isEquipped
	{
		set
		{
			if(value)
			{
				_coinPriceLabel.gameObject.SetActive(true);
				_gemPriceLabel.gameObject.SetActive(false);
				_coinPriceLabel.text = ShopItemDetailBox.Instance.EQUIPPED_STRING;
				_gemPriceLabel.text = string.Empty;
			}else
			{
				SetPrice(packData);
			}
		}
	}

	// ============================
	// Unity function
	// ============================
	void Start()
	{
		NewShopController.Instance.onFoodpackBought -= OnFoodpackBought;
		NewShopController.Instance.onFoodpackBought += OnFoodpackBought;

		// The nearest ForbidCrossDrag ancestor, if any, is kept so presses and drags reach it as
		// well as this button.
		if(NGUITools.FindInParents<ForbidCrossDrag>(transform) != null)
		{
			_forbidCross = NGUITools.FindInParents<ForbidCrossDrag>(transform).transform;
		}
	}

	void OnDestroy()
	{
		NewShopController.Instance.onFoodpackBought -= OnFoodpackBought;
	}
	
	// ============================
	// Private function
	// ============================
	private void BuildObjReference()
	{
		_nameLabel = transform.FindChild("NameLabel").gameObject.GetComponent<UILabel>();
		_iconSprite = transform.FindChild("Icon").gameObject.GetComponent<UI2DSprite>();
		_coinPriceLabel = transform.FindChild("CoinPriceLabel").gameObject.GetComponent<UILabel>();
		_gemPriceLabel = transform.FindChild("GemPriceLabel").gameObject.GetComponent<UILabel>();
		_defaultCoinPricePos = _coinPriceLabel.transform.localPosition;
		_defaultGemPricePos = _gemPriceLabel.transform.localPosition;
		_feedRoot = transform.FindChild("FeedList");
	}
	
	// ============================
	// Public function
	// ============================
	public void SetInfo(FeedPackData data)
	{
		packData = data;
		
		// A null pack is still stored, but the icon, price and feed list keep their previous
		// contents.
		if(data == null)
		{
			return;
		}
		
		_iconSprite.sprite2D = data.Image;

		SetPrice(data);
	
		feedDataList.Clear();

		FeedData feedData = null;

		for(int i=0; i< data.feedDataIDList.Count; i++)
		{
			feedData = GameDataCenter.Instance.FeedData.GetFeedDataByID(data.feedDataIDList[i]);

			if(feedData == null)
			{
				Debug.LogWarning("Null feed data for ID: " + data.feedDataIDList[i] + " in pack: " + data.TEXT_Name);
			}
			
			// Unknown IDs still add a null entry, so feedDataList keeps the length and order of
			// feedDataIDList.
			feedDataList.Add(feedData);
		}
	}

	private void SetPrice(FeedPackData data)
	{
	}

	// ============================
	// Event handler
	// ============================
	public void OnPress(bool isPressed)
	{
		if(_forbidCross != null)
		{
			_forbidCross.gameObject.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
		}

		if(isPressed)
		{
			// A new press resets the flag; only a release with no OnDrag since the press opens the
			// detail box.
			_isPressInterruptedByDrag = false;
			return;
		}

		if(_isPressInterruptedByDrag)
			return;

		ShopItemDetailBox.Instance.Show(packData);
	}

	public void OnFoodpackBought(FeedPackData data, NewShopController.EBuyResult result)
	{
		// The handler does not compare data with packData, so every subscribed button runs it for
		// each purchase.
		if(NewShopController.IsPurchaseSuccess(result))
		{ 
			Debug.Log("Buy foodpack success: " + data.id);
			
			FeedSpawnController.Instance.ResetFeedPack(data);
		}
	}

	public void OnDrag(Vector2 delta)
	{
		_isPressInterruptedByDrag = true;

		if(_forbidCross != null)
		{
			_forbidCross.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Unlock()
	{
		
	}

	public void Lock()
	{

	}
}
