// Stand-in for the ad network's plugin: the banner shows nothing (its requests are written to standard error), and a
// rewarded video plays for VideoLength seconds of unscaled time, then reports watched.
using System;
using UnityEngine;

public static class AdNetwork
{
	public const float VideoLength = 1f;

	// (watched): raised when a video ends.
	public static Action<bool> videoFinishedEvent;

	public static void showBanner() { Console.Error.WriteLine("AdNetwork: showBanner"); }
	public static void hideBanner() { Console.Error.WriteLine("AdNetwork: hideBanner"); }

	public static void playVideo()
	{
		Console.Error.WriteLine("AdNetwork: playVideo");
		new GameObject("AdNetworkVideo").AddComponent<AdNetworkVideo>();
	}
}

// A playing video: reports watched once its length has passed, then goes away.
public class AdNetworkVideo : MonoBehaviour
{
	float played;

	void Update()
	{
		played += Time.unscaledDeltaTime;
		if (played < AdNetwork.VideoLength) return;
		Destroy(gameObject);
		Console.Error.WriteLine("AdNetwork: video watched");
		if (AdNetwork.videoFinishedEvent != null) AdNetwork.videoFinishedEvent(true);
	}
}
