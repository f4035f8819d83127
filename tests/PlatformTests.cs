// Platform features through their stand-ins' lines: screenshots and sharing, Twitter, the Google Play leaderboards,
// analytics, reminders on pause, the "our games" pages, the older Facebook leaderboard sync and the debug drivers.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Every test builds its own Session, so each game process starts with an empty data folder and
/// only the environment set on it. Checks read the process's standard output, where show and get
/// print, and Log, which holds its standard error.
/// </summary>
public class PlatformTests
{
	/// <summary>
	/// Every line that a show of the screenshot page prints begins with this prefix, and the first
	/// test keeps only the output lines that start with it.
	/// </summary>
	const string Shot = "UIRoot/Camera/ScreenShot/";
	const string ShotButton = "tap UIRoot/Camera/HUD/ScreenShotButton";
	const string Score = "UIRoot/Result/BG/Pot/ScorePanel/";
	const string Pages = "OurGames/root/";
	const string OurGamesButton = "tap Opening/TitleCamera/TitlePage/OurGamesButton";

	// The result screen, and the Facebook sign-in from its social panel.
	static readonly string[] Result = { "call UIRoot/Result ResultScreenController Show", "wait 1" };
	/// <summary>
	/// Static initializers run in textual order, so Result is already set when this Concat runs.
	/// Placed above Result, SignIn would hand Concat a null and throw during the type's
	/// initialization. SignIn therefore always opens the result screen before tapping Login.
	/// </summary>
	static readonly string[] SignIn = Result.Concat(new[] { "tap UIRoot/Result/BG/Pot/SocialPanel/Login", "wait 1" }).ToArray();
	/// <summary>
	/// Hides the result screen again, and the tests that tap HUD buttons after a sign-in put it in
	/// between.
	/// </summary>
	static readonly string[] Back = { "call UIRoot/Result ResultScreenController Hide", "wait 1" };

	// A session whose Facebook profile (Ann, friend of Bob) also gives the Twitter user, with its own Parse store.
	static Session SignedInPlayer()
	{
		var s = new Session();
		// The profile lives inside the data folder, so Dispose deletes it with the rest.
		string profile = Path.Combine(s.DataPath, "profile.json");
		File.WriteAllText(profile, "{\"id\": \"100\", \"name\": \"Ann\", \"email\": \"ann@example.com\", \"friends\": [{\"id\": \"200\", \"name\": \"Bob\"}]}");
		// Env is copied into the process only at Run, so everything set here must be in place
		// before the first Run.
		s.Env["FACEBOOK_PROFILE"] = profile;
		// The store path points into the same folder. A test reads that file afterwards, and it
		// exists only once the game has written it.
		s.Env["PARSE_STORE"] = Store(s);
		return s;
	}
	/// <summary>
	/// Only builds the path; nothing here creates the file.
	/// </summary>
	static string Store(Session s) { return Path.Combine(s.DataPath, "store.json"); }

	/// <summary>
	/// Fails the test when the error log contains "exception" anywhere, matched case-sensitively,
	/// and otherwise returns the standard output.
	/// </summary>
	static string Run(Session s, params string[] commands)
	{
		string output = s.Run(commands);
		Assert.DoesNotContain("exception", s.Log);
		return output;
	}

	[Fact]
	public void ScreenshotIsWrittenAsPngAndPosted()
	{
		using (var s = SignedInPlayer())
		{
			// The page is shown twice, half a second apart, yet exactly two lines with the page's
			// prefix are expected in all: the name and an empty preview.
			var output = Run(s, Flows.NewGame().Then(SignIn).Then(Back).Then(ShotButton, "show " + Shot, "wait 0.5", "show " + Shot,
				"tap " + Shot + "Root/Facebook", "wait 0.5"));
			// The working directory and PERSISTENT_DATA_PATH are both the data folder, so the
			// written picture is found there; a missing file throws and fails the test.
			byte[] png = File.ReadAllBytes(Path.Combine(s.DataPath, "ScreenShotRT.png"));
			// Only these four leading bytes and the eight from offset 16 are pinned; the rest of
			// the file may vary.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
			Assert.Equal(new byte[] { 0, 0, 0, 160, 0, 0, 1, 28 }, png.Skip(16).Take(8));
			// Carriage returns are stripped before the split, so the comparison holds whichever
			// line ending the process writes.
			var lines = output.Replace("\r", "").Split('\n');
			Assert.Equal(new[] { Shot + "Frame/Name: Wiggles", Shot + "Root/Preview: " }, lines.Where(l => l.StartsWith(Shot)));
			// The posted byte count must equal the file's length, which ties the post to the file
			// just written. The trailing "\n" makes the message the whole rest of its log line.
			Assert.Contains("Facebook: postImage " + png.Length + " bytes: Look at my creature Wiggles! http://link.example/share\n", s.Log.Replace("\r", ""));
		}
	}

	// The result screen's and the new body page's posts need the sign-in: before it they fail, after it they go out.
	[Fact]
	public void ResultAndNewBodySharesFailSignedOutAndPostSignedIn()
	{
		using (var s = SignedInPlayer())
		{
			// The first tap on ShareFacebook comes before the sign-in and the second after it.
			// Then one segment is grown, and 5 s pass before the new body page's share button is
			// tapped.
			Run(s, Flows.NewGame().Then(Result).Then("tap " + Score + "ShareFacebook", "wait 0.5").Then(SignIn).Then("tap " + Score + "ShareFacebook", "wait 0.5")
				.Then(Back).Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 1", "wait 5", "tap UIRoot/Camera/NewBodyPage/NewBody/FacebookShare", "wait 1"));
			string post = "Facebook: postMessageWithLink http://share.example/game : Wiggles reached 1mm! Can you beat it? http://link.example/share";
			// The same text is checked once followed by " failed: ..." and once directly followed
			// by a newline. The failed line has more text before its newline, so only a successful
			// post matches the second check.
			Assert.Contains(post + " failed: session is not open\n" , s.Log.Replace("\r", ""));
			Assert.Contains(post + "\n", s.Log.Replace("\r", ""));
			// FileInfo.Length throws when the file is missing, so the collection shot must exist
			// before its size is compared with the posted count.
			long shot = new FileInfo(Path.Combine(s.DataPath, "collectionShot.png")).Length;
			Assert.Contains("Facebook: postImage " + shot + " bytes: Wiggles grew a new body! http://link.example/share\n", s.Log.Replace("\r", ""));
		}
	}

	[Fact]
	public void TweetLogsInWithTheProfilesUserThenPosts()
	{
		using (var s = SignedInPlayer())
		{
			// ShareTwitter is tapped twice. The log must then show the login dialog, the login
			// event, the status post under the profile's name and its finished event.
			Run(s, Flows.NewGame().Then(Result).Then("tap " + Score + "ShareTwitter", "wait 0.5", "tap " + Score + "ShareTwitter", "wait 0.5"));
			Assert.Contains("Twitter: showLoginDialog", s.Log);
			Assert.Contains("HandleloginSucceededEvent", s.Log);
			// A pattern is used because any run of digits is accepted in the status text.
			Assert.Matches(@"Twitter: postStatusUpdate ARHHHHHH\d+ test as Ann", s.Log);
			Assert.Contains("HandlerequestDidFinishEvent", s.Log);
			Assert.Contains("Flurry: logEvent Playfield_Result_Twitter {Length=1}", s.Log);
		}
	}

	// Without a profile: the screenshot's post fails, and Twitter's login fails, so a second share asks to log in again.
	[Fact]
	public void WithoutAnAccountPostsFailAndTwitterAsksToLogInAgain()
	{
		using (var s = new Session())
		{
			// Without FACEBOOK_PROFILE the Facebook post fails, and Twitter's button is tapped
			// twice.
			Run(s, Flows.NewGame().Then(ShotButton, "wait 0.5", "tap " + Shot + "Root/Facebook", "wait 0.5",
				"tap " + Shot + "Root/Twitter", "wait 0.5", "tap " + Shot + "Root/Twitter", "wait 0.5"));
			Assert.Matches(@"Facebook: postImage \d+ bytes: .* failed: session is not open", s.Log);
			// The log is counted per line: exactly two login dialogs for the two Twitter taps.
			Assert.Equal(2, s.Log.Split('\n').Count(l => l.StartsWith("Twitter: showLoginDialog")));
			Assert.Contains("HandleloginFailedEvent", s.Log);
			Assert.DoesNotContain("postStatusUpdate", s.Log);
			Assert.Contains("Flurry: logEvent Screenshot_Share_Twitter", s.Log);
		}
	}

	[Fact]
	public void LeaderboardButtonSignsInReportsAndShowsTheBoards()
	{
		using (var s = new Session())
		{
			// Two segments are grown and 5 s pass before the leaderboard button is tapped; the
			// score reported to the length board is then expected to be 3.
			var output = Run(s, Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2", "wait 5",
				"tap UIRoot/Camera/HUD/LeaderboardButton", "wait 1"));
			Assert.Contains("Social: ReportScore 3 to YOUR_LENGTH_LEADERBOARD_ID", s.Log);
			// The two lines right after the "Leaderboards of " header hold the boards. Sorting
			// them makes the check independent of the order in which they are printed.
			var board = output.Replace("\r", "").Split('\n').SkipWhile(l => !l.StartsWith("Leaderboards of ")).Skip(1).Take(2);
			Assert.Equal(new[] { "YOUR_COLLECTION_LEADERBOARD_ID: 2", "YOUR_LENGTH_LEADERBOARD_ID: 3" }, board.OrderBy(l => l));
		}
	}

	[Fact]
	public void FailedGooglePlaySignInReportsNothing()
	{
		using (var s = new Session())
		{
			// With INTERNET off, the sign-in only gets as far as "Authenticating...", and neither
			// a score report nor the board list follows.
			s.Env["INTERNET"] = "off";
			var output = Run(s, Flows.NewGame().Then("tap UIRoot/Camera/HUD/LeaderboardButton", "wait 1"));
			Assert.Contains("Authenticating...", s.Log);
			Assert.DoesNotContain("ReportScore", s.Log);
			Assert.DoesNotContain("Leaderboards of", output);
		}
	}

	[Fact]
	public void AnalyticsEventsReachFlurryAndMixpanel()
	{
		using (var s = new Session())
		{
			// The Mixpanel test flag is set last, with no wait after it, yet its event must still
			// reach the log.
			Run(s, Flows.NewGame().Then(ShotButton, "wait 0.5", "set MixpanelController MixpanelController IsSendingTest true"));
			var lines = s.Log.Replace("\r", "").Split('\n');
			// The line is counted rather than just searched for, so a second session start fails
			// the test.
			Assert.Equal(1, lines.Count(l => l == "Flurry: onStartSession"));
			Assert.Contains("Flurry: logEvent First_Launch", lines);
			Assert.Contains("Flurry: logEvent Playfield_Name {Default=FALSE}", lines);
			Assert.Contains("Flurry: logEvent Press_Icon_Screenshot {Length=1}", lines);
			Assert.Contains("Mixpanel: SendEvent Hello world", lines);
		}
	}

	// A stored installation id is no first launch: the installation is referenced by its id instead.
	[Fact]
	public void StoredInstallationIsNoFirstLaunch()
	{
		using (var s = new Session())
		{
			// This file is written before the first Run, so the game starts with the stored
			// installation id; no new-game flow is needed, only a second of waiting.
			File.WriteAllText(Path.Combine(s.DataPath, "PlayerPrefs.json"), "{\"currentInstallation\": \"inst42\"}");
			var output = Run(s, "wait 1", "get ParseManager PushBehaviorScript currentInstallation");
			Assert.DoesNotContain("First_Launch", s.Log);
			Assert.Contains("\"ObjectId\":\"inst42\"", output);
		}
	}

	[Fact]
	public void PauseQueuesThreeRemindersAndResumeAddsNone()
	{
		using (var s = new Session())
		{
			Run(s, Flows.NewGame().Then("pause", "resume", "wait 1"));
			// Only the startAlarm calls are kept, in log order.
			var alarms = s.Log.Replace("\r", "").Split('\n').Where(l => l.StartsWith("Android: com.zenvafen.notification.AlarmReceiver.startAlarm(")).ToArray();
			Assert.Equal(3, alarms.Length);
			string[] messages = { "Wiggles is hungry. Come back and feed it!", "The bodies in the soil are ready to harvest.", "It has been a while. Wiggles is waiting for you." };
			// Zip pairs each alarm with a delay by position, so the alarms must be logged in this
			// delay order. The messages, by contrast, may come in any order.
			foreach (var (alarm, delay) in alarms.Zip(new[] { 259200, 604800, 2628000 }))
			{
				// Every alarm starts with the same title twice, and its message may be any one of
				// the three listed.
				Assert.StartsWith("Android: com.zenvafen.notification.AlarmReceiver.startAlarm(Wiggles misses you, Wiggles misses you, ", alarm);
				Assert.EndsWith(", " + delay + ")", alarm);
				Assert.Contains(messages, m => alarm.Contains(", " + m + ", "));
			}
		}
	}

	// `resume` cancels what `pause` queued, so a second pause leaves three reminders, not six.
	[Fact]
	public void ResumeCancelsTheQueuedReminders()
	{
		using (var s = new Session())
		{
			Run(s, Flows.NewGame().Then("pause", "resume", "pause", "wait 1"));
			const string alarm = "Android: com.zenvafen.notification.AlarmReceiver.";
			// Drops the constructor lines ending in ".new()" and keeps only the method name before
			// the opening parenthesis of each call.
			var calls = s.Log.Replace("\r", "").Split('\n').Where(l => l.StartsWith(alarm) && !l.EndsWith(".new()")).Select(l => l.Substring(alarm.Length).Split('(')[0]);
			string[] three = { "startAlarm", "startAlarm", "startAlarm" };
			// The expected sequence is one cancel, three starts, one cancel, three starts.
			Assert.Equal(new[] { "cancelAlarm" }.Concat(three).Append("cancelAlarm").Concat(three), calls);
		}
	}

	// Two records in the store's "OurGames" table: a page each, the one with Order 1 first with its picture from a file.
	static Session OurGamesPlayer()
	{
		var s = new Session();
		string pic = Path.Combine(s.DataPath, "pic.png");
		// The picture file holds only a few fixed bytes.
		File.WriteAllBytes(pic, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		s.Env["PARSE_STORE"] = Store(s);
		// The store is written before any Run. The record with Order 2 comes first in the array,
		// so a page order that follows the array instead of Order fails the page checks.
		File.WriteAllText(Store(s), new JObject
		{
			["OurGames"] = new JArray(
				new JObject { ["objectId"] = "g2", ["Title"] = "Second Game", ["Order"] = 2, ["Link"] = "http://games.example/second", ["Pic"] = "http://127.0.0.1:1/none.png" },
				new JObject { ["objectId"] = "g1", ["Title"] = "First Game", ["Order"] = 1, ["Link"] = "http://games.example/first", ["Pic"] = new System.Uri(pic).AbsoluteUri }),
		}.ToString());
		return s;
	}
	/// <summary>
	/// The get prints the position as a JSON object starting {"x", which is how the tests pick
	/// these lines out.
	/// </summary>
	static string X(string path) { return "get " + path + " UnityEngine.Transform localPosition"; }

	[Fact]
	public void OurGamesPagesComeFromTheServerAndTurn()
	{
		using (var s = OurGamesPlayer())
		{
			// Four positions are read in this order: page 1 and page 2 after Next, page 1 after
			// Back, and the OurGames root after Close. Tapping page 2 itself opens its link.
			var output = Run(s, "wait 1", OurGamesButton, "wait 1", "show OurGames", "tap " + Pages + "1/Next", "wait 1", X(Pages + "1"), X(Pages + "2"),
				"tap " + Pages + "2", "tap " + Pages + "2/Back", "wait 1", X(Pages + "1"), "tap " + Pages + "1/Close", "wait 1", X("OurGames"), "show OurGames");
			var lines = output.Replace("\r", "").Split('\n');
			// Only page 1's picture is printed, with the local file's URI; no picture line is
			// expected for the second record.
			Assert.Equal(new[] { Pages + "1: " + new System.Uri(Path.Combine(s.DataPath, "pic.png")).AbsoluteUri, Pages + "1/Title: First Game", Pages + "2/Title: Second Game" },
				lines.Where(l => l.StartsWith(Pages)));
			// Traced: after Next, page 1 sits at -800 and page 2 at 0; after Back, page 1 is at 0
			// again; after Close, the root is at 800.
			Assert.Equal(new[] { -800f, 0f, 0f, 800f }, lines.Where(l => l.StartsWith("{\"x\"")).Select(l => (float)JObject.Parse(l)["x"]));
			Assert.Contains("Application: OpenURL http://games.example/second", s.Log);
			Assert.Contains("Flurry: logEvent Ourgames_Enter {Game ID=Second Game}", s.Log);
		}
	}

	// While the pages show, the title's start button only closes them; the next tap starts the opening.
	[Fact]
	public void StartButtonClosesOurGamesFirst()
	{
		using (var s = OurGamesPlayer())
		{
			const string opening = "get Opening OpeningController _isInOpening";
			// The output is read by index, so the four printing commands map to indexes 0 to 3:
			// isVisible, the root's position, then _isInOpening before and after the second tap.
			var output = Run(s, "wait 1", OurGamesButton, "wait 1", "tap " + Flows.Title + "StartButton", "wait 1", "get OurGames OurGamesController isVisible",
				X("OurGames"), opening, "tap " + Flows.Title + "StartButton", "wait 1", opening);
			var lines = output.Replace("\r", "").Split('\n');
			Assert.Equal("false", lines[0]);
			// The closed pages sit at x = 800, the same as after Close.
			Assert.Equal(800f, (float)JObject.Parse(lines[1])["x"]);
			Assert.Equal(new[] { "false", "true" }, new[] { lines[2], lines[3] });
		}
	}

	[Fact]
	public void OldSyncUploadsThenShowsItsResultMessage()
	{
		using (var s = SignedInPlayer())
		{
			var output = Run(s, Flows.NewGame().Then("tap UIRoot/Camera/HUD/FacebookSyncButton", "wait 1", "show UIRoot/Camera/MessageBox"));
			Assert.Contains("UIRoot/Camera/MessageBox/NORMAL/Message: Sync Successed!", output);
			// Single throws unless the Neu table holds exactly one record, and that record must
			// carry the profile's id.
			Assert.Equal("100", (string)JObject.Parse(File.ReadAllText(Store(s)))["Neu"].Single()["FacebookID"]);
		}
	}

	// Signed out, no result comes, and the 30 s timer shows the failure; FacebookLeaderBoardAndroid, added, opens the share
	// dialog when a session opens.
	[Fact]
	public void OldSyncFailsAfter30SecondsAndTheAndroidPartSharesOnSessionOpen()
	{
		using (var failing = new Session())
		{
			// At 29 s the box has no message yet, and at 31 s it shows the failure, so the timeout
			// falls between the two. Exactly one message line is expected across both shows.
			var output = Run(failing, Flows.NewGame().Then("tap UIRoot/Camera/HUD/FacebookSyncButton", "wait 29", "show UIRoot/Camera/MessageBox", "wait 2", "show UIRoot/Camera/MessageBox"));
			Assert.Equal(new[] { "UIRoot/Camera/MessageBox/NORMAL/Message: Sync Failed!" }, output.Replace("\r", "").Split('\n').Where(l => l.Contains("/Message: ")));
		}
		using (var s = SignedInPlayer())
		{
			// The component is added before the sign-in, so it is present when the session opens.
			Run(s, Flows.NewGame().Then("add LeaderboardSync/FacebookSync FacebookLeaderBoardAndroid").Then(SignIn));
			Assert.Contains("Facebook: showDialog stream.publish {link=http://prime31.com", s.Log);
		}
	}

	// LeaderboardTest's Sync Facebook signs in with no re-auth handler waiting, so the player's own result reaches its handler.
	[Fact]
	public void SyncFacebookRaisesMyFacebookResult()
	{
		using (var s = SignedInPlayer())
		{
			var output = Run(s, Flows.NewGame().Then("add LeaderboardSync LeaderboardTest", "gui Sync Facebook", "wait 1", "get LeaderboardSync LeaderboardTest fbIDString"));
			// The last printed line is the get's result, a JSON string holding the profile's id.
			Assert.Equal("\"100\"", Flows.Lines(output).Last());
		}
	}

	// The debug drivers: LeaderboardTest's OnGUI buttons through `gui`, its text fields through `set`; MailBoxControllerTest's toggle.
	[Fact]
	public void DebugDriversRunFromGuiAndSet()
	{
		using (var s = SignedInPlayer())
		{
			// scoreString and boardNameString are set before Submit Score, and a poke from friend
			// 200 is queued through the mailbox test toggle before the mailbox is shown.
			var output = Run(s, Flows.NewGame().Then("add LeaderboardSync LeaderboardTest", "set LeaderboardSync LeaderboardTest scoreString 7",
				"set LeaderboardSync LeaderboardTest boardNameString 1", "gui Submit Score", "wait 1",
				"add UIRoot/Camera/MailBox MailBoxControllerTest",
				"set UIRoot/Camera/MailBox MailBoxControllerTest testMailList [{\"type\":\"USER_POKE\",\"fbID\":\"200\",\"fbName\":\"Bob\",\"info\":\"\"}]",
				"set UIRoot/Camera/MailBox MailBoxControllerTest isSendTestMail true", "call UIRoot/Camera/MailBox MailBoxController Show", "show UIRoot/Camera/MailBox"));
			// The submitted 7 must arrive in the single stored record as MAX_LENGTH.
			Assert.Equal(7, (int)JObject.Parse(File.ReadAllText(Store(s)))["Neu"].Single()["MAX_LENGTH"]);
			// The mailbox row shows the sender's name taken from the queued test mail.
			Assert.Contains("UIRoot/Camera/MailBox/Pivot/Content/Grid/MailItem(Clone)/UserName: Bob", output);
		}
	}
}
