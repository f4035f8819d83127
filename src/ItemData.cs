/*
 * Describes one item row, whose Function text is parsed on demand into an enum. Display name and
 * description come from the localization manager by id plus a suffix. ItemDataCenter indexes the
 * rows on Awake. Ids ending in "G0" are skipped, the rest are keyed by id, and IAP-category rows
 * are also keyed by lower-cased IAP_ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData {
	public enum EItemFunctionType { 
		MutationRate,
		MoldValue,
		GrowTime,
		FoodRecovery,
		BribelixHat,
		None
	}

	public string id;
	public string img;
	public string Function;			//this is the parsed raw string from function enum (input from CSV), convert it into enum when needed
	public string Parameter;
	public int Time;

	public string TEXT_UpgradeHint;

	public string Category;
	public string IAP_ID;

	public string TEXT_Name {
		get {
			// Falls back to an empty string when no localization manager exists.
			if (LocalizationManager.Instance == null) { return string.Empty; }

			return LocalizationManager.Instance.GetText(this.id+"_name");
		}
	}

	public string TEXT_Description {
		get {
			if (LocalizationManager.Instance == null) { return string.Empty; }

			return LocalizationManager.Instance.GetText(this.id+"_description");
		}
	}

	private EItemFunctionType _function;

	public ItemData.EItemFunctionType GetFunctionType() {
		// This is a case-insensitive cache check. _function starts as the first member,
		// MutationRate, so a Function of "mutationrate" returns it even before any parse.
		if (Function != null && string.Compare(_function.ToString().ToLower(), Function.ToLower()) == 0) {
			return _function;
		}

		EItemFunctionType function = EItemFunctionType.None;

		// A null or empty Function yields None and leaves the cache as it is.
		if (Function != null && Function.Length > 0) {
			// ignoreCase is true, so "growtime" parses to GrowTime, and a name outside the enum
			// makes Enum.Parse throw.
			function = (EItemFunctionType)Enum.Parse(typeof(EItemFunctionType), Function, true);
			_function = function;
		}

		return function;
	}
}


/*
 * This is the static game data, 
 * once it's set it persists cross games and won't do any modification
 */
public class ItemDataCenter : MonoBehaviour {
	public List<ItemData> itemDataList = new List<ItemData>();
	public Dictionary<string, ItemData> itemDataDict = new Dictionary<string, ItemData>();

	public Dictionary<string, ItemData> iapItemDataDict = new Dictionary<string, ItemData>();
	public Dictionary<string, ItemData> iapIDtoItemDict = new Dictionary<string, ItemData>();

	// Use this for initialization
	void Awake () {
		BuildDataDict();
	}

	public void BuildDataDict() {
		// An empty or null list returns early, before the dictionaries are cleared, so earlier
		// contents stay in place.
		if (itemDataList == null || itemDataList.Count == 0) {
			return;
		}

		itemDataDict.Clear();
		iapItemDataDict.Clear();
		iapIDtoItemDict.Clear();

		for (int i=0; i<itemDataList.Count; ++i) {
			if(itemDataList[i].id.EndsWith("G0")) {
				continue;
			}

			// A repeated id overwrites the earlier row, so the last one in the list wins.
			itemDataDict[itemDataList[i].id] = itemDataList[i];

			// This comparison is case-sensitive against "IAP", unlike the function parse.
			if (string.Compare(itemDataList[i].Category, NewShopData.EShopCategory.IAP.ToString()) == 0) {
				Debug.Log("IAP item: " + itemDataList[i].id);
				iapItemDataDict[itemDataList[i].id] = itemDataList[i];
				// Keys are lower-cased, so lookups in this dictionary must lower-case the store id
				// too.
				iapIDtoItemDict[itemDataList[i].IAP_ID.ToLower()] = itemDataList[i];
			}
		}
	}
}
