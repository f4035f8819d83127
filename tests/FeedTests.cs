// Feeding and growth (issue 6): the level's food flies across the play field (FeedSpawnController, FoodFly), an open
// mouth eats it and fills the grow bar, a closed one bounces it, a full bar grows a segment with its discovery page,
// the eat gauge, the stomach and the length cap hold the mouth shut, and a progression row's warning shows a hint.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class FeedTests
{
	const string Field = "UIRoot/Camera/PlayField";
	const string Head = "UIRoot/Bribelix/HeadParts";
	const string Pool = "UIRoot/Bribelix/FoodPool";
	const string Spawner = "FeedSpawnController FeedSpawnController";
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	const string Eaten = "get " + Head + " HeadController FeedEatenCountDict";
	const string FlyPosition = "get " + Pool + "/Food_Fly UnityEngine.Transform localPosition";
	const string Ratio = "call " + Head + " HeadController GetCurrentRatio";
	internal const string NoMutation = "set ItemEffectManager ItemEffectManager dynamicData {\"mutationRateDicePlus\":-100}";
	const string CloseBodyPage = "tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton";

	// Holds the mouth open twice for 4.5 s: long enough for the first two flies of either level-1 pattern
	// (data/FoodPackPattern.json: Line_Low, Wave), each under maxOpenDuration.
	static readonly string[] EatTwo = { "press " + Field, "wait 4.5", "release " + Field, "press " + Field, "wait 4.5", "release " + Field };

	static float Number(string json, string name = null)
	{
		string text = name == null ? json : Regex.Match(json, "\"" + name + "\":(-?[0-9.E+-]+)").Groups[1].Value;
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
	static void NoException(Session s) { Assert.DoesNotContain("xception", s.Log); }

	[Fact]
	public void NewGameFoodFliesFromMinXAlongTheBandAndBackToThePool()
	{
		using (var s = new Session())
		{
			// The level's first pattern row (data/FoodPackPattern.json) sends a low fly, which the closed mouth bounces,
			// and a high one (0.8 of the band: y 118) that flies over the head. With the spawner held from the inspector,
			// only those two are out; each crosses from MinX (-420) toward MaxX (420) at 168 a second, for 5 s.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("call " + Spawner + " Pause", "show " + Pool, FlyPosition, "wait 3.5", FlyPosition, "wait 1.5", "show " + Pool)));
			Assert.Equal(new[] { Pool + "/Food_Fly: Food_Fly", Pool + "/Food_Fly: Food_Fly" }, o.Take(2));
			Assert.InRange(Number(o[2], "x"), -420f, -200f);
			Assert.Contains(Number(o[2], "y"), new[] { 22f, 38f });
			Assert.InRange(Number(o[3], "x"), Number(o[2], "x") + 168f * 3.5f - 10f, Number(o[2], "x") + 168f * 3.5f + 10f);
			Assert.Equal(118f, Number(o[3], "y"));
			Assert.Equal(new[] { Pool + "/FlypoolItem: Food_Fly", Pool + "/FlypoolItem: Food_Fly" }, o.Skip(4));
			NoException(s);
		}
	}

	[Fact]
	public void ThePoolTakesBackWhatItHandsOutAndResetsOnlyWhatIsOut()
	{
		using (var s = new Session())
		{
			// The spawner held and its flies back: a reset finds none out; GetFly's fly goes back to its own list and out again.
			const string pool = Pool + " FoodPoolController ";
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("call " + Spawner + " Pause", "wait 6", "call " + pool + "ResetAll", "get " + pool + "FlyCount",
				"call " + pool + "GetFly", "call " + pool + "PutBackFly " + Pool + "/FlyBase", "get " + pool + "AvailableCount", "call " + pool + "GetFly", "get " + pool + "FlyCount")));
			Assert.Equal(new[] { "0", "\"" + Pool + "/FlyBase\"", "1", "\"" + Pool + "/FlyBase\"", "1" }, o);

			// A reset while both first flies are out leaves them flagged flying in the pool: the next one is made new.
			o = Flows.Lines(s.Run(Flows.NewGame().Then("call " + Spawner + " Pause", "call " + pool + "ResetAll",
				"call UIRoot/Bribelix/Feed FeedController GenerateFly {\"img\":\"Food_Fly\",\"moveParam\":{}}", "show " + Pool)));
			Assert.Equal(new[] { "true", Pool + "/FlypoolItem: Food_Fly", Pool + "/FlypoolItem: Food_Fly", Pool + "/Food_Fly: Food_Fly" }, o);
			NoException(s);
		}
	}

	[Fact]
	public void AnOpenMouthEatsTheFoodAndTheGrowBarRises()
	{
		using (var s = new Session())
		{
			// The first fly reaches the mouth 1.9 s after the start; the next one is at least 1.2 s behind it.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("press " + Field, "wait 1.5", Dynamic, Eaten,
				"get UIRoot/Camera/ScorePanel/GrowBarPanel/Gauge UI2DSprite fillAmount", "get UIRoot/Camera/HUD/EatGauge EatGauge currentEatingCount")));
			Assert.Equal(1f, Number(o[0], "eatenPoint"));
			Assert.Equal(1f, Number(o[1], "Food_Fly"));
			Assert.Equal(0.5f, Number(o[2]));
			Assert.Equal("1", o[3]);
			NoException(s);
		}
	}

	[Fact]
	public void AClosedMouthBouncesTheFoodBackUneaten()
	{
		using (var s = new Session())
		{
			// The fly meets the head's hit box 1.8 s after its start: it drops back left, and is in the pool long before
			// its 5 s flight would end.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(FlyPosition, "wait 1.3", FlyPosition, "wait 0.7", "show " + Pool, Dynamic, Eaten)));
			Assert.True(Number(o[1], "x") < -120f);
			Assert.True(Number(o[1], "y") < Number(o[0], "y"));
			Assert.Contains(Pool + "/FlypoolItem: Food_Fly", o);
			Assert.Equal(0f, Number(o.First(l => l.Contains("eatenPoint")), "eatenPoint"));
			Assert.Equal(0f, Number(o.Last(), "Food_Fly"));
			NoException(s);
		}
	}

	[Fact]
	public void AFullGrowBarAddsASegmentAndOpensTheDiscoveryPageOnce()
	{
		using (var s = new Session())
		{
			// Two flies fill level 1's GrowBar of 2 (data/LevelData.json): a Leaf body grows, found for the first time.
			var output = s.Run(Flows.NewGame().Then(EatTwo).Then("wait 4", "show UIRoot/Camera/NewBodyPage", Dynamic,
				CloseBodyPage, "wait 1", "drag " + Field + " 0 -3000", "wait 2", "show UIRoot/Camera/TotalBodyScore/LengthPanel",
				NoMutation, "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 1", "wait 8", "show UIRoot/Camera/NewBodyPage",
				"get UIRoot/Bribelix/BodyParts BodyController bodyCount"));
			var o = Flows.Lines(output);
			Assert.Contains("UIRoot/Camera/NewBodyPage/NewBody/BodyName: Leaf body", o);
			Assert.Contains("UIRoot/Camera/NewBodyPage/NewBody/NewTag: NEW", o);
			var dynamic = o.First(l => l.Contains("newCollectionID"));
			Assert.Contains("\"newCollectionID\":[\"Body_Common04_Leaf\"]", dynamic);
			Assert.Equal(1f, Number(dynamic, "totalLengthRecord"));
			Assert.Equal(0f, Number(dynamic, "eatenPoint"));
			// Back on the play field the length label pops to bodyCount + 1; the same body again opens no page.
			Assert.Contains("UIRoot/Camera/TotalBodyScore/LengthPanel/Dish/Label: 2", o);
			Assert.Contains("OnLengthLabelTweenFinish: 1", s.Log);
			Assert.Equal("2", o.Last());
			Assert.Single(o, l => l.StartsWith("UIRoot/Camera/NewBodyPage/NewBody/BodyName"));
			Assert.Contains("Playfield_Animation_Levelup {Length=3}", s.Log);
			NoException(s);
		}
	}

	[Fact]
	public void AFullEatGaugeBlocksTheMouthUntilItRecovers()
	{
		using (var s = new Session())
		{
			// maxFoodCapacity 10, one back every 10 s (data/BribelixDataCenter.json): with 10 counted, the next meal makes
			// 11, full for one or two recoveries.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("set UIRoot/Camera/HUD/EatGauge EatGauge currentEatingCount 10", "press " + Field, "wait 1.5",
				"get " + Head + " HeadController IsEatGaugeFull", "get UIRoot/Camera/HUD/EatGauge/Gauge UI2DSprite fillAmount",
				"release " + Field, "wait 2", "press " + Field, "wait 0.5", Ratio, "release " + Field,
				"wait 20", "get " + Head + " HeadController IsEatGaugeFull", "get UIRoot/Camera/HUD/EatGauge/Gauge UI2DSprite fillAmount",
				"press " + Field, "wait 0.5", Ratio)));
			Assert.Equal("true", o[0]);
			Assert.Equal(0f, Number(o[1]));
			Assert.Equal(0f, Number(o[2]));
			Assert.Equal("false", o[3]);
			Assert.True(Number(o[4]) >= 0.1f);
			Assert.True(Number(o[5]) > 0.3f);
			NoException(s);
		}
	}

	[Fact]
	public void APauseCatchesUpTheEatGaugeAndKeepsItsRecoveryBeat()
	{
		// One back every 10 s, from a gauge left empty for 30 s: 25 s paused count as they would have played.
		const string gauge = "UIRoot/Camera/HUD/EatGauge EatGauge currentEatingCount";
		string[] Counts(string pause, string resume)
		{
			using (var s = new Session())
				return Flows.Lines(s.Run(Flows.NewGame().Then("wait 30", "set " + gauge + " 9", "wait 2", pause, "wait 25", resume, "get " + gauge, "wait 15", "get " + gauge)));
		}
		Assert.Equal(Counts("wait 0.02", "wait 0.02"), Counts("pause", "resume"));
	}

	[Fact]
	public void TheStomachAndTheCapCloseTheMouthUntilTheShopOrMaturingClearsThem()
	{
		using (var s = new Session())
		{
			// A saved game whose creature may grow one body at a time and only one long, with money for the legacy shop.
			s.Run(Flows.NewGame().Then("quit"));
			var save = JObject.Parse(File.ReadAllText(s.SaveFile));
			save["BribelixDynamicData"]["maxGrowingBody"] = 1;
			save["BribelixDynamicData"]["maxBodyLength"] = 1;
			save["BribelixDynamicData"]["totalCoin"] = 500;
			save["TimeStamp"] = System.DateTime.Now;
			File.WriteAllText(s.SaveFile, save.ToString());

			// Loaded, the input waits 2 s. The Leaf body found opens its page; the shop's LENGTH_UP clears the cap at once,
			// the body's maturing (10 s) the stomach.
			const string flags = "get " + Head + " HeadController ";
			var o = Flows.Lines(s.Run(Flows.Continue.Then("wait 2.5").Then(EatTwo).Then("wait 3",
				flags + "IsStomachFull", flags + "IsCapReached", "show " + Head + "/Hint", Ratio,
				"tap UIRoot/LegacyShop/ItemList/Grid/2ITEM_LENGTH_UP_1", "tap UIRoot/Camera/ShopItemDetailBox/BG/OK",
				flags + "IsCapReached", "show " + Head + "/Hint", CloseBodyPage, "wait 12", flags + "IsStomachFull")));
			Assert.Equal("true", o[0]);
			Assert.Equal("true", o[1]);
			Assert.Equal(Head + "/Hint/CAP/Sprite: Hint_Cap", o[2]);
			Assert.Equal(0f, Number(o[3]));
			Assert.Equal("false", o[4]);
			Assert.DoesNotContain(o.Skip(5), l => l.StartsWith(Head + "/Hint/CAP"));
			Assert.Equal("false", o.Last());
			NoException(s);
		}
	}

	[Fact]
	public void ARowWithAWarningShowsTheBetterFoodHintAndAnEmptyOneHidesIt()
	{
		using (var s = new Session())
		{
			// data/FoodPackPatternProgression.json, FoodPack_Basic1: the rows of levels 1 and 6 have no warning, level 3's
			// has one. The first pattern after a growth reads the row of the new length.
			const string hint = "call " + Head + "/Hint HeadHint isHintEnabled NEED_NEW_FOOD";
			string[] grow(int count) => new[]
			{
				"call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence " + count, "wait 8", CloseBodyPage, "wait 6",
				"drag " + Field + " 0 -3000", "wait 12", hint,
			};
			var o = Flows.Lines(s.Run(Flows.NewGame().Then(NoMutation, hint).Then(grow(2)).Then("show " + Head + "/Hint", "wait 10").Then(grow(3))));
			Assert.Equal(new[] { "false", "true", Head + "/Hint/NEED_NEW_FOOD/Sprite: Hint_NeedNewFood", "false" }, o);
			Assert.Contains("actual progression level: 6", s.Log);
			NoException(s);
		}
	}

	[Fact]
	public void TheMutationRollPicksABOrTheLevelsBodyAndPastTheLastRowTheGroundGrows()
	{
		using (var s = new Session())
		{
			// Three level rows: A certain; A and B certain (B is rolled first); neither. Once the three found bodies'
			// pages are closed and the bodies matured (room in the stomach), a fourth one reuses the last row.
			const string rows = "{\"levelDataList\":["
				+ "{\"Level\":1,\"GrowingTime\":10,\"Soil\":\"Soil_Grass\",\"Body\":\"Body_Common04_Leaf\",\"MutationBodyA\":\"Body_Rare01_Star\",\"MutationRateA\":100,\"MutationBodyB\":\"Body_Rare02_Moon\",\"MutationRateB\":0},"
				+ "{\"Level\":2,\"GrowingTime\":10,\"Soil\":\"Soil_Grass\",\"Body\":\"Body_Common04_Leaf\",\"MutationBodyA\":\"Body_Rare01_Star\",\"MutationRateA\":100,\"MutationBodyB\":\"Body_Rare02_Moon\",\"MutationRateB\":100},"
				+ "{\"Level\":3,\"GrowingTime\":10,\"Soil\":\"Soil_Grass\",\"Body\":\"Body_Common05_Stripe\",\"MutationBodyA\":\"Body_Rare01_Star\",\"MutationRateA\":0}]}";
			const string body = "call UIRoot/Bribelix/BodyParts BodyController ";
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("set GameDataCenter/BribelixData BribelixDataCenter bribelixLevel " + rows,
				body + "GrowBodySequence 3", body + "ToDynamicList", "show UIRoot/Ground",
				"wait 8", CloseBodyPage, "wait 4", CloseBodyPage, "wait 4", CloseBodyPage, "wait 10",
				body + "GrowBodySequence 1", body + "ToDynamicList", "show UIRoot/Ground")));
			string[] ids(string list) => Regex.Matches(list, "\"ID\":\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToArray();
			var lists = o.Where(l => l.StartsWith("[")).ToArray();
			Assert.Equal(new[] { "Body_Rare01_Star", "Body_Rare02_Moon", "Body_Common05_Stripe" }, ids(lists[0]));
			Assert.Equal(new[] { "Body_Rare01_Star", "Body_Rare02_Moon", "Body_Common05_Stripe", "Body_Common05_Stripe" }, ids(lists[1]));
			int second = System.Array.IndexOf(o, lists[1]);
			Assert.True(o.Skip(second).Count(l => l.StartsWith("UIRoot/Ground/")) > o.Take(second).Count(l => l.StartsWith("UIRoot/Ground/")));
			Assert.Contains("Max level reached", s.Log);
			NoException(s);
		}
	}

	[Fact]
	public void ThePatternsDelayUnitsSpaceItsSpawns()
	{
		using (var s = new Session())
		{
			// A special row (it stays until reverted) turned into one of SpawnRate 1 and no variation, with Line_Low only:
			// a fly, two empty rows, a fly, one empty row. So spawns 3 s apart, then 2 s to the next pattern's first.
			s.Run(Flows.NewGame().Then("call " + Spawner + " FetchSpecialPattern Special_Ice",
				"set " + Spawner + " currentPatternData {\"FoodPack\":\"Test\",\"Pattern1\":\"Line_Low\",\"Pattern1Prob\":\"100\",\"SpawnRate\":1,\"SpawnRateVar\":0,\"SpeedMultiplier\":1}",
				"wait 12"));
			var log = s.Log.Substring(s.Log.IndexOf("Food pattern: Test/Line_Low"));
			var times = Regex.Matches(log, "Spawn: Line_Low #\\d @([0-9.]+)").Select(m => Number(m.Groups[1].Value)).ToArray();
			Assert.True(times.Length >= 4);
			Assert.Equal(3f, times[1] - times[0], 1);
			Assert.Equal(2f, times[2] - times[1], 1);
			Assert.Equal(3f, times[3] - times[2], 1);
			NoException(s);
		}
	}
}
