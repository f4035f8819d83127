using UnityEngine;

/// <summary>
/// The gate that every touch passes, and the relay of presses on the creature to the head.
/// </summary>
public class InputController : MonoBehaviour
{
	public TouchDetect touchController;

	private static InputController _instance = null;
	public static InputController Instance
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

	public void LockInput()
	{
	}

	public void LockInput(float seconds)
	{
	}

	public void UnlockInput()
	{
	}

	public void OnBribelixPress()
	{
	}

	public void OnBribelixRelease()
	{
	}
}
