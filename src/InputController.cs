using UnityEngine;

/// <summary>
/// The gate that every touch passes, and the relay of presses on the creature to the head.
/// </summary>
public class InputController : MonoBehaviour
{
	public TouchDetect touchController;

	private bool _isInputLocked = false;
	/// <summary>
	/// While locked, touches on the play field and on the creature are dropped.
	/// </summary>
	public bool isInputLocked
	{
		get
		{
			return _isInputLocked;
		}
	}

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

	/// <summary>
	/// Locks until UnlockInput; a timed unlock still pending is dropped.
	/// </summary>
	public void LockInput()
	{
		CancelInvoke("UnlockInput");
		_isInputLocked = true;
	}

	/// <summary>
	/// Locks for the given seconds of game time.
	/// </summary>
	public void LockInput(float seconds)
	{
		LockInput();
		Invoke("UnlockInput", seconds);
	}

	public void UnlockInput()
	{
		CancelInvoke("UnlockInput");
		_isInputLocked = false;
	}

	#region Bribelix
	/// <summary>
	/// A press on the play field or the head opens the mouth.
	/// </summary>
	public void OnBribelixPress()
	{
		if (_isInputLocked)
		{
			return;
		}
		BribelixActController.Instance.OnScreenPress();
	}

	/// <summary>
	/// A release always passes, so a mouth opened before a lock does not stay open.
	/// </summary>
	public void OnBribelixRelease()
	{
		BribelixActController.Instance.OnScreenRelease();
	}
	#endregion
}
