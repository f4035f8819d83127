// A new game from the title, saving on quit, and continuing the saved game in a fresh run.
using System.IO;
using Xunit;

/// <summary>
/// A second Run on the same Session continues from the save file that an earlier Run's quit wrote.
/// </summary>
public class GameStartTests
{
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	const string BodyCount = "get UIRoot/Bribelix/BodyParts BodyController bodyCount";
	/// <summary>
	/// Reads whether the spawner runs, which is how these tests tell that the play field is live.
	/// </summary>
	const string Running = "get FeedSpawnController FeedSpawnController isRunning";

	[Fact]
	public void NewGameRunsThePlayFieldWithTheTypedName()
	{
		using (var s = new Session())
		{
			// LengthLabel belongs to the title, so its absence shows the title is gone. The "true"
			// line is the spawner's isRunning.
			var output = s.Run(Flows.NewGame("Wiggles").Then("show Opening", Dynamic, Running, "wait 60"));
			Assert.DoesNotContain("LengthLabel", output);
			Assert.Contains("\"Name\":\"Wiggles\"", output);
			Assert.Contains("true", output);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void QuitSavesAndContinueRestoresNameCoinsAndBodies()
	{
		using (var s = new Session())
		{
			s.Run(Flows.NewGame("Wiggles").Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2", "wait 10", Dynamic, BodyCount, "quit"));
			var before = s.Output.Trim().Split('\n');
			Assert.True(File.Exists(s.SaveFile));

			var after = s.Run(Flows.Continue.Then(Dynamic, BodyCount, Running, "wait 60")).Trim().Split('\n');
			// The whole dynamic JSON, name and coins included, must match, and the two grown
			// bodies must be back.
			Assert.Equal(before[0], after[0]);
			Assert.Equal("2", before[1].Trim());
			Assert.Equal(before[1], after[1]);
			Assert.Equal("true", after[2].Trim());
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void ContinueWithoutSaveStartsTheOpeningInstead()
	{
		using (var s = new Session())
		{
			var output = s.Run(Flows.Continue.Then(Running, "show Opening"));
			// With no save file the load leaves the spawner stopped, and the first opening page
			// shows.
			Assert.Equal("false", output.Trim().Split('\n')[0].Trim());
			Assert.Contains("Opening/Opening/Sprite/0:", output);
		}
	}

	[Fact]
	public void SkippedOpeningAsksTheNameAndTheGameContinues()
	{
		using (var s = new Session())
		{
			// A tap in the opening shows the skip button; skipping goes back to the title, where a tap asks the name.
			s.Run("tap " + Flows.Title + "StartButton", "wait 0.5", "tap Opening", "tap Opening/Opening/SkipButton", "wait 1",
				"tap Opening", "wait 0.5", "type Opening/NamingPanel/Input Skipper", "tap Opening/NamingPanel/OK", "wait 1", "quit");
			var output = s.Run(Flows.Continue.Then(Dynamic, Running));
			Assert.Contains("\"Name\":\"Skipper\"", output);
			Assert.Equal("true", Flows.Lines(output)[1]);
		}
	}

	[Fact]
	public void QuitOnTheTitleKeepsTheSavedGame()
	{
		using (var s = new Session())
		{
			s.Run(Flows.NewGame("Wiggles").Then("quit"));
			// A quit from the title must leave the file exactly as the game's quit wrote it. The
			// title then shows the saved best length.
			var saved = File.ReadAllText(s.SaveFile);
			s.Run("wait 1", "quit");
			Assert.Equal(saved, File.ReadAllText(s.SaveFile));
			Assert.Contains("LengthLabel: Best 1mm", s.Run("show Opening"));
		}
	}

	[Fact]
	public void QuitWhileTheContinueStillLoadsKeepsTheSavedGame()
	{
		using (var s = new Session())
		{
			s.Run(Flows.NewGame("Wiggles").Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2", "wait 10", "quit"));
			var saved = File.ReadAllText(s.SaveFile);
			// The quit comes 0.1 s after the load tap, while the saved game is still loading.
			s.Run("wait 1", "tap " + Flows.Title + "LoadButton", "wait 0.1", "quit");
			Assert.Equal(saved, File.ReadAllText(s.SaveFile));
		}
	}
}
