/*
 * Fills a scrolling NGUI grid with shop buttons for a category or for IAP items. Switching content
 * keeps the old look during the change: Clear moves the current buttons into tempDock at the saved
 * scroll offset and clip offset, locks input, and schedules KillTempDockChildren 0.2 seconds
 * later. That method then destroys the docked buttons, scrolls the new grid by the saved offset
 * relative to its default y, and unlocks input. Refresh, called after a successful purchase, saves
 * the offsets and rebuilds the current category. The Clear and KillTempDockChildren calls must
 * stay paired, because input stays locked until the delayed call runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ShopScrollViewController : MonoBehaviour 
{
	#region Constant
	
	private const string BUTTON_PREFAB_NAME = "Shop/ShopListButton";
	
	#endregion

	public Transform tempDock;
	public UICamera mainUICamera;
	public UITweenSync newHintTweenSync;
	
	private UIGrid _grid;
	
	/// <summary>
	/// The grid's y taken in Awake, before any scrolling; it is the baseline for the relative move
	/// that restores the scroll position.
	/// </summary>
	private float _defaultGridLocalY;
	// The amount grid will drift to its original place after kill grid children
	private float _gridOffsetY;
	/// <summary>
	/// False between Refresh and the delayed teardown, so a second Refresh in that window keeps the
	/// first saved offset instead of sampling the grid after SetCategory reset it.
	/// </summary>
	private bool _isRelativeMoveDone = true;
	// A fake clipping offset for maintaining look of grid after temp dock finish
	private Vector2 _gridClippingOffset = Vector2.zero;
	private string _currentCategory = string.Empty;
	
	private static Dictionary<string, int> os;

	void Awake()
	{
		BuildObjReference();
	}
	
	void Start () 
	{
		RegisterDelegates();	
	}
	
	private void BuildObjReference()
	{
		_grid = this.transform.FindChild("Grid").gameObject.GetComponent<UIGrid>();
		_defaultGridLocalY = _grid.transform.localPosition.y;
		// KillGrid runs before Start, so buttons left in the scene are gone before any delegate
		// can trigger a rebuild.
		KillGrid();
	}
	
	private void RegisterDelegates()
	{
		// Removing before adding keeps a single subscription even when this method runs more than
		// once on the same object.
		FeedSpawnController.Instance.onFoodPackFetch -= OnFoodpackSwitch;
		FeedSpawnController.Instance.onFoodPackFetch += OnFoodpackSwitch;
		
		NewShopController.Instance.onItemBought -= OnItemBought;
		NewShopController.Instance.onItemBought += OnItemBought;
	}
	
	public void OnPress(bool isPress)
	{
		if (isPress)
		{
		}
	}

	public void Refresh()
	{
		if (_isRelativeMoveDone)
		{
			_gridOffsetY = _grid.transform.localPosition.y;
			_gridClippingOffset = _grid.gameObject.GetComponent<UIPanel>().clipOffset;
		}
		
		_isRelativeMoveDone = false;
		
		Debug.Log("Grid offset: " + _gridOffsetY);
		
		SetCategory(_currentCategory);		
	}
	
	public void ResetPosition()
	{
		_gridOffsetY = _defaultGridLocalY;
		_gridClippingOffset = Vector2.zero;
		// Puts the grid back at its Awake y, and the zero clip offset means the next dock swap
		// shows no scroll.
		_grid.transform.localPosition = new Vector3(_grid.transform.localPosition.x, _defaultGridLocalY, _grid.transform.localPosition.z);
		_grid.repositionNow = true;
	}
	
	
	public void ShowGrid()
	{
		_grid.gameObject.SetActive(true);
	}
	
	public void HideGrid()
	{
		_grid.gameObject.SetActive(false);
	}
	
	public void OnFoodpackSwitch()
	{
	}
	
	public void OnItemBought(NewShopData itemData, NewShopController.EBuyResult result)
	{
		if (NewShopController.IsPurchaseSuccess(result))
		{
			Refresh();
		}
	}

	public void SetCategory(string category)
	{
		// An unknown category returns before Clear, so the grid keeps whatever it was showing.
		if (!GameDataCenter.Instance.NewShopData.ShopItemStructure.ContainsKey(category))
		{
			return;
		}
		
		ShowGrid();
		_currentCategory = category;
		Clear();
		var shopCategory = GameDataCenter.Instance.NewShopData.ShopItemStructure[category];
		foreach (var group in shopCategory.GroupDict)
		{
			GameObject newButton = InstantiateNewButton();
			if (GameDataCenter.Instance.NewShopData.CanCategoryGroupUpgrade(category, group.Key))
			{
				// The grade picks the item shown: grade 0 and grade 1 both show item[0], and grade
				// 2 shows item[1]. Groups that cannot upgrade always show item[0], and every
				// button gets BUY status.
				int groupGrade = GameDataCenter.Instance.NewShopData.GetCategoryGroupCurrentGrade(category, group.Key);
				if (groupGrade == 0)
				{
					newButton.GetComponent<ShopListButton>().SetButtonInfo(shopCategory.GroupDict[group.Key].item[0], ShopListButton.EButtonStatus.BUY);
				}
				else
				{	
					newButton.GetComponent<ShopListButton>().SetButtonInfo(shopCategory.GroupDict[group.Key].item[groupGrade - 1], ShopListButton.EButtonStatus.BUY);
				}
			}
			else
			{
				newButton.GetComponent<ShopListButton>().SetButtonInfo(shopCategory.GroupDict[group.Key].item[0], ShopListButton.EButtonStatus.BUY);
			}
			
			newButton.GetComponent<NewItemHint>().Refresh();
			// Each button's hint tween joins the sync list, which Clear empties first, so the Sync
			// call after the loop covers just the current buttons.
			newHintTweenSync.uiTweenList.Add(newButton.GetComponent<NewItemHint>().newHintTween);
		}
	    _grid.repositionNow = true;
		// The scroll view returns to its start here; KillTempDockChildren later moves it back by
		// the saved offset.
		_grid.gameObject.GetComponent<UIScrollView>().ResetPosition();
		newHintTweenSync.Sync();
	}
	
	public void SetIAP()
	{
		ShowGrid();
		
		_currentCategory = NewShopData.EShopCategory.IAP.ToString();
		Clear();
		
		foreach(var iap in GameDataCenter.Instance.CommonItemData.iapItemDataDict)
		{
			NewShopData newShopData = new NewShopData();
			// MAX remains the status for any Function value the switch does not match.
			ShopListButton.EButtonStatus status = ShopListButton.EButtonStatus.MAX;
			{
				newShopData.id = iap.Key;
				newShopData.Category = _currentCategory;
				newShopData.UnlockTitle = 0;
				newShopData.Grade = 1;
				switch (iap.Value.Function)
				{
					case "ChargeIAP":
						status = ShopListButton.EButtonStatus.BUY_IAP;
						break;
					case "RedirectFB":
						if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isFBLiked)
						{
							// A continue inside a switch continues the foreach, so an
							// already-liked page gets no button at all.
							continue;
						}
						status = ShopListButton.EButtonStatus.FREE;
						break;
					case "RedirectTwitter":
						if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isTwitterFollowed)
						{
							continue;
						}
						status = ShopListButton.EButtonStatus.FREE;
						break;
					case "WatchAd":
						status = ShopListButton.EButtonStatus.FREE;
						break;
					default:
						break;
				}
					
				GameObject newbtn = InstantiateNewButton();
				newbtn.GetComponent<ShopListButton>().SetButtonInfo(newShopData, status);
			}
		}

		_grid.repositionNow = true;
	}

	public void KillGrid()
	{
		if (_grid.transform.childCount == 0)
		{
			return;
		}
		
		// The grid is active during the teardown and is then put back to its earlier active state,
		// so KillGrid does not show a hidden grid.
		bool isActive = _grid.gameObject.activeInHierarchy;
		
		_grid.gameObject.SetActive(true);
		for (int i = _grid.transform.childCount - 1; i >= 0; i--)
		{
			// Destroy takes effect at the end of the frame, so children are removed by index from
			// the end rather than by waiting on childCount.
			Destroy(_grid.GetChild(i).gameObject);
		}
		
		_grid.gameObject.GetComponent<UIScrollView>().ResetPosition();	
		_grid.gameObject.SetActive(isActive);
	}
	
	public void Clear()
	{
		newHintTweenSync.uiTweenList.Clear();
		if (_grid.transform.childCount == 0)
		{
			return;
		}
		
		// Move grid to temp dock
		tempDock.localPosition = new Vector3(_grid.transform.localPosition.x, _gridOffsetY, 0);
		// AddChild reparents the first child each pass, so childCount drops by one until the grid
		// is empty.
		while (_grid.transform.childCount != 0)
		{
			tempDock.gameObject.GetComponent<UIGrid>().AddChild(_grid.GetChild(0));
		}
		
		// The dock takes the grid's saved clip offset and y, so the moved buttons appear exactly
		// where they were before the swap.
		tempDock.gameObject.GetComponent<UIPanel>().clipOffset = _gridClippingOffset;
		// Deactivating and reactivating the dock runs its components' OnDisable and OnEnable after
		// the new children and clip offset are set.
		tempDock.gameObject.SetActive(false);
		tempDock.gameObject.SetActive(true);
		
		if (tempDock.childCount > 0)
		{
			InputController.Instance.LockInput();
			// Cancelling first means repeated Clears within 0.2 seconds leave one pending
			// teardown, which is the one from the latest call.
			CancelInvoke("KillTempDockChildren");
			Invoke("KillTempDockChildren", 0.2f);
			
			// The grid is moved to z 10000 only while the dock holds buttons; KillTempDockChildren
			// sets z back to 0.
			_grid.transform.localPosition = new Vector3(_grid.transform.localPosition.x, _grid.transform.localPosition.y, 10000);
		}	
	}
	
	public void KillTempDockChildren()
	{
		for (int i = tempDock.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(tempDock.GetChild(i).gameObject);
		}
		
		_grid.transform.localPosition = new Vector3(_grid.transform.localPosition.x, _grid.transform.localPosition.y, 0);
		
		Debug.Log("Y before refresh: " + _gridOffsetY + "; relative to default: " + (_gridOffsetY - _defaultGridLocalY));
		
		// The scroll view moves by the saved y minus the default y. With a default of 0 and a
		// saved offset of 120, the new list shifts 120 units, back to where the old one was
		// scrolled.
		gameObject.GetComponent<UIDragScrollView>().scrollView.MoveRelative(new Vector3(0, _gridOffsetY - _defaultGridLocalY, 0));
		
		_isRelativeMoveDone = true;
		
		// This unlock matches the LockInput in Clear; if this Invoke were cancelled without
		// rescheduling, input would stay locked.
		InputController.Instance.UnlockInput();
	}
	
	public GameObject InstantiateNewButton()
	{
		// The prefab is loaded from Resources on each call and parented under the grid with a zero
		// position, unit scale and the grid's layer.
		GameObject newButton = Instantiate(Resources.Load(BUTTON_PREFAB_NAME)) as GameObject;
		newButton.transform.parent = _grid.transform;
		newButton.transform.localPosition = Vector3.zero;
		newButton.transform.localScale = Vector3.one;
		newButton.layer = _grid.gameObject.layer;
		return newButton;
	}
}
