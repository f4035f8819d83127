// Stand-in for Prime31's Flurry analytics plugin (FlurryAndroid): the session start and each event are written to standard error.
using System;
using System.Collections.Generic;
using P31RestKit;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeOffers, bool enableTestAds)
	{
		Console.Error.WriteLine("Flurry: onStartSession");
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Console.Error.WriteLine("Flurry: logEvent " + eventName + " " + P31Dispatcher.Format(parameters) + (isTimed ? " timed" : ""));
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Console.Error.WriteLine("Flurry: logEvent " + eventName + (isTimed ? " timed" : ""));
	}
}
