// Stand-in for Prime31's Twitter plugin (TwitterAndroid, TwitterManager): the login dialog logs in with the user ("name") of the profile file that env FACEBOOK_PROFILE names, and fails without one; each request is written to standard error, and a status update goes out only when logged in.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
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
	// The logged-in user's name; null while logged out.
	static string user;

	public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme) { }

	public static bool isLoggedIn() { return user != null; }

	public static void showLoginDialog(bool useExternalBrowser)
	{
		Console.Error.WriteLine("Twitter: showLoginDialog");
		P31Dispatcher.Later(() =>
		{
			string path = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE");
			user = File.Exists(path) ? (string)JObject.Parse(File.ReadAllText(path))["name"] : null;
			if (user != null) TwitterManager.loginSucceededEvent?.Invoke(user);
			else TwitterManager.loginFailedEvent?.Invoke("no Twitter account on this device");
		});
	}

	public static void postStatusUpdate(string status)
	{
		Console.Error.WriteLine("Twitter: postStatusUpdate " + status + (user == null ? " failed: not logged in" : " as " + user));
		P31Dispatcher.Later(() =>
		{
			if (user != null) TwitterManager.requestDidFinishEvent?.Invoke(status);
			else TwitterManager.requestDidFailEvent?.Invoke("not logged in");
		});
	}
}
