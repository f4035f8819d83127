using UnityEngine;

/// <summary>
/// The fast-scroll panel of the soil view; its visibility follows isEnabled, isLocked and isShown.
/// It shows while enabled, not locked and not paused; isShown hides or shows it at once.
/// </summary>
public class FastScrollPanel : MonoBehaviour
{
	private bool _isEnabled = false;
	public bool isEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			_isEnabled = value;
			// Callers undo a Pause() by enabling the panel again, so enabling ends the pause too.
			if (value)
			{
				_isPaused = false;
			}
			Refresh();
		}
	}

	private bool _isLocked = false;
	public bool isLocked
	{
		get
		{
			return _isLocked;
		}
		set
		{
			_isLocked = value;
			Refresh();
		}
	}

	private bool _isShown = false;
	public bool isShown
	{
		get
		{
			return _isShown;
		}
		set
		{
			_isShown = value;
			if (_panel != null)
			{
				_panel.alpha = value ? 1f : 0f;
			}
		}
	}

	private bool _isPaused = false;
	private UIPanel _panel;

	private static FastScrollPanel _instance = null;
	public static FastScrollPanel Instance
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
		_panel = GetComponent<UIPanel>();
		Refresh();
	}

	public void Pause()
	{
		_isPaused = true;
		Refresh();
	}

	public void Resume()
	{
		_isPaused = false;
		Refresh();
	}

	void Refresh()
	{
		isShown = _isEnabled && !_isLocked && !_isPaused;
	}
}
