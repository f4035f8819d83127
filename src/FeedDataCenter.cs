/*
 * Keeps the editor-populated FeedData list and indexes it by staticData.ID for GetFeedDataByID,
 * which returns null on a miss. The index is built in Awake and rebuilt after ConvertToGameData
 * converts every entry, and the static GetFeedSprite loads sprites from Resources under
 * Art/FoodSet/.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedDataCenter : MonoBehaviour 
{
	public List<FeedData> FeedDataList = new List<FeedData>();
	private Dictionary<string, FeedData> _feedDataDict = new Dictionary<string, FeedData>();

	private static string FEED_SPRITE_PATH = "Art/FoodSet/";

	#region mono
	void Awake()
	{
		this.Initialize();
	}
	#endregion

	#region public

	#endregion
	
	#region private
	private void Initialize()
	{
		this.BuildFeedDataDict();
	}
	
	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		if (this.FeedDataList == null)
			return;
		
		for (int i =0; i < this.FeedDataList.Count; ++i)
		{
			this.FeedDataList[i].ConvertToGameData();
		}
		
		this.BuildFeedDataDict();
	}
	
	private void BuildFeedDataDict()
	{
		this._feedDataDict.Clear();
		
		for (int i = 0;i < this.FeedDataList.Count; i++)
		{
			// Needs each entry converted first, since staticData is null until then; a repeated ID
			// keeps the last entry.
			this._feedDataDict[this.FeedDataList[i].staticData.ID] = this.FeedDataList[i];
		}
	}
	
	public FeedData GetFeedDataByID(string ID)
	{
		if (!this._feedDataDict.ContainsKey (ID))
		{
			return null;	
		}
		else
		{
			return this._feedDataDict[ID];
		}
	}
	
	[ExecuteInEditMode]
	public static Sprite GetFeedSprite(string img)
	{
		return Resources.Load (FEED_SPRITE_PATH + img, typeof(Sprite)) as Sprite;
	}
	#endregion
}
