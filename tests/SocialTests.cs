// Facebook friends and the game's server: two players, Ann (A) and Bob (B), each with a profile naming the other as friend
// and a data folder of their own, sharing one Parse store. The social panel is on the result screen, shown here by the
// inspector's call (as a cut would show it).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SocialTests
{
	const string Panel = "UIRoot/Result/BG/Pot/SocialPanel/";
	const string Rows = "UIRoot/Camera/MailBox/Pivot/Content/Grid/";
	const string Row = Rows + "MailItem(Clone)/";
	const string Card = "UIRoot/Camera/FacebookUserInfo/BG/";
	const string Badge = Panel + "Functions/MailBox/Badge: ";
	const string Superball = "UIRoot/Camera/HUD/Superball";

	// Two players sharing one store; more friends may be named for Ann.
	sealed class Players : IDisposable
	{
		public readonly Session A = new Session(), B = new Session();
		public string Store { get { return Path.Combine(A.DataPath, "store.json"); } }

		public Players(params string[] moreFriendsOfA)
		{
			var friendsOfA = new JArray(new JObject { ["id"] = "200", ["name"] = "Bob" });
			foreach (var id in moreFriendsOfA) friendsOfA.Add(new JObject { ["id"] = id, ["name"] = "Friend" + id });
			Profile(A, new JObject { ["id"] = "100", ["name"] = "Ann", ["email"] = "ann@example.com", ["friends"] = friendsOfA });
			Profile(B, new JObject { ["id"] = "200", ["name"] = "Bob", ["email"] = "bob@example.com", ["friends"] = new JArray(new JObject { ["id"] = "100", ["name"] = "Ann" }) });
		}

		void Profile(Session s, JObject profile)
		{
			string path = Path.Combine(s.DataPath, "profile.json");
			File.WriteAllText(path, profile.ToString());
			s.Env["FACEBOOK_PROFILE"] = path;
			s.Env["PARSE_STORE"] = Store;
		}

		public JObject Read() { return JObject.Parse(File.ReadAllText(Store)); }

		public void Dispose() { A.Dispose(); B.Dispose(); }
	}

	// The result screen with its social panel, and the sign-in from its login button.
	static readonly string[] SignIn = { "call UIRoot/Result ResultScreenController Show", "wait 1", "tap " + Panel + "Login", "wait 1" };
	static string[] SignedIn(params string[] more) { return Flows.NewGame().Then(SignIn).Then(more); }

	// Two segments grown: a best length of 2.
	const string Grow2 = "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2";

	// Back on the play field, where the HUD shows.
	static readonly string[] Back = { "call UIRoot/Result ResultScreenController Hide", "wait 1" };

	// Opens the signed-in player's mailbox; CloseAndReopen shows it again without the rows acted on.
	static readonly string[] Mailbox = { "tap " + Panel + "Functions/MailBox", "wait 1" };
	static readonly string[] CloseAndReopen = { "tap UIRoot/Camera/MailBox/Pivot/Close", "wait 0.5", "tap " + Panel + "Functions/MailBox", "wait 1" };

	// The signed-in player opens the card of the friend with that id from their picture on the ground.
	static string[] CardOf(string id, params string[] taps)
	{
		return new[] { "tap UIRoot/FacebookFriends/" + id, "wait 0.5" }.Concat(taps.SelectMany(t => new[] { "tap " + Card + t, "wait 0.5" })).ToArray();
	}

	static string Run(Session s, params string[] commands)
	{
		string output = s.Run(commands);
		Assert.DoesNotContain("exception", s.Log);
		return output;
	}

	static void Seed(Players p, JObject store) { File.WriteAllText(p.Store, store.ToString()); }
	static JObject Score(string id, int length, int collection) { return new JObject { ["objectId"] = "s" + id, ["FacebookID"] = id, ["MAX_LENGTH"] = length, ["COLLECTION"] = collection }; }
	static JObject Message(string type, string from, string to, bool done = false)
	{
		return new JObject { ["objectId"] = type + from + to + done, ["type"] = type, ["sender"] = from, ["receiver"] = to, ["content"] = 1, ["done"] = done };
	}

	[Fact]
	public void SignInFromTheLoginButtonGetsMe()
	{
		using (var p = new Players())
		{
			var output = Run(p.A, Flows.NewGame().Then("call UIRoot/Result ResultScreenController Show", "wait 1", "tap " + Panel + "Login",
				"show " + Panel + "Login", "wait 1",
				"get LeaderboardSync/FacebookSync FacebookSync isReauthed", "get LeaderboardSync/FacebookSync FacebookSync myFacebookResult"));
			Assert.Contains(Panel + "Login/Sprite: Social_Connecting", output);
			Assert.Contains("true", output);
			Assert.Contains("\"id\":\"100\",\"name\":\"Ann\",\"email\":\"ann@example.com\"", output);
		}
	}

	[Fact]
	public void SignInWithoutAProfileFailsAndChangesNothing()
	{
		using (var s = new Session())
		{
			s.Env["PARSE_STORE"] = Path.Combine(s.DataPath, "store.json");
			var output = Run(s, Flows.NewGame().Then("call UIRoot/Result ResultScreenController Show", "wait 1", "tap " + Panel + "Login", "wait 15",
				"show " + Panel, "get LeaderboardSync/FacebookSync FacebookSync isReauthed", "get LeaderboardSync/FacebookSync FacebookSync myFacebookResult"));
			Assert.Contains("OnLoginFailed", s.Log);
			Assert.Contains(Panel + "Login/Sprite: Social_Connecting", output);
			Assert.DoesNotContain(Panel + "Friends", output);
			Assert.Contains("false\nnull", output.Replace("\r", ""));
			Assert.False(File.Exists(Path.Combine(s.DataPath, "store.json")));
		}
	}

	[Fact]
	public void SignInUploadsMyScoreAndProfile()
	{
		using (var p = new Players())
		{
			Run(p.A, Flows.NewGame().Then(Grow2).Then(SignIn));
			var store = p.Read();
			var score = (JObject)store["Neu"].Single();
			Assert.Equal("100", (string)score["FacebookID"]);
			Assert.Equal(2, (int)score["MAX_LENGTH"]);
			Assert.Equal(1, (int)score["COLLECTION"]);
			Assert.Equal("ann@example.com", (string)score["email"]);
			var user = (JObject)store["Neu_User"].Single();
			Assert.Equal("Ann", (string)JObject.Parse((string)user["data"])["name"]);
		}
	}

	[Fact]
	public void FriendsScoresFillTheCellsAndTheGroundWithTheirPictures()
	{
		using (var p = new Players())
		{
			// Bob's best is 2: his row says so, and Ann ranks under him. Ann, without a row yet, then makes a new record.
			Run(p.B, Flows.NewGame().Then(Grow2).Then(SignIn));
			var output = Run(p.A, SignedIn("show " + Panel + "Friends", "get UIRoot/FacebookFriends/200 UnityEngine.Transform position",
				"call UIRoot/Ground GroundController GetGroundY 3", "get UIRoot/FacebookFriends FacebookLeaderBoardFriendUI fbProfilePicCache").Then(Back).Then(Grow2, "wait 1"));
			string Cell(int i) { return Panel + "Friends/" + i + "/"; }
			Assert.Contains(Cell(1) + "Rank: 1", output);
			Assert.Contains(Cell(1) + "UserName: Bob", output);
			Assert.Contains(Cell(1) + "Score: 2[sub]mm[/sub]", output);
			Assert.Contains(Cell(1) + "Pic: https://graph.facebook.com/200/picture", output);
			Assert.Contains(Cell(2) + "Rank: 2", output);
			Assert.Contains(Cell(2) + "UserName: Ann", output);
			Assert.DoesNotContain(Cell(3), output);
			var lines = output.Replace("\r", "").Split('\n');
			float pictureY = (float)JObject.Parse(lines.First(l => l.StartsWith("{\"x\"")))["y"];
			float groundY = float.Parse(lines.First(l => l.StartsWith("-")), System.Globalization.CultureInfo.InvariantCulture);
			Assert.InRange(pictureY, groundY - 1, groundY);
			Assert.Contains("https://graph.facebook.com/200/picture?type=square&height=100&width=100", lines.Last(l => l.StartsWith("{\"https")));
			Assert.Contains("OnImageLoaded", p.A.Log);
		}
	}

	[Fact]
	public void BadgeCountsTheGiftPokeAndRequestReceived()
	{
		using (var p = new Players())
		{
			Run(p.A, SignedIn());
			Run(p.B, SignedIn(CardOf("100", "Gift", "Poke")).Then(Back).Then("tap " + Superball, "wait 1", "tap " + Row + "Action", "wait 0.5"));
			Assert.Contains(Badge + "3", Run(p.A, SignedIn("show " + Panel + "Functions")));
		}
	}

	[Fact]
	public void GiftFromBobIsClaimedByAnnAsASuperball()
	{
		using (var p = new Players())
		{
			Run(p.A, SignedIn());
			Run(p.B, SignedIn(CardOf("100", "Gift")));
			var output = Run(p.A, SignedIn(Mailbox).Then("show " + Rows, "tap " + Row + "Action", "wait 0.5").Then(Back).Then(
				"show " + Superball, "tap " + Superball, "wait 0.5", "show " + Superball));
			Assert.Contains(Row + "Description: Super ball get!", output);
			Assert.Contains(Row + "Action/Label: Claim", output);
			Assert.Contains(Superball + "/Count: 1", output);
			Assert.Single(output.Split('\n'), l => l.StartsWith(Superball));
			Assert.True((bool)p.Read()["Neu_User"].Single(m => (string)m["type"] == "Gift")["done"]);
		}
	}

	[Fact]
	public void CardPokeReachesAnnWhoPokesBack()
	{
		using (var p = new Players())
		{
			Run(p.A, SignedIn());
			var card = Run(p.B, SignedIn(CardOf("100", "Poke", "Close")).Then(CardOf("100")).Then("show " + Card));
			Assert.Contains(Card + "UserName: Ann", card);
			Assert.Contains(Card + "Length: 0 mm", card);
			Assert.Contains(Card + "Poke: Card_Disabled", card);
			Assert.Contains(Card + "Gift: Card_Gift", card);

			var mail = Run(p.A, SignedIn(Mailbox).Then("show " + Rows, "tap " + Row + "Action", "wait 0.5", "show " + Rows));
			Assert.Contains(Row + "Description: [FF0000]Poke! 9999", mail);
			Assert.Contains(Row + "Action: Mail_Action\n", mail.Replace("\r", ""));
			Assert.Contains(Row + "Action: Mail_ActionDone", mail);

			var back = Run(p.B, SignedIn(Mailbox).Then("show " + Rows));
			Assert.Contains(Row + "UserName: Ann", back);
			Assert.Contains(Row + "Description: [FF0000]Poke! 9999", back);
		}
	}

	[Fact]
	public void WithoutSuperballsAnnAsksBobWhoSendsOne()
	{
		using (var p = new Players())
		{
			Run(p.B, SignedIn());
			var ask = Run(p.A, SignedIn(Back).Then("tap " + Superball, "wait 1", "show UIRoot/Camera/MailBox", "tap " + Row + "Action", "wait 0.5", "show " + Rows));
			Assert.Contains("UIRoot/Camera/MailBox/Pivot/Title: REQUEST SUPERBALL", ask);
			Assert.Contains(Row + "UserName: Bob", ask);
			Assert.Contains(Row + "Action/Label: Request", ask);
			Assert.Contains(Row + "Action: Mail_ActionDone", ask);

			var answer = Run(p.B, SignedIn(Mailbox).Then("show " + Rows, "tap " + Row + "Action", "wait 0.5").Then(CloseAndReopen).Then("show UIRoot/Camera/MailBox"));
			Assert.Contains(Row + "Description: [FF0000]Help! Need a superball! ", answer);
			Assert.Contains(Row + "Action/Label: Send", answer);
			Assert.Contains("You have [FF0000]0[-] messages", answer);

			Assert.Contains(Row + "Description: Super ball get!", Run(p.A, SignedIn(Mailbox).Then("show " + Rows)));
		}
	}

	// The old sync from the HUD fills the card's cache and the sent lists as the panel's sign-in does.
	[Fact]
	public void CardAfterTheOldSyncShowsTheFriendAndSends()
	{
		using (var p = new Players())
		{
			Seed(p, new JObject { ["Neu"] = new JArray(Score("200", 3, 2)) });
			var card = Run(p.A, Flows.NewGame().Then("tap UIRoot/Camera/HUD/FacebookSyncButton", "wait 1", "tap UIRoot/Camera/MessageBox/NORMAL/Button", "wait 0.5")
				.Then(CardOf("200", "Gift", "Poke")).Then("show " + Card));
			Assert.Equal(new[] { "UserName: Bob", "Title: Gardener", "Length: 3 mm", "Gift: Card_Disabled", "Poke: Card_Disabled" },
				Flows.Lines(card).Where(l => l.StartsWith(Card)).Select(l => l.Substring(Card.Length)));
			Assert.Equal(new[] { "Gift", "Poke" }, p.Read()["Neu_User"].Where(m => (string)m["receiver"] == "200").Select(m => (string)m["type"]));
		}
	}

	// The server's answers for several players: the scores of Ann and her friends who have a row (not of others), and Ann's
	// open messages (not the ones acted on); a message from someone who is not among her ranked friends is counted but not listed.
	[Fact]
	public void ServerAnswersFriendsScoresAndOpenMessages()
	{
		using (var p = new Players("300", "400"))
		{
			Seed(p, new JObject
			{
				["Neu"] = new JArray(Score("200", 3, 2), Score("400", 7, 4), Score("500", 9, 5)),
				["Neu_User"] = new JArray(Message("Gift", "200", "100"), Message("Gift", "400", "100", true), Message("Poke", "300", "100"),
					Message("GiftReq", "100", "200"), Message("Poke", "200", "400")),
			});
			var output = Run(p.A, SignedIn("show " + Panel).Then(Mailbox).Then("show " + Rows).Then(Back).Then("tap " + Superball, "wait 1", "show UIRoot/Camera/MailBox"));
			var lines = output.Replace("\r", "").Split('\n');
			Assert.Equal(new[] { "Friend400", "Bob", "Ann" }, lines.Where(l => l.StartsWith(Panel + "Friends/") && l.Contains("/UserName: ")).Select(l => l.Split(": ")[1]));
			Assert.Contains(Badge + "2", output);
			Assert.Single(lines, l => l.StartsWith(Row + "Description: Super ball get!"));
			Assert.DoesNotContain(Row + "Description: [FF0000]Poke!", output);
			// The friends to ask for a superball: Bob, asked already, is marked done; Friend400 can be asked.
			var asking = lines.SkipWhile(l => !l.EndsWith("Title: REQUEST SUPERBALL")).Where(l => l.StartsWith(Row + "UserName: ") || l.StartsWith(Row + "Action: "));
			Assert.Equal(new[] { "Bob", "Mail_ActionDone", "Friend400", "Mail_Action" }, asking.Select(l => l.Split(": ")[1]));
		}
	}

	// A player ranked below the fourth is pinned to the last cell with their true rank; the badge shows "99+" above 99.
	[Fact]
	public void LowRankIsPinnedToTheLastCellAndTheBadgeCapsAt99()
	{
		using (var p = new Players("300", "400", "500"))
		{
			var messages = new JArray(Enumerable.Range(0, 120).Select(i => Message("Poke", "9" + i, "100")));
			Seed(p, new JObject { ["Neu"] = new JArray(Score("200", 5, 1), Score("300", 6, 1), Score("400", 7, 1), Score("500", 8, 1)), ["Neu_User"] = messages });
			var output = Run(p.A, SignedIn("show " + Panel));
			Assert.Contains(Panel + "Friends/3/UserName: Friend300", output);
			Assert.Contains(Panel + "Friends/4/Rank: 5", output);
			Assert.Contains(Panel + "Friends/4/UserName: Ann", output);
			Assert.Contains(Badge + "99+", output);
		}
	}

	// A card's gift goes out once however often it is tapped; a card opened for someone missing from the scores (a picture the
	// FacebookLeaderBoardFriendUITest driver placed) pokes that one, not the friend whose card was open before.
	[Fact]
	public void CardSendsOnceAndToTheFriendItShows()
	{
		using (var p = new Players())
		{
			Seed(p, new JObject { ["Neu"] = new JArray(Score("200", 3, 2)) });
			const string Tool = "UIRoot/FacebookFriends FacebookLeaderBoardFriendUITest ";
			Run(p.A, SignedIn(CardOf("200", "Gift", "Gift", "Gift", "Close")).Then("add UIRoot/FacebookFriends FacebookLeaderBoardFriendUITest",
				"set " + Tool + "myFacebookID 100", "set " + Tool + "testData [{\"ID\":\"300\",\"Name\":\"Cat\",\"Score\":1}]",
				"set " + Tool + "isRefreshTestData true", "set " + Tool + "isFireTestData true", "wait 1").Then(CardOf("300", "Poke")));
			Assert.Single(p.A.Log.Split('\n'), l => l.Contains("SendGiftToUser: 100 -> 200"));
			Assert.Equal(new[] { "300" }, p.Read()["Neu_User"].Where(m => (string)m["type"] == "Poke").Select(m => (string)m["receiver"]));
		}
	}

	// The ServerMessageManager's own test toggles send and claim a gift before any message list has loaded.
	[Fact]
	public void TestTogglesSendAndClaimAGiftBeforeTheListLoads()
	{
		using (var p = new Players())
		{
			const string Manager = "ServerMessageManager ServerMessageManager ";
			Run(p.A, Flows.NewGame().Then("set " + Manager + "testMyID 100", "set " + Manager + "testTargetID 200", "set " + Manager + "isTestSendingGift true", "wait 0.5"));
			var output = Run(p.B, Flows.NewGame().Then("set " + Manager + "testMyID 200", "set " + Manager + "testTargetID 100", "set " + Manager + "isTestGetGift true", "wait 0.5",
				"show " + Superball));
			Assert.Contains(Superball + "/Count: 1", output);
			Assert.True((bool)p.Read()["Neu_User"].Single(m => (string)m["type"] == "Gift")["done"]);
		}
	}

	// A leaderboard entry without a score yet (as the friends list holds until the scores come) is left out of the cells.
	[Fact]
	public void FriendWithoutAScoreIsLeftOutOfTheCells()
	{
		using (var p = new Players())
		{
			var output = Run(p.A, SignedIn("call " + Panel.TrimEnd('/') + " SocialPanel RefreshFriendUI " +
				"{\"200\":{\"userData\":{\"id\":\"200\",\"name\":\"Bob\"},\"record\":{\"FacebookID\":\"200\",\"scoreRecord\":{\"MAX_LENGTH\":3}}},\"300\":{\"userData\":{\"id\":\"300\",\"name\":\"Cat\"}}}",
				"show " + Panel + "Friends"));
			Assert.Equal(new[] { "Bob", "Ann" }, Flows.Lines(output).Where(l => l.StartsWith(Panel + "Friends/") && l.Contains("/UserName: ")).Select(l => l.Split(": ")[1]).Distinct());
		}
	}

	// A friend whose score changes between two results moves to the new score's depth; the player's own picture, shown (after
	// its refresh) one length above the row it now joins, is lowered as the enlarged picture again (FacebookLeaderBoardFriendUITest
	// driving it).
	[Fact]
	public void ChangedScoreMovesThePictures()
	{
		using (var s = new Session())
		{
			const string Tool = "UIRoot/FacebookFriends FacebookLeaderBoardFriendUITest ";
			string[] Fire(int mine, int bobs, float wait)
			{
				return new[] { "set " + Tool + "testData [{\"ID\":\"100\",\"Name\":\"Ann\",\"Score\":" + mine + "},{\"ID\":\"200\",\"Name\":\"Bob\",\"Score\":" + bobs + "}]",
					"set " + Tool + "isRefreshTestData true", "set " + Tool + "isFireTestData true", "wait " + wait };
			}
			var output = Run(s, Flows.NewGame().Then("add UIRoot/FacebookFriends FacebookLeaderBoardFriendUITest", "set " + Tool + "myFacebookID 100").Then(Fire(5, 2, 9)).Then(Fire(4, 4, 2))
				.Then("get UIRoot/FacebookFriends/200 UnityEngine.Transform position", "call UIRoot/Ground GroundController GetGroundY 5",
					"get UIRoot/FacebookFriends/100 UnityEngine.Transform localPosition", "get UIRoot/FacebookFriends/200 UnityEngine.Transform localPosition"));
			var y = Flows.Lines(output).Where(l => l.StartsWith("{\"x\"")).Select(l => (float)JObject.Parse(l)["y"]).ToArray();
			float groundY = float.Parse(Flows.Lines(output).First(l => l.StartsWith("-")), System.Globalization.CultureInfo.InvariantCulture);
			Assert.InRange(y[0], groundY - 1, groundY);
			Assert.InRange(y[2] - y[1], 49, 51);
		}
	}
}
