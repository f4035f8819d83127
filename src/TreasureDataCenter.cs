/*
 * Keeps the first TreasureDataCenter as a static instance and indexes treasureDataList by id in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureDataCenter : MonoBehaviour {
	
	public List<TreasureData> treasureDataList = new List<TreasureData>();
	
	private Dictionary<string, TreasureData> _treasureDataDict = new Dictionary<string, TreasureData>();
	
	private static TreasureDataCenter _instance = null;
	public static TreasureDataCenter Instance {
		get {
			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake () {
		if (_instance == null)
		{
			_instance = this;
		}
		
		BuildDict();
	}
	
	private void BuildDict()
	{
		_treasureDataDict.Clear();
		for (int i = 0; i < treasureDataList.Count; i++)
		{
			// Entries with the same id overwrite each other, and the last one in the list wins.
			_treasureDataDict[treasureDataList[i].id] = treasureDataList[i];
		}
	}
}
