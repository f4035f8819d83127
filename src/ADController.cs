using UnityEngine;

/// <summary>
/// The game's wrapper around ads: the banner and the rewarded video.
/// </summary>
public class ADController : MonoBehaviour
{
	public delegate void OnVideoCompleted(bool isSuccessed);
	public OnVideoCompleted onVideoCompleted;

	// The video plays with its own sound: the game's is taken until it ends.
	private bool _isSoundTaken = false;
	private float _volumeBeforeVideo = 1f;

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

		// In Awake: the banner is asked for before the first game starts.
		AdNetwork.videoFinishedEvent += OnVideoFinished;
	}

	void OnDestroy()
	{
		AdNetwork.videoFinishedEvent -= OnVideoFinished;
	}

	public void ShowBanner()
	{
		AdNetwork.showBanner();
	}

	public void HideBanner()
	{
		AdNetwork.hideBanner();
	}

	/// <summary>
	/// The result comes later through onVideoCompleted; a caller subscribes before calling.
	/// </summary>
	public void ShowVideo()
	{
		if (!_isSoundTaken)
		{
			_volumeBeforeVideo = AudioListener.volume;
			_isSoundTaken = true;
		}
		AudioListener.volume = 0;

		AdNetwork.playVideo();
	}

	private void OnVideoFinished(bool isWatched)
	{
		Debug.Log("OnVideoFinished: " + isWatched);
		RestoreSoundStatus();

		if (onVideoCompleted != null)
		{
			onVideoCompleted(isWatched);
		}
	}

	public bool isInternetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Gives back the sound that a video took; nothing when no video holds it.
	/// </summary>
	public void RestoreSoundStatus()
	{
		if (!_isSoundTaken)
		{
			return;
		}
		AudioListener.volume = _volumeBeforeVideo;
		_isSoundTaken = false;
	}
}
