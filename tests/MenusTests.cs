// The parts around the play field: the bottom menu, the swipe menu, options, message boxes, the tutorial, sound, the
// status line, the grow bar and the cheat panel.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Each test runs command scripts in a fresh Session. A show prints "path: text", and a get prints
/// a JSON value; enum values print as quoted strings.
/// </summary>
public class MenusTests
{
	const string Menu = "UIRoot/Camera/BottomMenu/";
	const string MenuType = "get UIRoot/Camera/BottomMenu PressMenuController menuType";
	/// <summary>
	/// The x of this position tells which page the camera shows: 0 for the main field, 2000 for
	/// research, 4000 for collection and 8000 for the cheat panel in these tests.
	/// </summary>
	const string CameraAt = "get UIRoot/Camera UnityEngine.Transform position";
	const string CameraMode = "get UIRoot/Camera/PlayField CameraMover cameraMode";
	const string Coins = "show UIRoot/Camera/TotalBodyScore/coinScoreLabel";
	/// <summary>
	/// The prefix is cut off with Substring so the rest of the line parses as the coin count.
	/// </summary>
	const string CoinLabel = "UIRoot/Camera/TotalBodyScore/coinScoreLabel: ";
	const string Progress = "get UIRoot/Camera/Tutorial TutorialController tutorialProgress";
	const string Popup = "UIRoot/Camera/Tutorial/Popup/BG";
	const string Options = "UIRoot/Camera/Options/Root/";
	const string Box = "UIRoot/Camera/MessageBox/";
	const string Warning = "UIRoot/Camera/HUD/Warning";
	const string Gauge = "UIRoot/Camera/ScorePanel/GrowBarPanel/Gauge";
	const string Cheat = "tap UIRoot/Camera/HUD/CheatButton";
	const string Grow = "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence ";
	const string CloseBodyPage = "tap UIRoot/Camera/NewBodyPage/NewBody/CloseButton";

	/// <summary>
	/// Builds a get of one AudioSource field on a child of AudioManager; the channel is a child
	/// name such as "3" or "Surface".
	/// </summary>
	static string Audio(string channel, string field) { return "get AudioManager/" + channel + " UnityEngine.AudioSource " + field; }
	/// <summary>
	/// Empty output still yields one element, an empty string, because Split always returns at
	/// least one piece.
	/// </summary>
	static string[] Lines(string output) { return output.Trim().Split('\n'); }

	// A saved game past the tutorial, with the lab and the collection open; change edits its dynamic data.
	static void SaveUnlocked(Session s, Action<JToken> change = null)
	{
		// The game is quit first so the save file exists before it is rewritten.
		s.Run(Flows.NewGame().Then("quit"));
		var save = JObject.Parse(File.ReadAllText(s.SaveFile));
		save["TutorialProgress"] = 100;
		save["BribelixDynamicData"]["isResearchLocked"] = false;
		save["BribelixDynamicData"]["isCollectionLocked"] = false;
		// change edits the BribelixDynamicData token in place before the file is written; null
		// leaves it as it is. Unlike the shop tests' helper, this one returns nothing, so callers
		// start their script with Flows.Continue.
		if (change != null) change(save["BribelixDynamicData"]);
		File.WriteAllText(s.SaveFile, save.ToString());
	}

	[Fact]
	public void BottomMenuSwitchesPagesAndShowsTheLockWhileTheTutorialHoldsIt()
	{
		using (var s = new Session())
		{
			// In the tutorial both menu buttons show the lock box and the menu type stays None;
			// the contains checks scan the whole output.
			var locked = s.Run(Flows.NewGame().Then("tap " + Menu + "UIGeneralMain_Research", "wait 0.5", "show " + Box, MenuType,
				"tap " + Box + "NORMAL/Button", "wait 0.5", "tap " + Menu + "UIGeneralMain_Collection", "wait 0.5", "show " + Box));
			Assert.Contains(Box + "NORMAL/Message: Grow to length 5 to open this.", locked);
			Assert.Contains("\"None\"", locked);
			Assert.DoesNotContain("exception", s.Log);

			// The second run marks Crystal_Luck_G1 as new. RefreshButtonHint then puts the
			// new-item mark on the crystal tab and on no other.
			SaveUnlocked(s, d => d["newShopItemID"] = new JArray("Crystal_Luck_G1"));
			var lines = Lines(s.Run(Flows.Continue.Then(
				"tap " + Menu + "UIGeneralMain_Research", "wait 0.5", MenuType, CameraAt, CameraMode,
				"tap " + Menu + "UIGeneralMain_Collection", "wait 0.5", MenuType, CameraAt,
				"tap " + Menu + "UIGeneralMain_Bribelix", "wait 0.5", MenuType, CameraAt, CameraMode,
				"call UIRoot/Camera/BottomMenu PressMenuController RefreshButtonHint", "show UIRoot/Shop/MainPage")));
			// Line layout: each tab's menuType, then the camera position. Research also adds the
			// camera mode ("Menu"), and so does the main tab ("Eating"). The positions land at
			// indexes 1, 4 and 6.
			Assert.Equal(new[] { "\"Research\"", "\"Menu\"", "\"Collection\"", "\"None\"", "\"Eating\"" },
				new[] { lines[0], lines[2], lines[3], lines[5], lines[7] });
			Assert.StartsWith("{\"x\":2000.0,", lines[1]);
			Assert.StartsWith("{\"x\":4000.0,", lines[4]);
			Assert.StartsWith("{\"x\":0.0,", lines[6]);
			Assert.Contains("UIRoot/Shop/MainPage/Crystal/NewItem/Root/Mark: Shop_NewItem", s.Output);
			Assert.DoesNotContain("ProgPack/NewItem/Root/Mark", s.Output);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void SwipeMenuSnapsToTheNearestPageAndLightsItsDot()
	{
		const string Dots = "UIRoot/Camera/PageIndicator/Root/";
		using (var s = new Session())
		{
			// Output order: menuDict; then, after the left swipe, position, camera mode, drag
			// direction and both dots' colors; then, after the right swipe, position, mode and the
			// first dot's color.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				"get UIRoot/Menu MenuController menuDict",
				"press UIRoot/Menu", "drag UIRoot/Menu -400 0", "release UIRoot/Menu", "wait 0.5",
				"get UIRoot/Menu UnityEngine.Transform localPosition", CameraMode, "get UIRoot/Camera/PlayField TouchDetect dragDirection",
				"get " + Dots + "1 UnityEngine.SpriteRenderer color", "get " + Dots + "2 UnityEngine.SpriteRenderer color",
				"press UIRoot/Menu", "drag UIRoot/Menu 300 0", "release UIRoot/Menu", "wait 0.5",
				"get UIRoot/Menu UnityEngine.Transform localPosition", CameraMode, "get " + Dots + "1 UnityEngine.SpriteRenderer color")));
			Assert.Contains("\"SHOP\":\"UIRoot/LegacyShop (Transform)\"", lines[0]);
			Assert.Contains("\"COLLECTION\":\"UIRoot/Collection (Transform)\"", lines[0]);
			Assert.StartsWith("{\"x\":-640.0,", lines[1]);
			// While the swipe menu is away from the main page, the camera is in Menu mode and
			// play-field dragging is DISABLED.
			Assert.Equal(new[] { "\"Menu\"", "\"DISABLED\"" }, new[] { lines[2], lines[3] });
			// The unlit dot has alpha 0.3 and the lit one 1.0, so the first dot dims after the
			// left swipe and lights again after the right one.
			Assert.Contains("\"a\":0.3", lines[4]);
			Assert.Contains("\"a\":1.0", lines[5]);
			Assert.StartsWith("{\"x\":0.0,", lines[6]);
			Assert.Equal("\"Eating\"", lines[7]);
			Assert.Contains("\"a\":1.0", lines[8]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void SoundOffIsSavedAndStaysOffAfterAContinue()
	{
		using (var s = new Session())
		{
			// Sound off mutes channel "3" but not the "Surface" music.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				"tap UIRoot/Camera/HUD/OptionButton", "wait 0.5", "get " + Options.TrimEnd('/') + " UnityEngine.Transform localPosition",
				"tap " + Options + "Sound", Audio("3", "mute"), Audio("Surface", "mute"), "show " + Options + "Sound",
				"tap " + Options + "Close", "wait 0.5", "show UIRoot/Camera/Options", "quit")));
			Assert.StartsWith("{\"x\":0.0,", lines[0]);
			Assert.Equal(new[] { "true", "false", Options + "Sound: Option_SoundOff" }, new[] { lines[1], lines[2], lines[3] });
			// Only four lines come out, because the show of the closed options panel prints
			// nothing.
			Assert.Equal(4, lines.Length);
			Assert.True((bool)JObject.Parse(File.ReadAllText(s.SaveFile))["isSoundMute"]);

			// A new Continue run reloads the save, so channel 3 and the button both come back in
			// their muted state.
			var after = s.Run(Flows.Continue.Then(Audio("3", "mute"), "tap UIRoot/Camera/HUD/OptionButton", "wait 0.5", "show " + Options + "Sound"));
			Assert.Equal(new[] { "true", Options + "Sound: Option_SoundOff" }, Lines(after));
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void OptionLinksAndHintsOpenTheirPagesAndComeBackToTheOptions()
	{
		const string Hint = "UIRoot/Camera/Tutorial/OptionHint/Text: ";
		using (var s = new Session())
		{
			SaveUnlocked(s);
			// The Hints button starts a three-page tutorial. Each tap on the popup moves one page,
			// and the third tap returns to the options.
			var output = s.Run(Flows.Continue.Then("tap UIRoot/Camera/HUD/OptionButton", "wait 0.5",
				"tap " + Options + "Facebook", "tap " + Options + "Twitter", "tap " + Options + "Hints", "wait 1.5", "show UIRoot/Camera/Tutorial",
				"tap " + Popup, "wait 1.5", "show UIRoot/Camera/Tutorial", "tap " + Popup, "wait 1.5", "show UIRoot/Camera/Tutorial",
				"tap " + Popup, "wait 1", "show UIRoot/Camera/Tutorial", "show UIRoot/Camera/Options"));
			Assert.Contains("Application: OpenURL https://www.facebook.com/", s.Log);
			Assert.Contains("Application: OpenURL https://twitter.com/", s.Log);
			// Splitting on the hint prefix gives the text before the first hint plus one piece per
			// page, so 3 pages make 4 pieces.
			var pages = output.Split(Hint);
			Assert.Equal(4, pages.Length);
			Assert.StartsWith("Hold the screen", pages[1]);
			Assert.StartsWith("Drag down", pages[2]);
			Assert.StartsWith("Swipe across", pages[3]);
			// The last output is the options panel again, ending with its Facebook label.
			Assert.EndsWith(Options + "Facebook: Option_Facebook", output.Trim());
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void TwoButtonBoxCallsItsHandlers()
	{
		using (var s = new Session())
		{
			// BuyItem on the crown without enough coins opens the two-button box and the mask. No
			// closes both and keeps the 100 coins. A second try with OK moves the shop to its IAP
			// page.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				"call UIRoot/Shop NewShopController BuyItem Costume_Crown_G1", "wait 0.5", "show " + Box, "get UIRoot/Camera/HUD/MaskPanel Mask isVisible",
				"tap " + Box + "TWO_BUTTONS/NoButton", "wait 0.5", "show " + Box, "get UIRoot/Camera/HUD/MaskPanel Mask isVisible", Coins,
				"call UIRoot/Shop NewShopController BuyItem Costume_Crown_G1", "wait 0.5", "tap " + Box + "TWO_BUTTONS/OKButton", "wait 0.5",
				"show " + Box, "get UIRoot/Shop NewShopController currentPage")));
			// The box show after No prints nothing, so the list runs straight from the mask's true
			// and false to the coin label.
			Assert.Equal(new[] { Box + "TWO_BUTTONS/Title: Not enough coins", Box + "TWO_BUTTONS/Message: Not enough coins for Crown. Get more coins?", "true", "false",
				CoinLabel + "100", "\"IAP\"" }, lines);
			// The log records a redirect decision event for each button pressed.
			Assert.Contains("Flurry: logEvent Shop_Redirect_Action {Decision=No}", s.Log);
			Assert.Contains("Flurry: logEvent Shop_Redirect_Action {Decision=Yes}", s.Log);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void TutorialTakesANewGameThroughItsFirstStepsAndPaysTheGift()
	{
		using (var s = new Session())
		{
			// The script follows the tutorial popups, a press and release on the play field, and a
			// first growth; then it taps through the gift step and quits so the save holds the
			// progress.
			var output = s.Run(Flows.NewGame().Then(
				"show UIRoot/Camera/Tutorial", "wait 1", "tap " + Popup, "show UIRoot/Camera/Tutorial", "tap " + Popup, "wait 1",
				"show UIRoot/Camera/Tutorial/ClickMask", Progress,
				"press UIRoot/Camera/PlayField", "release UIRoot/Camera/PlayField", Progress,
				Grow + "1", "wait 5", CloseBodyPage, "wait 2", "show UIRoot/Camera/Tutorial", "wait 1", Coins,
				"tap " + Popup, "wait 1", "tap " + Popup, "wait 2", Progress, Coins, "quit"));
			var lines = Lines(output);
			Assert.Equal(Popup + ": Tutorial_PopupBGTextOnly", lines[0]);
			Assert.EndsWith("Text: Hi! I am Wiggles, and I am hungry.", lines[1]);
			Assert.EndsWith("Text: Hold the screen to open my mouth, and let go to close it.", lines[3]);
			Assert.StartsWith("UIRoot/Camera/Tutorial/ClickMask/MaskDock/", lines[4]);
			// The press and release on the play field move tutorialProgress from 0 to 1.
			Assert.Equal(new[] { "0", "1" }, new[] { lines[5], lines[6] });
			Assert.EndsWith("Text: My body grew! A new segment is growing in the soil.", lines[8]);
			Assert.Equal("2", lines[10]);
			// The gift raises the coin label by 50 between the two Coins shows.
			Assert.Equal(int.Parse(lines[9].Substring(CoinLabel.Length)) + 50, int.Parse(lines[11].Substring(CoinLabel.Length)));
			Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(s.SaveFile))["TutorialProgress"]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void MusicCrossfadesToTheSoilThemeAndBack()
	{
		using (var s = new Session())
		{
			// Dragging the field down by 400 switches the camera to Soil mode. There the Soil
			// track plays at full volume, Surface drops to 0 and channel "1" is disabled. Setting
			// the mode back to Eating reverses all three after a second.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				Audio("Surface", "isPlaying"), Audio("Surface", "volume"),
				"drag UIRoot/Camera/PlayField 0 400", "release UIRoot/Camera/PlayField", "wait 1", CameraMode,
				Audio("Soil", "isPlaying"), Audio("Soil", "volume"), Audio("Surface", "volume"), Audio("1", "enabled"),
				"set UIRoot/Camera/PlayField CameraMover cameraMode Eating", "wait 1",
				Audio("Soil", "volume"), Audio("Surface", "volume"), Audio("1", "enabled"))));
			Assert.Equal(new[] { "true", "1.0", "\"Soil\"", "true", "1.0", "0.0", "false", "0.0", "1.0", "true" }, lines);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void StatusLineWarnsOfAFullStomachAndGreetsItsRelief()
	{
		using (var s = new Session())
		{
			// With maxGrowingBody at 1, a single growth fills the stomach. About 17 s later the
			// growing is done and the line turns to the green "Stomach ready!".
			SaveUnlocked(s, d => d["maxGrowingBody"] = 1);
			var lines = Lines(s.Run(Flows.Continue.Then(
				Grow + "1", "wait 0.5", "show " + Warning, "get " + Warning + "/Label UILabel color",
				"wait 5", CloseBodyPage, "wait 12", "show " + Warning, "get " + Warning + "/Label UILabel color")));
			Assert.Equal(Warning + "/Label: Stomach full!", lines[0]);
			// Red for the full warning, green for the relief below.
			Assert.StartsWith("{\"r\":1.0,\"g\":0.0,\"b\":0.0,", lines[1]);
			Assert.Equal(Warning + "/Label: Stomach ready!", lines[2]);
			Assert.StartsWith("{\"r\":0.0,\"g\":1.0,\"b\":0.0,", lines[3]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void GrowBarShowsTheMealsAndFlashesWhileABodyGrows()
	{
		using (var s = new Session())
		{
			// The saved eatenPoint of 1 starts the gauge at 0.5. While a body grows it reads 1.0;
			// after the growth it reads 0.0, and its color differs from the one shown during
			// growth.
			SaveUnlocked(s, d => d["eatenPoint"] = 1);
			var lines = Lines(s.Run(Flows.Continue.Then(
				"get " + Gauge + " UI2DSprite fillAmount", Grow + "1", "wait 0.1", "get " + Gauge + " UI2DSprite fillAmount", "get " + Gauge + " UI2DSprite color",
				"wait 5", "get " + Gauge + " UI2DSprite fillAmount", "get " + Gauge + " UI2DSprite color")));
			Assert.Equal(new[] { "0.5", "1.0" }, new[] { lines[0], lines[1] });
			Assert.NotEqual(lines[4], lines[2]);
			Assert.Equal("0.0", lines[3]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void CheatPanelOpensOnSevenQuickTapsAndAddsCoins()
	{
		using (var s = new Session())
		{
			// Six quick taps leave the camera at x 0, and the seventh moves it to the cheat panel
			// at 8000. The two money buttons bring the label to 101100, and Close returns the
			// camera to 0.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				Cheat, Cheat, Cheat, Cheat, Cheat, Cheat, CameraAt, Cheat, CameraAt,
				"tap UIRoot/Cheat/MoneyPlus", "tap UIRoot/Cheat/MoneyPlus1000", "wait 1", Coins, "tap UIRoot/Cheat/Close", "wait 0.5", CameraAt)));
			Assert.StartsWith("{\"x\":0.0,", lines[0]);
			Assert.StartsWith("{\"x\":8000.0,", lines[1]);
			Assert.Equal(CoinLabel + "101100", lines[2]);
			Assert.StartsWith("{\"x\":0.0,", lines[3]);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void TutorialStepWaitsForItsTimingItsConditionsAndItsClick()
	{
		// The game's own rows, as the sheet import tool sets them: each step's timing, conditions, functions, click and gift.
		const string Rows = "[{\"Order\":0,\"UIPrefab\":\"Popup_Text\",\"TriggerTiming\":\"GAME_START\",\"CompleteFunction\":\"LockCollection\"},"
			+ "{\"Order\":1,\"UIPrefab\":\"Popup_Text\",\"TriggerTiming\":\"MESSAGE_BOX_CLOSE\",\"CompleteFunction\":\"UnlockCollection\",\"GiftType\":\"Gem\",\"GiftParam\":\"7\"},"
			+ "{\"Order\":2,\"UIPrefab\":\"Popup_Text\",\"TriggerTiming\":\"GROWING_EFFECT_FINISHED\",\"CompleteCondition\":\"Length>=2,Length<=3,Length=3\","
			+ "\"CompleteFunction\":\"ShowClickMask\",\"DoneOnClick\":\"PLAYFIELD_BUTTON_PRESSED\",\"GiftType\":\"Gem\",\"GiftParam\":\"5\"},"
			+ "{\"Order\":3,\"UIPrefab\":\"Popup_Text\",\"CompleteFunction\":\"LockShop\"}]";
		using (var s = new Session())
		{
			// The rows are set and processed before the new game starts, so the tutorial runs on
			// these four steps only.
			var lines = Lines(s.Run(new[] { "set GameDataCenter/TutorialData TutorialDataCenter rawDataList " + Rows, "call GameDataCenter/TutorialData TutorialDataCenter ProcessRawData" }
				.Then(Flows.NewGame()).Then(Progress,
				Grow + "1", "wait 5", CloseBodyPage, "wait 2", Progress,
				"tap " + Menu + "UIGeneralMain_Collection", "wait 1", Coins, "tap " + Box + "NORMAL/Button", "wait 1", Progress, Coins,
				Grow + "1", "wait 5", CloseBodyPage, "wait 2", Progress, "show UIRoot/Camera/Tutorial/ClickMask",
				Grow + "1", "wait 5", CloseBodyPage, "wait 2", Progress, "show UIRoot/Camera/Tutorial/ClickMask", Coins,
				"tap " + Menu + "UIGeneralMain_Research", "wait 0.5", Progress,
				"tap " + Menu + "UIGeneralMain_Bribelix", "wait 1", Progress, Coins, "show UIRoot/Camera/Tutorial/ClickMask",
				"tap " + Menu + "UIGeneralMain_Research", "wait 0.5", "show " + Box + "NORMAL/Message")));
			// Parses the coin count of output line i.
			int Coin(int i) { return int.Parse(lines[i].Substring(CoinLabel.Length)); }
			// Step 0 completes at game start, so progress is 1. A growth does not move it, because
			// step 1 waits for a message box to close. Closing the lock box from the collection
			// tab then moves it to 2.
			Assert.Equal(new[] { "1", "1", "2" }, new[] { lines[0], lines[1], lines[3] });
			// Step 1's gift of 7 shows as +7 on the coin label.
			Assert.Equal(Coin(2) + 7, Coin(4));
			Assert.Equal("2", lines[5]);
			// Progress still reads 2 after the second growth, and the click mask appears only
			// after the third. Step 2 shows the mask only once all three Length conditions hold
			// together.
			Assert.StartsWith("UIRoot/Camera/Tutorial/ClickMask/MaskDock/Popup_Text(Clone)/Text: ", lines[7]);
			// Tapping Research leaves the step waiting for its click; tapping the Bribelix button
			// moves progress to 4, past step 3 too.
			Assert.Equal(new[] { "2", "4" }, new[] { lines[9], lines[10] });
			// Step 2's gift of 5 appears between the two coin shows.
			Assert.Equal(Coin(8) + 5, Coin(11));
			Assert.Equal(Box + "NORMAL/Message: Grow to length 5 to open this.", lines[12]);
			// Thirteen lines means the click mask show after progress 4 printed nothing.
			Assert.Equal(13, lines.Length);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void NonInterruptSoundLeavesAPlayingChannelAndMutedMusicStaysSilent()
	{
		const string Sound = "call AudioManager AudioManager ";
		using (var s = new Session())
		{
			// A second PlayNonInterrupt while the clip runs does not restart it, so channel "5" is
			// idle 0.6 s later. A second Play restarts it, so the channel still plays.
			var lines = Lines(s.Run(Flows.NewGame().Then(
				Sound + "PlayNonInterrupt ButtonCommon", "wait 0.5", Sound + "PlayNonInterrupt ButtonCommon", "wait 0.6", Audio("5", "isPlaying"), Audio("5", "clip"),
				Sound + "Play ButtonCommon", "wait 0.5", Sound + "Play ButtonCommon", "wait 0.6", Audio("5", "isPlaying"),
				"tap UIRoot/Camera/HUD/OptionButton", "wait 0.5", "tap " + Options + "Music",
				Audio("Surface", "mute"), Audio("Soil", "mute"), Audio("5", "mute"), "show " + Options + "Music")));
			// Music off mutes both music tracks but leaves sound channel "5" unmuted.
			Assert.Equal(new[] { "false", "\"Audio/Sound/SFX_Button\"", "true", "true", "true", "false", Options + "Music: Option_MusicOff" }, lines);
		}
	}

	[Fact]
	public void MaskClosesANormalBoxButNotATwoButtonOne()
	{
		const string Black = "tap UIRoot/Camera/HUD/MaskPanel/Black";
		using (var s = new Session())
		{
			// A tap on the black mask closes the lock box, so no NORMAL line is printed. The same
			// tap leaves the two-button box open.
			var output = s.Run(Flows.NewGame().Then("tap " + Menu + "UIGeneralMain_Research", "wait 0.5", Black, "wait 0.5", "show " + Box,
				"call UIRoot/Shop NewShopController BuyItem Costume_Crown_G1", "wait 0.5", Black, "wait 0.5", "show " + Box));
			Assert.DoesNotContain("NORMAL", output);
			Assert.Contains(Box + "TWO_BUTTONS/Title: Not enough coins", output);
			Assert.DoesNotContain("exception", s.Log);
		}
	}

	[Fact]
	public void CheatTapsSpreadOverMoreThanThreeSecondsDoNotOpenIt()
	{
		using (var s = new Session())
		{
			// The seventh tap comes after a 3.5 s pause, so the camera stays at x 0.
			var output = s.Run(Flows.NewGame().Then(Cheat, Cheat, Cheat, Cheat, Cheat, Cheat, "wait 3.5", Cheat, CameraAt));
			Assert.StartsWith("{\"x\":0.0,", output);
		}
	}

	[Fact]
	public void StatusLineStaysBlankWhenTheSceneTurnsItOff()
	{
		using (var s = new Session())
		{
			SaveUnlocked(s, d => d["maxGrowingBody"] = 1);
			// isEnabled is set false before the growth, so the warning label stays empty even with
			// a full stomach.
			var output = s.Run(Flows.Continue.Then("set " + Warning + " WarningController isEnabled false", Grow + "1", "wait 0.5", "show " + Warning));
			Assert.Equal(Warning + "/Label: ", output.TrimEnd('\n'));
		}
	}
}
