// The collection: the gallery and its pages, a new collectible, the body detail page, titles and the rate reminder.
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Each case starts a Session, feeds it command lines through Run, then checks the printed lines,
/// the session's log and the save file.
/// </summary>
public class CollectionTests
{
	/// <summary>
	/// Gallery cells are named by three digits, so 001 is the first cell; the cases below find the
	/// leaf body at 004.
	/// </summary>
	const string Grid = "UIRoot/Collection/Buttons/Grid/";
	const string Menu = "tap UIRoot/Camera/BottomMenu/UIGeneralMain_Collection";
	const string Mask = "tap UIRoot/Camera/HUD/MaskPanel/Black";
	const string Page = "UIRoot/Camera/NewBodyPage/NewBody/";
	/// <summary>
	/// The start of the printed badge line, matched with or without a count after it, so its
	/// absence means no badge line was printed.
	/// </summary>
	const string Badge = "UIRoot/Camera/BottomMenu/UIGeneralMain_Collection/NewCollectionHint/Number: ";
	/// <summary>
	/// The number of segments to grow is appended after the trailing space.
	/// </summary>
	const string Grow = "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence ";
	const string Reminder = "UIRoot/Camera/RateReminder/Root/Message";
	/// <summary>
	/// Nine ids, one for each gallery cell checked below; the rate reminder case collects all of
	/// them but one.
	/// </summary>
	static readonly string[] AllBodies = { "Body_Common01_Bribelix", "Body_Common02_Bad", "Body_Common03_Dead", "Body_Common04_Leaf",
		"Body_Common05_Stripe", "Body_Common06_Spot", "Body_Common07_Ring", "Body_Rare01_Star", "Body_Rare02_Moon" };

	// A saved game past the tutorial, with the collection open, holding these bodies; edit changes it further.
	static void SaveWith(Session s, string[] collection, System.Action<JObject> edit = null)
	{
		// Only the first call plays a new game to make a save; later calls in the same session
		// edit the file the last run left, so keys not set here, such as RateUsPressed, carry
		// over.
		if (!File.Exists(s.SaveFile)) s.Run(Flows.NewGame().Then("quit"));
		var save = JObject.Parse(File.ReadAllText(s.SaveFile));
		save["TutorialProgress"] = 4;
		save["BribelixDynamicData"]["isCollectionLocked"] = false;
		save["Collection"] = new JArray(collection);
		// No grown segments, unless edit puts some back, as the rate reminder case does.
		save["Body"] = new JArray();
		if (edit != null) edit(save);
		File.WriteAllText(s.SaveFile, save.ToString());
	}

	[Fact]
	public void GalleryShowsEveryBodyFoundOrNotAndTurnsPages()
	{
		using (var s = new Session())
		{
			// Only the first body is found, so cell 001 is drawn in colour and cell 002 is not.
			SaveWith(s, new[] { "Body_Common01_Bribelix" });
			var output = s.Run(Flows.Continue.Then(Menu, "wait 3", "show UIRoot/Collection",
				"get " + Grid + "001/Body/BodySprite/Body_Common01_Bribelix(Clone)/RootAnimator/RootScale/Body UI2DSprite color",
				"get " + Grid + "002/Body/BodySprite/Body_Common02_Bad(Clone)/RootAnimator/RootScale/Body UI2DSprite color",
				"tap UIRoot/Collection/Page/Next", "tap UIRoot/Collection/Page/Next", "show UIRoot/Collection/Page/Current",
				"tap UIRoot/Collection/Page/Last", "show UIRoot/Collection/Page/Current", "quit"));

			// All nine cells appear, whether their body is found or not.
			for (int i = 1; i <= 9; i++) Assert.Contains(Grid + i.ToString("000") + "/BG: Ground/", output);
			// Rarity shows as a row of stars: five on cell 009 and just one on 001.
			Assert.Contains(Grid + "009/Rarity/5: Star", output);
			Assert.DoesNotContain(Grid + "001/Rarity/2", output);
			Assert.Contains("UIRoot/Collection/TitleLabel: Beginner", output);
			// Nine bodies fill two pages, and the gallery opens on the first.
			Assert.Contains("UIRoot/Collection/Page/Max: 2\nUIRoot/Collection/Page/Current: 1", output);
			// The two colour reads in order: the found body is white and the unfound one black.
			Assert.Contains("{\"r\":1.0,\"g\":1.0,\"b\":1.0,\"a\":1.0}\n{\"r\":0.0,\"g\":0.0,\"b\":0.0,\"a\":1.0}", output);
			// Two Next taps stop at page 2, the last page, and tapping Last then shows page 1.
			Assert.Contains("Current: 2\nUIRoot/Collection/Page/Current: 1", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void NewCollectibleRaisesTheCountTheBadgeAndTheTitle()
	{
		using (var s = new Session())
		{
			// Growing one segment in a new game collects the leaf body beside the starting
			// Bribelix body.
			var output = s.Run(Flows.NewGame().Then(Grow + "1", "wait 3",
				"call UIRoot/Collection CollectionController GetCurrentCollectionNumber",
				"show UIRoot/Camera/BottomMenu/UIGeneralMain_Collection", "show UIRoot/Collection/TitleLabel",
				"show " + Grid + "004/NewLabel", "show " + Page + "NewTag", "quit"));

			// Printed in this order: two bodies known, one on the badge, the title for a count of
			// 2, and the NEW mark on both the cell and the page.
			Assert.Contains("2\n" + Badge + "1\nUIRoot/Collection/TitleLabel: Gardener\n" + Grid + "004/NewLabel: NEW\n" + Page + "NewTag: NEW", output);
			var save = File.ReadAllText(s.SaveFile);
			Assert.Contains("\"newCollectionID\":[\"Body_Common04_Leaf\"]", save);
			Assert.Contains("\"Collection\":[\"Body_Common01_Bribelix\",\"Body_Common04_Leaf\"]", save);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void FoundCellOpensItsDetailPageAndAnUnfoundOneNothing()
	{
		using (var s = new Session())
		{
			// The leaf is marked as new in the save, so its page carries the NEW tag.
			SaveWith(s, new[] { "Body_Common01_Bribelix", "Body_Common04_Leaf" },
				save => save["BribelixDynamicData"]["newCollectionID"] = new JArray("Body_Common04_Leaf"));
			var output = s.Run(Flows.Continue.Then(Menu, "wait 1", "tap " + Grid + "004", "wait 1", "show " + Page,
				"show UIRoot/Camera/BottomMenu", Mask, "wait 1", "get UIRoot/Camera/NewBodyPage NewBodyPage isVisible", "show " + Page,
				"tap " + Grid + "005", "wait 1", "show " + Page, "quit"));

			// Everything printed before the false from isVisible belongs to the page while it was
			// open.
			var opened = output.Substring(0, output.IndexOf("false\n"));
			foreach (var shown in new[] { "BodyName: Leaf body", "Price: 20", "BodyDescription: Green and fresh.", "Depth: Topsoil",
				"BodyBG: Ground/Stage1Soil_1", "Rarity/1: Star", "NewTag: NEW" })
				Assert.Contains(Page + shown, opened);
			Assert.DoesNotContain(Page + "Rarity/2", opened);
			// No badge line prints while the page is open, and the save ends with an empty list of
			// new ids.
			Assert.DoesNotContain(Badge, opened);
			// After the page has closed, tapping cell 005, whose body is not in the collection,
			// opens no page.
			Assert.DoesNotContain(Page, output.Substring(output.IndexOf("false\n")));
			Assert.Contains("\"newCollectionID\":[]", File.ReadAllText(s.SaveFile));
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void DetailPageKeepsTheFastScrollHiddenAndShowsAStaticPictureAfterAnAnimatedBody()
	{
		using (var s = new Session())
		{
			const string shown = "get UIRoot/Camera/FastScrollPanel FastScrollPanel isShown";
			SaveWith(s, new[] { "Body_Common01_Bribelix", "Body_Common04_Leaf" });
			// A known body grows (no page), so the fast scroll shows in the soil; then the leaf's (animated) page, then a body with a picture.
			var o = Flows.Lines(s.Run(Flows.Continue.Then(Grow + "1", "wait 3", shown, Menu, "wait 1", "tap " + Grid + "004", "wait 1", shown, Mask, "wait 1",
				"call UIRoot/Camera/NewBodyPage NewBodyPage ShowInfo {\"id\":\"Body_Common04_Leaf\",\"Image\":{\"name\":\"LeafPicture\"},\"imgSoil\":\"Stage1Soil_1\"}",
				"show " + Page + "Body/BodySprite")));
			// The fast scroll shows after the growth and is hidden while the leaf's page is open.
			Assert.Equal("true", o[0]);
			Assert.Equal("false", o[1]);
			// ShowInfo with an Image puts that picture on the sprite and leaves no cloned animated
			// body anywhere in the printed lines.
			Assert.Contains(Page + "Body/BodySprite: LeafPicture", o);
			Assert.DoesNotContain(o, line => line.Contains("(Clone)"));
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void RateReminderShowsUntilOkAndNeverAfter()
	{
		using (var s = new Session())
		{
			// Six grown segments and everything known but the spotted body (rated), which the seventh segment is.
			var notSpot = System.Array.FindAll(AllBodies, id => id != "Body_Common06_Spot");
			var grown = new JArray();
			// Six leaf segments at indices 0 to 5, so the next one grown is the seventh.
			for (int i = 0; i < 6; i++)
				grown.Add(new JObject { ["ID"] = "Body_Common04_Leaf", ["index"] = i, ["moldTimeLeft"] = 1000, ["rottenTimeLeft"] = 2000 });
			System.Action<JObject> sixGrown = save => save["Body"] = grown;
			// Grows one segment, prints the name on its page, closes the page and prints the
			// reminder if it shows; each run below extends this list.
			var findSpot = Flows.Continue.Then(Grow + "1", "wait 4", "show " + Page + "BodyName", Mask, "wait 1", "show " + Reminder);

			SaveWith(s, notSpot, sixGrown);
			var output = s.Run(findSpot.Then("tap UIRoot/Camera/RateReminder/Root/No", "wait 1", "show " + Reminder, "quit"));
			Assert.Contains(Page + "BodyName: Spotted body\n" + Reminder + ": Enjoying", output);
			// Only one reminder line, the one printed before No, so after No the reminder no
			// longer shows.
			Assert.Single(output.Split('\n'), line => line.StartsWith(Reminder));
			Assert.Contains("\"RateUsPressed\":false", File.ReadAllText(s.SaveFile));

			// SaveWith keeps RateUsPressed from the run before, so each run here follows on from
			// the last one.
			SaveWith(s, notSpot, sixGrown);
			output = s.Run(findSpot.Then("tap UIRoot/Camera/RateReminder/Root/OK", "wait 1", "show " + Reminder, "quit"));
			Assert.Single(output.Split('\n'), line => line.StartsWith(Reminder));
			// OK opens the rating address, which the Application stub logs.
			Assert.Contains("Application: OpenURL http://rate.example/app", s.Log);
			Assert.Contains("\"RateUsPressed\":true", File.ReadAllText(s.SaveFile));
			Assert.DoesNotContain("exception:", s.Log);

			SaveWith(s, notSpot, sixGrown);
			output = s.Run(findSpot.Then("quit"));
			Assert.Contains(Page + "BodyName: Spotted body", output);
			// With RateUsPressed saved as true, the spotted body is found again but the reminder
			// does not appear.
			Assert.DoesNotContain(Reminder, output);
		}
	}

	[Fact]
	public void CollectionLockedByTheTutorialShowsTheLockMessage()
	{
		using (var s = new Session())
		{
			// A new game still has the collection locked, so tapping the menu opens the message
			// box instead.
			var output = s.Run(Flows.NewGame().Then(Menu, "wait 1", "show UIRoot/Camera/MessageBox", "quit"));
			Assert.Contains("MessageBox/NORMAL/Message: Grow to length 5 to open this.", output);
		}
	}

	[Fact]
	public void KnownBodyIsNotCollectedAgain()
	{
		using (var s = new Session())
		{
			SaveWith(s, new[] { "Body_Common01_Bribelix", "Body_Common04_Leaf" });
			// The leaf is already known, so the count stays at 2, with no badge and no page.
			var output = s.Run(Flows.Continue.Then(Grow + "1", "wait 3", "call UIRoot/Collection CollectionController GetCurrentCollectionNumber",
				"show UIRoot/Camera/BottomMenu", "show " + Page, "quit"));
			Assert.StartsWith("2\n", output);
			Assert.DoesNotContain(Badge, output);
			Assert.DoesNotContain(Page, output);
		}
	}

	[Fact]
	public void TitlesFollowTheCollectedCountAndGateItems()
	{
		using (var s = new Session())
		{
			const string title = "call GameDataCenter/TitleData TitleDataCenter GetTitleStringFromCollectionNumber ";
			// Counts 1 to 4 give three titles, 7 and 20 both give the top one, item 1 is open and
			// item 2 is locked.
			var output = s.Run(title + "1", title + "2", title + "3", title + "4", title + "7", title + "20",
				"call TitleManager TitleManager isItemLocked 1", "call TitleManager TitleManager isItemLocked 2", "quit");
			Assert.StartsWith("\"Beginner\"\n\"Gardener\"\n\"Gardener\"\n\"Collector\"\n\"Master breeder\"\n\"Master breeder\"\nfalse\ntrue\n", output);
		}
	}
}
