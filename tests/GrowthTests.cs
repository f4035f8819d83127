// Growing bodies: the countdown, tap to hurry, mature now for gems, the ground, mold, pause and resume, the slot HUD.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Soil pieces run two per body: body i sits on Ground/2i+2 (body 0 on 2, body 10 on 22, body 23 on
/// 48). With n bodies the record line stands on Ground/2n+2 (1 body on 4, 10 on 22, 24 on 50), as
/// the tests below expect.
/// </summary>
public class GrowthTests
{
	/// <summary>
	/// The number of bodies to grow is appended after the trailing space.
	/// </summary>
	const string Grow = "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence ";
	/// <summary>
	/// A body's index is appended to this path, as in Body/0.
	/// </summary>
	const string Body = "UIRoot/Bribelix/BodyParts/Body/";
	const string CloseBodyPage = "tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton";
	const string Slots = "UIRoot/Camera/HUD/";

	// A new game with one growing body, its discovery page closed, and the growing effect over.
	static string[] OneGrowing() { return Flows.NewGame().Then(Grow + "1", "wait 4", CloseBodyPage, "wait 1.5"); }
	/// <summary>
	/// Reads the seconds left on body n's growing countdown. The tests parse it as a float.
	/// </summary>
	static string Left(int body) { return "get " + Body + body + " Body _growingTimeLeft"; }
	static string Growing(int body) { return "get " + Body + body + " Body IsGrowing"; }

	[Fact]
	public void SlowerPageSlideEndsTheGrowthOnlyWhenItsLastPageCloses()
	{
		using (var s = new Session())
		{
			// Leaf, Leaf, Striped give two pages; a closing slide of 1.5 s ends after the sequence has reached the last body,
			// before its page opens: the game goes on only when that page closes.
			const string paused = "get FeedSpawnController FeedSpawnController _isPaused";
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(FeedTests.NoMutation, "set UIRoot/Camera/NewBodyPage/NewBody TweenPosition duration 1.5",
				Grow + "3", "wait 8", CloseBodyPage, "wait 10", "show UIRoot/Camera/NewBodyPage/NewBody/BodyName", paused, CloseBodyPage, "wait 5",
				paused, "get UIRoot/Camera/NewBodyPage NewBodyPage isVisible")));
			// After the first close only the Striped page is left. The spawner stays paused until
			// that page closes too, after which the page is hidden.
			Assert.Equal(new[] { "UIRoot/Camera/NewBodyPage/NewBody/BodyName: Striped body", "true", "false", "false" }, o);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void SegmentCountsDownAndMaturesAfterItsGrowingTime()
	{
		using (var s = new Session())
		{
			// After OneGrowing's 5.5 s of waits the label reads 00:06, and the gauge is still more
			// than 0.3 full.
			var o = Flows.Lines(s.Run(OneGrowing().Then("show " + Body + "0/CDLabel", "get " + Body + "0/CDGauge UI2DSprite fillAmount",
				"wait 10", "show " + Body + "0/CDLabel", "show " + Body + "0/GrowUpNOWButton", Growing(0), "show " + Slots + "SlotLabel")));
			Assert.Equal(Body + "0/CDLabel: 00:06", o[0]);
			Assert.True(float.Parse(o[1]) > 0.3f);
			// Ten more seconds mature the body: the label empties, IsGrowing turns false and its
			// slot is free again.
			Assert.Equal(new[] { Body + "0/CDLabel:", "false", Slots + "SlotLabel: 0/3" }, o.Skip(2));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void TapTakesTheBoostOffAtMostOncePerClickLock()
	{
		using (var s = new Session())
		{
			var tap = "tap " + Body + "0";
			// The second tap comes with no wait, inside the click lock, and changes nothing. After
			// 0.3 s the lock has passed, and the third tap takes off another second.
			var o = Flows.Lines(s.Run(OneGrowing().Then(Left(0), tap, Left(0), tap, Left(0), "wait 0.3", tap, Left(0))));
			// The last four lines are the four countdown readings.
			var left = o.Skip(o.Length - 4).Select(float.Parse).ToArray();
			Assert.Equal(new[] { left[0], left[0] - 1, left[0] - 1, left[0] - 2 }, left);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void MatureNowPaysGemsAndIsRefusedWithTooFew()
	{
		using (var s = new Session())
		{
			// For each of the three bodies, the sequence opens mature now and then confirms in the
			// message box.
			var now = Enumerable.Range(0, 3).SelectMany(i => new[] { "tap " + Body + i + "/GrowUpNOWButton/Button", "wait 0.5", "tap UIRoot/Camera/MessageBox/NORMAL/Button", "wait 0.5" });
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(Grow + "3", "wait 1").Then(now.ToArray()).Then("wait 0.5",
				Growing(0), Growing(1), Growing(2), "show UIRoot/Camera/TotalBodyScore/gemScoreLabel", "show " + Slots + "Warning")));
			// Bodies 0 and 1 are paid for. Body 2 is refused with 5 gems left, below the price of
			// 10 that MatureNowShowsItsPriceAndAsksWithAMessage expects, and the HUD shows the
			// warning.
			Assert.Equal(new[] { "false", "false", "true", "UIRoot/Camera/TotalBodyScore/gemScoreLabel: 5",
				Slots + "Warning/Label: Need more coin/gem!" }, o.Skip(o.Length - 5));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void GroundLaysTwoSoilPiecesALevelRowWithACutLineEveryBodyLength()
	{
		using (var s = new Session())
		{
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("show UIRoot/Ground", "get UIRoot/Ground/20 Soil data",
				"get UIRoot/Ground/SoilCap UnityEngine.Transform localPosition")));
			// There are 51 numbered soil pieces. The cut lines sit on the even ones from 2 to 50,
			// 10 mm apart, so piece 2i reads 10·i mm (2 reads 10 mm, 50 reads 250 mm).
			Assert.Equal(51, o.Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^UIRoot/Ground/\d+: ")));
			Assert.Contains("UIRoot/Ground/3: Ground/Stage1Soil_1", o);
			// Piece 3 already uses the stage 1 art, and piece 21 uses the stage 4 art.
			Assert.Contains("UIRoot/Ground/21: Ground/Stage4Soil_1", o);
			var cuts = o.Where(l => l.Contains("DepthLabel")).ToArray();
			Assert.Equal(Enumerable.Range(1, 25).Select(i => "UIRoot/Ground/" + 2 * i + "/CutLinePanel/DepthLabel: " + 10 * i + "mm"), cuts);
			// The second-last line is piece 20's data, and the last is the SoilCap's local
			// position.
			Assert.Contains("\"id\":\"Soil_Deep\"", o[o.Length - 2]);
			Assert.StartsWith("{\"x\":0.0,\"y\":-2699.0", o[o.Length - 1]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void BodiesSitOnTheirSoilTheRecordLineFollowsAndTheGroundExtends()
	{
		using (var s = new Session())
		{
			const string best = "get UIRoot/Ground/BestIndicator UnityEngine.Transform position";
			var o = Flows.Lines(s.Run(OneGrowing().Then("wait 1", "get UIRoot/Ground/2 Soil body", best, "get UIRoot/Ground/4 UnityEngine.Transform position",
				"call UIRoot/Ground GroundController ExtendGround 9", "show UIRoot/Ground/44", "get UIRoot/Ground/44 Soil data", "quit")));
			// Body 0 sits on Ground/2, and the record line stands where Ground/4 is, at y -749.
			Assert.Equal("\"" + Body + "0 (Body)\"", o[0]);
			Assert.Equal(o[2], o[1]);
			Assert.StartsWith("{\"x\":0.0,\"y\":-749.0", o[1]);
			Assert.Equal(new[] { "UIRoot/Ground/44: Ground/Stage4Soil_1", "UIRoot/Ground/44/CutLinePanel/DepthLabel: 220mm" }, o.Skip(3).Take(2));
			Assert.Contains("\"id\":\"Soil_Deep\"", o[5]);

			// After a continue the record line is back at the saved position of Ground/4.
			var loaded = Flows.Lines(s.Run(Flows.Continue.Then(best)));
			Assert.Equal(o[2], loaded[loaded.Length - 1]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void MoldTappedAwayComesBackAndLeftAloneRotsTheBody()
	{
		using (var s = new Session())
		{
			const string soil = "tap UIRoot/Ground/2", molding = "get UIRoot/Ground/2 Soil isMolding";
			// After 38 s the soil under body 0 molds and shows a monster. Two taps leave it
			// molding, and a third clears it.
			var o = Flows.Lines(s.Run(OneGrowing().Then("wait 38", "show UIRoot/Ground/2/MonsterDock", soil, soil, molding, soil, molding,
				"wait 3", "show UIRoot/Ground/2/MonsterDock", "get " + Body + "0 Body IsRotten", "wait 72", "get " + Body + "0 Body IsRotten", "show " + Body + "0")));
			Assert.Equal("UIRoot/Ground/2/MonsterDock/MonsterTemp(Clone): MonsterTemp", o[0]);
			Assert.Equal(new[] { "true", "false", "false" }, o.Skip(1).Take(3));
			// Three seconds later the dock shows nothing and the body is not rotten. Left alone
			// for 72 s more, it rots and shows the dead body sprite.
			Assert.Equal("true", o[4]);
			Assert.Contains(o, l => l.EndsWith("RootAnimator/RootScale/Body: Body_Common03_Dead"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void TimeAwayCountsAndABodyPausedPastItsTimeHasMatured()
	{
		using (var s = new Session())
		{
			var o = Flows.Lines(s.Run(OneGrowing().Then(Left(0), "pause", "wait 3", "resume", Left(0),
				"pause", "wait 10", "resume", Growing(0), "show " + Slots + "SlotLabel")));
			// A 3 s pause takes exactly 3 s off the countdown. A 10 s pause lets it run out, so
			// the body has matured and freed its slot.
			Assert.Equal(float.Parse(o[0]) - 3, float.Parse(o[1]));
			Assert.Equal(new[] { "false", Slots + "SlotLabel: 0/3" }, o.Skip(2));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void SlotHudShowsGrowingBodiesOutOfTheMaximumAndFreesASlotOnMaturing()
	{
		using (var s = new Session())
		{
			const string full = "get UIRoot/Bribelix/HeadParts HeadController IsStomachFull";
			// All three slots light up, the clock shows text and each countdown is over 5 s. The
			// stomach stays full until one body matures now, which leaves 2/3.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("show " + Slots + "SlotLabel", Grow + "3", "wait 0.5", "show " + Slots, full,
				"tap " + Body + "0/GrowUpNOWButton/Button", "wait 0.5", "tap UIRoot/Camera/MessageBox/NORMAL/Button", "show " + Slots + "SlotLabel", full)));
			Assert.Equal(Slots + "SlotLabel: 0/3", o[0]);
			Assert.Equal(3, o.Count(l => l.EndsWith(": UIGameSlot_On")));
			Assert.Contains(Slots + "SlotLabel: 3/3", o);
			Assert.Contains(o, l => l.StartsWith(Slots + "Clock/Label: ") && l.Length > (Slots + "Clock/Label: ").Length);
			// Split(": ") takes the number after the path.
			Assert.Equal(3, o.Count(l => l.StartsWith(Slots + "GrowUpCD/") && float.Parse(l.Split(": ")[1]) > 5));
			Assert.Equal(new[] { "true", Slots + "SlotLabel: 2/3", "false" }, o.Skip(o.Length - 3));
			Flows.NoException(s);
		}
	}

	// Mature now ends the only countdown; a body pushed before the next tick still counts down once per interval.
	[Fact]
	public void CountdownPushedRightAfterMatureNowTicksOnce()
	{
		using (var s = new Session())
		{
			const string cd = "show " + Slots + "GrowUpCD";
			var o = Flows.Lines(s.Run(OneGrowing().Then("tap " + Body + "0/GrowUpNOWButton/Button", "wait 0.5", "tap UIRoot/Camera/MessageBox/NORMAL/Button",
				Grow + "1", cd, "wait 2", cd)));
			// Only values above 0 are kept, which leaves the new body's countdown before and after
			// the 2 s wait. It must drop by exactly 2.
			var left = o.Select(l => float.Parse(l.Split(": ")[1])).Where(v => v > 0).ToArray();
			Assert.Equal(new[] { left[0], left[0] - 2 }, left);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void MoreSegmentsThanFreeSlotsAllGrowWithTheirDiscoveryPage()
	{
		using (var s = new Session())
		{
			// Mutations off, so that levels 3 and 4 grow their base body.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(FeedTests.NoMutation, Grow + "2", "wait 4", CloseBodyPage, "wait 1.5", Grow + "2", "wait 4",
				"show UIRoot/Camera/NewBodyPage/NewBody/BodyName", "get UIRoot/Bribelix/BodyParts BodyController bodyCount", "show " + Slots + "SlotLabel")));
			// All four bodies grow and get their page, the last one Striped, while the HUD shows
			// 3/3.
			Assert.Equal(new[] { "UIRoot/Camera/NewBodyPage/NewBody/BodyName: Striped body", "4", Slots + "SlotLabel: 3/3" }, o);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void ABoughtSlotIsOnTheHudAfterAContinue()
	{
		using (var s = new Session())
		{
			// The slot upgrade is bought before the quit, so the continue starts at 0/4, and four
			// growing bodies fill it to 4/4.
			s.Run(Flows.NewGame().Then("tap UIRoot/LegacyShop/ItemList/Grid/2ITEM_SLOT_UP_1", "tap UIRoot/Camera/ShopItemDetailBox/BG/OK", "quit"));
			var o = Flows.Lines(s.Run(Flows.Continue.Then("show " + Slots + "SlotLabel", Grow + "4", "wait 1", "show " + Slots + "SlotLabel")));
			Assert.Equal(new[] { Slots + "SlotLabel: 0/4", Slots + "SlotLabel: 4/4" }, o);
			Flows.NoException(s);
		}
	}

	// The continue lays the slots out again from the grid's start, not after the old ones.
	[Fact]
	public void SlotsStartAtTheGridsStartAfterAContinue()
	{
		using (var s = new Session())
		{
			s.Run(Flows.NewGame().Then("quit"));
			// Slot 0 must start at x 0 in its grid after the load.
			var o = Flows.Lines(s.Run(Flows.Continue.Then("get " + Slots + "StomachSlots/0 UnityEngine.Transform localPosition")));
			Assert.StartsWith("{\"x\":0.0,", o[0]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void ASegmentRottingWhileGrowingFreesItsSlot()
	{
		using (var s = new Session())
		{
			s.Run(OneGrowing().Then("quit"));
			// Saved while its soil molds, a second before the rot.
			var save = JObject.Parse(File.ReadAllText(s.SaveFile));
			// The first body's soil is marked as molding, with one second left before the body
			// rots.
			save["Body"][0]["moldStatus"] = 1;
			save["Body"][0]["rottenTimeLeft"] = 1;
			File.WriteAllText(s.SaveFile, save.ToString());
			var o = Flows.Lines(s.Run(Flows.Continue.Then("wait 1", Growing(0), "get " + Body + "0 Body IsRotten", "show " + Slots + "SlotLabel",
				"get UIRoot/Bribelix/BodyParts BodyController growingCount")));
			// The rot ends its growth: IsGrowing is false, the slot label is back at 0/3 and the
			// growing count is 0.
			Assert.Equal(new[] { "false", "true", Slots + "SlotLabel: 0/3", "0" }, o);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void ARottenSegmentStaysRottenAfterAContinue()
	{
		using (var s = new Session())
		{
			// RotBody rots body 0 while it still grows. After the continue it is still rotten, has
			// no countdown and holds no slot.
			s.Run(OneGrowing().Then("call UIRoot/Ground/2 Soil RotBody", "quit"));
			var o = Flows.Lines(s.Run(Flows.Continue.Then("get " + Body + "0 Body IsRotten", Growing(0), "show " + Body + "0/CDLabel", "show " + Slots + "SlotLabel",
				"show " + Body + "0")));
			Assert.Equal(new[] { "true", "false", Body + "0/CDLabel:", Slots + "SlotLabel: 0/3" }, o.Take(4));
			Assert.Contains(o, l => l.EndsWith("RootAnimator/RootScale/Body: Body_Common03_Dead"));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void ALitSlotScrollsToTheSegmentItStandsFor()
	{
		using (var s = new Session())
		{
			// The first segment takes the last slot, 2; the camera rests at the second segment after the growth.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(Grow + "2", "wait 4", CloseBodyPage, "wait 1.5", "tap " + Slots + "StomachSlots/2", "wait 2",
				"get UIRoot/Camera UnityEngine.Transform localPosition", "get " + Body + "0 UnityEngine.Transform position", "get UIRoot/Camera/PlayField CameraMover isScrolling")));
			Assert.Equal(o[1], o[0]);
			Assert.Equal("false", o[2]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void TheRecordLineAtTheCapAndASegmentPastABoughtLengthFindTheirSoil()
	{
		using (var s = new Session())
		{
			// Ten bodies, on soils 2 to 20, are saved and then loaded again.
			s.Run(Flows.NewGame().Then(Grow + "10", "wait 1", "quit"));
			Flows.NoException(s);
			var o = Flows.Lines(s.Run(Flows.Continue.Then("wait 0.5", "get UIRoot/Ground/BestIndicator UnityEngine.Transform position", "get UIRoot/Ground/22 UnityEngine.Transform position",
				"call UIRoot/Cheat CheatManager OnMoneyPlus1000Button", "tap UIRoot/Ground/UndergroundCapHint", "tap UIRoot/Camera/ShopItemDetailBox/BG/OK", Grow + "1", "wait 1",
				"get UIRoot/Ground/22 Soil body")));
			// With ten bodies the record line stands on Ground/22. After the cheat money buys more
			// length at the cap hint, the next body, index 10, takes that same soil.
			Assert.Equal(o[1], o[0]);
			Assert.Equal("\"" + Body + "10 (Body)\"", o[o.Length - 1]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void BothLengthUpsCapTheBodyAt20AndABoosterPastItStillFindsItsSoil()
	{
		using (var s = new Session())
		{
			const string shop = "UIRoot/LegacyShop/ItemList/Grid/", ok = "tap UIRoot/Camera/ShopItemDetailBox/BG/OK";
			// The cheat's 1000 pays for both length upgrades. After that neither shows in the shop
			// list, and maxBodyLength is 20.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("call UIRoot/Cheat CheatManager OnMoneyPlus1000Button", "tap " + shop + "2ITEM_LENGTH_UP_1", ok,
				"tap " + shop + "2ITEM_LENGTH_UP_2", ok, "show " + shop, "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic", Grow + "19", "wait 1", "quit")));
			Assert.DoesNotContain(o, l => l.Contains("LENGTH_UP"));
			// The dynamic data is the last line, because Grow, wait and quit print nothing.
			Assert.Equal(20, (int)JObject.Parse(o[o.Length - 1])["data"]["maxBodyLength"]);
			Flows.NoException(s);
			// Five more after 19 go past the length of 20 to 24 bodies, and body 23 sits on
			// Ground/48.
			o = Flows.Lines(s.Run(Flows.Continue.Then(Grow + "5", "wait 1", "get UIRoot/Bribelix/BodyParts BodyController bodyCount", "get " + Body + "23 Body soil", "quit")));
			Assert.Equal(new[] { "24", "\"UIRoot/Ground/48 (Soil)\"" }, o);
			Flows.NoException(s);
			// With 24 bodies the record line stands on Ground/50.
			o = Flows.Lines(s.Run(Flows.Continue.Then("wait 0.5", "get UIRoot/Ground/BestIndicator UnityEngine.Transform position", "get UIRoot/Ground/50 UnityEngine.Transform position")));
			Assert.Equal(o[1], o[0]);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void MatureNowShowsItsPriceAndAsksWithAMessage()
	{
		using (var s = new Session())
		{
			var o = Flows.Lines(s.Run(OneGrowing().Then("show " + Body + "0/GrowUpNOWButton/Price", "tap " + Body + "0/GrowUpNOWButton/Button", "wait 0.5",
				"show UIRoot/Camera/MessageBox/NORMAL/Message")));
			// Mature now shows a price of 10 and asks for confirmation before it acts.
			Assert.Equal(new[] { Body + "0/GrowUpNOWButton/Price: 10", "UIRoot/Camera/MessageBox/NORMAL/Message: Let it grow up now?" }, o);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void TimeFormatTextShowsHoursMinutesSecondsAndCountsDownToZeroByItself()
	{
		using (var s = new Session())
		{
			const string label = "DebugLabel/Label";
			// 75 s shows as 01:15. 3725 s is 1:02:05, and 2.1 s of auto countdown leave 1:02:03.
			// Starting from 1 s, a 3 s wait stops at 00:00, and Clear empties the label.
			var o = Flows.Lines(s.Run("add " + label + " TimeFormatText", "call " + label + " TimeFormatText SetTimeInSecond 75", "show DebugLabel",
				"set " + label + " TimeFormatText isAutoCountDown true", "call " + label + " TimeFormatText SetTimeInSecond 3725", "wait 2.1", "show DebugLabel",
				"call " + label + " TimeFormatText SetTimeInSecond 1", "wait 3", "show DebugLabel", "call " + label + " TimeFormatText Clear", "show DebugLabel"));
			Assert.Equal(new[] { label + ": 01:15", label + ": 1:02:03", label + ": 00:00", label + ":" }, o);
		}
	}
}
