/*
 * Plain serializable save record for the worm's progress: currencies, length and money records,
 * current feed pack and environment, mold state, shop purchases and rentals, food regeneration
 * settings, social flags and speed factors. The initializers supply the values a fresh save starts
 * with.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BribelixDynamicData {

	public int totalCoin;
	
	public int totalGem;
	
	public int totalWormTokens;
	
	public int totalSuperball;
	
	/// <summary>
	/// The four record fields store the best cut and total length and money values.
	/// </summary>
	public int cutLengthRecord;
	
	public int cutMoneyRecord;
	
	public int totalMoneyRecord;
	
	public int totalLengthRecord;
	
	public string currentFeedPackID;

	public string currentEnvironmentID;

	public int eatenPoint;

	public int currentMoldStage;
	
	public int currentMoldValue;
	
	public string Name = string.Empty;
	public int maxGrowingBody = 10;
	
	public int maxBodyLength = 20;

	public List<string> boughtShopItemID = new List<string>();
	public List<string> newShopItemID = new List<string>();

	public List<string> newCollectionID = new List<string>();
	
	public List<string> equippedShopItemID = new List<string>();

	public List<string> rentingShopItemID = new List<string>();

	public List<float> rentingShopItemExpireTime = new List<float>();
	
	public string currentFoodPatternID = "FoodPack_Basic1";
	public int maxFoodCapacity = 10;
	public float foodRecoveryInterval = 10; // 10 sec
	public int foodRecoveryAmount = 1;
	

	public System.DateTime lastClickedADTime;
	public bool isFBLiked;
	public bool isTwitterFollowed;
	public bool isResearchLocked;
	public bool isCollectionLocked;
	
	public float currentHeadSpeedFactor = 1;
	public float currentFoodSpeedFactor = 1;

	/// <summary>
	/// When non-empty, a revive decision is pending. The revive callbacks ignore results while it
	/// is empty, and confirming or cancelling a revive clears it.
	/// </summary>
	public string isWaitingBombDecisionOfParam = string.Empty;
	public string isWaitingBombDecisionOfID = string.Empty;
}
