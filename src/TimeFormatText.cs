using UnityEngine;

/// <summary>
/// A countdown label beside a UILabel: shows seconds as time, and counts down by itself when
/// isAutoCountDown is set.
/// </summary>
public class TimeFormatText : MonoBehaviour
{
	private const float COUNT_DOWN_INTERVAL = 1.0f;

	public bool isAutoCountDown;

	private UILabel _label;
	private int _timeInSecond;

	void Awake()
	{
		_label = gameObject.GetComponent<UILabel>();
	}

	/// <summary>
	/// Shows the seconds as minutes and seconds, with the hours in front from an hour up, e.g. 75
	/// reads "01:15" and 3725 reads "1:02:05"; a negative time reads as zero.
	/// </summary>
	public void SetTimeInSecond(int seconds)
	{
		_timeInSecond = Mathf.Max(seconds, 0);
		
		int hours = _timeInSecond / 3600;
		int minutes = (_timeInSecond % 3600) / 60;
		
		if(hours > 0)
		{
			_label.text = hours + ":" + minutes.ToString("00") + ":" + (_timeInSecond % 60).ToString("00");
		}
		else
		{
			_label.text = minutes.ToString("00") + ":" + (_timeInSecond % 60).ToString("00");
		}
		
		// Restarted on each set, so the next tick comes a full second after it.
		CancelInvoke("CountDown");
		if(isAutoCountDown && _timeInSecond > 0)
		{
			InvokeRepeating("CountDown", COUNT_DOWN_INTERVAL, COUNT_DOWN_INTERVAL);
		}
	}

	public void Clear()
	{
		CancelInvoke("CountDown");
		_label.text = string.Empty;
	}

	private void CountDown()
	{
		SetTimeInSecond(_timeInSecond - 1);
	}
}
