// The editor tools and test helpers of src/, each added, ticked or called through the inspector commands.
using System.IO;
using System.Linq;
using Xunit;

public class ToolsTests
{
	const string BodyParts = "UIRoot/Bribelix/BodyParts";
	/// <summary>
	/// Ends with a space so that a segment count can be appended.
	/// </summary>
	const string Grow = "call " + BodyParts + " BodyController GrowBodySequence ";
	const string ClosePage = "tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton";
	const string Equip = "UIRoot/Bribelix/HeadParts/Equip";
	const string Face = "UIRoot/Bribelix/HeadParts/RootScale/RootAnimator/RootPosition/RootScale/BribelixHeadFace";
	const string Cut = "UIRoot/Camera/CutResult";
	const string Grid = Cut + "/Info/InfoLabel/PriceGridPanel/Grid";

	/// <summary>
	/// Carriage returns are removed before splitting, so no line keeps a trailing \r, and Trim
	/// drops blank lines at either end.
	/// </summary>
	static string[] Lines(string output) { return output.Replace("\r", "").Trim().Split('\n'); }

	/// <summary>
	/// The log check runs after every command, so an exception logged anywhere in the session fails
	/// the test.
	/// </summary>
	static string[] Run(Session s, params string[] commands)
	{
		var lines = Lines(s.Run(commands));
		Assert.DoesNotContain("exception", s.Log);
		return lines;
	}

	// From the title: "wait 1" lets the scene start before the inspector's commands.
	static string[] FromTitle(params string[] commands) { return new[] { "wait 1" }.Then(commands); }

	[Fact]
	public void BodyControllerTestTailsATintedSegmentOfItsBodyData()
	{
		using (var s = new Session())
		{
			// Setting isTestTailBody last lets the tail use the bodyData set just before it. The
			// get prints segment 0's data as the final line.
			var o = Run(s, Flows.NewGame().Then("add " + BodyParts + " BodyControllerTest",
				"set " + BodyParts + " BodyControllerTest bodyData {\"id\":\"Body_Common04_Leaf\",\"img\":\"Body_Common04_Leaf\"}",
				"set " + BodyParts + " BodyControllerTest isTestTailBody true", "get " + BodyParts + "/Body/0 Body bodyData"));
			// Channels from 0 to 1 multiply to 1 only when all three are 1, so a product below 1
			// means the segment was tinted.
			var data = Newtonsoft.Json.Linq.JObject.Parse(o.Last());
			Assert.Equal("Body_Common04_Leaf", (string)data["id"]);
			Assert.NotEqual(1f, (float)data["Tint"]["r"] * (float)data["Tint"]["g"] * (float)data["Tint"]["b"]);
		}
	}

	// The clock shows only with every slot full: a tick with a free slot leaves it hidden.
	[Fact]
	public void BodyCDStatusTestShowsTheClockOnceEverySlotIsFull()
	{
		using (var s = new Session())
		{
			const string slots = "UIRoot/Camera/HUD/StomachSlots", clock = "get UIRoot/Camera/HUD/Clock TweenPosition direction";
			const string tick = "set " + slots + " BodyCDStatusTest isPlayTween true";
			// The last three reads come after a tick with free slots, after HideClock once three
			// segments fill the slots, and after a tick with every slot full. That gives Reverse,
			// Reverse, Forward.
			var o = Run(s, Flows.NewGame().Then("add " + slots + " BodyCDStatusTest", tick, clock,
				Grow + "3", "wait 1", "call " + slots + " BodyCDStatus HideClock", clock, tick, clock));
			Assert.Equal(new[] { "\"Reverse\"", "\"Reverse\"", "\"Forward\"" }, o.Skip(o.Length - 3));
		}
	}

	[Fact]
	public void GroundControllerTestAddsThePieceNamedByGroundName()
	{
		using (var s = new Session())
		{
			// Setting IsChangeGround after groundName makes the test add that piece. The new piece
			// is number 52, with its depth label under it.
			var o = Run(s, FromTitle("add UIRoot/Ground GroundControllerTest", "set UIRoot/Ground GroundControllerTest groundName Stage2Soil_1",
				"set UIRoot/Ground GroundControllerTest IsChangeGround true", "get UIRoot/Ground GroundController GroundCount", "show UIRoot/Ground/52"));
			Assert.Equal(new[] { "52", "UIRoot/Ground/52: Ground/Stage2Soil_1", "UIRoot/Ground/52/CutLinePanel/DepthLabel: 260mm" }, o);
		}
	}

	// Show with a drop (of nothing yet), Hide, then Show, AttachResult of the second segment and PopupNextBody. AttachResult
	// drops by itself half a second later, so the session ends before that.
	[Fact]
	public void ResultScreenControllerTestShowsHidesAttachesAndPopsUp()
	{
		using (var s = new Session())
		{
			const string test = "set UIRoot/Result ResultScreenControllerTest ", refresh = test + "REFRESH true";
			// Each batch of flags is followed by REFRESH true, which applies them. The second
			// group hides the screen, and the third shows it again with segment 1 attached.
			var o = Run(s, Flows.NewGame().Then(Grow + "2", "wait 3", ClosePage, "wait 3", ClosePage, "wait 1",
				"add UIRoot/Result ResultScreenControllerTest", test + "isShow true", test + "isPlayDropToPot true", refresh,
				"show UIRoot/Result/BG/RecordLabel", "get UIRoot/Result/BG/WholeBodyRoot TweenPosition enabled",
				test + "isShow false", test + "isPlayDropToPot false", refresh, "show UIRoot/Result/BG", "get UIRoot/Result/BG/Pot Pot enabled",
				test + "bodyToAttached " + BodyParts + "/Body/1", test + "duplicateNumber 2", test + "isShow true",
				test + "isAttachTestResult true", test + "isPopupNextBody true", refresh, "show UIRoot/Result/BG/PopupBody/BodyDock"));
			// Output before the record label is skipped. The show of BG after Hide prints nothing,
			// so the two "true" lines are the tween's and the Pot's enabled values.
			var shown = o.SkipWhile(l => !l.StartsWith("UIRoot/Result/BG/RecordLabel")).ToArray();
			Assert.Equal(new[] { "UIRoot/Result/BG/RecordLabel: 3", "true", "true" }, shown.Take(3));
			Assert.StartsWith("UIRoot/Result/BG/PopupBody/BodyDock/1/Sprite/", shown[3]);
		}
	}

	[Fact]
	public void CutResultTestPlaysTheHeadAndTail()
	{
		using (var s = new Session())
		{
			// The first show prints nothing while the result is hidden. After 1.5 s the head's
			// scale tween has finished and reports false.
			var o = Run(s, FromTitle("show " + Cut, "add " + Cut + " CutResultTest", "set " + Cut + " CutResultTest isPlayAnim true", "wait 1.5",
				"show " + Cut, "get " + Cut + "/HeadAndTail/Head TweenScale enabled"));
			Assert.Equal(new[] { Cut + "/HeadAndTail/Head: CutResultHead", Cut + "/HeadAndTail/Tail: CutResultTail", "false" }, o);
		}
	}

	// Past its three cells the receipt scrolls and adds a cell; Clear hides them all.
	[Fact]
	public void CutResultPriceGridTestAppendsLinesAndClears()
	{
		using (var s = new Session())
		{
			const string test = "set " + Grid + " CutResultPriceGridTest ";
			var append = Enumerable.Repeat(test + "isTestAppend true", 3).ToArray();
			var o = Run(s, FromTitle("call " + Cut + "/Info CutResultInfo Show", "add " + Grid + " CutResultPriceGridTest",
				test + "appendScore 30", test + "appendName Leaf body").Then(append).Then(test + "appendScore 5").Then(append)
				.Then("wait 1", "show " + Grid, test + "isClear true", "show " + Grid, "get " + Grid + " UnityEngine.Transform localPosition"));
			// Cells are named with three digits (001 to 006): three at 30, then three at 5.
			// Matching exactly six price lines also shows that the show after Clear printed none.
			var prices = Enumerable.Range(1, 6).Select(i => Grid + "/" + i.ToString("000") + "/Price: " + (i <= 3 ? 30 : 5));
			Assert.Equal(prices, o.Where(l => l.EndsWith("/Price: 30") || l.EndsWith("/Price: 5")));
			Assert.Equal(6, o.Count(l => l.EndsWith("/Name: Leaf body")));
			// After Clear the grid is back at x 0, y 0.
			Assert.StartsWith("{\"x\":0.0,\"y\":0.0,", o.Last());
		}
	}

	// Two lines a frame apart past the three cells: the second waits for the first one's scroll.
	[Fact]
	public void CutResultPriceGridKeepsLinesAppendedDuringAScroll()
	{
		using (var s = new Session())
		{
			const string test = "set " + Grid + " CutResultPriceGridTest ";
			var o = Run(s, FromTitle("call " + Cut + "/Info CutResultInfo Show", "add " + Grid + " CutResultPriceGridTest")
				.Then(Enumerable.Repeat(test + "isTestAppend true", 3).ToArray())
				.Then(test + "appendScore 4", test + "isTestAppend true", test + "appendScore 5", test + "isTestAppend true", "wait 1", "show " + Grid));
			Assert.Equal(new[] { Grid + "/004/Price: 4", Grid + "/005/Price: 5" }, o.Where(l => l.EndsWith("/Price: 4") || l.EndsWith("/Price: 5")));
		}
	}

	[Fact]
	public void ShopControllerTestBuysTheSlotAndTheLength()
	{
		using (var s = new Session())
		{
			var o = Run(s, Flows.NewGame().Then("call UIRoot/Cheat CheatManager OnMoneyPlus1000Button", "add UIRoot/LegacyShop ShopControllerTest",
				"call UIRoot/LegacyShop ShopControllerTest TestBuySlot", "call UIRoot/LegacyShop ShopControllerTest TestBuyLength", "wait 1",
				"show UIRoot/Camera/HUD/SlotLabel", "show UIRoot/Camera/TotalBodyScore/coinScoreLabel", "get UIRoot/Ground GroundController GroundCount"));
			// The cheat adds the coins. The slot label, the coins left and the ground count show
			// that both purchases went through.
			Assert.Equal(new[] { "UIRoot/Camera/HUD/SlotLabel: 0/4", "UIRoot/Camera/TotalBodyScore/coinScoreLabel: 800", "61" }, o.Skip(o.Length - 3));
		}
	}

	// Empty rows become the delay before the next row, and after the last.
	[Fact]
	public void FoodpackPatternDataTestTurnsItsRowsIntoPatterns()
	{
		using (var s = new Session())
		{
			// Row 1 is empty, giving a before delay of 1. Row 2 spawns Fly and Bee at H1 (0.1).
			// Rows 3 and 4 add a before delay of 2 to the next entry, which spawns at H9 (0.9).
			// The trailing row 6 becomes its after delay of 1.
			var o = Run(s, FromTitle("add GameDataCenter FoodpackPatternDataTest", "set GameDataCenter FoodpackPatternDataTest rawDataList " +
				"[{\"Pattern\":\"P\"},{\"Pattern\":\"P\",\"H1\":\"Food_Fly,Food_Bee\"},{\"Pattern\":\"P\"},{\"Pattern\":\"P\"},{\"Pattern\":\"P\",\"H9\":\"Food_Fly\"},{\"Pattern\":\"P\"}]",
				"get GameDataCenter FoodpackPatternDataTest data"));
			Assert.Equal("{\"patternDict\":{\"P\":[" +
				"{\"spawnList\":[{\"foodNameList\":[\"Food_Fly\",\"Food_Bee\"],\"startHeight\":0.1}],\"beforeDelayUnit\":1.0,\"afterDelayUnit\":0.0}," +
				"{\"spawnList\":[{\"foodNameList\":[\"Food_Fly\"],\"startHeight\":0.9}],\"beforeDelayUnit\":2.0,\"afterDelayUnit\":1.0}]}}", o.Single());
		}
	}

	// Saved with one segment; after a second one grows, the load brings back the one.
	[Fact]
	public void SaveDataCenterTestingSaveThenLoadRestoresTheSavedBody()
	{
		using (var s = new Session())
		{
			var o = Run(s, Flows.NewGame().Then(Grow + "1", "wait 3", ClosePage, "wait 1", "set SaveDataCenter SaveDataCenter isTestingSave true",
				Grow + "1", "wait 3", "show " + BodyParts + "/Body", "set SaveDataCenter SaveDataCenter isTestingLoad true", "wait 1", "show " + BodyParts + "/Body"));
			// Each segment prints a CDLabel line, so the paths before it list the segments: 0 and
			// 1 before the load, only 0 after it.
			var shown = o.Where(l => l.Contains("/CDLabel: ")).Select(l => l.Substring(0, l.IndexOf("/CDLabel")));
			Assert.Equal(new[] { BodyParts + "/Body/0", BodyParts + "/Body/1", BodyParts + "/Body/0" }, shown);
		}
	}

	// Both hooks read setHatName, the one name field.
	[Fact]
	public void BribelixEquipHooksPutOnAHatAndGlasses()
	{
		using (var s = new Session())
		{
			const string equip = "set " + Equip + " BribelixEquip ";
			// Each flag is set right after its name, so the hat takes Hat_Straw before the name
			// changes to the glasses.
			var o = Run(s, FromTitle(equip + "setHatName Hat_Straw", equip + "isSetHat true", equip + "setHatName Glass_Round", equip + "isSetGlass true",
				"show " + Equip));
			Assert.Equal(new[] { Equip + "/HatDock/Hat_Straw(Clone): Hat_Straw", Equip + "/GlassDock/Glass_Round(Clone): Glass_Round" }, o);
		}
	}

	// Start orders what is there; a hat put on later gets the order after ScanRenderer.
	[Fact]
	public void BatchAdjustSpriteRendererOrderSetsTheOrderUnderItsTarget()
	{
		using (var s = new Session())
		{
			const string batch = " UIRoot/Bribelix/HeadParts BatchAdjustSpriteRendererOrder ";
			const string hat = "get " + Equip + "/HatDock/Hat_Straw(Clone) UnityEngine.SpriteRenderer sortingOrder";
			// The face reads 7 after the first SetOrder. The hat reads 0 after the second SetOrder
			// because it was not yet scanned, and 7 once ScanRenderer has run and SetOrder is
			// called again.
			var o = Run(s, FromTitle("add" + batch, "set" + batch + "target UIRoot/Bribelix/HeadParts", "set" + batch + "sortOrder 7",
				"call" + batch + "SetOrder", "set " + Equip + " BribelixEquip setHatName Hat_Straw", "set " + Equip + " BribelixEquip isSetHat true",
				"call" + batch + "SetOrder", "get " + Face + " UnityEngine.SpriteRenderer sortingOrder", hat, "call" + batch + "ScanRenderer",
				"call" + batch + "SetOrder", hat));
			Assert.Equal(new[] { "7", "0", "7" }, o);
		}
	}

	[Fact]
	public void FindingDrawingOrderUsageListsRenderersAndPanelsWithAnOrder()
	{
		using (var s = new Session())
		{
			// The face's order is set to 3 first so that it has an order to be listed. The entries
			// are given as "path (Type)".
			var o = Run(s, FromTitle("set " + Face + " UnityEngine.SpriteRenderer sortingOrder 3", "add UIRoot FindingDrawingOrderUsage",
				"set UIRoot FindingDrawingOrderUsage isGoChecking true", "get UIRoot FindingDrawingOrderUsage nonZeroOrderRendererList",
				"get UIRoot FindingDrawingOrderUsage nonZeroOrderPanelList"));
			Assert.Contains("\"" + Face + " (SpriteRenderer)\"", o[0]);
			Assert.DoesNotContain("BribelixHeadMiddle_Img", o[0]);
			Assert.Contains("\"" + Cut + "/Info (UIPanel)\"", o[1]);
			Assert.DoesNotContain("UIRoot/Camera/HUD/MaskPanel (UIPanel)", o[1]);
		}
	}

	[Fact]
	public void DebugLabelShowsWhatTheLeaderboardSyncAndNotificationWrite()
	{
		using (var s = new Session())
		{
			string profile = Path.Combine(s.DataPath, "profile.json");
			// The leaderboard sync reads this profile through FACEBOOK_PROFILE.
			File.WriteAllText(profile, "{\"id\": \"100\", \"name\": \"Ann\", \"email\": \"ann@example.com\", \"friends\": []}");
			s.Env["FACEBOOK_PROFILE"] = profile;
			var o = Run(s, Flows.NewGame().Then("call DebugLabel DebugLabel Set Log:", "tap UIRoot/Camera/HUD/FacebookSyncButton", "wait 1",
				"call NotificationManager NotificationAndroid SendNotification", "show DebugLabel", "call DebugLabel DebugLabel Clear", "show DebugLabel"));
			// The label lines are trimmed at the end before the compare. Its last line is empty
			// after Clear.
			Assert.Equal(new[] { "DebugLabel/Label: Log:", "OnCommitFinished: True", "OnGetFinished", "SendNotification", "DebugLabel/Label:" }, o.Select(l => l.TrimEnd()));
		}
	}

	[Fact]
	public void CameraDraggingDynamicMomentumReadsItsTuningFromPlayerPrefs()
	{
		using (var s = new Session())
		{
			File.WriteAllText(Path.Combine(s.DataPath, "PlayerPrefs.json"), "{\"PQC\":\"6\",\"MB\":\"5\",\"MF\":\"2.5\",\"MMin\":\"50\",\"MMax\":\"4000\"}");
			const string momentum = " UIRoot/Camera/PlayField CameraDraggingDynamicMomentum ";
			// MOMENTUM_MAX is read before the call and gives 1000.0. After OnValueChangedByDebug,
			// all five fields take the PlayerPrefs values: the capacity is an int (6) and the
			// others are floats.
			var o = Run(s, FromTitle("get" + momentum + "MOMENTUM_MAX", "call" + momentum + "OnValueChangedByDebug").Then(
				new[] { "POSITION_QUEUE_CAPACITY", "MOMENTUM_BASE", "MOMENTUM_FACTOR", "MOMENTUM_MIN", "MOMENTUM_MAX" }.Select(f => "get" + momentum + f).ToArray()));
			Assert.Equal(new[] { "1000.0", "6", "5.0", "2.5", "50.0", "4000.0" }, o);
		}
	}
}
