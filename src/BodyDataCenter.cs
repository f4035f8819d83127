/*
 * Indexes every `BodyData` by its id and answers lookups by body id or by food id. `Initialize`
 * builds the dictionary at `Start` or after an editor conversion. Until then, lookups fall back to
 * a linear scan of the list. Food lookups roll a percentage against the food's mutation table and
 * fall back to its default body.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyDataCenter : MonoBehaviour {

	public List<BodyData> BodyDataList = new List<BodyData>();
	/// <summary>
	/// Filled only by `Initialize`; a duplicate id keeps the later list entry.
	/// </summary>
	Dictionary<string, BodyData> _bodyDataDict = new Dictionary<string, BodyData>();
	public List<string> rateUsPopUpID;
	public bool isInitialized;

	static string BODY_SPRITE_PATH = "Art/BodySet/";

	/// <summary>
	/// Converts each entry and then rebuilds the dictionary, so lookups made afterwards see the
	/// refreshed sprites.
	/// </summary>
	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		Debug.Log("ConvertToGameData: " + BodyDataList.Count);
		if(BodyDataList == null)
			return;
		
		for(int i = 0 ; i < BodyDataList.Count ; i++)
		{
			BodyDataList[i].ConvertToGameData();
		}

		Initialize();
	}

	void Start()
	{
		Initialize();
	}

	void Initialize()
	{
		_bodyDataDict.Clear();
		for(int i = 0 ; i < BodyDataList.Count ; i++)
		{
			_bodyDataDict[BodyDataList[i].id] = BodyDataList[i];
		}

		isInitialized = true;
	}

	/// <summary>
	/// Returns null for an unknown id. Before initialization a miss in the scan falls through to
	/// the still-empty dictionary, which also gives null.
	/// </summary>
	public BodyData GetDataFromBodyID(string bodyID)
	{
		BodyData retVal = null;
		
		if(isInitialized == false)
		{
			for(int i = 0 ; i < BodyDataList.Count ; i++)
			{
				if(string.Compare(bodyID, BodyDataList[i].id) == 0)
				{
					return BodyDataList[i];
				}
			}
		}
		
		if(_bodyDataDict.ContainsKey(bodyID))
		{
			retVal = _bodyDataDict[bodyID];
		}

		return retVal;
	}

	/// <summary>
	/// Rolls 0–99 and walks cumulative rates scaled to percent. For example, rates 0.1 and 0.25
	/// give thresholds 10 and 35: a roll of 20 picks the second mutation, and a roll of 50 picks
	/// none and uses `defaultBodyID`. The int cast truncates, so a rate of 0.255 counts as 25.
	/// </summary>
	public BodyData GetDataFromFoodID(string foodID)
	{
		BodyData retVal = null;
		FeedData feedData = GameDataCenter.Instance.FeedData.GetFeedDataByID(foodID);

		
		if(feedData.staticData.Mutations == null || feedData.staticData.Mutations.Count == 0)
		{
			Debug.Log("Mutate data empty. use default body");
			retVal = GetDataFromBodyID(feedData.staticData.defaultBodyID);
		}
		else
		{		
			int random = Random.Range(0,100);
			int accumulated = 0;
			
			for(int i = 0 ; i < feedData.staticData.Mutations.Count ; i++)
			{
				accumulated += (int) (feedData.staticData.Mutations[i].mutationRate * 100);
				
				if(random < accumulated)
				{
					Debug.Log("Mutate! Eat " + foodID + " => " + feedData.staticData.Mutations[i].bodyID + " out of probability " + feedData.staticData.Mutations[i].mutationRate);
					retVal =  GetDataFromBodyID(feedData.staticData.Mutations[i].bodyID);
					break;
				}
			}
			
			if(retVal == null)
			{			
				Debug.Log("No mutate. use default body");
				retVal = GetDataFromBodyID(feedData.staticData.defaultBodyID);
			}
		}

		return retVal;
	}

	[ExecuteInEditMode]
	public static Sprite GetBodySprite(string img)
	{
		return Resources.Load(BODY_SPRITE_PATH + img,typeof(Sprite)) as Sprite;
	}
	
}
