/*
 * Builds a FoodpackPatternData from the inspector-set rawDataList when Start runs and keeps it in
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodpackPatternDataTest : MonoBehaviour 
{
	public FoodpackPatternData data;

	public List<FoodpackSubPatternDataRaw> rawDataList;
	// Use this for initialization
	void Start () 
	{
		this.data = new FoodpackPatternData (rawDataList);
	}
}
