using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the food of the current food pack and pattern through FeedController.
/// A progression row (the level's, or a special one) picks a pattern by dice. Each sheet row of the
/// pattern takes one spawn unit of SpawnRate ± SpawnRateVar seconds, so an element first waits its
/// beforeDelayUnit units, spawns every food of each height, and takes its own unit; after the last
/// element the afterDelayUnit units pass before the next pattern. Special1 and Special2 come on their
/// own timers of SpecialNSpawn ± SpecialNSpawnVar seconds at a random height. A fetched food pack
/// replaces all of this with its own foods until the level's pack is fetched again.
/// </summary>
public class FeedSpawnController : MonoBehaviour
{
	/// <summary>
	/// A pattern's cell may name the row's basic food or bomb instead of a food id; a row without one
	/// spawns nothing there.
	/// </summary>
	public const string BASIC_FOOD_CELL = "BasicFood";
	public const string BOMB_CELL = "Bomb";

	public delegate void OnFoodPackFetch();
	public OnFoodPackFetch onFoodPackFetch;

	public bool isRunning;

	public FoodpackPatternProgressionData currentPatternData;

	public string currentSubpatternName;

	private static FeedSpawnController _instance = null;
	public static FeedSpawnController Instance
	{
		get
		{
			return _instance;
		}
	}

	private FeedPackData _fetchedFeedPack;
	private bool _isSpecialPattern;
	private bool _isPaused;

	private List<FoodpackSubPatternElement> _subpattern;
	private int _elementIndex;
	private bool _isBeforeDelayDone;
	private float _timeToNextStep;

	private float _timeToSpecial1;
	private float _timeToSpecial2;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Update()
	{
		if (!isRunning || _isPaused)
		{
			return;
		}

		_timeToNextStep -= Time.deltaTime;

		if (_fetchedFeedPack != null)
		{
			if (_timeToNextStep <= 0)
			{
				SpawnFromFeedPack();
			}
			return;
		}

		if (currentPatternData == null)
		{
			return;
		}

		_timeToSpecial1 = UpdateSpecial(_timeToSpecial1, currentPatternData.Special1, currentPatternData.Special1Spawn, currentPatternData.Special1SpawnVar);
		_timeToSpecial2 = UpdateSpecial(_timeToSpecial2, currentPatternData.Special2, currentPatternData.Special2Spawn, currentPatternData.Special2SpawnVar);

		if (_timeToNextStep <= 0)
		{
			Step();
		}
	}

	#region Fetch
	/// <summary>
	/// Back to the level's spawning: a fetched pack ends, and the level's pattern starts unless a
	/// special pattern still runs.
	/// </summary>
	public void FetchCurrentLevelFeedPack()
	{
		_fetchedFeedPack = null;
		isRunning = true;

		if (!_isSpecialPattern)
		{
			FetchCurrentLevelPattern();
		}

		if (onFoodPackFetch != null)
		{
			onFoodPackFetch();
		}
	}

	/// <summary>
	/// The pack's foods, picked by rarityRate, replace the patterns until FetchCurrentLevelFeedPack.
	/// </summary>
	public void FetchFeedPack(FeedPackData data)
	{
		Debug.Log("FetchFeedPack: " + data.id);
		_fetchedFeedPack = data;
		_timeToNextStep = 0;
		isRunning = true;

		if (onFoodPackFetch != null)
		{
			onFoodPackFetch();
		}
	}

	/// <summary>
	/// A bought pack becomes the player's pack, with its eaten counts, and the level's spawning starts
	/// over.
	/// </summary>
	public void ResetFeedPack(FeedPackData data)
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID = data.id;
		HeadController.Instance.ResetFeedGroupEatenCount();

		FetchCurrentLevelFeedPack();
	}

	/// <summary>
	/// The special row replaces the level's until FetchCurrentLevelPattern; an unknown id keeps the
	/// current one.
	/// </summary>
	public void FetchSpecialPattern(string patternName)
	{
		FoodpackPatternProgressionData data = GameDataCenter.Instance.FoodPackLevelPattern.GetSpecialProgressionData(patternName);
		if (data == null)
		{
			return;
		}

		_isSpecialPattern = true;
		currentPatternData = data;
		RestartPattern();
	}

	public void FetchCurrentLevelPattern()
	{
		_isSpecialPattern = false;
		currentPatternData = GameDataCenter.Instance.FoodPackLevelPattern.GetLevelProgressionPattern(BodyController.Instance.bodyCount);
		RestartPattern();
	}

	public void Pause()
	{
		_isPaused = true;
	}

	public void Resume()
	{
		_isPaused = false;
	}
	#endregion

	#region Pattern
	/// <summary>
	/// The next Update picks a pattern from currentPatternData and spawns its first element.
	/// </summary>
	private void RestartPattern()
	{
		_subpattern = null;
		_elementIndex = 0;
		_isBeforeDelayDone = false;
		_timeToNextStep = 0;

		if (currentPatternData != null)
		{
			_timeToSpecial1 = currentPatternData.Special1Spawn + Random.Range(-currentPatternData.Special1SpawnVar, currentPatternData.Special1SpawnVar);
			_timeToSpecial2 = currentPatternData.Special2Spawn + Random.Range(-currentPatternData.Special2SpawnVar, currentPatternData.Special2SpawnVar);
		}
	}

	/// <summary>
	/// One step of the pattern: its before delay, or its next element.
	/// </summary>
	private void Step()
	{
		if (_subpattern == null || _elementIndex >= _subpattern.Count)
		{
			if (!StartNextPattern())
			{
				_timeToNextStep += SpawnUnit();
				return;
			}
		}

		FoodpackSubPatternElement element = _subpattern[_elementIndex];

		if (!_isBeforeDelayDone)
		{
			_isBeforeDelayDone = true;
			if (element.beforeDelayUnit > 0)
			{
				_timeToNextStep += element.beforeDelayUnit * SpawnUnit();
				return;
			}
		}

		Debug.Log("Spawn: " + currentSubpatternName + " #" + _elementIndex + " @" + Time.time);
		for (int i = 0; i < element.spawnList.Count; i++)
		{
			for (int j = 0; j < element.spawnList[i].foodNameList.Count; j++)
			{
				Spawn(element.spawnList[i].foodNameList[j], element.spawnList[i].startHeight);
			}
		}

		_elementIndex++;
		_isBeforeDelayDone = false;

		float units = 1;
		if (_elementIndex >= _subpattern.Count)
		{
			units += element.afterDelayUnit;
		}
		_timeToNextStep += units * SpawnUnit();
	}

	/// <summary>
	/// The level's row is read again for each pattern, so the spawning follows the body's growth.
	/// </summary>
	private bool StartNextPattern()
	{
		if (!_isSpecialPattern)
		{
			currentPatternData = GameDataCenter.Instance.FoodPackLevelPattern.GetLevelProgressionPattern(BodyController.Instance.bodyCount);
		}

		_subpattern = null;
		_elementIndex = 0;
		_isBeforeDelayDone = false;

		if (currentPatternData == null)
		{
			return false;
		}

		currentSubpatternName = currentPatternData.GetPatternByDice();
		if (!GameDataCenter.Instance.FoodPackLevelPattern.data.patternDict.TryGetValue(currentSubpatternName, out _subpattern))
		{
			Debug.LogError("Unknown food pattern: " + currentSubpatternName);
			return false;
		}

		Debug.Log("Food pattern: " + currentPatternData.FoodPack + "/" + currentSubpatternName);
		return _subpattern.Count > 0;
	}

	private float SpawnUnit()
	{
		return currentPatternData.SpawnRate + Random.Range(-currentPatternData.SpawnRateVar, currentPatternData.SpawnRateVar);
	}

	private float UpdateSpecial(float timeLeft, string foodID, float spawn, float spawnVar)
	{
		if (string.IsNullOrEmpty(foodID) || spawn <= 0)
		{
			return timeLeft;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft > 0)
		{
			return timeLeft;
		}

		Spawn(foodID, -1f);
		return spawn + Random.Range(-spawnVar, spawnVar);
	}
	#endregion

	#region Spawn
	/// <summary>
	/// A height of 0 or less is a random one within the food's own band.
	/// </summary>
	private bool Spawn(string foodID, float height)
	{
		foodID = foodID.Trim();
		if (foodID == BASIC_FOOD_CELL)
		{
			foodID = currentPatternData.BasicFood;
		}
		else if (foodID == BOMB_CELL)
		{
			foodID = currentPatternData.Bomb;
		}

		if (string.IsNullOrEmpty(foodID))
		{
			return false;
		}

		FeedData feed = GameDataCenter.Instance.FeedData.GetFeedDataByID(foodID);
		if (feed == null)
		{
			Debug.LogError("Spawn failed, unknown food: " + foodID);
			return false;
		}

		return FeedController.Instance.GenerateFly(feed, height);
	}

	/// <summary>
	/// One food of the pack, weighted by rarityRate (Fly 100 and Bomb 20: a bomb one time in six),
	/// then the food's own spawnInterval ± spawnVariation to the next.
	/// </summary>
	private void SpawnFromFeedPack()
	{
		List<FeedData> feeds = new List<FeedData>();
		int sum = 0;
		for (int i = 0; i < _fetchedFeedPack.feedDataIDList.Count; i++)
		{
			FeedData feed = GameDataCenter.Instance.FeedData.GetFeedDataByID(_fetchedFeedPack.feedDataIDList[i]);
			if (feed != null && feed.rarityRate > 0)
			{
				feeds.Add(feed);
				sum += feed.rarityRate;
			}
		}

		if (feeds.Count == 0)
		{
			Debug.LogError("Food pack without food: " + _fetchedFeedPack.id);
			_fetchedFeedPack = null;
			return;
		}

		int dice = Random.Range(0, sum);
		FeedData picked = feeds[feeds.Count - 1];
		for (int i = 0; i < feeds.Count; i++)
		{
			if (dice < feeds[i].rarityRate)
			{
				picked = feeds[i];
				break;
			}
			dice -= feeds[i].rarityRate;
		}

		FeedController.Instance.GenerateFly(picked);
		_timeToNextStep = picked.staticData.SpawnInterval + Random.Range(-picked.staticData.SpawnVariation, picked.staticData.SpawnVariation);
	}
	#endregion
}
