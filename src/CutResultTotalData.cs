/*
 * Carries one run's length and money totals with their new-record flags; Clear returns every field
 * to false or zero.
 */
using UnityEngine;

public class CutResultTotalData
{
	public bool isLengthNewRecord = false;
	
	public int length = 0;
	
	public bool isMoneyNewRecord = false;
	
	public int money = 0;

	public bool hasNewBody = false;
	
	public void Clear()
	{
		isLengthNewRecord = false;
		isMoneyNewRecord = false;
		hasNewBody = false;
		length = 0;
		money = 0;
	}
}
