/*
 * Maps a mold value to the first row whose inclusive Min/MaxMoldValue range contains it, or
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoldDataCenter : MonoBehaviour {
	public List<MoldData> dataList = new List<MoldData>();

	public MoldData GetMoldDataFromMoldValue(int moldValue) {
		if (dataList == null) {
			return null;
		}

		for (int i=0; i<dataList.Count; i++) {
			// Both bounds are inclusive and overlapping ranges resolve by list order, so 10
			// matches a 0–10 row listed before a 10–20 row.
			if (moldValue >= dataList[i].MinMoldValue && moldValue <= dataList[i].MaxMoldValue) {
				return dataList[i];
			}
		}

		return null;
	}
}
