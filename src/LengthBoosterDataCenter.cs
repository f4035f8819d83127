/*
 * Holds the serialized list of length boosters and an openLevel defaulting to 16. It exposes the
 * first Awake instance as a static singleton and returns the list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LengthBoosterDataCenter : MonoBehaviour {
	public List<LengthBoosterData> dataList;
	public int openLevel = 16;

	private static LengthBoosterDataCenter _instance;

	public static LengthBoosterDataCenter Instance {
		get { return _instance; }
	}
	// Use this for initialization
	void Awake () {
		if (_instance == null) {
			_instance = this;
		}
	}
	
	void Start () {
	}

	public List<LengthBoosterData> GetBoosterData() {
		return dataList;
	}
}
[System.Serializable]
public class LengthBoosterData {
	public int order;			//genetic order, starting from 1;
	public int length;
	public int price;
}
