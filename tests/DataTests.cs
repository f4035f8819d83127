// The game's tables: rows from data/ at start, localized text by device locale, and the spreadsheet import tool.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test opens its own Session and drives it with text commands: get, set and call name a scene
/// path, then a component type and a member. The asserts read the returned output or the session's
/// log.
/// </summary>
public class DataTests
{
	/// <summary>
	/// The fetcher's commands give its object path and then its component type, and both use this
	/// name.
	/// </summary>
	const string Fetcher = "GoogleDocFetcher GoogleDocFetcher";

	[Fact]
	public void TablesHoldTheirFileRowsAtStart()
	{
		using (var s = new Session())
		{
			// No fetch runs first, so these IDs can only come from the rows loaded from data/ at
			// start.
			var output = s.Run("get GameDataCenter/BodyData BodyDataCenter BodyDataList");
			Assert.Contains("\"Body_Common01_Bribelix\"", output);
			Assert.Contains("\"Body_Common03_Dead\"", output);
		}
	}

	[Fact]
	public void TitleTextFollowsTheDeviceLocale()
	{
		using (var s = new Session())
		{
			// Set before Run, so the session starts with this locale.
			s.Env["DEVICE_LOCALE"] = "zh_TW";
			Assert.Contains("LengthLabel: 新的生命正在等待", s.Run("show Opening"));
		}
	}

	[Fact]
	public void FetchedSheetReplacesTheList()
	{
		using (var s = new Session())
		{
			var output = s.Run(
				"set GameDataCenter/TitleData TitleDataCenter titleDataList []",
				"get GameDataCenter/TitleData TitleDataCenter titleDataList",
				"set " + Fetcher + " type Title", "set " + Fetcher + " goUpdate true", "wait 0.1",
				"get GameDataCenter/TitleData TitleDataCenter titleDataList");
			var lines = output.Trim().Split('\n');
			Assert.Equal("[]", lines[0].Trim());
			Assert.Contains("\"TotalCollection\":7", lines[1]);
			Assert.Contains("sheet=Title&action=GetData", s.Log);
		}
	}

	[Fact]
	public void AllSheetsWalkSkipsTreasureAndEnvironmentAndGoesOnPastAMissingSheet()
	{
		using (var s = new Session())
		{
			// goUpdate with type All fetches the All sheet first. GetAllData then walks the other
			// sheets, and goCommit afterwards sends SetData, as the Tutorial log line shows.
			s.Run("set " + Fetcher + " type All", "set " + Fetcher + " goUpdate true", "wait 0.1",
				"call " + Fetcher + " GetAllData", "wait 1", "set " + Fetcher + " goCommit true");
			Assert.Contains("WWW failed: 404", s.Log);
			var walked = string.Join(",", Regex.Matches(s.Log, "sheet=(\\w+)&action=GetData").Select(m => m.Groups[1].Value));
			// Treasure and Environment never appear, and the 404 logged above did not stop the
			// walk before Tutorial.
			Assert.Equal("All,BodyData,Food,FoodPack,FoodPackPattern,FoodPackPatternProgression,LevelData,Soil,MoldStages,Item,Shop,Title,FoodPackProgression,Localization,Tutorial", walked);
			Assert.Contains("SheetService: SetData sheet=Tutorial", s.Log);
		}
	}

	[Fact]
	public void AllSheetsWalkGoesOnPastAnErrorPageAndTheTutorialRowGetsItsSprite()
	{
		// A service that answers every sheet with an error page but the tutorial, whose row names its popup's picture.
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		// Port 0 lets the system pick a free port. The probe is stopped only to free that port for
		// the HttpListener below.
		probe.Start();
		var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var server = new System.Net.HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		System.Threading.Tasks.Task.Run(() =>
		{
			// GetContext throws once the server is stopped, and the catch then ends this loop.
			while (server.IsListening)
			{
				try
				{
					var c = server.GetContext();
					// Only a query naming the Tutorial sheet gets JSON. Every other sheet gets an
					// HTML page.
					var body = c.Request.Url.Query.Contains("sheet=Tutorial&") ? "[{\"Order\":1,\"UIPrefab\":\"Popup\",\"Sprite\":\"Tut_Feed.png\"}]" : "<html>Service error</html>";
					var bytes = System.Text.Encoding.UTF8.GetBytes(body);
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
				catch (System.Exception) { return; }
			}
		});
		using (var s = new Session())
		{
			s.Env["SHEET_SERVICE_URL"] = url;
			// Only GetAllData is called, with no type All update, so the All sheet is missing from
			// this walk.
			var output = s.Run("call " + Fetcher + " GetAllData", "wait 1", "get GameDataCenter/TutorialData TutorialDataCenter tutorialList");
			server.Stop();
			var walked = string.Join(",", Regex.Matches(s.Log, "sheet=(\\w+)&action=GetData").Select(m => m.Groups[1].Value));
			Assert.Equal("BodyData,Food,FoodPack,FoodPackPattern,FoodPackPatternProgression,LevelData,Soil,MoldStages,Item,Shop,Title,FoodPackProgression,Localization,Tutorial", walked);
			// The bare file name from the row comes back prefixed with the tutorial art folder.
			Assert.Contains("\"spriteContent\":\"Assets/Arts/UI/Tutorial/Tut_Feed.png\"", output);
		}
	}

	[Fact]
	public void ChineseNewGameRunsItsTutorialWithText()
	{
		// The two locales expect different characters in the same line, so each plays a whole new
		// game in its own session.
		foreach (var (locale, hungry) in new[] { ("zh_TW", "餓"), ("zh_CN", "饿") })
			using (var s = new Session())
			{
				s.Env["DEVICE_LOCALE"] = locale;
				Assert.Contains("/Text: 嗨！我是 Wiggles，我好" + hungry + "。", s.Run(Flows.NewGame().Then("wait 3", "show UIRoot/Camera/Tutorial/Popup")));
				Flows.NoException(s);
			}
	}
}
