using UnityEngine;

/// <summary>
/// The play field's touch collider: presses go to the head, drags move the control camera.
/// </summary>
public class TouchDetect : MonoBehaviour
{
	public enum EDragDirection
	{
		VERTICAL,
		VERTICAL_LARGER_THERSHOLD,
		DISABLED
	}

	public EDragDirection dragDirection;

	public bool canPress;
	public bool canSwipe;
	public bool canDrag;

	public Camera ControlCamera;
	public GameObject IdleHint;

	private static TouchDetect _instance = null;
	public static TouchDetect Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public void DisableIdleHint()
	{
	}

	public void HideIdleHint()
	{
	}
}
