/*
 * Wraps the saved `BribelixDynamicData` and raises change callbacks for coins and gems. Setting
 * `totalCoin` or `totalGem` through the properties notifies listeners. `StartNewGame` writes the
 * data directly, so it raises no callbacks, and `Refresh` can be called afterwards to push both
 * values. Because `StartNewGame` touches `MoldController.Instance` and
 * `PressMenuController.Instance`, those singletons must already exist when it runs.
 */
using UnityEngine;

[System.Serializable]
public class BribelixDynamic {

	public delegate void OnCoinChanged(int newCoin);
	public OnCoinChanged onCoinChanged;
	public delegate void OnGemChanged(int newGem);
	
	public OnGemChanged onGemChanged;

	public delegate void OnMoldStageChanged(int newStage);

	public OnMoldStageChanged onMoldStageChanged;
	public int DefaultCoin;
	public int DefaultGem = 25;
	
	public BribelixDynamicData data = new BribelixDynamicData();
	
	/// <summary>
	/// Resets only coins and gems; other progress fields in `data` keep their values.
	/// </summary>
	public void StartNewGame()
	{
		data.totalCoin = DefaultCoin;
		data.totalGem = DefaultGem;
		
		// Assigns through the property, so the controller reloads its mold data only when the
		// stage actually differs.
		MoldController.Instance.moldStage = data.currentMoldStage;
		PressMenuController.Instance.RefreshButtonHint();
	}
	
	/// <summary>
	/// Broadcasts the current totals without changing them, for listeners that joined after a
	/// direct data write.
	/// </summary>
	public void Refresh()
	{
		if(onCoinChanged != null)
		{
			onCoinChanged(data.totalCoin);
		}
		
		if(onGemChanged != null)
		{
			onGemChanged(data.totalGem);
		}
	}
	
	public int totalCoin 
	{
		get
		{
			return data.totalCoin;
		}
		set
		{
			data.totalCoin = value;
			
			if(onCoinChanged != null)
			{
				onCoinChanged(data.totalCoin);
			}
		}
	}
	
	public int totalGem 
	{
		get
		{
			return data.totalGem;
		}
		set
		{
			data.totalGem = value;
			
			
			if(onGemChanged != null)
			{
				onGemChanged(data.totalGem);
			}
		}
	}
}
