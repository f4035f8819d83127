using UnityEngine;

/// <summary>
/// The game's wrapper around ads: the banner and the rewarded video.
/// </summary>
public class ADController : MonoBehaviour
{
	public delegate void OnVideoCompleted(bool isSuccessed);
	public OnVideoCompleted onVideoCompleted;

	private static ADController _instance = null;
	public static ADController Instance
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

	public void ShowBanner()
	{
	}

	public void HideBanner()
	{
	}

	public void ShowVideo()
	{
	}

	public bool isInternetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void RestoreSoundStatus()
	{
	}
}
