/*
 * Lets the mouth opening be set from the inspector or from animation through `targetHeadRatio`.
 * The value is pushed to the HeadController on the "HeadParts" object whenever it is set and again
 * every frame. While enabled, the component turns off touch pressing and then restores the
 * previous setting when disabled.
 */
using UnityEngine;

public class MouthRatioAnimator : MonoBehaviour {

	
	public float targetHeadRatio;
	
	[ExecuteInEditMode]
	public float MouthRatio
	{
		get
	     {
			return targetHeadRatio;
		 }
		set
		{
			  Debug.Log("ChangeMouthRatio: " + value);
			  targetHeadRatio = value;
			  _controller.ChangeMouthOpenRatio(value,true);
		}
	}
	
	HeadController _controller;
	
	void Start () {
	
		if(_controller == null)
		{
			// Finds the controller by object name; renaming "HeadParts" breaks this lookup.
			_controller = GameObject.Find("HeadParts").GetComponent<HeadController>();	
		}
	}

	[ExecuteInEditMode]
	void Update()
	{
		if(_controller == null)
		{
			_controller = GameObject.Find("HeadParts").GetComponent<HeadController>();	
		}
		
		// Reapplying every frame keeps the mouth at the target even when the property setter is
		// bypassed, as with animated fields.
		_controller.ChangeMouthOpenRatio(targetHeadRatio, true);
	}

	bool _canPressBeforeEnable;
	void OnEnable()
	{
		// Saves the current value so that disabling restores it rather than forcing it on.
		_canPressBeforeEnable = InputController.Instance.touchController.canPress;
		
		InputController.Instance.touchController.canPress = false;
	}
	
	void OnDisable()
	{
		InputController.Instance.touchController.canPress = _canPressBeforeEnable;
	}
}
