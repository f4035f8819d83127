/*
 * Builds an ID-keyed lookup of shop items from the inspector list and adds a MATURE_NOW item that
 * is enabled but not displayed in the shop. RefreshShopData replaces the dictionary each time, so
 * items dropped from the list disappear. It runs in Awake and reads GameDataCenter.Instance, so
 * that instance must already exist then.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;


public class ShopDataCenter : MonoBehaviour {

	
	public ShopData shopData;
	
	public List<ShopItemData> shopItemList;
	public Dictionary<string, ShopItemData> itemDict = new Dictionary<string, ShopItemData>();
	
	public void Awake()
	{
		RefreshShopData();
	}
	
	public void RefreshShopData()
	{
		itemDict = new Dictionary<string, ShopItemData>();
		
		BuildItemDictionary();
		AttachNotInStoreItems();
	}
	
	private void BuildItemDictionary()
	{
		for (int i = 0; i < shopItemList.Count; i++)
		{
			// Items sharing an ID overwrite each other, and the last one in the list wins.
			itemDict[shopItemList[i].ID] = shopItemList[i];
		}
	}
	
	private void AttachNotInStoreItems()
	{
		// MATURE_NOW
		ShopItemData matureNow = new ShopItemData();
		
		matureNow.itemType = ShopItemData.EItemType.MATURE_NOW;
		// The ID is the enum name MATURE_NOW; because it is added after the list, it replaces any
		// listed item with that ID.
		matureNow.ID = matureNow.itemType.ToString();
		matureNow.itemDisplayName = string.Empty;
		matureNow.itemDisplayDescription = string.Empty;
		
		matureNow.isEnabled = true;
		matureNow.isDisplayed = false; // NOT IN SHOP
		
		matureNow.price = 0;
		matureNow.gemPrice = GameDataCenter.Instance.BribelixData.bribelixData.defaultMatureNowGemPrice;
		  
		matureNow.param = string.Empty;
		
		matureNow.closeItemList = new List<string>();
		matureNow.openItemList = new List<string>();
		
		itemDict[matureNow.ID] = matureNow;
	}
	
	
}
