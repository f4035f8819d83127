/*
 * Runs the revive panel that appears after a bomb hit. The current level's `Revive` value picks
 * the offer: "Free" revives at once, "IAP" starts a purchase and "AD" plays a video. The purchase
 * and video callbacks continue only while a decision is pending in the save data. `PlayReviveSFX`
 * clears that flag and saves, then plays the bucket effect and calls `Revive` after the animation
 * length. `CancelRevive` clears the flag as well and scrolls the camera for the bomb outcome.
 */
using UnityEngine;

public class ReviveController : MonoBehaviour {

	/// <summary>
	/// Delay in seconds before `Revive` runs; it should match the length of the bucket animation.
	/// </summary>
	static float REVIVE_ANIMATION_LENGTH = 1f;
	static ReviveController _instance;

	public static ReviveController Instance
	{
		get
		{
			return _instance;
		}
	}

	GameObject _root;

	public GameObject reviveSFX;

	public UILabel _conditionLabel;
	public UILabel bribelixNameLabel;

	public UILabel loseLengthLabel;

	bool _isBetterFoodHintEnabled;

	bool _OKToRefresh;

	bool _needInternet;

	int _damage;

	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}

		// `Show` and `Hide` toggle only this child, which stays inactive while the component keeps
		// listening for purchases.
		_root = transform.FindChild("Root").gameObject;

	}

	// Use this for initialization
	void Start () 
	{
		IAPManager.Instance.onPurchaseCompleted += OnIAPCompleted;
		IAPManager.Instance.onPurchaseCanceledOrFailed += OnIAPCancelOrFailed;
	}

	/// <summary>
	/// Purchases of other product types are ignored. The pending-decision check stops a late or
	/// repeated completion from reviving after the choice was already settled.
	/// </summary>
	public void OnIAPCompleted(GooglePurchase purchase)
	{
		if(IAPManager.Instance.GetProductType(purchase.productId) != IAPManager.EProductType.REVIVE)
		{
			return;
		}

		if(string.IsNullOrEmpty(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam))
			return;

		Debug.Log("OnIAPCompleted: success!");

		PlayReviveSFX();
	}

	public void OnIAPCancelOrFailed()
	{
		
	}

	
	
	/// <summary>
	/// Unsubscribes first so each video triggers this handler once, even when the video fails.
	/// </summary>
	public void OnVideoADCompleted(bool isSuccessed)
	{
		ADController.Instance.onVideoCompleted -= OnVideoADCompleted;

		Debug.Log("OnVideoADCompleted: revive");				
		if(isSuccessed == false)
			return;

		if(string.IsNullOrEmpty(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam))
			return;
		
		Debug.Log("OnVideoADCompleted: success!");
				
		PlayReviveSFX();
	}

	/// <summary>
	/// Stores the damage for a possible re-show and hides the better-food hint while the panel is
	/// open, remembering its state for `Hide`. The level row is indexed by `bodyCount`, so the
	/// level table must contain at least `bodyCount + 1` entries.
	/// </summary>
	public void Show(int damage)
	{
		_damage = damage;

		_isBetterFoodHintEnabled = HeadHint.Instance.isHintEnabled(HeadHint.EHintType.NEED_NEW_FOOD);
		
		HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD,  false);
		
		_root.SetActive(true);
		
		Debug.Log("CurrentRevive function: " + GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[BodyController.Instance.bodyCount].Revive + "@" + BodyController.Instance.bodyCount);
		bribelixNameLabel.text = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.Name;
		// Replaces "%d" in the localized text with the damage, then appends the length unit.
		loseLengthLabel.text = LocalizationManager.Instance.GetText("Revive_loseLength").Replace("%d", "" + damage) + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure + "!";

		_needInternet = false;
		
		switch(GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[BodyController.Instance.bodyCount].Revive)
		{
		case "Free":
			_conditionLabel.text = LocalizationManager.Instance.GetText("Revive_Free"); 
			break;
		case "IAP":
			
			// When no store price is cached yet, it asks for product data and shows the text
			// without a price.
			if(IAPManager.Instance.productPriceStringDict.ContainsKey("com.solvovik.earthwormalchemy01.revivenow"))
			{
				_conditionLabel.text = LocalizationManager.Instance.GetText("Revive_IAP") + " "  + IAPManager.Instance.productPriceStringDict["com.solvovik.earthwormalchemy01.revivenow"];
			}
			else
			{
				IAPManager.Instance.RequestProductData();
				_conditionLabel.text = LocalizationManager.Instance.GetText("Revive_IAP");
			}
			
			// Both paid options need a connection, which `ConfirmRevive` checks before starting.
			_needInternet = true;
			break;
		case "AD":
			_conditionLabel.text = LocalizationManager.Instance.GetText("Revive_AD");
			_needInternet = true;
			break;
		}
	
	}
	
	public void Hide()
	{
		HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD,  _isBetterFoodHintEnabled);

		_root.SetActive(false);
	}
	
	/// <summary>
	/// When offline, it re-shows the panel with the saved damage and reports the missing connection
	/// without starting anything. Otherwise it starts the matching revive path and logs a "Yes"
	/// event, where the Free event also covers unknown values.
	/// </summary>
	public void ConfirmRevive()
	{
		if(_needInternet && !ADController.Instance.isInternetAvailable())
		{
			Show(_damage);
			
			MessageBoxSetting settings = new MessageBoxSetting();
			settings.message = LocalizationManager.Instance.GetText("Shop_NoConnection");
			MessageBox.Instance.Show(settings);	
			
			return;
		}

		FlurryController.EEventTiming timing = FlurryController.EEventTiming.Playfield_WaterBucket_Free_Yes;

		string bribelixRevive = GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[BodyController.Instance.bodyCount].Revive;

		switch(bribelixRevive)
		{
		case "Free":
			PlayReviveSFX();
			break;
		case "IAP":
			timing = FlurryController.EEventTiming.Playfield_WaterBucket_iAP_Yes;
			IAPManager.Instance.TryToBuyIAP("com.solvovik.earthwormalchemy01.revivenow");
			break;
		case "AD":
			timing = FlurryController.EEventTiming.Playfield_WaterBucket_Ad_Yes;
			// The handler removes itself on completion, so every confirm adds exactly one
			// subscription.
			ADController.Instance.onVideoCompleted += OnVideoADCompleted;
			ADController.Instance.ShowVideo();
			break;
		default:
			PlayReviveSFX();
			break;
		}

		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount+1).ToString();
		FlurryController.Instance.logEventWithParameters(timing.ToString(), FlurryController.Instance.paramDict, false);

	}

	
	/// <summary>
	/// Clears the pending decision and saves before the effect, so that a second callback arriving
	/// later finds nothing to act on.
	/// </summary>
	public void PlayReviveSFX()
	{
		AudioManager.Instance.Play(AudioManager.ESFXType.Bucket, false);
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam = string.Empty;
		SaveDataCenter.Instance.Save();
		
		reviveSFX.SetActive(true);
		
		Hide();
		HeadHint.Instance.EnableHint(HeadHint.EHintType.DIALOGUE, false);
		
		reviveSFX.GetComponent<Animator>().enabled = true;
		// Called by name, so renaming `Revive` breaks the delayed call without a compile error.
		Invoke("Revive", REVIVE_ANIMATION_LENGTH);
	}
	
	public void Revive()
	{
		reviveSFX.GetComponent<Animator>().enabled = false;
		reviveSFX.SetActive(false);
		
		HeadController.Instance.EndBombBribelixAnimation();
		
		
		FoodFunctionController.Instance.OnRevive();
	}
	
	/// <summary>
	/// Logs the matching "No" event, with Free and unknown values using the Free event. It then
	/// clears the pending decision, saves, and lets the food controller continue the bomb sequence.
	/// </summary>
	public void CancelRevive()
	{
		ADController.Instance.RestoreSoundStatus();

		FlurryController.EEventTiming timing = FlurryController.EEventTiming.Playfield_WaterBucket_Free_No;
		
		string bribelixRevive = GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[BodyController.Instance.bodyCount].Revive;
		
		switch(bribelixRevive)
		{
		case "Free":
			break;
		case "IAP":
			timing = FlurryController.EEventTiming.Playfield_WaterBucket_iAP_No;
			break;
		case "AD":
			timing = FlurryController.EEventTiming.Playfield_WaterBucket_Ad_No;
			break;
		}

		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount+1).ToString();
		FlurryController.Instance.logEventWithParameters(timing.ToString(), FlurryController.Instance.paramDict, false);

		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam = string.Empty;
		SaveDataCenter.Instance.Save();
		
		Hide();
		HeadHint.Instance.EnableHint(HeadHint.EHintType.DIALOGUE, false);
		FoodFunctionController.Instance.BombScrollCamera();
	}
}
