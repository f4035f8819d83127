// Stand-in for Prime31's Facebook plugin (FacebookAndroid, the Facebook graph client, FacebookManager events, result types), answering from a local profile file.
// Signed in only when env FACEBOOK_PROFILE names a JSON file of this form (any other "me" fields may be added, e.g. "gender", "locale"):
//   {"id": "100", "name": "Ann", "email": "ann@example.com", "friends": [{"id": "200", "name": "Bob"}]}
// Graph "me" answers the file without "friends"; "me/friends" answers {"data": [the friends]}. Answers arrive on the next frame.
// The picture host (https://graph.facebook.com/<id>/picture?width=W&height=H, through WWW) answers a blank PNG of that size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using P31RestKit;

public enum FacebookSessionDefaultAudience { Friends, Everyone }
public enum FacebookSessionLoginBehavior { SingleSignOn }

public class FacebookFriend
{
	public string id;
	public string name;
}

public class FacebookFriendsResult
{
	public List<FacebookFriend> data;
}

public class FacebookMeResult
{
	public class Place { public string name; }
	public string id, name, email, gender, locale, username, link, first_name, last_name, updated_time;
	public Place location, hometown;
	public float timezone;
	public bool verified;
}

// The events are plain delegate fields so the stand-in can raise them.
public static class FacebookManager
{
	public static Action preLoginSucceededEvent;
	public static Action sessionOpenedEvent;
	public static Action<Prime31.P31Error> loginFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<Prime31.P31Error> reauthorizationFailedEvent;
	public static Action<object> graphRequestCompletedEvent;
	public static Action<string> graphRequestFailedEvent;
}

public static class FacebookAndroid
{
	// The signed-in user's profile file, decoded; null while signed out.
	internal static Dictionary<string, object> profile;

	public static void init(bool printDebugLogs) { }

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior) { }

	public static bool isSessionValid() { return profile != null; }

	public static void login()
	{
		Console.Error.WriteLine("Facebook: login");
		P31Dispatcher.Later(() =>
		{
			string path = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE");
			profile = File.Exists(path) ? MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null;
			if (profile == null)
			{
				FacebookManager.loginFailedEvent?.Invoke(new Prime31.P31Error { message = "no Facebook account on this device" });
				return;
			}
			FacebookManager.preLoginSucceededEvent?.Invoke();
			FacebookManager.sessionOpenedEvent?.Invoke();
		});
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Console.Error.WriteLine("Facebook: reauthorizeWithPublishPermissions " + string.Join(",", permissions));
		P31Dispatcher.Later(() =>
		{
			if (profile != null) FacebookManager.reauthorizationSucceededEvent?.Invoke();
			else FacebookManager.reauthorizationFailedEvent?.Invoke(new Prime31.P31Error { message = "session is not open" });
		});
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Console.Error.WriteLine("Facebook: showDialog " + dialogType + " " + P31Dispatcher.Format(options));
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();
	// The JSON of the last "me" answer.
	public string meFullJSON;

	// The completion gets (error, null) or (null, the answer decoded as MiniJSON decodes).
	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		Console.Error.WriteLine("Facebook: graphRequest " + path);
		P31Dispatcher.Later(() =>
		{
			var me = FacebookAndroid.profile;
			string query = Regex.Replace(path.Split('?')[0].Trim('/'), @"^v\d+\.\d+/", "");
			if (me == null) completionHandler("session is not open", null);
			else if (query == "me")
			{
				var answer = new Dictionary<string, object>(me);
				answer.Remove("friends");
				completionHandler(null, answer);
			}
			else if (query == "me/friends")
				completionHandler(null, new Dictionary<string, object> { { "data", me.ContainsKey("friends") ? me["friends"] : new List<object>() } });
			else completionHandler("unsupported graph path " + path, null);
		});
	}

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		graphRequest("me", (error, obj) =>
		{
			if (obj != null) meFullJSON = MiniJSON.Json.Serialize(obj);
			completionHandler(error, Prime31.Json.decodeObject<FacebookMeResult>(obj, null));
		});
	}

	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		graphRequest("me/friends", (error, obj) => completionHandler(error, Prime31.Json.decodeObject<FacebookFriendsResult>(obj, null)));
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Post("postImage " + image.Length + " bytes: " + message, completionHandler);
	}

	public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
	{
		Post("postMessageWithLink " + link + " " + linkName + ": " + message, completionHandler);
	}

	// A post needs the sign-in: signed out, the line says it failed and the completion gets the error.
	void Post(string what, Action<string, object> completionHandler)
	{
		string error = FacebookAndroid.profile == null ? "session is not open" : null;
		Console.Error.WriteLine("Facebook: " + what + (error == null ? "" : " failed: " + error));
		if (completionHandler != null)
			P31Dispatcher.Later(() => completionHandler(error, null));
	}
}

static class FacebookPictureHost
{
	[ModuleInitializer]
	internal static void Register() { UnityEngine.WWW.RegisterHost("graph.facebook.com", Picture); }

	static byte[] Picture(string url)
	{
		var uri = new Uri(url);
		if (!Regex.IsMatch(uri.AbsolutePath, @"^/[^/]+/picture$")) return null;
		return new UnityEngine.Texture2D(Size(uri.Query, "width"), Size(uri.Query, "height")).EncodeToPNG();
	}

	static int Size(string query, string name)
	{
		var m = Regex.Match(query, "[?&]" + name + @"=(\d+)");
		return m.Success ? int.Parse(m.Groups[1].Value) : 50;
	}
}
