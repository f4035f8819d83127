/*
 * Tracks how full the eating gauge is. Each food eaten raises currentEatingCount, and a repeating
 * UpdateGauge call lowers it by foodRecoveryAmount every foodRecoveryInterval seconds. Reaching
 * maxFoodCapacity sets the full flag here and on HeadController and fires onEatGaugeFull; dropping
 * below it clears both flags and fires onEatGaugeRecover. The sprite's fill shows the remaining
 * room. Pause stops the repeat and records the time to the next tick, and Resume either restarts
 * with the rest of that wait or applies every tick missed during the pause at once.
 */
using UnityEngine;
using Holoville.HOTween;

public class EatGauge : MonoBehaviour, IPauseable
{
	public delegate void OnEatGaugeFull();

	public delegate void OnEatGaugeRecover();

	private const float UI_TWEEN_DURATION = 0.2f;

	public OnEatGaugeFull onEatGaugeFull;

	public OnEatGaugeFull onEatGaugeRecover;

	public int currentEatingCount;

	public bool isGaugeFull;

	private UI2DSprite _gaugePic;

	private float _lastUpdateTime;	

	private float _pauseTime;

	private float _timeToNextUpdate;

	private void Awake()
	{
		BuildObjReference();
	}
	
	private void Start()
	{
		Initialize();
		RegisterDelegate();
		// Registering with PauseManager makes Pause and Resume run; OnDestroy removes the entry
		// again.
		PauseManager.Instance.targetList.Add(gameObject);
	}

	private void OnDestroy()
	{
		PauseManager.Instance.targetList.Remove(gameObject);
	}

	private void Initialize()
	{
		currentEatingCount = 0;
		isGaugeFull = false;
		RefreshUI();

		// The first tick runs at once; UpdateGauge is invoked by name, so renaming it stops
		// recovery.
		InvokeRepeating("UpdateGauge", 0, GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval);
	}
	
	private void BuildObjReference()
	{
		_gaugePic = transform.FindChild("Gauge").gameObject.GetComponent<UI2DSprite>();
	}
	
	private void RegisterDelegate()
	{	
		HeadController.Instance.onFoodEaten -= OnFoodEaten;
		// Removing before adding keeps the handler from being registered twice.
		HeadController.Instance.onFoodEaten += OnFoodEaten;
	}

	public void OnFoodEaten(GameObject food)
	{
		currentEatingCount++;

		// Every meal at or above capacity fires onEatGaugeFull again, not only the first.
		if(currentEatingCount >= GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity)
		{
			if(onEatGaugeFull != null)
			{
				onEatGaugeFull();
			}
			
			isGaugeFull = true;

			HeadController.Instance.IsEatGaugeFull = true;
		}

		RefreshUI();
	}

	public void RefreshUI()
	{
		// Fill is the free share of capacity, e.g. capacity 10 with 3 eaten gives 0.7.
		float targetPercent = (float)(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity - currentEatingCount) / GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity; 

		HOTween.To(_gaugePic, UI_TWEEN_DURATION, new TweenParms().Prop("fillAmount", targetPercent));
	}

	public void UpdateGauge()
	{
		// Every tick counts as the last update, an empty gauge's too, so the time to the next one
		// stays right.
		_lastUpdateTime = Time.realtimeSinceStartup;

		if(currentEatingCount == 0)
		{
			return;
		}

		currentEatingCount = currentEatingCount - GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryAmount;

		if(currentEatingCount < 0)
		{
			currentEatingCount = 0;
		}
		
		if(isGaugeFull && currentEatingCount < GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity)
		{
			isGaugeFull = false;
			
			HeadController.Instance.IsEatGaugeFull = false;
			
			if(onEatGaugeRecover != null)
			{
				onEatGaugeRecover();
			}
		}

		RefreshUI();
	}

	public void Pause()
	{
		_pauseTime = Time.realtimeSinceStartup;

		// Calculate time to next update
		_timeToNextUpdate = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval - (Time.realtimeSinceStartup - _lastUpdateTime);
		
		CancelInvoke("UpdateGauge");
	}
	
	public void Resume(float pauseDuration)
	{
		if(_timeToNextUpdate >= pauseDuration)
		{
			InvokeRepeating("UpdateGauge", _timeToNextUpdate - pauseDuration, GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval);
			return;
		}else
		{
			// Calculate the current recovery at once.
			int updateCount = Mathf.FloorToInt((pauseDuration - _timeToNextUpdate) / GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval);
			
			currentEatingCount = currentEatingCount - (1+updateCount) * GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryAmount;
			
			if(currentEatingCount <= 0)
			{
				currentEatingCount = 0;
			}
			
			if(isGaugeFull && currentEatingCount < GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity)
			{
				isGaugeFull = false;
				
				HeadController.Instance.IsEatGaugeFull = false;

				if(onEatGaugeRecover != null)
				{
					onEatGaugeRecover();
				}
			}
			
			// The fill is set at once here instead of through RefreshUI's tween.
			_gaugePic.fillAmount = (float) (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity - currentEatingCount) / GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxFoodCapacity;

			// The last missed tick counts as the last update; the next comes a whole interval after it.
			float sinceLastMissedTick = pauseDuration - _timeToNextUpdate - updateCount * GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval;
			_lastUpdateTime = Time.realtimeSinceStartup - sinceLastMissedTick;
			InvokeRepeating("UpdateGauge", GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval - sinceLastMissedTick, GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval);
		}
	}

	public float GetEatGaugeAllRecoverTime()
	{
		if(currentEatingCount == 0)
		{
			return 0f;
		}else
		{
			float timeToNextUpdate = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval - (Time.realtimeSinceStartup - _lastUpdateTime);

			// Example: interval 10, amount 2, count 5 and the last tick 3 seconds ago give 10 *
			// ceil(2.5) + 7 = 37 seconds.
			return GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryInterval * Mathf.CeilToInt((float) currentEatingCount / GameDataCenter.Instance.BribelixData.bribelixDynamic.data.foodRecoveryAmount) + timeToNextUpdate;
		}
	}
}
