/*
 * Serializable mold settings row that MoldDataCenter matches by value range.
 */
using System;

[Serializable]
public class MoldData {
	public int Index;
	public int MinMoldValue;
	public int MaxMoldValue;
	public int RottenTime;
	public int MinMoldStartTime;
	public int MaxMoldStartTime;
	public int KillMold;
}
