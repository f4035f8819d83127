/*
 * At Start, looks up the feed pack whose ID matches currentFeedPackID and logs an error naming
 * that ID when none is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class EatenHudController : MonoBehaviour
{
	public string ITEM_PREFAB_PATH 	= "GUI/";

	public string  DEFAULT_ITEM_TYPE= "EatenFoodGroupItem";
	
	private Dictionary<string, GameObject> _groupItemDict = new Dictionary<string, GameObject>();

	private void Start()
	{
		FetchFeedPackData(); 
	}

	private void FetchFeedPackData()
	{
		FeedPackData data = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID);
		
		if(data == null)
		{
			Debug.LogError("Unknown feedpack: " + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID);
			return;
		}
    }
	
	public void SetFeedItemCount(string feedID, int foodCount, int maxFoodCount)
	{
	}
}
