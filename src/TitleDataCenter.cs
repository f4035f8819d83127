/*
 * Turns a collection count into a localized title name by finding the last rank whose threshold
 * the count reaches.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleDataCenter : MonoBehaviour {
	
	public List<TitleData> titleDataList = new List<TitleData>();
	
	public string GetTitleStringFromCollectionNumber(int collectionNumber)
	{
		string titleString = string.Empty;
		
		// Scans from the end and returns at the first threshold met, so ranks are expected in
		// ascending order. For example, thresholds 0, 10 and 30 with a count of 15 stop at i = 1
		// and return Title_2; a count below every threshold returns the empty string.
		for (int i = titleDataList.Count - 1; i >= 0; i--)
		{
			if (collectionNumber >= titleDataList[i].TotalCollection)
			{
				return LocalizationManager.Instance.GetText("Title_" + ( i + 1 ).ToString());
			}
		}
		
		return titleString;
	}
}
