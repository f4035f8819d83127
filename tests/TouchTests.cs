// Touch, camera and the mouth (issue 5): holding the play field opens the mouth, dragging takes the view into the soil
// and back, a fling scrolls, the hint buttons scroll, and an animation can hold the mouth.
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TouchTests
{
	const string Field = "UIRoot/Camera/PlayField";
	const string Ratio = "call UIRoot/Bribelix/HeadParts HeadController GetCurrentRatio";
	const string CameraY = "get UIRoot/Camera UnityEngine.Transform localPosition";
	const string Mode = "get " + Field + " CameraMover cameraMode";
	const string Warning = "show UIRoot/Camera/HUD/Warning/Label";
	const float GroundTopY = -600f;
	// CameraMover.ScrollToBottom's place: the screen's bottom (1136 high) on the ground's bottom, CameraBound's.
	const string BoundHeight = "get UIRoot/Ground/CameraBound UIWidget height";
	static float Bottom(string height) { return 1136f - Number(height); }

	// A drag down past CameraSnap's threshold and its release: the camera goes to Soil and scrolls to the earth top.
	static readonly string[] IntoSoil = { "press " + Field, "drag " + Field + " 0 300", "drag " + Field + " 0 100", "release " + Field, "wait 1" };

	// Runs the commands and gives the printed lines, checking that nothing threw; a vector's y for the position lines.
	static string[] Run(Session s, string[] commands)
	{
		var output = s.Run(commands);
		Assert.DoesNotContain("xception", s.Log);
		return output.Trim().Split('\n').Select(l => l.Trim()).ToArray();
	}
	static float Number(string line)
	{
		var y = Regex.Match(line, "\"y\":(-?[0-9.E+-]+)");
		return float.Parse(y.Success ? y.Groups[1].Value : line, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void PressOpensTheMouthAndReleaseClosesIt()
	{
		using (var s = new Session())
		{
			var o = Run(s, Flows.NewGame().Then(Ratio, "press " + Field, "wait 0.5", Ratio, "release " + Field, "wait 1.5", Ratio,
				"press UIRoot/Bribelix/HeadParts/EatCollider", "wait 0.5", Ratio, "release UIRoot/Bribelix/HeadParts/EatCollider", "wait 1.5", Ratio));
			Assert.Equal(0f, Number(o[0]));
			Assert.True(Number(o[1]) > 0.3f);
			Assert.Equal(0f, Number(o[2]));
			Assert.True(Number(o[3]) > 0.3f);
			Assert.Equal(0f, Number(o[4]));
		}
	}

	[Fact]
	public void HoldingTheMouthTooLongTiresTheCreatureUntilItRecovers()
	{
		using (var s = new Session())
		{
			// maxOpenDuration 5 s, restingTimeForOpeningOverMax 3 s (data/BribelixDataCenter.json). The food stops first
			// (the spawner paused from the inspector, the flying ones gone), so that no meal grows the body meanwhile.
			var lines = Run(s, Flows.NewGame().Then("call FeedSpawnController FeedSpawnController Pause", "wait 4",
				"press " + Field, "wait 4.5", Ratio, "wait 1.5", Ratio, Warning, "release " + Field, "press " + Field, "wait 0.5", Ratio, "release " + Field, "wait 2", Warning, "press " + Field, "wait 0.5", Ratio));
			Assert.True(Number(lines[0]) > 0.7f);
			Assert.True(Number(lines[1]) < 0.7f);
			Assert.StartsWith("UIRoot/Camera/HUD/Warning/Label: I'm tired,", lines[2]);
			Assert.True(Number(lines[4]) < Number(lines[1]));
			Assert.Equal("UIRoot/Camera/HUD/Warning/Label: Ready to EAT!", lines[5]);
			Assert.True(Number(lines[6]) > 0.3f);
		}
	}

	[Fact]
	public void AMouthClosedByAFullStomachDoesNotTireLater()
	{
		using (var s = new Session())
		{
			// The stomach fills 1 s into a hold: the mouth shuts then, and at maxOpenDuration (5 s) no tiredness follows.
			var o = Run(s, Flows.NewGame().Then("call FeedSpawnController FeedSpawnController Pause", "wait 4", "press " + Field, "wait 1",
				"set UIRoot/Bribelix/HeadParts HeadController IsStomachFull true", "wait 5.5", Ratio, "get UIRoot/Bribelix/HeadParts HeadController IsInRestingCD"));
			Assert.Equal(0f, Number(o[0]));
			Assert.Equal("false", o[1]);
		}
	}

	[Fact]
	public void DragIntoTheSoilAndComeBackToEating()
	{
		using (var s = new Session())
		{
			var up = Enumerable.Range(0, 5).SelectMany(i => new[] { "drag " + Field + " 0 -100", "wait 0.2" }).ToArray();
			var o = Run(s, Flows.NewGame().Then(IntoSoil).Then(Mode, CameraY, "get UIRoot/Camera/BottomMenu UnityEngine.Transform localPosition",
				"get UIRoot/Camera/SoilModeMask UIPanel alpha", "get UIRoot/Camera/FastScrollPanel FastScrollPanel isEnabled", "press " + Field)
				.Then(up).Then("release " + Field, "wait 1", Mode, CameraY));
			Assert.Equal("\"Soil\"", o[0]);
			Assert.Equal(GroundTopY, Number(o[1]));
			Assert.True(Number(o[2]) < -600f);
			Assert.True(Number(o[3]) > 0.4f);
			Assert.Equal("true", o[4]);
			Assert.Equal("\"Eating\"", o[5]);
			Assert.Equal(0f, Number(o[6]), 2);
		}
	}

	[Fact]
	public void AFlingInTheSoilScrollsToTheBottom()
	{
		using (var s = new Session())
		{
			var o = Run(s, Flows.NewGame().Then(IntoSoil).Then("press " + Field, "drag " + Field + " 0 150", "drag " + Field + " 0 150",
				"release " + Field, "get " + Field + " CameraMover isScrolling", "wait 1", CameraY, Mode, BoundHeight));
			Assert.Equal("true", o[0]);
			Assert.True(Number(o[1]) <= Bottom(o[3]));
			Assert.Equal("\"Soil\"", o[2]);
		}
	}

	[Fact]
	public void TheHintButtonsScrollToTheBottomAndToTheNextGrowingBody()
	{
		using (var s = new Session())
		{
			// Three growing bodies fill the stomach (its icon: the slot hint); the cap hint shows over the head at the cap.
			var o = Run(s, Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 3", "wait 8",
				"set UIRoot/Bribelix/HeadParts HeadController IsCapReached true", "tap UIRoot/Bribelix/HeadParts/Hint/CAP",
				"get " + Field + " CameraMover isScrolling", "wait 0.5", CameraY, "get " + Field + " CameraMover isScrolling",
				"tap UIRoot/Camera/HUD/Warning/Icons/Slot", "wait 0.5", CameraY, "get UIRoot/Bribelix/BodyParts/Body/0 UnityEngine.Transform position", Mode, BoundHeight));
			Assert.Equal("true", o[0]);
			Assert.Equal(Bottom(o[6]), Number(o[1]), 2);
			Assert.Equal("false", o[2]);
			Assert.Equal(Number(o[4]), Number(o[3]), 2);
			Assert.Equal("\"Soil\"", o[5]);
		}
	}

	[Fact]
	public void MouthRatioAnimatorHoldsTheMouthAndTurnsPressingOffWhileEnabled()
	{
		using (var s = new Session())
		{
			const string animator = "UIRoot/Bribelix/HeadParts/RootScale/RootAnimator MouthRatioAnimator";
			var o = Run(s, Flows.NewGame().Then("set " + animator + " targetHeadRatio 0.5", "set " + animator + " enabled true", "wait 0.2",
				Ratio, "press " + Field, "wait 0.5", Ratio, "release " + Field, "set " + animator + " enabled false",
				"press " + Field, "wait 0.5", Ratio));
			Assert.Equal(0.5f, Number(o[0]), 2);
			Assert.Equal(0.5f, Number(o[1]), 2);
			Assert.True(Number(o[2]) > 0.7f);
		}
	}

	[Fact]
	public void TheMouthStaysShutWhenOpeningIsRefused()
	{
		using (var s = new Session())
		{
			// In the soil: neither the play field nor the head opens it.
			var o = Run(s, Flows.NewGame().Then(IntoSoil).Then("press " + Field, "wait 0.5", Ratio, "release " + Field,
				"press UIRoot/Bribelix/HeadParts/EatCollider", "wait 0.5", Ratio, "release UIRoot/Bribelix/HeadParts/EatCollider"));
			Assert.Equal(0f, Number(o[0]));
			Assert.Equal(0f, Number(o[1]));

			// With the stomach full, back in Eating: the warning tells why.
			o = Run(s, Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 3", "wait 8",
				"call " + Field + " CameraMover ScrollToTop", "wait 1", Mode, "press " + Field, "wait 0.5", Ratio, Warning));
			Assert.Equal("\"Eating\"", o[0]);
			Assert.Equal(0f, Number(o[1]));
			Assert.Equal("UIRoot/Camera/HUD/Warning/Label: Stomach full!", o[2]);
		}
	}

	[Fact]
	public void AScrollToAGrowingBodyThatIsNotThereLeavesTheInputFree()
	{
		using (var s = new Session())
		{
			// No body grows in a new game: the stomach icon (there while hidden) and a slot's order out of range scroll nowhere,
			// and the mouth still opens and a drag still takes the view into the soil.
			var o = Run(s, Flows.NewGame().Then("tap UIRoot/Camera/HUD/Warning/Icons/Slot", "call " + Field + " CameraMover ScrollToGrowingBody 0", "wait 1",
				"get " + Field + " CameraMover isScrolling", Mode, "press " + Field, "wait 0.5", Ratio, "release " + Field, "wait 1.5").Then(IntoSoil).Then(Mode));
			Assert.Equal(new[] { "false", "\"Eating\"" }, o.Take(2));
			Assert.True(Number(o[2]) > 0.3f);
			Assert.Equal("\"Soil\"", o[3]);
		}
	}

	[Fact]
	public void TouchesWaitForTheInputLockAndTheDragThreshold()
	{
		using (var s = new Session())
		{
			// Continuing a game locks input for 2 s.
			s.Run(Flows.NewGame().Then("quit"));
			var o = Run(s, Flows.Continue.Then("press " + Field, "wait 0.5", Ratio, "release " + Field, "wait 2",
				"press " + Field, "wait 0.5", Ratio, "release " + Field, "wait 1.5"));
			Assert.Equal(0f, Number(o[0]));
			Assert.True(Number(o[1]) > 0.3f);

			// In Eating a small drag keeps the mouth open and the camera still; past the threshold it closes the mouth and moves.
			o = Run(s, Flows.NewGame().Then("press " + Field, "drag " + Field + " 0 30", "wait 0.5", Ratio, CameraY,
				"drag " + Field + " 0 30", CameraY, "wait 0.5", Ratio));
			Assert.True(Number(o[0]) > 0.3f);
			Assert.Equal(0f, Number(o[1]));
			Assert.Equal(-30f, Number(o[2]));
			Assert.True(Number(o[3]) < Number(o[0]));
		}
	}

	[Fact]
	public void APressStopsAFlingBackToTheTop()
	{
		using (var s = new Session())
		{
			var o = Run(s, Flows.NewGame().Then(IntoSoil).Then("press " + Field, "drag " + Field + " 0 -90", "drag " + Field + " 0 -90",
				"release " + Field, "press " + Field, "get " + Field + " CameraMover isScrolling", CameraY, "wait 0.5", CameraY));
			Assert.Equal("false", o[0]);
			Assert.Equal(Number(o[1]), Number(o[2]), 2);
			Assert.True(Number(o[2]) < -100f);
		}
	}

	[Fact]
	public void TheIdleHintShowsWhenTheCreatureIsLeftAloneAndGoesOnATouch()
	{
		using (var s = new Session())
		{
			// The tutorial's first popup keeps the hint off until its pages are tapped through.
			const string hint = "UIRoot/Camera/PlayField/IdleHint/Label", page = "tap UIRoot/Camera/Tutorial/Popup/BG";
			var o = string.Join("\n", Run(s, Flows.NewGame().Then("wait 6", "show " + hint, page, "wait 1", page, "wait 1", page, "wait 1",
				"show " + hint, "wait 5", "show " + hint, Mode, "tap " + Field, "show " + hint)));
			var parts = o.Split("\"Eating\"");
			Assert.Equal(hint + ": Hold to eat!", parts[0].Trim());
			Assert.DoesNotContain(hint, parts[1]);
		}
	}

	[Fact]
	public void TheFastScrollPanelShowsInTheSoilOnceTheTutorialPopupIsGone()
	{
		using (var s = new Session())
		{
			const string page = "tap UIRoot/Camera/Tutorial/Popup/BG", alpha = "get UIRoot/Camera/FastScrollPanel UIPanel alpha";
			var o = Run(s, Flows.NewGame().Then("wait 3", alpha, page, "wait 1.5", page, "wait 1.5").Then(IntoSoil).Then(Mode, alpha));
			Assert.Equal(0f, Number(o[0]));
			Assert.Equal("\"Soil\"", o[1]);
			Assert.Equal(1f, Number(o[2]));
		}
	}
}
