using UnityEngine;

/// <summary>
/// The fast-scroll panel of the soil view; its visibility follows isEnabled, isLocked and isShown.
/// </summary>
public class FastScrollPanel : MonoBehaviour
{
	public bool isEnabled;
	public bool isLocked;
	public bool isShown;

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
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}
}
