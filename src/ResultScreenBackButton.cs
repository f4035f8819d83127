/*
 * Back button for the result screen: releasing it runs whichever onPressed handler the screen has
 * set, or nothing when none is set.
 */
using UnityEngine;

public class ResultScreenBackButton : MonoBehaviour {
	public delegate void OnPressed ();
	public OnPressed onPressed;

	static ResultScreenBackButton _instance = null;
	public static ResultScreenBackButton Instance {
		get {
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null) _instance = this;
	}

	public void OnPress (bool isPressed)
	{
		if (!isPressed && onPressed != null) onPressed ();
	}
}
