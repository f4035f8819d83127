/*
 * Counts a UILabel from its current integer text toward a new value, up or down, in fixed steps
 * every TickInterval while a TweenScale pulses the label. SetNumber computes the step and starts
 * SetNext repeating. SetNext writes the exact target once it reaches or passes it, reverses the
 * tween and schedules SetNumberFinished, which raises onSetFinished after the tween's duration.
 */
using UnityEngine;

public class BiDirectionAnimationNumber : MonoBehaviour
{
	public delegate void OnSetFinished();
	public OnSetFinished onSetFinished;
	
	private UILabel _label;
	private TweenScale _tweener;
	
	public bool isTest = false;
	public int testNumber = 0;
	
	private int _originalNumber;
	private int _targetNumber;
	
	private int _currentNumber = 0;
	
	private int NumberPerTick = -3;
	
	public float TickInterval = 0.05f;
	public float Duration = 1.5f;
	
	// Use this for initialization
	void Awake ()
	{
		_label = gameObject.GetComponent<UILabel>();
		_tweener = gameObject.GetComponent<TweenScale>();
		_tweener.enabled = false;
		this.transform.localScale = Vector3.one;
	}
	
	void Update()
	{
		if(isTest)
		{
			isTest = false;
			SetNumber(testNumber);
		}
	}
	
	public void SetNumber(int newNumber)
	{
		CancelInvoke("SetNext");
		CancelInvoke("SetNumberFinished");
		
		// prepare tweener for scaling
		this.transform.localScale = _tweener.from;
		_tweener.enabled = true;
		_tweener.ResetToBeginning();
		_tweener.PlayForward();
		
		// setuping data
		_originalNumber = int.Parse(_label.text);
		_currentNumber = _originalNumber;
		_targetNumber = newNumber;
		int difference = newNumber - _originalNumber;
		// Example: going from 0 to 100 with the defaults gives 30 ticks and a step of 3 (100/30
		// truncated). Any gap under 30 truncates to 0, and the check below turns that into a step
		// of 1 or -1.
		NumberPerTick = (int)((difference / (Duration / TickInterval)));
		if(NumberPerTick == 0)
		{
			if(difference >= 0)
			{
				NumberPerTick = 1;
			}
			else
			{
				NumberPerTick = -1;
			}
		}
		
		Debug.Log("SetNumber: " + newNumber + "; " + difference + "; " + NumberPerTick);
		InvokeRepeating("SetNext", 0f, TickInterval);
	}
	
	public void SetNext()
	{
		_currentNumber += NumberPerTick;
		
		// The test follows the step's sign, so passing the target also ends the count.
		if((NumberPerTick < 0 && _currentNumber <= _targetNumber) || (NumberPerTick > 0 && _currentNumber >= _targetNumber))
		{
			CancelInvoke("SetNext");
			
			this.transform.localScale = _tweener.to;
			_tweener.PlayReverse();
			
			_label.text = string.Empty + _targetNumber;
			
			// Waits one tween duration so the callback fires after the shrink-back finishes.
			Invoke("SetNumberFinished", _tweener.duration);
		}
		else
		{
			_label.text = string.Empty + _currentNumber;
		}
	}
	
	public void SetNumberFinished()
	{
		if(onSetFinished != null)
		{
			onSetFinished();
		}
	}
}
