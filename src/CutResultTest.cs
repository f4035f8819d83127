/*
 * Ticking isPlayAnim in the Inspector calls PlayHeadTailTween on the CutResult once, then resets
 * the flag.
 */
using UnityEngine;

public class CutResultTest : MonoBehaviour 
{ 	
	private CutResult _controller;
	
	public bool isPlayAnim = false;

	private void Awake()
	{
		_controller = gameObject.GetComponent<CutResult>();
	}
	
	private void Update () 
	{
		if(isPlayAnim)
		{
			isPlayAnim = false;
			_controller.PlayHeadTailTween();
		}
	}
}
