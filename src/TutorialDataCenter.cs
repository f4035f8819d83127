/*
 * Defines the serializable tutorial step records and builds them from raw string rows.
 * ProcessRawData turns each TutorialRawData into a TutorialRecord in the same order. Enum names
 * parse case-insensitively, CompleteCondition splits on commas into Key=Value pairs,
 * CompleteFunction splits into trimmed method names, and sprites load by project asset path.
 * TutorialController walks such a record list by index, so row order is step order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialRecord
{
	/// <summary>
	/// The click that finishes this step through TutorialController.OnProbedButtonClicked. It is
	/// NONE when the row leaves it blank.
	/// </summary>
	public TutorialController.ETutorialClickTiming doneOnClick = TutorialController.ETutorialClickTiming.NONE;
	public string UIPrefab;
	public TutorialController.ETutorialTriggerTiming triggerTiming;
	/// <summary>
	/// A key may end in &gt; or &lt;, which makes its value a numeric bound checked by
	/// TutorialController.Trigger.
	/// </summary>
	public List<TutorialCondition> completeCondition;
	/// <summary>
	/// Each name is run with Invoke on TutorialController, so it must name a method there.
	/// </summary>
	public List<string> completeFunction;
	public Sprite spriteContent;
	public TutorialGift gift;
}

[System.Serializable]
public class TutorialCondition
{
	public string Key;
	public string Value;
}

[System.Serializable]
public class TutorialGift
{
	/// <summary>
	/// None is declared second, so its value is 1 and the enum's default value is Gem. The field
	/// initializer below sets None explicitly.
	/// </summary>
	public enum EGiftType
	{
		Gem = 0,
		None
	}
	
	public EGiftType type = EGiftType.None;
	public string param = string.Empty;
}

[ExecuteInEditMode]
public class TutorialDataCenter : MonoBehaviour
{
	private const string spritePath = "Assets/Arts/UI/Tutorial/";
	public List<TutorialRawData> rawDataList;
	
	public List<TutorialRecord> tutorialList;

	public void ProcessRawData()
	{
		UnityEngine.Debug.Log("ProcessRawData of tutorial");
		// Without raw rows, the existing tutorialList is left as it is rather than cleared.
		if(rawDataList == null || rawDataList.Count == 0)
		{
			UnityEngine.Debug.LogError("ProcessRawData of tutorial failed!");
			return;
		}
		
		// The list is rebuilt from scratch, so records edited by hand in tutorialList are lost on
		// each run.
		tutorialList.Clear();
		
		char[] _separator = {','};
		
		for(int i = 0; i < rawDataList.Count; i++)
		{
			TutorialRecord _newRecord = new TutorialRecord();
			
			if(!string.IsNullOrEmpty(rawDataList[i].TriggerTiming))
			{
				try{
					// An unknown name is logged and leaves the field's default, GAME_START (value
					// 0), not AUTO.
					_newRecord.triggerTiming = (TutorialController.ETutorialTriggerTiming)System.Enum.Parse(typeof(TutorialController.ETutorialTriggerTiming), rawDataList[i].TriggerTiming, true);
				}catch(System.Exception)
				{
					UnityEngine.Debug.LogError("Unknown trigger timing of order #" + rawDataList[i].Order);
				}
			}
			else
			{
				_newRecord.triggerTiming = TutorialController.ETutorialTriggerTiming.AUTO;
			}
			
			_newRecord.completeCondition = new List<TutorialCondition>();
			if(!string.IsNullOrEmpty(rawDataList[i].CompleteCondition))
			{
				// Example: "Length>5,Area=Lab" gives the key "Length>" with value "5", and the key
				// "Area" with value "Lab". A part without = is logged and dropped while the rest
				// are kept, and neither keys nor values are trimmed.
				string[] _conditions = rawDataList[i].CompleteCondition.Split(_separator);
				for(int j = 0; j < _conditions.Length; j++)
				{
					if(!_conditions[j].Contains("="))
					{
						UnityEngine.Debug.LogError("Unknown complete condition of order #" + rawDataList[i].Order);
					}
					else
					{
						TutorialCondition _newCondition = new TutorialCondition();
						_newCondition.Key = _conditions[j].Substring(0, _conditions[j].IndexOf('='));
						_newCondition.Value = _conditions[j].Substring(_conditions[j].IndexOf('=') + 1);
						_newRecord.completeCondition.Add(_newCondition);
					}
				}
			}
			
			_newRecord.completeFunction = new List<string>();
			if(!string.IsNullOrEmpty(rawDataList[i].CompleteFunction))
			{
				string[] _functions = rawDataList[i].CompleteFunction.Split(_separator);
				for(int j = 0; j < _functions.Length; j++)
				{
					// Names are trimmed, so spaces after commas are allowed. An empty part becomes
					// an empty name.
					_newRecord.completeFunction.Add(_functions[j].Trim());
				}
			}
			
			if(!string.IsNullOrEmpty(rawDataList[i].DoneOnClick))
			{
				try{
					// On an unknown name, doneOnClick keeps its NONE initializer.
					_newRecord.doneOnClick = (TutorialController.ETutorialClickTiming)System.Enum.Parse(typeof(TutorialController.ETutorialClickTiming), rawDataList[i].DoneOnClick, true);
				}catch(System.Exception)
				{
					UnityEngine.Debug.LogError("Unknown done on click timing of order #" + rawDataList[i].Order);
				}
			}
			else
			{
				_newRecord.doneOnClick = TutorialController.ETutorialClickTiming.NONE;
			}
			
			_newRecord.gift = new TutorialGift();
			if(string.IsNullOrEmpty(rawDataList[i].GiftType))
			{
				_newRecord.gift.type = TutorialGift.EGiftType.None;
			}
			else
			{
				try{
					// If the type fails to parse, GiftParam is not copied and the type stays None
					// from its initializer.
					_newRecord.gift.type = (TutorialGift.EGiftType)System.Enum.Parse(typeof(TutorialGift.EGiftType), rawDataList[i].GiftType, true);
					_newRecord.gift.param = rawDataList[i].GiftParam;
				}catch(System.Exception)
				{
					UnityEngine.Debug.LogError("Unknown gift type of order #" + rawDataList[i].Order);
				}
			}
			
			_newRecord.UIPrefab = rawDataList[i].UIPrefab;
			
			if(!string.IsNullOrEmpty(rawDataList[i].Sprite))
			{
				// Loaded by project path under spritePath, so Sprite names a file relative to that
				// folder.
				_newRecord.spriteContent = Resources.LoadAssetAtPath(spritePath + rawDataList[i].Sprite, typeof(Sprite)) as Sprite;
			}
			
			tutorialList.Add(_newRecord);
		}
	}
}

[System.Serializable]
public class TutorialRawData
{
	/// <summary>
	/// Order appears only in error messages. The position in the list decides step order.
	/// </summary>
	public int Order;
	public string UIPrefab;
	public string TriggerTiming;
	public string CompleteCondition;
	public string CompleteFunction;
	public string DoneOnClick;
	public string GiftType;
	public string GiftParam;
	public string Sprite;
}
