/*
 * Serializable shop records: ShopData carries no fields, and ShopItemData describes one item with
 * its type, ID, display text, flags, duration, coin and gem prices, a parameter string, lists of
 * item IDs to open and close, and a sprite.
 */
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class ShopData {
}

[System.Serializable]
public class ShopItemData
{
	public enum EItemType
	{
		SLOT_UP = 0,
		LENGTH_UP,
		MATURE_NOW,
		
		/// <summary>
		/// Placed after the real types, so its value 3 equals their count.
		/// </summary>
		MAX,
	}
	
	public EItemType itemType = EItemType.SLOT_UP;
	
	public string ID;
	public string itemDisplayName;
	public string itemDisplayDescription;
	
	public bool isEnabled;
	public bool isDisplayed;
	
	public float duration;
	
	public int price;
	
	public int gemPrice;
	
	public string param;
	
	public System.Collections.Generic.List<string> openItemList;
	public System.Collections.Generic.List<string> closeItemList;
	
	
	public Sprite Image;
}
