/*
 * Ticking isPlayTween in the inspector calls ShowClock once on the sibling BodyCDStatus, which
 * slides the clock in only when no slot is empty.
 */
using UnityEngine;

public class BodyCDStatusTest : MonoBehaviour {

	private BodyCDStatus _controller;
	
	public bool isPlayTween = false;
	
	void Awake() {
		
		_controller = this.gameObject.GetComponent< BodyCDStatus >();
		
	}
	
	void Update() {
		
		if (isPlayTween) {

			isPlayTween = false;
			
			_controller.ShowClock();
		}
	}
}
