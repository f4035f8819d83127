/*
 * Counts a number onto a UILabel one digit at a time from the right. Each 0.5-second stage cycles
 * a digit in front of the digits already fixed, then fixes one more, until the whole number shows
 * and onAnimationEnd fires. SetNumber resets the state and starts the first stage.
 * AnimateNextNumber and AnimateNumber are scheduled by name through Invoke, so both must keep
 * their names.
 */
using UnityEngine;

public class AnimationNumberText : MonoBehaviour
{
	public delegate void OnAnimationEnd();
	public OnAnimationEnd onAnimationEnd;
	
	private const float DURATION_PER_NUMBER = 0.5f;
	private const float CHANGE_NUMBER_INTERVAL = 0.05f;
	
	private UILabel _label;
	
	private int _currentDigit = 0;
	private int _total = 0;
	
	private string _numberString = string.Empty;
	private string _fixedString = string.Empty;
	private int _fixedCount = -1;
	
	/// <summary>
	/// Exclusive upper bound for the cycling digit: 10 for inner places, or the leading digit's own
	/// value for the leftmost place.
	/// </summary>
	private int _currentDigitMax = 10;
	
	public bool isTest = false;
	public int testNumber = 10;
	
	void Awake()
	{
		_label = gameObject.GetComponent<UILabel>();
	}
	
	public void SetNumber(int targetNumber)
	{
		_total = targetNumber;
		
		// seperation
		_numberString = string.Empty + targetNumber;
		_fixedString = string.Empty;
		_fixedCount = -1;
		// A single digit is also the leading one: it cycles below its own value.
		_currentDigitMax = (_numberString.Length == 1) ? int.Parse(_numberString) : 10;
		_label.text = string.Empty;
		
		AnimateNextNumber();
	}
	
	private void AnimateNumber()
	{
		_label.text = string.Empty + _currentDigit + _fixedString;
		_currentDigit ++;
		if(_currentDigit >= _currentDigitMax)
		{
			_currentDigit = 0;
		}
	}
	
	private void AnimateNextNumber()
	{
		// Both timers are cleared first, so calling SetNumber in the middle of an animation does
		// not leave two cycles running.
		CancelInvoke("AnimateNumber");
		CancelInvoke("AnimateNextNumber");
		
		_fixedCount++;
		
		// Example for 472: the stages show x, then x2, then x72 with x below 4, and the fourth
		// call shows "472" about 1.5 seconds after the start.
		if(_fixedCount == _numberString.Length)
		{
			_label.text = _numberString;
			
			if(onAnimationEnd != null)
			{
				onAnimationEnd();
			}
			
			return;
		}
		
		if(_fixedCount != 0)
		{
			_fixedString = _numberString.Substring(_numberString.Length - _fixedCount, _fixedCount);
			
			if(_fixedCount == (_numberString.Length - 1))
			{
				_currentDigitMax = int.Parse(_total.ToString().Substring(0, 1));
			}
			else
			{
				_currentDigitMax = 10;
			}
			UnityEngine.Debug.Log("_currentDigitMax: " + _currentDigitMax);
		}
		
		InvokeRepeating("AnimateNumber", 0f, CHANGE_NUMBER_INTERVAL);
		Invoke("AnimateNextNumber", DURATION_PER_NUMBER);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isTest)
		{
			isTest = false;
			
			SetNumber(testNumber);
		}
	}
}
