// The platform parts of the scene: the screenshot page and its share buttons, the result screen's share buttons, Twitter,
// Mixpanel, the push installation, the "our games" pages (their button on the title and the page prefab) and the button of
// the older Facebook leaderboard sync.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildPlatform()
	{
		// Twitter's share (Twitter hands on to TwitterShareAndroid on the same object).
		var twitter = Add<Twitter>("Twitter");
		Add<TwitterShareAndroid>("Twitter");

		// The screenshot button on the HUD opens the screenshot page (ScreenShotController): the frame with the creature's
		// name shows while the play field's camera is captured, then the page (its root) with the preview and the share buttons.
		const string shot = "UIRoot/Camera/ScreenShot";
		var screenShot = Add<ScreenShotController>(shot);
		screenShot.targetCamera = screenShot.mainScreenCamera = Get<Camera>("UIRoot/Camera");
		screenShot.root = Obj(shot + "/Root");
		screenShot.preview = Add<UITexture>(shot + "/Root/Preview");
		Button(shot + "/Root/Facebook", screenShot, "ShareFacebook");
		Button(shot + "/Root/Twitter", screenShot, "ShareTwitter");
		Button(shot + "/Root/Twitter", twitter, "Share");
		Button(shot + "/Root/Close", screenShot, "Hide");
		screenShot.frame = Obj(shot + "/Frame");
		screenShot.nameLabel = Label(shot + "/Frame/Name");
		Button("UIRoot/Camera/HUD/ScreenShotButton", screenShot, "Show");
		screenShot.objToBeDisabledWhileCapturing = new List<GameObject> { Obj("UIRoot/Camera/HUD/ScreenShotButton") };
		screenShot.root.SetActive(false);
		screenShot.frame.SetActive(false);

		// The result screen's share buttons.
		var result = Get<ResultScreenController>("UIRoot/Result");
		Button("UIRoot/Result/BG/Pot/ScorePanel/ShareFacebook", result, "ShareFacebook");
		Button("UIRoot/Result/BG/Pot/ScorePanel/ShareTwitter", result, "ShareTwitter");
		Button("UIRoot/Result/BG/Pot/ScorePanel/ShareTwitter", twitter, "Share");

		Add<MixpanelController>("MixpanelController");
		Add<PushBehaviorScript>("ParseManager");

		// "Our games": the title's button shows the pages, built from the prefab, one a record: the picture (its tap opens
		// the record's link; UrlImageLoader loads it), the title, and the back, next and close buttons.
		// The main UI camera goes off while the pages show; the title's buttons stay, and close the pages first.
		var ourGames = Get<OurGamesController>("OurGames");
		ourGames.uiCamera = Get<UICamera>("UIRoot/Camera");
		Button("Opening/TitleCamera/TitlePage/OurGamesButton", ourGames, "Show");
		Button("OurGames/Mask", ourGames, "Mask");
		Prefab("Prefabs/OurGamesElement", p =>
		{
			var element = p.AddComponent<OurGamesElement>();
			p.AddComponent<UrlImageLoader>();
			p.AddComponent<UITexture>();
			Button(p, element, "Pic");
			element.titleText = Add<TextMesh>(p, "Title");
			element.previousPageButton = Obj(p, "Back");
			Button(element.previousPageButton, element, "Back");
			element.nextPageButton = Obj(p, "Next");
			Button(element.nextPageButton, element, "Next");
			Button(Obj(p, "Close"), element, "OnClose");
		});
		Obj("OurGames/RightOutTarget").transform.localPosition = new Vector3(800, 0, 0);
		Obj("OurGames/LeftOutTarget").transform.localPosition = new Vector3(-800, 0, 0);

		// The older Facebook leaderboard sync (FacebookLeaderBoard) beside FacebookSync, which it asks for the friends' board;
		// its button on the HUD.
		var oldSync = Add<FacebookLeaderBoard>("LeaderboardSync/FacebookSync");
		Button("UIRoot/Camera/HUD/FacebookSyncButton", oldSync, "SyncLeaderboard");
	}
}
