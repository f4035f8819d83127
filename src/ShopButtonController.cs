/*
 * Builds one shop button per enabled and displayed ShopItemData under a UIGrid, repositions the
 * grid and reports the rebuild through onItemRefreshed. The count properties tell other code how
 * many buttons exist and how many the player can currently pay for. Awake clears old buttons and
 * hooks the grid's reposition callback before Start scans.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopButtonController : MonoBehaviour {
	private static ShopButtonController _instance = null;

	private UIGrid	_grid;
	private UIPanel	_panel;

	private const string SHOP_ITEM_BUTTON_PATH = "GUI/";
	private const string SHOP_ITEM_BUTTON_BASE_PREFAB = "ShopItemButtonBase";

	public BoxCollider DraggableBG;

	public delegate void OnItemRefreshed();
	public OnItemRefreshed onItemRefreshed;

	public static ShopButtonController Instance{
		get { return _instance; }
	}

	public void OnGridReposition()
	{
		NGUITools.UpdateWidgetCollider(_grid.gameObject);
	}

	/// <summary>
	/// Both counts are 0 until Awake has found the grid.
	/// </summary>
	public int AvailableItemCount
	{
		get{
			if (_grid == null)
			{
				return 0;
			}
			return _grid.transform.childCount;
		}
	}

	public int BuyableItemCount
	{
		get{
			if (_grid == null)
			{
				return 0;
			}
			return CalculateBuyableItemCount();
		}
	}

	private int CalculateBuyableItemCount()
	{
		int ret = 0;
		for (int i = 0; i < _grid.transform.childCount; i++)
		{
			if (CheckPrice(_grid.transform.GetChild(i)) == true)
			{
				ret++;
			}
		}
		return ret;
	}

	private bool CheckPrice(Transform target)
	{
		// Free items count as affordable, and otherwise either price can qualify. With coinReq 100
		// and 50 coins, plus gemReq 5 and 10 gems, this returns true through the gem check.
		int coinReq = target.GetComponent<ShopItemButton>().itemData.price;
		int gemReq = target.GetComponent<ShopItemButton>().itemData.gemPrice;
		int coin = GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin;
		int gem = GameDataCenter.Instance.BribelixData.bribelixDynamic.totalGem;
		if (coinReq == 0 && gemReq == 0)
		{
			return true;
		}
		else if (coinReq != 0 && coinReq <= coin)
		{
			return true;
		}
		else if (gemReq != 0 && gemReq <= gem)
		{
			return true;
		}
		return false;
	}

	void Awake(){
		if (_instance == null){
			_instance = this;
		}
		BuildObjReference();
	}

	private void BuildObjReference(){
		_grid = transform.FindChild("Grid").gameObject.GetComponent<UIGrid>();
		_panel = this.gameObject.GetComponent<UIPanel>();
		Clear();
		// Removing the handler before adding it keeps it from being registered twice.
		_grid.onReposition -= OnGridReposition;
		_grid.onReposition += OnGridReposition;
	}

	void Start () {
		ScanButtons();
	}

	public void Clear()
	{
		// Only children named with the 2ITEM_ prefix are deleted. This matches the names
		// ScanButtons gives, so the two must stay in step.
		BribelixUtil.DeleteAllChildrenWithPrefix(_grid.transform, "2ITEM_");
	}

	public void ScanButtons()
	{
		foreach (KeyValuePair<string, ShopItemData> kvp in GameDataCenter.Instance.ShopData.itemDict)
		{
			if (kvp.Value.isEnabled == false 
				|| kvp.Value.isDisplayed == false)
			{
				continue;
			}
			GameObject buttonObj = Instantiate(Resources.Load(SHOP_ITEM_BUTTON_PATH + SHOP_ITEM_BUTTON_BASE_PREFAB)) as GameObject;
			buttonObj.SetActive(true);
			// The prefab's own z is kept while x and y are zeroed, leaving the layout to the
			// grid's Reposition.
			float z = buttonObj.transform.localPosition.z;
			buttonObj.name = "2ITEM_" + kvp.Key;
			buttonObj.transform.parent = _grid.transform;
			buttonObj.transform.localScale = Vector3.one;
			buttonObj.transform.localPosition = new Vector3(0, 0, z);
			buttonObj.gameObject.GetComponent<ShopItemButton>().SetInfo(kvp.Value);
		}
		Reposition();
		if (onItemRefreshed != null)
		{
			onItemRefreshed();
		}
	}

	private void Reposition()
	{
		_grid.Reposition();
	}
}
