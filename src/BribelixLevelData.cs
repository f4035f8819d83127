/*
 * Picks which body a given level grows, using the level table and up to two weighted mutation
 * bodies. A level past the end of the table reuses the last entry and asks the ground to extend.
 * Mutation rates are percentages, and the item dice bonus is added to each one.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

[System.Serializable]
public class BribelixLevelData 
{
	public List<LevelData> levelDataList;

	/// <summary>
	/// Returns null only if the chosen body id is unknown to `BodyDataCenter`.
	/// </summary>
	public BodyData GetBodyDataByLevel(int level)
	{
		BodyData body = null;
		LevelData data;

		if(level >= levelDataList.Count)
		{
			Debug.LogWarning("Max level reached");
			// Beyond the table every level behaves like the last defined one.
			data = levelDataList[levelDataList.Count - 1];
			GroundController.Instance.ExtendGround(levelDataList.Count - 1);
		}
		else
		{		
			data = levelDataList[level];
		}

		List<KeyValuePair<string, int>> mutationList = this.GetMutationList(data);

		if(mutationList.Count == 0)
		{
			body = GameDataCenter.Instance.BodyData.GetDataFromBodyID(data.Body);
		}
		else
		{
			// Reseeds Unity's global generator from the clock ticks truncated to int, which also
			// affects any other code drawing from `UnityEngine.Random`.
			UnityEngine.Random.seed = (int) DateTime.Now.Ticks;
			int randomValue = UnityEngine.Random.Range(0, 100);

			int totalSum = 0;

			int diceBonus = ItemEffectManager.Instance.dynamicData.mutationRateDicePlus;

			// Checks B before A, with each adding its rate plus the bonus. For example, with B=20,
			// A=10 and a bonus of 5, rolls 0–24 give B, rolls 25–39 give A and higher rolls give
			// the default body. A negative bonus can drive the sum below zero; after a miss it is
			// clamped to 0 so the next entry starts fresh.
			for (int i = mutationList.Count - 1; i >= 0; i--)
			{
				if (string.IsNullOrEmpty(mutationList[i].Key))
					continue;

				totalSum += mutationList[i].Value;

				if(diceBonus != 0)
				{
					totalSum += diceBonus;
				}

				if(randomValue < totalSum)
				{
					body = GameDataCenter.Instance.BodyData.GetDataFromBodyID(mutationList[i].Key);
					break;
				}
				else
				{
					if(totalSum < 0)
					{
						totalSum = 0;
					}
				}
			}

			if(body == null)
			{
				body = GameDataCenter.Instance.BodyData.GetDataFromBodyID(data.Body);
			}
		}
		
		return body;
	}

	/// <summary>
	/// Skips null body ids; empty ids still get added and are filtered out by the caller's loop.
	/// </summary>
	private List<KeyValuePair<string, int>> GetMutationList(LevelData data)
	{

		List<KeyValuePair<string, int>> mutationList = new List<KeyValuePair<string, int>>();
		
		if (data.MutationBodyA != null)
		{
			mutationList.Add(new KeyValuePair<string, int>(data.MutationBodyA, data.MutationRateA));
		}
		
		if (data.MutationBodyB != null)
		{
			mutationList.Add(new KeyValuePair<string, int>(data.MutationBodyB, data.MutationRateB));
		}

		return mutationList;
	}
}
