// Stand-in for the Mixpanel client: each event is written to standard error instead of being sent.
using System;

public static class Mixpanel
{
	public static string Token;

	public static void SendEvent(string eventName) { Console.Error.WriteLine("Mixpanel: SendEvent " + eventName); }
}
