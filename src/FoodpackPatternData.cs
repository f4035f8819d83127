using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One spreadsheet row: a pattern name and the foods at nine heights, H1 to H9.
/// </summary>
[System.Serializable]
public class FoodpackSubPatternDataRaw
{
	public string Pattern;
	public string H1;
	public string H2;
	public string H3;
	public string H4;
	public string H5;
	public string H6;
	public string H7;
	public string H8;
	public string H9;

	public bool isEmptySubpattern()
	{
		return string.IsNullOrEmpty (H1) && string.IsNullOrEmpty (H2) && string.IsNullOrEmpty (H3) && 
			string.IsNullOrEmpty (H4) && string.IsNullOrEmpty (H5) && string.IsNullOrEmpty (H6) && 
				string.IsNullOrEmpty (H7) && string.IsNullOrEmpty (H8) && string.IsNullOrEmpty (H9);
	}
}

[System.Serializable]
public class FoodpackPatternData 
{
	/// <summary>
	/// Maps each pattern name to its rows in order, with empty rows turned into delays.
	/// </summary>
	public Dictionary<string, List<FoodpackSubPatternElement>> patternDict = new Dictionary<string, 
		List<FoodpackSubPatternElement>> ();

	/// <summary>
	/// Foods in a height cell may be split by commas or by newlines.
	/// </summary>
	private char[] _heightFoodDelimiterChar = {',', '\n'};

	public FoodpackPatternData(List<FoodpackSubPatternDataRaw> rawDataList)
	{
		SetSubPattern(rawDataList);
	}

	/// <summary>
	/// Sets the sub pattern. This function change the format of raw data into game friendly one.
	/// </summary>
	/// <param name="rawDataList">Raw data list.</param>
	public void SetSubPattern(List<FoodpackSubPatternDataRaw> rawDataList)
	{
		patternDict.Clear ();
		
		for(int i=0; i < rawDataList.Count; ++i)
		{
			if (string.IsNullOrEmpty(rawDataList[i].Pattern))
				continue;

			// If previous sub-patterns dictionary doesn't contain current sub-pattern, create a new list
			// for this subpattern
			FoodpackSubPatternElement newSubPatternElement = new FoodpackSubPatternElement();
			// Rows that share a pattern name add to the same list, in sheet order.
			if (!patternDict.ContainsKey (rawDataList[i].Pattern))
			{
				patternDict[rawDataList[i].Pattern] = new List<FoodpackSubPatternElement>();
			}

			// If raw content is empty, we will add new sub-pattern element & empty spawning height list
			// to make sure the excel defined delay will be applid. NOTE: in this way, newSubPatternElement.spawnList = null
			if (rawDataList[i].isEmptySubpattern())
			{
				newSubPatternElement.spawnList = null;
				patternDict[rawDataList[i].Pattern].Add (newSubPatternElement);
			}
			// If raw content is not empty, we should extract the spoecifed spawn height and food list
			else
			{
				newSubPatternElement.spawnList = ExtractHeightData(rawDataList[i]);
				patternDict[rawDataList[i].Pattern].Add(newSubPatternElement);
			}
		}

		
		// Delay removal is supposed to reduce the runtime cost of subpattern manager. 
		// Such benefit is supposed to be very limited, thus the major purpose of this preprocessing
		// is to reduce the repetative work in FoodSpawner during each pattern is spawned.
		foreach (KeyValuePair<string, List<FoodpackSubPatternElement>> kvp in patternDict)
		{
			// Each run of empty rows becomes the beforeDelayUnit of the next non-empty row. A
			// trailing run goes to afterDelayUnit of the last non-empty row. For example, rows E,
			// A, E, E, B, E give A a before delay of 1, B a before delay of 2 and an after delay
			// of 1.
			int delayCounter = 0;
			// Store the indeces of empty subpattern. We should only record the list of key continuity
			List<int> indicesToRemove = new List<int>();
			int lastEffectiveIndex = 0;
			for(int i=0; i < kvp.Value.Count; ++i)
			{
				// This is an empty subpattern
				if (kvp.Value[i].spawnList == null)
				{
					delayCounter ++;
					indicesToRemove.Add(i);
				}
				else
				{
					kvp.Value[i].beforeDelayUnit = delayCounter;
					lastEffectiveIndex = i;
					delayCounter = 0;
				}
			}
			
			// When every row is empty, lastEffectiveIndex stays 0 and the delay is written on an
			// empty row that is then removed, leaving the list empty.
			kvp.Value[lastEffectiveIndex].afterDelayUnit = delayCounter;
			// Indices are removed in reverse so the earlier ones stay valid.
			for(int i= indicesToRemove.Count - 1; i>=0; --i)
			{
				kvp.Value.RemoveAt(indicesToRemove[i]);
			}
		}
	}

	/// <summary>
	/// Extracts the height data from a raw data entry.
	/// </summary>
	/// <returns>The height data.</returns>
	/// <param name="rawData">Raw data.</param>
	public List<FoodpackSubPatternSpawnData> ExtractHeightData(FoodpackSubPatternDataRaw rawData)
	{
		List<FoodpackSubPatternSpawnData> resultList = new List<FoodpackSubPatternSpawnData> ();
		FoodpackSubPatternSpawnData newSpawnData;

		if (!string.IsNullOrEmpty(rawData.H1))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			// Split keeps empty entries, so "a,,b" or a trailing comma gives an empty food name.
			newSpawnData.foodNameList = new List<string>(rawData.H1.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.1f;
			resultList.Add(newSpawnData);
		}

		if (!string.IsNullOrEmpty(rawData.H2))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H2.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.2f;
			resultList.Add(newSpawnData);
		}

		if (!string.IsNullOrEmpty(rawData.H3))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H3.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.3f;
			resultList.Add(newSpawnData);
		}

		if (!string.IsNullOrEmpty(rawData.H4))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H4.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.4f;
			resultList.Add(newSpawnData);
		}
		
		if (!string.IsNullOrEmpty(rawData.H5))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H5.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.5f;
			resultList.Add(newSpawnData);
		}
		
		if (!string.IsNullOrEmpty(rawData.H6))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H6.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.6f;
			resultList.Add(newSpawnData);
		}
		
		if (!string.IsNullOrEmpty(rawData.H7))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H7.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.7f;
			resultList.Add(newSpawnData);
		}
		
		if (!string.IsNullOrEmpty(rawData.H8))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H8.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.8f;
			resultList.Add(newSpawnData);
		}
		
		if (!string.IsNullOrEmpty(rawData.H9))
		{
			newSpawnData = new FoodpackSubPatternSpawnData();
			newSpawnData.foodNameList = new List<string>(rawData.H9.Split(_heightFoodDelimiterChar));
			newSpawnData.startHeight = 0.9f;
			resultList.Add(newSpawnData);
		}

		return resultList;
	}

	/// <summary>
	/// Dumps the dictionary content.
	/// </summary>
	public void DumpDictContent()
	{
		if (patternDict == null || patternDict.Count == 0)
		{
			Debug.Log("Empty sub-pattern dictionary!");
			return;
		}

		foreach(KeyValuePair<string, List<FoodpackSubPatternElement>> kvp in patternDict)
		{
			Debug.Log ("Pattern: " + kvp.Key + "; count = " + kvp.Value.Count);
			for (int i=0; i < kvp.Value.Count; ++i)
			{
				Debug.Log("#" + i + " with delay (" + kvp.Value[i].beforeDelayUnit + ", " 
				          + kvp.Value[i].afterDelayUnit + ")");
				for(int j=0; j < kvp.Value[i].spawnList.Count; j++)
				{
					Debug.Log("\tHeight: " + kvp.Value[i].spawnList[j].startHeight);
					for(int k=0; k < kvp.Value[i].spawnList[j].foodNameList.Count; k++)
					{
						Debug.Log("\t\tFood: " + kvp.Value[i].spawnList[j].foodNameList[k]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns all food ids of a pattern in row and height order, with duplicates kept. Returns
	/// null for an unknown pattern.
	/// </summary>
	public List<string> GetPatternFoodIDs(string pattern)
	{
		List<string> resultList = new List<string> ();
		if (!patternDict.ContainsKey (pattern))
		{
			Debug.LogError ("GetPatternFoodIDs failed: unknown patteren " + pattern);
			return null;
		}

		for(int i = 0; i < patternDict[pattern].Count; ++i)
		{
			for(int j=0; j < patternDict[pattern][i].spawnList.Count; ++j)
			{
				resultList.AddRange(patternDict[pattern][i].spawnList[j].foodNameList);
			}
		}

		return resultList;
	}

}

/// <summary>
/// One non-empty row: its spawns plus the number of empty rows before and after it.
/// </summary>
[System.Serializable]
public class FoodpackSubPatternElement
{
	public List<FoodpackSubPatternSpawnData> spawnList;
	public float beforeDelayUnit;
	public float afterDelayUnit;
}

[System.Serializable]
public class FoodpackSubPatternSpawnData
{
	public List<string> foodNameList;
	public float startHeight;
}
