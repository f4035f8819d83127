/*
 * Indexes feedPackList by id for GetFeedPackByID, which returns null for unknown ids. The
 * dictionary is built in Awake; ConvertToGameData converts each pack, rebuilds the dictionary and
 * then calls FoodPackButtonController.Instance.ScanButtons. GetFeedpackSprite loads icons from
 * Resources under Art/Icon/ with an Icon_ prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedPackDataCenter : MonoBehaviour 
{
	public int MAX_FOOD_KIND_NUMBER = 4;

	public List<FeedPackData> feedPackList = new List<FeedPackData>();

	private Dictionary<string, FeedPackData> _feedPackDict = new Dictionary<string, FeedPackData>();

	private static string FEED_SPRITE_PATH = "Art/Icon/Icon_";

	#region mono
	void Awake()
	{
		this.BuildFeedPackDict();
	}

	void Start()
	{
		this.RegisterDelegates();
	}
	#endregion
	
	#region public
	#endregion
	
	#region private
	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		if (this.feedPackList == null)
			return;
		
		for (int i =0; i < this.feedPackList.Count; ++i)
		{
			this.feedPackList[i].ConvertToGameData();
		}
		
		this.BuildFeedPackDict();

		FoodPackButtonController.Instance.ScanButtons();
	}
	
	private void BuildFeedPackDict()
	{
		this._feedPackDict.Clear();
		
		for (int i = 0;i < this.feedPackList.Count; i++)
		{
			// Packs sharing an id overwrite one another, so the last one in the list is returned.
			this._feedPackDict[this.feedPackList[i].id] = this.feedPackList[i];
		}
	}


	private void RegisterDelegates()
	{
	}





	public FeedPackData GetFeedPackByID(string id)
	{
		FeedPackData result = null;
		if (this._feedPackDict.ContainsKey(id))
		{
			result = this._feedPackDict[id];
		}

		return result;
	}


	public void OnItemBought(ShopItemData itemData, ShopController.EBuyResult result)
	{
	}
	
	[ExecuteInEditMode]
	public static Sprite GetFeedpackSprite(string img)
	{
	    return Resources.Load(FEED_SPRITE_PATH + img, typeof(Sprite)) as Sprite;
	}
	#endregion
}
