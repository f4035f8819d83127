/*
 * Scene singleton, set only by the first Awake, that runs a callback after a delay measured in
 * real time, so a zero Time.timeScale does not stall it.
 */
using UnityEngine;
using System.Collections;

public class BribelixUtilInstance : MonoBehaviour
{
	private static BribelixUtilInstance _instance = null;
	public static BribelixUtilInstance Instance
	{
		get{return _instance;}
	}
	
	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}
	
	public void TimeIndependentInvoke(System.Action act, float delay)
	{
		StartCoroutine(timeIndependentCoroutine(act, delay));
	}
	
	public IEnumerator timeIndependentCoroutine(System.Action act, float delay)
	{
		float startTime = Time.realtimeSinceStartup;
		// With a delay of zero or less, the loop never yields and act runs inside the
		// StartCoroutine call.
		while(Time.realtimeSinceStartup < (startTime + delay))
		{
			yield return null;
		}
		
		act();
	}
}
