/*
 * Holds per-level food progression rows and a static lookup returning the weight field of a row
 * for a given food kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodPackProgressionDataCenter : MonoBehaviour 
{
	public List<FoodPackProgressionData> dataList = new List<FoodPackProgressionData>();

	public static int GetFoodWeightByEnum(FoodPackProgressionData data, FoodPackProgressionData.EFoodType type)
	{
		// Null data logs and returns -1, while a kind with no field such as Max hits the default,
		// logs and returns 0, so callers can tell the two apart.
		if (data == null)
		{
			Debug.LogError("GetFoodWeightByEnum failed: data is null!");
			return -1;
		}
		
		switch(type)
		{
		case FoodPackProgressionData.EFoodType.FoodBodySpeedDown:
			return data.FoodBodySpeedDown;
			
		case FoodPackProgressionData.EFoodType.FoodBomb_1:
			return data.FoodBomb_1;
			
		case FoodPackProgressionData.EFoodType.FoodGrow_Small:
			return data.FoodGrow_Small;
			
		case FoodPackProgressionData.EFoodType.FoodGrow_Medium:
			return data.FoodGrow_Medium;
			
		case FoodPackProgressionData.EFoodType.FoodRegular_Large:
			return data.FoodRegular_Large;
			
		case FoodPackProgressionData.EFoodType.FoodRegular_Medium:
			return data.FoodRegular_Medium;
			
		case FoodPackProgressionData.EFoodType.FoodRegular_Small:
			return data.FoodRegular_Small;
			
		case FoodPackProgressionData.EFoodType.FoodVolumeUp:
			return data.FoodVolumeUp;
			
		default:
			Debug.LogError("Unknown food type: " + type);
			return 0;
		}
	}
	
}
