/*
 * Indexes the inspector-filled environmentDataList by id into a private dictionary, built in Awake
 * and again by RefreshData, which then calls GroundController.Instance.SetGround; lookups return
 * null for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentDataCenter : MonoBehaviour {
	
	public List<EnvironmentData> environmentDataList = new List<EnvironmentData>();
	
	private Dictionary<string, EnvironmentData> _environmentDataDict = new Dictionary<string, EnvironmentData>();
	
	
	void Awake()
	{
		BuildDataDict();
	}
	
	public void RefreshData()
	{
		BuildDataDict();
		GroundController.Instance.SetGround();
	}
	
	public void BuildDataDict()
	{
		if (environmentDataList == null)
			return;
		
		_environmentDataDict.Clear();
		
		for(int i=0; i < environmentDataList.Count; i++)
		{
			// Entries sharing an id overwrite each other, so the later one in the list wins.
			_environmentDataDict[environmentDataList[i].id] = environmentDataList[i];
		}
	}
	
	
	public EnvironmentData GetEnvironmentDataWithID(string ID)
	{
		if(_environmentDataDict != null && _environmentDataDict.ContainsKey (ID))
		{
			return _environmentDataDict[ID];
		}
		else
		{
			return null;
		}
	}
	
}
