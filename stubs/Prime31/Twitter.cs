// Stand-in for Prime31's Twitter plugin (TwitterAndroid, TwitterManager): there is no Twitter account here, so login fails and no tweet goes out; each request is written to standard error.
using System;
using P31RestKit;

// The events are plain delegate fields so the stand-in can raise them.
public static class TwitterManager
{
	public static Action<string> loginSucceededEvent;
	public static Action<string> loginFailedEvent;
	public static Action<object> requestDidFinishEvent;
	public static Action<string> requestDidFailEvent;
}

public static class TwitterAndroid
{
	public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme) { }

	public static bool isLoggedIn() { return false; }

	public static void showLoginDialog(bool useExternalBrowser)
	{
		Console.Error.WriteLine("Twitter: showLoginDialog");
		P31Dispatcher.Later(() => TwitterManager.loginFailedEvent?.Invoke("no Twitter account on this device"));
	}

	public static void postStatusUpdate(string status)
	{
		Console.Error.WriteLine("Twitter: postStatusUpdate " + status);
		P31Dispatcher.Later(() => TwitterManager.requestDidFailEvent?.Invoke("not logged in"));
	}
}
