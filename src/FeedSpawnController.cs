using UnityEngine;

/// <summary>
/// Spawns the food of the current food pack and pattern through FeedController.
/// </summary>
public class FeedSpawnController : MonoBehaviour
{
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

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public void FetchCurrentLevelFeedPack()
	{
		isRunning = true;
	}

	public void FetchFeedPack(FeedPackData data)
	{
	}

	public void ResetFeedPack(FeedPackData data)
	{
	}

	public void FetchSpecialPattern(string patternName)
	{
	}

	public void FetchCurrentLevelPattern()
	{
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}
}
