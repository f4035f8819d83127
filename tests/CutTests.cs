// Cutting the body with a swipe, the result pot and its worm tokens, the coins of a grown segment, and the length
// boosters bought with tokens.
using System.Linq;
using Xunit;

public class CutTests
{
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	const string BodyCount = "get UIRoot/Bribelix/BodyParts BodyController bodyCount";
	const string ClosePage = "tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton";
	const string Pot = "UIRoot/Result/BG/Pot/";

	// A new game grown by two segments (Leaf, Leaf: one discovery page), both still growing, the camera left in the
	// soil at y -250: segment N's top edge is on screen at y 718 - 100 N, its middle at x 320.
	static string[] TwoGrowingSegments()
	{
		return Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2", "wait 4", ClosePage, "wait 1");
	}

	// Three segments (Leaf, Leaf, Stripe: two discovery pages), left to mature, so that the pot opens no page; the camera
	// at y -350: segment N's top edge at y 818 - 100 N. The length record (3) reaches the boosters' openLevel.
	static string[] ThreeMatureSegments()
	{
		return Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 3", "wait 4", ClosePage, "wait 2", ClosePage, "wait 20");
	}


	[Fact]
	public void SwipeCutsTheBodyAtTheSwipedSegment()
	{
		using (var s = new Session())
		{
			var lines = Flows.Lines(s.Run(TwoGrowingSegments().Then("swipe 220 618 420 618", "wait 4", BodyCount,
				"get UIRoot/Bribelix/BodyParts BodyController GrowingBodyList", "show UIRoot/Bribelix/BodyParts/BodyToBeRemoved")));
			Assert.Equal("1", lines[0]);
			Assert.Equal("[\"UIRoot/Bribelix/BodyParts/Body/0\"]", lines[1]);
			Assert.Contains(lines, l => l.StartsWith("UIRoot/Bribelix/BodyParts/BodyToBeRemoved/1/"));
			Assert.DoesNotContain(lines, l => l.StartsWith("UIRoot/Bribelix/BodyParts/BodyToBeRemoved/0/"));
			Assert.Contains("ShowSlash: 1", s.Log);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	// The close-up sits at its offset on each slash, not further off with every one.
	[Fact]
	public void CloseUpStaysAtItsOffsetOnASecondSlash()
	{
		using (var s = new Session())
		{
			const string closeUp = "get UIRoot/Bribelix/Cutter/Sfx_CloseUp(Clone) UnityEngine.Transform localPosition";
			var lines = Flows.Lines(s.Run(TwoGrowingSegments().Then("set UIRoot/Bribelix/Cutter CutController closeUpOffset {\"x\":30,\"y\":0,\"z\":0}",
				"swipe 220 618 420 618", "wait 0.5", closeUp, "swipe 220 718 420 718", "wait 0.5", closeUp)));
			Assert.Equal(new[] { 30f, 30f }, lines.Select(l => (float)Newtonsoft.Json.Linq.JObject.Parse(l)["x"]));
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void PotCountsATokenPerCutBodyAndSavesThemOnLift()
	{
		using (var s = new Session())
		{
			var lines = Flows.Lines(s.Run(TwoGrowingSegments().Then("swipe 220 718 420 718", "wait 10",
				"get UIRoot/Camera/NewBodyPage NewBodyPage data", ClosePage, "wait 5",
				"show " + Pot + "ScorePanel/LengthLabel", Dynamic, "show " + Pot + "LengthBooster/Mask",
				"tap " + Pot + "ScorePanel/NextButton", "wait 1", "tap " + Pot + "PlayButton", "wait 2", BodyCount, "show UIRoot/Result")));
			// Both were growing: each pops as the unripe body, the first one new to the collection.
			Assert.Contains("\"id\":\"Body_Common02_Bad\"", lines[0]);
			Assert.Equal("UIRoot/Result/BG/Pot/ScorePanel/LengthLabel/Number: 2", lines[1]);
			Assert.Contains("\"totalWormTokens\":2,", lines[2]);
			// The length record (2) is under the boosters' openLevel (3): their mask is up, with its lock text.
			Assert.Equal("UIRoot/Result/BG/Pot/LengthBooster/Mask/LockText: Reach length 3 to unlock boosters.", lines[3]);
			Assert.Equal("0", lines[4]);
			Assert.Equal(5, lines.Length);
			Assert.Contains("Lift", s.Log);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void CoinsOfAGrownSegmentReachTotalCoin()
	{
		using (var s = new Session())
		{
			var lines = Flows.Lines(s.Run(Flows.NewGame().Then("show UIRoot/Camera/HUD/MoneyLabel",
				"call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 1", "wait 5", "show UIRoot/Camera/HUD/MoneyLabel", Dynamic)));
			// The leaf body sells for 20.
			Assert.Equal("UIRoot/Camera/HUD/MoneyLabel: 100", lines[0]);
			Assert.Equal("UIRoot/Camera/HUD/MoneyLabel: 120", lines[1]);
			Assert.Contains("\"totalCoin\":120,", lines[2]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	// Leaf, Leaf, Stripe: the Stripe's sale starts before the second Leaf's credit, which still credits 20.
	[Fact]
	public void CoinsOfSegmentsGrownInARowAllReachTotalCoin()
	{
		using (var s = new Session())
		{
			var lines = Flows.Lines(s.Run(Flows.NewGame().Then(FeedTests.NoMutation, "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 3",
				"wait 4", ClosePage, "wait 2", ClosePage, "wait 5", "show UIRoot/Camera/HUD/MoneyLabel", Dynamic)));
			Assert.Equal("UIRoot/Camera/HUD/MoneyLabel: 180", lines[0]);
			Assert.Contains("\"totalCoin\":180,", lines[1]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void BoosterBoughtWithTokensAddsItsLength()
	{
		using (var s = new Session())
		{
			var lines = Flows.Lines(s.Run(ThreeMatureSegments().Then("swipe 220 818 420 818", "wait 10", BodyCount,
				"tap " + Pot + "LengthBooster/Booster1", "wait 6", BodyCount, Dynamic)));
			Assert.Equal("0", lines[0]);
			Assert.Equal("1", lines[1]);
			Assert.Contains("\"totalWormTokens\":0,", lines[2]);
			Assert.Contains("Booster_Purchase_1", s.Log);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void VerticalOrMissingSwipesCutNothing()
	{
		using (var s = new Session())
		{
			// Down across the body's x; across, but beside the body; across, but below the last segment.
			var lines = Flows.Lines(s.Run(TwoGrowingSegments().Then("swipe 300 818 340 618", "swipe 400 618 600 618", "swipe 220 100 420 100", "wait 4", BodyCount)));
			Assert.Equal("2", lines[0]);
			Assert.DoesNotContain("ShowSlash", s.Log);
		}
	}

	[Fact]
	public void BoosterDearerThanTheTokensBuysNothing()
	{
		using (var s = new Session())
		{
			// Two bodies give two tokens; the first booster costs three.
			var lines = Flows.Lines(s.Run(ThreeMatureSegments().Then("swipe 220 718 420 718", "wait 10",
				"tap " + Pot + "LengthBooster/Booster1", "wait 6", BodyCount, "show " + Pot + "ScorePanel/LengthLabel", Dynamic)));
			Assert.Equal("1", lines[0]);
			Assert.Equal("UIRoot/Result/BG/Pot/ScorePanel/LengthLabel/Number: 2", lines[1]);
			Assert.Contains("\"totalWormTokens\":2,", lines[2]);
			Assert.DoesNotContain("Booster_Purchase", s.Log);
		}
	}
}
