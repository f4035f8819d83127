/*
 * Singleton that holds the current mold stage and its `MoldData`. Setting `moldStage` cancels
 * pending `Invoke` calls and looks up the stage's data. Pausing also cancels pending invokes.
 */
using UnityEngine;

public class MoldController : MonoBehaviour , IPauseable
{
	static MoldController _instance = null;

	public static MoldController Instance
	{
		get
		{
			return _instance;
		}
	}

	int _moldStage;

	public MoldData currentMoldData;

	public int moldStage 
	{
		get
		{
			return _moldStage;
		}
		set
		{
			SetMoldStage(value);
		}
	}

	float _pausetimeStamp;
	float _timeToNextTick;
	float _lastTickTime;

	/// <summary>
	/// Stages count from 1: stage n reads `dataList[n - 1]`. Setting the current stage again does
	/// nothing, so its data is not reloaded.
	/// </summary>
	void SetMoldStage(int newStage)
	{
		if(newStage == _moldStage)
		{
			return;
		}

		
		CancelInvoke();
		_moldStage = newStage;
		currentMoldData = GameDataCenter.Instance.MoldData.dataList[_moldStage - 1];
	}

	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}

	void Start () {
	
	}

		
	public void Pause()
	{
		CancelInvoke();
	}
	

	public void Resume(float pauseDuration)
	{
	}
	
	
}
