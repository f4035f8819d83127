using UnityEngine;

/// <summary>
/// A countdown label beside a UILabel: shows seconds as time, and counts down by itself when
/// isAutoCountDown is set.
/// </summary>
public class TimeFormatText : MonoBehaviour
{
	public bool isAutoCountDown;

	public void SetTimeInSecond(int seconds)
	{
	}

	public void Clear()
	{
	}
}
