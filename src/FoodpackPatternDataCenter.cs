/*
 * Builds the food pattern data from rawData and groups levelProgression rows by FoodPack name,
 * both in Awake. GetLevelProgressionPattern picks, within the player's current food pattern pack,
 * the row whose level bracket covers the given level and turns the NEED_NEW_FOOD head hint on or
 * off to match. GetSpecialProgressionData returns the first row of a named pack.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodpackPatternDataCenter : MonoBehaviour 
{
	public List<FoodpackSubPatternDataRaw> rawData;
	public List<FoodpackPatternProgressionData> levelProgression;
	public FoodpackPatternData data;

	public Dictionary<string, List<FoodpackPatternProgressionData>> patternDict = new Dictionary<string, List<FoodpackPatternProgressionData>>();

	void Awake()
	{
		this.data = new FoodpackPatternData (this.rawData);

		this.ConvertGameData(this.levelProgression);
	}
	
	void Start () 
	{

	}

	public void ConvertGameData (List<FoodpackPatternProgressionData> dataList)
	{
		Debug.Log ("FoodpackPatternDataCenter: convert game data");
		this.patternDict = new Dictionary<string, List<FoodpackPatternProgressionData>>();

		for (int i =0; i < dataList.Count; ++i)
		{
			if (!this.patternDict.ContainsKey(dataList[i].FoodPack))
			{
				this.patternDict[dataList[i].FoodPack] = new List<FoodpackPatternProgressionData>();
			}

			// Rows keep their list order within each pack, which GetLevelProgressionPattern reads
			// as ascending by Level.
			this.patternDict[dataList[i].FoodPack].Add(dataList[i]);
		}
	}

	public void DumpPatternPack()
	{
		foreach(KeyValuePair<string, List<FoodpackPatternProgressionData>> kvp in this.patternDict)
		{
			for(int i =0; i < kvp.Value.Count; ++i)
			{
				// Level is printed minus one, matching the zero-based level compared in
				// GetLevelProgressionPattern.
				Debug.Log ("Pack: " + kvp.Key + "@ level " + (kvp.Value[i].Level - 1));
			}
		}
	}

	public FoodpackPatternProgressionData GetSpecialProgressionData(string id)
	{
		if (!patternDict.ContainsKey (id))
		{
			Debug.LogError("GetSpecialProgressionData failed, unknown id: " + id);
			return null;
		}

		return patternDict[id][0];
	}

	public FoodpackPatternProgressionData GetLevelProgressionPattern(int level)
	{
		Debug.Log("GetLevelProgressionPattern: " + level);
		if (!patternDict.ContainsKey(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodPatternID) 
		    || patternDict[GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodPatternID] == null )
		{
			Debug.LogError("Unknown pattern pack name: " + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodPatternID);
			return null;
		}

		Debug.Log("pattern id: " + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodPatternID);

		List<FoodpackPatternProgressionData> curPatternList = patternDict[GameDataCenter.Instance.BribelixData.bribelixDynamic.
		                                                                  data.currentFoodPatternID];

		for (int i = 0; i < curPatternList.Count; ++i)
		{
			// Returns the row before the first whose Level - 1 exceeds level: with Levels 1, 5, 10
			// and level 6, Level 10 stops the loop (9 > 6) and the Level 5 row is returned. If the
			// very first row already exceeds it, the loop breaks and the last row is used.
			if (curPatternList[i].Level - 1 > level)
			{
				if (i > 0)
				{
					Debug.Log("actual progression level: " + curPatternList[i-1].Level);
					Debug.LogWarning("food pack: " + curPatternList[i-1].FoodPack + "/" + curPatternList[i-1].Warning);

					
					// An empty Warning clears the hint; any text shows it.
					if(string.IsNullOrEmpty(curPatternList[i-1].Warning))
					{
						// clear the need food hint
						HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD, false);
					}
					else
					{
						HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD, true);
					}
					
					return curPatternList[i-1];
				}
				break;
			}
		}

		// Reached when level is past every row's bracket or below the first; the hint is shown in
		// both cases.
		HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD, true);

		return curPatternList[curPatternList.Count - 1];
	}
}
