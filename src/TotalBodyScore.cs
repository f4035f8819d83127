/*
 * Keeps the HUD coin and gem totals up to date and plays the coin effect when a body segment is
 * sold. RefreshMoney copies both totals from the shared player data whenever coins or gems change.
 * PlayTailBodyScore spawns one flying coin for every five coins of the segment's selling price and
 * raises the coin label as each coin lands. It credits the full price to the player data once the
 * longest coin animation has had time to end. The first instance to wake becomes Instance.
 */
using UnityEngine;

public class TotalBodyScore : MonoBehaviour {
	private static TotalBodyScore _instance;
	
	private string SCORE_HINT_PREFAB_PATH = "GUI/ScoreHintLabel";
	
	UILabel _coinScoreLabel = null;
	UILabel _gemScoreLabel = null;
	UILabel _lengthLabel = null;
	int _totalCoinScore = 0;
	int _totalGemScore = 0;
	
	GameObject _socialButtonPanel;
	
	[HideInInspector]
	public TweenPosition positionTweenUp;
	
	public MoneyRewardPanel crystalGainAnimationPanel;
	
	/// <summary>
	/// With this ratio, a price of 12 gives ceil(12 / 5) = 3 coins, and a price of 10 gives 2.
	/// </summary>
	public static float COIN_TO_EFFECT_RATIO = 5f; // coin amount needed to spawn one coin
	int _currentProfit = 0; // how much coin has been spawned, not real profit due to scale away of COIN_TO_EFFECT_RATIO
	int _moneyAtStart = 0;
	int _tailPriceGained = 0; // how much the tail gives to player, real profit
	
	int _totalHintCount = 0;
	
	public static TotalBodyScore Instance {
        get {
            return _instance;
        }
    }
    
    void Awake ()
    {
        if (_instance == null) {
            _instance = this;
        }
        
		BuildObjReference();
    }
	
	// Use this for initialization
	void Start () {
		RegisterBodyTailedDelegate();
		
		RefreshMoney(0);
	}
	
	void BuildObjReference ()
	{
		_coinScoreLabel = transform.FindChild("coinScoreLabel").gameObject.GetComponent<UILabel>();
		_gemScoreLabel = transform.FindChild("gemScoreLabel").gameObject.GetComponent<UILabel>();
		_socialButtonPanel = transform.FindChild("SocialButtonpanel").gameObject;
		_lengthLabel = transform.FindChild("LengthPanel").FindChild("Dish").FindChild("Label").gameObject.GetComponent<UILabel>();
		positionTweenUp = gameObject.GetComponent<TweenPosition>();
		positionTweenUp.enabled = false;
	}
	
	void RegisterBodyTailedDelegate ()
	{
		BodyController.Instance.onBodyTailed -= this.OnBodyTailed;
		BodyController.Instance.onBodyTailed += this.OnBodyTailed;
		BodyController.Instance.onBodyCut -= this.OnBodyCut;
		BodyController.Instance.onBodyCut += this.OnBodyCut;
		
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged -= RefreshMoney;
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged += RefreshMoney;
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onGemChanged -= RefreshMoney;
		GameDataCenter.Instance.BribelixData.bribelixDynamic.onGemChanged += RefreshMoney;
		
		crystalGainAnimationPanel.onCoinAnimationEnd -= OnCoinAnimationEnd;
		crystalGainAnimationPanel.onCoinAnimationEnd += OnCoinAnimationEnd;
	}
	
	/// <summary>
	/// The amount is ignored and both labels are read fresh, which lets one handler serve both the
	/// coin and the gem events.
	/// </summary>
	public void RefreshMoney (int amount)
	{
		_totalCoinScore = GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin;
		_totalGemScore = GameDataCenter.Instance.BribelixData.bribelixDynamic.totalGem;
		_coinScoreLabel.text = string.Empty + _totalCoinScore;
		_gemScoreLabel.text = string.Empty + _totalGemScore;
	}
	
	public void TweenIn ()
	{
		// Reversing returns the panel to the tween's start, and the social buttons show only while
		// the panel is in.
		positionTweenUp.PlayReverse();
		_socialButtonPanel.SetActive(true);
	}
	
	public void TweenOut ()
	{
		positionTweenUp.PlayForward();
		_socialButtonPanel.SetActive(false);
	}
	
	public void OnBodyTailed (GameObject newBodyObj)
	{
		
	}
	
	public void PlayTailBodyScore (GameObject newBodyObj)
	{
		// A sale still waiting for its credit is credited now, before this sale's price replaces it.
		if (IsInvoking("HideCoinAnimation")) {
			CancelInvoke("HideCoinAnimation");
			HideCoinAnimation();
		}
		_currentProfit = 0;
		// The label counts up from the last total RefreshMoney saw, not from the data's current
		// value.
		_moneyAtStart = _totalCoinScore;
		
		Body body = newBodyObj.GetComponent<Body>();
		_tailPriceGained = body.bodyData.sellingPrice;
		
		crystalGainAnimationPanel.PrepareCoinAnimation( Mathf.CeilToInt(_tailPriceGained /  COIN_TO_EFFECT_RATIO));
		crystalGainAnimationPanel.SetFlyNumber(_tailPriceGained);
		// The real credit waits until the coin animations can have finished, so the label climbs
		// coin by coin before the stored total rises.
		Invoke("HideCoinAnimation", crystalGainAnimationPanel.GetMaxCoinAnimationDuration());
	}
	
	public void OnNumberTweenFinished ()
	{
		crystalGainAnimationPanel.flyingNumber.gameObject.SetActive(false);
	}
	
	public void OnCoinAnimationEnd (string coinName)
	{
		_currentProfit++;
		// Adds 5 per landed coin, up to the price. Starting at 100 with a price of 12, three coins
		// show 105, 110 and 112, as 112 is credited.
		_coinScoreLabel.text = string.Empty + (_moneyAtStart + Mathf.Min(_currentProfit * COIN_TO_EFFECT_RATIO, _tailPriceGained)).ToString();
	}
	
	public void HideCoinAnimation ()
	{
		// Adds the whole sale price in one step, while the per-coin label updates only show
		// progress toward it.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += _tailPriceGained;
	}
	
	public void OnBodyCut (GameObject newBodyObj)
	{
		
	}
	
	public void OnShopItemBought (ShopItemData itemData, ShopController.EBuyResult result)
	{
	}
	
	public void OnFoodpackBought (FeedPackData packData, ShopController.EBuyResult result)
	{
	}
	
	public void OnTweenOver (string targetName)
	{
		_totalHintCount--;
	}
}
