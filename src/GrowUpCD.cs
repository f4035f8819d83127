/*
 * Shows countdown labels for grow-up cooldowns. SetMaxCDSlot builds a line of slot labels into a
 * free pool. PushCD takes the first free label for an index and writes the seconds left. CheckCD,
 * repeating every CHECK_CD_INTERVAL, lowers each shown time until it reaches zero, then returns
 * the label to the pool. The remaining time lives only in the label's text, which CheckCD parses
 * on each tick.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowUpCD : MonoBehaviour 
{
	public const string SLOT_PREFAB_PATH 	= "GUI/";

	public const string DEFAULT_SLOT_TYPE	= "GrowUpSlot";

	public float SLOT_X_OFFSET	= 80f;

	public float SLOT_Y_OFFSET	= -20f;
	
	public float CHECK_CD_INTERVAL	= 0.5f;
	
	private List<UILabel> _availableCDLabelList = new List<UILabel>();
	
	private Dictionary<int, UILabel> _countingCDLabelDict = new Dictionary<int, UILabel>();

	private List<int> _expiredIndexList = new List<int>();

	private void Start()
	{
		
	}
	
	public void SetMaxCDSlot(int maxSlot)
	{
		for(int i=transform.childCount-1; i>=0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
		_availableCDLabelList.Clear();
		// Clearing the dictionary does not stop CheckCD; a repeat still running finds it empty on
		// its next tick and cancels itself.
		_countingCDLabelDict.Clear();

		// Create label in fixed line
		Vector3 lastPos = Vector3.zero;

		// The first slot is made before the loop, so even a maxSlot of 0 yields one slot; each
		// later one is offset from the last, e.g. the third sits at (160, -40) with the default
		// offsets.
		GameObject label = InstantiateSlot();
		_availableCDLabelList.Add(label.GetComponent<UILabel>());

		for(int i=1; i< maxSlot; i++)
		{
			label = InstantiateSlot();
			label.transform.localPosition = lastPos + new Vector3(SLOT_X_OFFSET, SLOT_Y_OFFSET, 0);

			lastPos = label.transform.localPosition;

			_availableCDLabelList.Add(label.GetComponent<UILabel>());
		}
	}

	public void AddMaxCDSlot(int number)
	{
		for(int i=0; i<number;i++)
		{
			// Added slots continue the line from the slot before them.
			GameObject label = InstantiateSlot();
			label.transform.localPosition = transform.GetChild(transform.childCount - 2).localPosition + new Vector3(SLOT_X_OFFSET, SLOT_Y_OFFSET, 0);
			
			_availableCDLabelList.Add(label.GetComponent<UILabel>());
		}
	}

	public void PushCD(int index, float CDTime)
	{
		// An index already counting gives its label back to the pool before it takes a new one.
		RemoveCD(index);
		
		if(_availableCDLabelList.Count == 0)
		{
			Debug.LogError("Try to push CD while no slot available!");
			return;
		}
		
		// CDTime is an end time on the realtimeSinceStartup clock: ending at 105.3 when the clock
		// reads 100 shows "5.3", then 4.8, 4.3 and so on each tick.
		float remainTime = CDTime - Time.realtimeSinceStartup;
		
		_availableCDLabelList[0].text = remainTime.ToString("0.0");
		
		_countingCDLabelDict[index] = _availableCDLabelList[0];
		
		_availableCDLabelList.RemoveAt(0);
		
		// Ticking starts with the first countdown and CheckCD cancels it at zero; a repeat that
		// RemoveCD left running is cancelled first, so only one repeat runs at a time.
		if(_countingCDLabelDict.Count == 1)
		{
			CancelInvoke("CheckCD");
			InvokeRepeating("CheckCD", 0f, CHECK_CD_INTERVAL);
		}
	}

	public void RemoveCD(int index)
	{
		if(_countingCDLabelDict.ContainsKey(index))
		{
			_countingCDLabelDict[index].text = "0";
			_availableCDLabelList.Add(_countingCDLabelDict[index]);
			_countingCDLabelDict.Remove(index);
		}
	}

	private void CheckCD()
	{
		float remainingTime = 0f;
		
		_expiredIndexList.Clear();

		foreach(KeyValuePair<int, UILabel> pair in _countingCDLabelDict)
		{
			remainingTime = float.Parse(pair.Value.text) - CHECK_CD_INTERVAL;
			
			if(remainingTime > 0f)
			{
				pair.Value.text = remainingTime.ToString("0.0");
			}else
			{
				pair.Value.text = "0";
				_expiredIndexList.Add(pair.Key);
				_availableCDLabelList.Add(pair.Value);
			}
		}
		
		// Expired keys are removed after the loop because changing a Dictionary while enumerating
		// it throws.
		for(int i=0; i< _expiredIndexList.Count; i++)
		{
			_countingCDLabelDict.Remove(_expiredIndexList[i]);
		}
		
		if(_countingCDLabelDict.Count == 0)
		{
			CancelInvoke("CheckCD");
		}
	}
	
	private GameObject InstantiateSlot()
	{
		GameObject go = Instantiate(Resources.Load(SLOT_PREFAB_PATH + DEFAULT_SLOT_TYPE)) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		return go;
	}
}
