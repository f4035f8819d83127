/*
 * Indexes soilDataList by id in Awake and answers lookups by ID, returning null for an unknown ID.
 * BuildSoilDataDict is public and clears the index before rebuilding it, so it can be called again
 * after the list changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoilDataCenter : MonoBehaviour {
	
	public List<SoilData> soilDataList = new List<SoilData>();
	private Dictionary<string, SoilData> _soilDataDict = new Dictionary<string, SoilData>();

	// Use this for initialization
	void Awake () {
		BuildSoilDataDict();
	}
	
	void Start () {
	}
	
	public void BuildSoilDataDict()
	{
		if (soilDataList == null)
			return ;
		
		_soilDataDict.Clear();
		for (int i = 0; i < soilDataList.Count; i++)
		{
			// Entries with the same id overwrite each other; the last one wins.
			_soilDataDict[soilDataList[i].id] = soilDataList[i];
		}
	}
	
	public SoilData GetSoilWithID(string ID)
	{
		// Dictionary.ContainsKey throws for a null key, so ID must not be null.
		if (_soilDataDict != null && _soilDataDict.ContainsKey(ID))
		{
			return _soilDataDict[ID];
		}
			
		return null;
	}
}
