/// <summary>
/// New shop data center.
/// Replacing the old ShopData center for the new store
/// This data center only provides static assets for the store - static assets are things will won't get changed during any time of the game play
/// For status regarding the store, please refer to the ItemEffectManager.
/// </summary>

using UnityEngine;
using System.Collections.Generic;

public class NewShopDataCenter : MonoBehaviour {
	public const string CURRENCY_TEXT = "USD";
	public const string IAP_TEXT_COLOR = "[FFFF00]";

	public bool testGetCurrentCategoryCount = false;
	public int fakeCurrentMoney = 0;

	public List<NewShopData> shopDataList= new List<NewShopData>();

	/// <summary>
	/// Highest bought Grade per (Category, Group); rebuilt from the save in
	/// ParseShopBoughtItemRecord.
	/// </summary>
	Dictionary<KeyValuePair<string, int>, int> _shopCategoryGroupGradeRecord = new Dictionary<KeyValuePair<string, int>, int>();
	Dictionary<string, NewShopData> _shopDataDict = new Dictionary<string, NewShopData>();
	/*unlock titleID ->item*/public Dictionary<int, List<string>> _shopItemUnlockTitleDict = new Dictionary<int, List<string>>();

	public Dictionary<string, NewShopItemCategory> ShopItemStructure = new Dictionary<string, NewShopItemCategory>();

	public Dictionary<string, NewShopCategoryBuyableRecord> itemBuyableDict = new Dictionary<string, NewShopCategoryBuyableRecord>();
	public string fakeCurrentCategory = string.Empty;

	// Use this for initialization
	void Awake () {
		BuildDataDict();
	}

	void Start () {
		ParseShopBoughtItemRecord();
	}
	
	// Update is called once per frame
	void Update () {
		if (testGetCurrentCategoryCount) {
			testGetCurrentCategoryCount = false;

			foreach (KeyValuePair<string, NewShopCategoryBuyableRecord> kvp in itemBuyableDict) {
				kvp.Value.GetBuyableCount(GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin);
			}
		}
	}

	//called in awake
	public void BuildDataDict() {
		// _shopItemUnlockTitleDict and itemBuyableDict are not cleared, so a second build adds ids
		// to them again; AddItem skips ids already listed.
		_shopDataDict.Clear();
		ShopItemStructure.Clear();

		if (shopDataList == null || shopDataList.Count == 0) {
			return;
		}

		for (int i=0; i<shopDataList.Count; ++i) {
			Debug.Log("BuildDataDict: " + shopDataList[i].id + ", " + shopDataList[i].GetShopCategory() + ", " + shopDataList[i].Coin);

			// Buyable records are keyed by the raw Category string, so the same category in
			// different case gives separate records.
			if (!itemBuyableDict.ContainsKey(shopDataList[i].Category)) {
				NewShopCategoryBuyableRecord itemBuyableRecord = new NewShopCategoryBuyableRecord();
				itemBuyableRecord.Category = shopDataList[i].Category;
				itemBuyableDict[shopDataList[i].Category] = itemBuyableRecord;
			}

			// Every item starts as buyable; items bought in the save are taken out later in
			// ParseShopBoughtItemRecord.
			itemBuyableDict[shopDataList[i].Category].AddItem(shopDataList[i].id, shopDataList[i].Coin);

			//link ID with data
			_shopDataDict[shopDataList[i].id] = shopDataList[i];
			
			//save category and group and grade records
			if (!ShopItemStructure.ContainsKey(shopDataList[i].Category)) {
				ShopItemStructure[shopDataList[i].Category] = new NewShopItemCategory();
				ShopItemStructure[shopDataList[i].Category].GroupDict = new Dictionary<int, NewShopItemGroup>();
			}
			
			if(!ShopItemStructure[shopDataList[i].Category].GroupDict.ContainsKey(shopDataList[i].Group)) {
				ShopItemStructure[shopDataList[i].Category].GroupDict[shopDataList[i].Group] = new NewShopItemGroup();
				ShopItemStructure[shopDataList[i].Category].GroupDict[shopDataList[i].Group].item = new List<NewShopData>();
			}

			ShopItemStructure[shopDataList[i].Category].GroupDict[shopDataList[i].Group].item.Add(shopDataList[i]);
			
			//data to find data based on unlock title
			if (!_shopItemUnlockTitleDict.ContainsKey(shopDataList[i].UnlockTitle)) {
				_shopItemUnlockTitleDict[shopDataList[i].UnlockTitle] = new List<string>();
			}
			
			_shopItemUnlockTitleDict[shopDataList[i].UnlockTitle].Add(shopDataList[i].id);
		}
	}

	//trigger item effect when loading
	public void ParseShopBoughtItemRecord() {
		// Runs in Start so BribelixData's save and the dictionaries built in Awake are ready first.
		if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID == null) {
			Debug.LogError("Dynamic shop record is null!");
			return;
		}

		_shopCategoryGroupGradeRecord.Clear();

		//equip item effect
		string id = string.Empty;
		for (int i=0; i<GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Count; i++) {
			id = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID[i];

			if (!_shopDataDict.ContainsKey(id)) {
				Debug.LogWarning("Unknown bought shop item ID: " + id);
				continue;
			}

			NewShopData newShopData = _shopDataDict[id];
			// Assumes every bought id's category has a buyable record; both come from the same
			// shop list.
			itemBuyableDict[newShopData.Category].RemoveItem(id, newShopData.Coin);

			var categoryGroupPair = new KeyValuePair<string, int>(newShopData.Category, newShopData.Group);

			Debug.Log("Bought item: " + id + " in " + newShopData.Category + ", " + newShopData.Group + ", " + newShopData.Grade); 

			//save category and group and grade records
			if (!_shopCategoryGroupGradeRecord.ContainsKey(categoryGroupPair) || _shopCategoryGroupGradeRecord[categoryGroupPair] < newShopData.Grade) {
				_shopCategoryGroupGradeRecord[categoryGroupPair] = newShopData.Grade;
			}

			//make sure buy result is reflected even after reload from another game

			if (string.Compare(newShopData.Category, NewShopData.EShopCategory.FoodPack.ToString()) != 0 &&
				GameDataCenter.Instance.BribelixData.bribelixDynamic.data.equippedShopItemID.Contains(id)) {
				ItemData idata = GameDataCenter.Instance.CommonItemData.itemDataDict[id];

				// Time 0 means no rental limit; timed items are not reequipped here.
				if (idata.Time == 0) {
					Debug.Log("reequipped: " + id);
					ItemEffectManager.Instance.OnItemEffect(newShopData, NewShopController.EBuyResult.REEQUIPPED);
					ItemDockController.Instance.OnItemBought(newShopData, NewShopController.EBuyResult.REEQUIPPED);
				}
			}
		}
	}

	/// <summary>
	/// timeDiff is taken off every expiry, moving it from the saved run's clock onto this run's; entries
	/// at or below 0 are dropped. Example: expiry 100, saved at 70, 45 s away, loaded at 2: timeDiff 113
	/// gives -13, so the item is removed.
	/// </summary>
	public void ParseShopItemRentingRecord(float timeDiff) {
		Debug.Log("ParseShopItemRentingRecord");
		if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime == null ||
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID == null ||
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.Count != GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Count) {
			Debug.LogError("ParseShopItemRentingRecord failed: empty record or inconsistent length between id record and expiration record");
			return;
		}

		List<int> indexToRemove = new List<int>();
		for (int i=0; i<GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Count; i++) {
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime[i] -= timeDiff;

			if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime[i] <= 0) {
				indexToRemove.Add(i);
			}
		}

		// Removing from the highest index down keeps the smaller indexes valid and the two lists
		// aligned.
		for (int i=indexToRemove.Count-1; i>=0 ; i--) {
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.RemoveAt(indexToRemove[i]);
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.RemoveAt(indexToRemove[i]);
		}

		//rentals still running get their effect back, which also starts the expiry check
		for (int i=0; i<GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.Count; i++) {
			ItemEffectManager.Instance.OnItemEffect(_shopDataDict[GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID[i]], NewShopController.EBuyResult.REEQUIPPED);
		}
	}

	public int GetCategoryGroupCurrentGrade(string category, int group) {
		var categoryGroupPair = new KeyValuePair<string, int>(category, group);

		if (_shopCategoryGroupGradeRecord.ContainsKey(categoryGroupPair)) {
			return _shopCategoryGroupGradeRecord[categoryGroupPair];
		}

		// 0 means nothing in this group has been bought.
		return 0;
	}

	public int GetGroupMaxGrade(string category, int group) {
		if (!ShopItemStructure.ContainsKey(category) || !ShopItemStructure[category].GroupDict.ContainsKey(group)) {
			return 0;
		}

		// Max grade is the group's item count, so grades are taken to run 1..N with no gaps.
		return ShopItemStructure[category].GroupDict[group].item.Count;
	}

	//idle at the moment
	public bool SetCategoryGroupCurrentGrade(string category, int group, int newGrade) {
		var categoryGroupPair = new KeyValuePair<string, int>(category, group);

		if (!_shopCategoryGroupGradeRecord.ContainsKey(categoryGroupPair) || newGrade > _shopCategoryGroupGradeRecord[categoryGroupPair]) {
			_shopCategoryGroupGradeRecord[categoryGroupPair] = newGrade;
		}

		return true;
	}

	public NewShopData GetShopItemData(string id) {
		if (_shopDataDict.ContainsKey(id)) {
			return _shopDataDict[id];
		}

		return null;
	}

	//whether this category can be upgraded, ex: no next upgrade available
	public bool CanCategoryGroupUpgrade(string category, int group) {
		if (!ShopItemStructure.ContainsKey(category) || !ShopItemStructure[category].GroupDict.ContainsKey(group)) {
			Debug.LogError("Unknown category and group pair: (" + category + ", " + group + ")");
			return false;
		}

		// A single-item group can never be upgraded whatever has been bought.
		if (ShopItemStructure[category].GroupDict[group].item.Count == 1) {
			//there's only one item of this group, ever
			return false;
		}

		return true;
	}

	public void UpdateCategoryBuyableCount(string category) {

	}

	public void OnCoinChanged(int newCoin) {
	}
}

public class NewShopItemCategory {
	public string Category;
	public Dictionary<int, NewShopItemGroup> GroupDict;
}

public class NewShopItemGroup {
	public int Group;
	public List<NewShopData> item;
}

/// <summary>
/// Groups a category's item ids by coin price so affordable items can be counted without looking at
/// each one.
/// </summary>
public class NewShopCategoryBuyableRecord {
	public string Category = string.Empty;

	public Dictionary<int, List<string>> priceToItemIDDict = new Dictionary<int, List<string>>();

	public void RemoveItem(string id, int price) {
		// Free items are never tracked, so they never count as buyable.
		if (price == 0) {
			return;
		}

		if (!priceToItemIDDict.ContainsKey(price)) {
			Debug.LogWarning("Try to remove id " + id + "($" + price + ") from buyable record of category " + Category + ", but record not found at Category Dictionary!");
			return;
		}

		if (!priceToItemIDDict[price].Contains(id)) {
			Debug.LogWarning("Try to remove id " + id + "($" + price + ") from buyable record of category " + Category + ", but record not found at Price List!");
			return;
		}

		priceToItemIDDict[price].Remove(id);
	}

	public void AddItem(string id, int price) {
		if (price == 0) {
			return;
		}

		if (!priceToItemIDDict.ContainsKey(price) || priceToItemIDDict[price] == null) {
			priceToItemIDDict[price] = new List<string>();
		}

		if (!priceToItemIDDict[price].Contains(id)) {
			priceToItemIDDict[price].Add(id);
		}
	}

	/// <summary>
	/// Counts items whose price is at most currentMoney. Example: prices {50:[a,b], 200:[c]} with
	/// 120 coins gives 2.
	/// </summary>
	public int GetBuyableCount(int currentMoney) {
		int count = 0;
		foreach (KeyValuePair<int, List<string>> kvp in priceToItemIDDict) {
			if (kvp.Key <= currentMoney && kvp.Value != null) {
				count += kvp.Value.Count;
				continue;
			}
		}

		return count;
	}
}
