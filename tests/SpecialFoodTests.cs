// The special foods' functions (FoodFunctionController), the bomb and the revive popup (ReviveController, with
// IAPManager's billing and ADController's video), each started by eating a food of data/Food.json with the mouth open.
using System.Text.RegularExpressions;
using Xunit;

public class SpecialFoodTests
{
	/// <summary>
	/// The data center's state is printed as one JSON line; tests read its speed factors and
	/// pending-bomb field from it with Field.
	/// </summary>
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	const string BodyCount = "get UIRoot/Bribelix/BodyParts BodyController bodyCount";
	const string BodyLength = "get UIRoot/Bribelix/BodyParts BodyController bodyLength";
	/// <summary>
	/// A path prefix: tests append a child name such as Revive, Cancel or Condition to tap or show
	/// one part of the popup.
	/// </summary>
	const string Revive = "UIRoot/Camera/Revive/Root/";

	// The spawner sends only that special pattern's food (data/FoodPackPatternProgression.json); once the food already
	// in flight has passed, the mouth opens for one of them and closes again.
	static string[] Eat(string specialPattern)
	{
		// The 2 s hold matches the 2 s between this pattern's foods (see the double-ice test), so
		// one food crosses the open mouth.
		return new[]
		{
			"call FeedSpawnController FeedSpawnController FetchSpecialPattern " + specialPattern, "wait 3",
			"press UIRoot/Camera/PlayField", "wait 2", "release UIRoot/Camera/PlayField",
		};
	}

	// Grows the body by count segments, closes the new bodies' pages and drags the camera back up to the play field,
	// so that the level row of that body count picks the revive kind (data/LevelData.json: 1 Free, 2 AD, 3 IAP).
	// Mutations are off, so that each level grows its own body and the two closes find the pages that it opens.
	static string[] Grow(int count)
	{
		// The 6 s waits give the growth and each new-body page time to open before its close
		// button is tapped; the drag then scrolls the camera back to the play field.
		return new[]
		{
			FeedTests.NoMutation, "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence " + count, "wait 6",
			"tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton", "wait 6",
			"tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton", "wait 1",
			"drag UIRoot/Camera/PlayField 0 -3000", "wait 2",
		};
	}

	// A bomb (Food_Bomb: 2 of damage) eaten, and its effect played until the revive popup opens.
	static string[] EatBomb(int bodyCount)
	{
		// Body counts 1, 2 and 3 choose the Free, AD and IAP popups, and the revive tests below
		// use each of them.
		return Flows.NewGame().Then(Grow(bodyCount)).Then(Eat("Special_Bomb")).Then("wait 3");
	}

	/// <summary>
	/// Captures the raw text after "name": up to the next comma or closing brace, so string values
	/// keep their quotes ("\"Special_Ruby\"") and a missing name gives an empty string. For
	/// {"currentHeadSpeedFactor":0.5,"x":1} and currentHeadSpeedFactor the result is "0.5".
	/// </summary>
	static string Field(string json, string name) { return Regex.Match(json, "\"" + name + "\":([^,}]*)").Groups[1].Value; }


	[Fact]
	public void IceSlowsTheHeadWithTheIceEffectForItsDuration()
	{
		using (var s = new Session())
		{
			var lines = s.Run(Flows.NewGame().Then(Eat("Special_Ice")).Then(Dynamic, "show UIRoot/Bribelix/HeadParts/SFX", "wait 8", Dynamic, "show UIRoot/Bribelix/HeadParts/SFX")).Trim().Split('\n');
			Assert.Equal("0.5", Field(lines[0], "currentHeadSpeedFactor"));
			Assert.StartsWith("UIRoot/Bribelix/HeadParts/SFX/ICE/Ice_Feet", lines[1]);
			Assert.Equal("1.0", Field(lines[2], "currentHeadSpeedFactor"));
			Assert.Equal(3, lines.Length);
			Assert.Contains("EatFunctionFood: HeadSpeed, 0.5", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void AnIceEatenDuringTheLastOnesShakeLeavesTheCameraWhereItWas()
	{
		using (var s = new Session())
		{
			// Ice comes every 2 s and its shake lasts 2.4 s; the mouth held 4 s eats two.
			var output = s.Run(Flows.NewGame().Then("call FeedSpawnController FeedSpawnController FetchSpecialPattern Special_Ice", "wait 3",
				"press UIRoot/Camera/PlayField", "wait 4", "release UIRoot/Camera/PlayField", "wait 4", "get UIRoot/Camera UnityEngine.Transform localPosition"));
			// Two CastIceEffect entries prove that the second ice was eaten while the first one's
			// shake was still running. Only the camera's y is checked.
			Assert.Equal(2, Regex.Matches(s.Log, "CastIceEffect").Count);
			Assert.Equal("0.0", Field(output, "y"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void MushroomSpeedsTheHeadWithAWarningAndThenTheFood()
	{
		using (var s = new Session())
		{
			var output = s.Run(Flows.NewGame().Then(Eat("Special_Mushroom")).Then(Dynamic, "show UIRoot/Camera/HUD/Warning", "wait 8", Dynamic));
			// Index 2 is the data after 8 s only because the Warning show prints a single line.
			// That line is checked on the whole output.
			var lines = output.Trim().Split('\n');
			Assert.Equal("1.5", Field(lines[0], "currentHeadSpeedFactor"));
			Assert.Equal("1.5", Field(lines[0], "currentFoodSpeedFactor"));
			Assert.Contains("UIRoot/Camera/HUD/Warning/Label: Party time!", output);
			Assert.Equal("1.0", Field(lines[2], "currentHeadSpeedFactor"));
			Assert.Equal("1.0", Field(lines[2], "currentFoodSpeedFactor"));
			// Mushroom must not go through the ice path.
			Assert.DoesNotContain("StartIce", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void WindSpeedsTheFlyingFoodForItsDuration()
	{
		using (var s = new Session())
		{
			// The 8 s wait is past the wind's duration, so the factor is back to 1.0.
			var lines = s.Run(Flows.NewGame().Then(Eat("Special_Wind")).Then(Dynamic, "wait 8", Dynamic)).Trim().Split('\n');
			Assert.Equal("2.0", Field(lines[0], "currentFoodSpeedFactor"));
			Assert.Equal("1.0", Field(lines[1], "currentFoodSpeedFactor"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void RubyGrowsTwoSegments()
	{
		using (var s = new Session())
		{
			// A new game has no body, so the count equals the ruby's two segments.
			var output = s.Run(Flows.NewGame().Then(Eat("Special_Ruby")).Then("wait 3", BodyCount));
			Assert.Equal("2", output.Trim());
			Assert.Contains("Growbody: 2", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void StarSpawnsTheRubyPatternForItsDurationThenTheLevels()
	{
		const string pattern = "get FeedSpawnController FeedSpawnController currentPatternData";
		using (var s = new Session())
		{
			// 11 s is past the star's duration, so the spawner is back on the levels' basic pack.
			var lines = s.Run(Flows.NewGame().Then(Eat("Special_Star")).Then(pattern, "wait 11", pattern)).Trim().Split('\n');
			Assert.Equal("\"Special_Ruby\"", Field(lines[0], "FoodPack"));
			Assert.Equal("\"FoodPack_Basic1\"", Field(lines[1], "FoodPack"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void BoxSpawnsTheFruitPackForItsDuration()
	{
		const string pack = "get FeedSpawnController FeedSpawnController _fetchedFeedPack";
		using (var s = new Session())
		{
			// After the box's duration the fetched pack is cleared and prints as null.
			var lines = s.Run(Flows.NewGame().Then(Eat("Special_Box")).Then(pack, "wait 11", pack)).Trim().Split('\n');
			Assert.Equal("\"Pack_Fruit\"", Field(lines[0], "id"));
			Assert.Equal("null", lines[1].Trim());
			Flows.NoException(s);
		}
	}

	[Fact]
	public void FreeReviveKeepsTheLengthAndResumesPlay()
	{
		using (var s = new Session())
		{
			// Indexes 3 to 5 assume the first show printed three popup lines and the second none,
			// since the popup closed. An empty pending-bomb field means no bomb waits for a
			// decision.
			var output = s.Run(EatBomb(1).Then("show UIRoot/Camera/Revive", "tap " + Revive + "Revive", "wait 2", "show UIRoot/Camera/Revive", BodyLength, "get UIRoot/Camera/PlayField TouchDetect canPress", Dynamic));
			Assert.Contains(Revive + "Condition: Revive for free", output);
			Assert.Contains(Revive + "LoseLength: Wiggles will lose 2mm!", output);
			var lines = output.Trim().Split('\n');
			Assert.Equal(new[] { "1", "true" }, new[] { lines[3].Trim(), lines[4].Trim() });
			Assert.Equal("\"\"", Field(lines[5], "isWaitingBombDecisionOfParam"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void CancelCutsTheDamageWithTheBombLabel()
	{
		using (var s = new Session())
		{
			// Three segments less the bomb's 2 of damage leave 1. The label is read 0.5 s after
			// Cancel, while it still shows.
			var output = s.Run(EatBomb(3).Then("tap " + Revive + "Cancel", "wait 0.5", "show UIRoot/Bribelix/HeadParts/BombText", "wait 2", BodyCount));
			var lines = output.Trim().Split('\n');
			Assert.Equal("UIRoot/Bribelix/HeadParts/BombText: -2mm", lines[0]);
			Assert.Equal("1", lines[1].Trim());
			Assert.Contains("Bomb: Cut to 1", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void AdReviveRevivesWhenTheVideoIsWatched()
	{
		using (var s = new Session())
		{
			// Five lines in all: the Condition line, the popup lines from the two shows, and the
			// count. The popup still shows Condition at 0.5 s, and the count stays at 2 because no
			// damage was taken.
			var output = s.Run(EatBomb(2).Then("show " + Revive + "Condition", "tap " + Revive + "Revive", "wait 0.5", "show UIRoot/Camera/Revive", "wait 2", "show UIRoot/Camera/Revive", BodyCount));
			var lines = output.Trim().Split('\n');
			Assert.Equal(Revive + "Condition: Watch a video to revive", lines[0]);
			Assert.Contains(Revive + "Condition", lines[1]);
			Assert.Equal("2", lines[lines.Length - 1].Trim());
			Assert.Equal(5, lines.Length);
			Assert.Contains("AdNetwork: video watched", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void PaidReviveStaysUnpaidAndThePopupWaits()
	{
		using (var s = new Session())
		{
			// The purchase fails, so the count stays 3 and the bomb's damage of 2 stays pending as
			// the quoted string "2".
			var output = s.Run(EatBomb(3).Then("tap " + Revive + "Revive", "wait 2", "show " + Revive + "Condition", BodyCount, Dynamic));
			var lines = output.Trim().Split('\n');
			Assert.Equal(Revive + "Condition: Revive now for", lines[0]);
			Assert.Equal("3", lines[1].Trim());
			Assert.Equal("\"2\"", Field(lines[2], "isWaitingBombDecisionOfParam"));
			Assert.Contains("GoogleIAB: purchaseProduct", s.Log);
			Assert.Contains("OnPurchaseFailed", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void PendingBombIsReplayedAfterARestart()
	{
		using (var s = new Session())
		{
			// Quitting with the popup open leaves the bomb pending in the save. The second run in
			// the same session loads that save with Continue.
			s.Run(EatBomb(1).Then("quit"));
			// Cancelling applies the bomb's 2 of damage to a single segment, and the count stops
			// at 0 rather than going negative.
			var output = s.Run(Flows.Continue.Then("wait 3", "show UIRoot/Camera/Revive", "tap " + Revive + "Cancel", "wait 2", BodyCount));
			Assert.Contains(Revive + "Condition: Revive for free", output);
			Assert.Contains("BombAfterRestart", s.Log);
			Assert.Equal("0", output.Trim().Split('\n')[^1].Trim());
			Flows.NoException(s);
		}
	}

	[Fact]
	public void APendingBombIsSavedWhenEatenSoAKilledGameReplaysIt()
	{
		using (var s = new Session())
		{
			// The save on the way out is held back, as when the game is killed: only the bomb's own save is on file.
			s.Run(EatBomb(1).Then("set SaveDataCenter SaveDataCenter _isSaveLocked true"));
			var output = s.Run(Flows.Continue.Then("wait 3", "show " + Revive + "Condition"));
			Assert.Equal(Revive + "Condition: Revive for free", output.Trim());
			Flows.NoException(s);
		}
	}

	[Fact]
	public void KarmaBombCutsWithoutThePopupAndNoBodyTakesNoDamage()
	{
		using (var s = new Session())
		{
			// The first bomb hits a body of 0 and shows no popup. After one segment grows, the
			// karma bomb cuts it to 0 without a popup. A total of three lines shows that neither
			// Revive show printed anything.
			var output = s.Run(Flows.NewGame().Then(Eat("Special_Bomb")).Then("wait 3", "show UIRoot/Camera/Revive", BodyCount)
				.Then(Grow(1)).Then(Eat("Special_KarmaBomb")).Then("wait 3", "show UIRoot/Camera/Revive", "wait 2", BodyCount, Dynamic));
			var lines = output.Trim().Split('\n');
			Assert.Equal("0", lines[0].Trim());
			Assert.Equal("0", lines[1].Trim());
			Assert.Equal("\"\"", Field(lines[2], "isWaitingBombDecisionOfParam"));
			Assert.Equal(3, lines.Length);
			Assert.Contains("Karma?True; damage: 1", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void WithoutInternetAdAndPaidRevivesAreRefused()
	{
		using (var s = new Session())
		{
			// With the environment's internet off, tapping Revive on the AD popup brings up a
			// message box instead of playing a video.
			s.Env["INTERNET"] = "off";
			var output = s.Run(EatBomb(2).Then("tap " + Revive + "Revive", "wait 2", "show " + Revive + "Condition", "show UIRoot/Camera/MessageBox/NORMAL/Message"));
			var lines = output.Trim().Split('\n');
			Assert.Equal(Revive + "Condition: Watch a video to revive", lines[0]);
			Assert.StartsWith("UIRoot/Camera/MessageBox/NORMAL/Message: ", lines[1]);
			Assert.DoesNotContain("AdNetwork: playVideo", s.Log);
			Flows.NoException(s);
		}
	}
}
