/*
 * Owns the worm's static tuning, its dynamic save state and its level table. It resets the dynamic
 * state in `Awake` and subscribes to load completion in `Start`. `StartGame` shows the banner and
 * fetches the current level's feed pack, and it also resets progress first when starting a new
 * game.
 */
using UnityEngine;

public class BribelixDataCenter : MonoBehaviour 
{
	public BribelixData bribelixData;
	public BribelixDynamic bribelixDynamic;
	public BribelixLevelData bribelixLevel;
	
	/// <summary>
	/// Only the dynamic part is turned into JSON through Json.NET; static and level data are not
	/// included.
	/// </summary>
	public string Serialize()
	{
		return Newtonsoft.Json.JsonConvert.SerializeObject(bribelixDynamic);
	}

	void Awake()
	{
		// Gives the game default coins and gems before any save load can overwrite them.
		bribelixDynamic.StartNewGame();
	}
	
	void Start()
	{
		// Removing the handler first keeps it from being registered twice if `Start` runs again.
		SaveDataCenter.Instance.onLoadComplete -= OnLoadFinish;
		SaveDataCenter.Instance.onLoadComplete += OnLoadFinish;	
	}
	
	public void PrintDynamic()
	{
		Debug.Log("Dynamic: \n" + Serialize());
	}
	
	public void StartGame(bool isNewGame)
	{
		ADController.Instance.ShowBanner();

		if (isNewGame)
		{
			bribelixDynamic.StartNewGame();
			TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.GAME_START, null);
		}
		
		FeedSpawnController.Instance.FetchCurrentLevelFeedPack();		
	}
	
	/// <summary>
	/// Fires the same GAME_START tutorial trigger that a new game fires, so a loaded game also
	/// reaches it.
	/// </summary>
	public void OnLoadFinish()
	{
		Debug.Log("OnLoadFinish");
		
		TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.GAME_START, null);
	}
}
