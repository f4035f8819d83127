/*
 * Setting IsChangeGround in the inspector appends one piece, using the sprite named by groundName,
 * to the sibling GroundController, then clears the flag.
 */
using UnityEngine;

public class GroundControllerTest : MonoBehaviour {
	
	private GroundController _controller;
	
	public bool IsChangeGround = false;
	public string groundName = string.Empty;
	
	void Awake() {
		
		_controller = this.gameObject.GetComponent< GroundController >();
	
	}
	
	// Use this for initialization
	void Start () {



	}
	
	void Update() {
		
		if (IsChangeGround) {
			IsChangeGround = false;
			
			_controller.TailGround(groundName);		
		}
	}
}
