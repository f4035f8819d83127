// Command sequences that several tests share: a user starting a new game, or continuing the saved one, from the title.
using System.Linq;

public static class Flows
{
	public const string Title = "Opening/TitleCamera/TitlePage/StartGamePanel/";

	// From the title through the opening pages and the naming panel to the running play field.
	public static string[] NewGame(string name = "Wiggles")
	{
		return new[]
		{
			"tap " + Title + "StartButton", "wait 0.5",
			"tap Opening/Opening/Sprite/0", "wait 0.5", "tap Opening/Opening/Sprite/1", "wait 0.5", "tap Opening/Opening/Sprite/2", "wait 2.5",
			"tap Opening", "wait 0.5",
			"type Opening/NamingPanel/Input " + name, "tap Opening/NamingPanel/OK", "wait 1",
		};
	}

	public static readonly string[] Continue = { "wait 1", "tap " + Title + "LoadButton", "wait 1" };

	// The output's lines, each trimmed.
	public static string[] Lines(string output) { return output.Trim().Split('\n').Select(l => l.Trim()).ToArray(); }

	public static void NoException(Session s) { Xunit.Assert.DoesNotContain("exception", s.Log); }

	public static string[] Then(this string[] first, params string[] more)
	{
		var all = new string[first.Length + more.Length];
		first.CopyTo(all, 0);
		more.CopyTo(all, first.Length);
		return all;
	}
}
