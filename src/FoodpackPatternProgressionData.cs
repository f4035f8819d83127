/*
 * One level row of a food pack's progression: up to four named patterns with integer weights,
 * spawn rate settings and two special foods. GetValidPatternCount counts non-empty pattern slots
 * and on its first call caches the count, the parsed weights and their sum, which GetPatternByDice
 * uses for a weighted random pick.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FoodpackPatternProgressionData
{
	public string FoodPack = string.Empty;
	public int Level;
	public string BasicFood = string.Empty;
	public string Warning = string.Empty;
	public string Bomb = string.Empty;

	public string Pattern1;
	public string Pattern1Prob;
	public string Pattern2;
	public string Pattern2Prob;
	public string Pattern3;
	public string Pattern3Prob;
	public string Pattern4;
	public string Pattern4Prob;
	public float SpawnRate;
	public float SpeedMultiplier;
	public float SpawnRateVar;
	public string Special1;
	public float Special1Spawn;
	public float Special1SpawnVar;
	
	public string Special2;
	public float Special2Spawn;
	public float Special2SpawnVar;

	/// <summary>
	/// -1 marks the cache as unfilled; nothing shown resets it, so later changes to the Pattern
	/// fields are not seen.
	/// </summary>
	private int _patternCount = -1;
	private int _patternProbSum = -1;
	private List<int> _patternProbList = new List<int>();

	/// <summary>
	/// Count how many valid patterns were defined by data designer. (typically 1~4)
	/// </summary>
	/// <returns>The valid pattern count.</returns>
	public int GetValidPatternCount()
	{
		if (_patternCount >= 0)
		{
			return _patternCount;
		}

		int resultCount = 0;
		_patternProbSum = 0;
		_patternProbList.Clear();
		if(!string.IsNullOrEmpty(Pattern1))
		{
			resultCount++;
			// Weights must parse as integers, or int.Parse throws before the count is cached.
			_patternProbList.Add(int.Parse(Pattern1Prob));
			_patternProbSum += _patternProbList[_patternProbList.Count - 1];
		}
		
		if(!string.IsNullOrEmpty(Pattern2))
		{
			resultCount++;
			_patternProbList.Add(int.Parse(Pattern2Prob));
			_patternProbSum += _patternProbList[_patternProbList.Count - 1];
		}
		
		if(!string.IsNullOrEmpty(Pattern3))
		{
			resultCount++;
			_patternProbList.Add(int.Parse(Pattern3Prob));
			_patternProbSum += _patternProbList[_patternProbList.Count - 1];
		}
		
		if(!string.IsNullOrEmpty(Pattern4))
		{
			resultCount++;
			_patternProbList.Add(int.Parse(Pattern4Prob));
			_patternProbSum += _patternProbList[_patternProbList.Count - 1];
		}

		_patternCount = resultCount;
		return _patternCount;
	}

	/// <summary>
	/// Gets the pattern by index, index should be from 0 to 3 (GetValidPatternCount() - 1)
	/// </summary>
	/// <returns>The pattern by index.</returns>
	/// <param name="index">Index.</param>
	public string GetPatternByIndex(int index)
	{
		switch(index)
		{
		case 0:
			return Pattern1;

		case 1:
			return Pattern2;
			
		case 2:
			return Pattern3;
			
		case 3:
			return Pattern4;
			
		default:
			return string.Empty;
		}
	}

	public string GetPatternByDice()
	{
		int validPatternCount = GetValidPatternCount();
		if (validPatternCount == 0)
		{
			return string.Empty;
		}

		int upperBound = 0;
		// Integer Random.Range excludes the upper bound, so dice runs from 0 to sum - 1; with
		// weights 30 and 70, a dice of 29 returns Pattern1 and 30 returns Pattern2.
		int dice = UnityEngine.Random.Range(0, _patternProbSum);

		for(int i=0; i < validPatternCount; ++i)
		{
			upperBound += _patternProbList[i];
			if (dice < upperBound)
			{
				return GetPatternByIndex(i);
			}
		}

		// Reached, for example, when all weights are zero: Random.Range(0, 0) gives 0 and no bound
		// exceeds it.
		return string.Empty;
	}
}
