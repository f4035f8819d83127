// The menus and pages of the running game: the research shop and the collection (world pages the camera warps to),
// the legacy shop, the swipe menu, and the overlays on the camera (message box, tutorial, options, rate reminder,
// the body page, revive, the item detail box), the result screen and the social panel.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildMenus()
	{
		BuildShop();
		BuildCollection();
		BuildOverlays();
		BuildResult();
	}

	// UIRoot/Shop: the research shop (NewShopController), a page to the right of the play field.
	static void BuildShop()
	{
		const string shop = "UIRoot/Shop";
		var newShop = Add<NewShopController>(shop);
		Obj(shop).transform.localPosition = new Vector3(2000, 0, 0);
		// Its main page: a tab per category, with the tab's new-item marker (ShopMainPage).
		Add<ShopMainPage>(shop + "/MainPage");
		var mainSync = Add<UITweenSync>(shop + "/MainPage");
		foreach (var (category, handler) in new[] { ("ProgPack", "OnFoodpackButtonPressed"), ("Crystal", "OnCrystalButtonPressed"),
			("Necklace", "OnNecklaceButtonPressed"), ("Costume", "OnOthersButtonPressed"), ("IAP", "OnIAPButtonPressed") })
		{
			Button(shop + "/MainPage/" + category, newShop, handler);
			Add<UI2DSprite>(shop + "/MainPage/" + category + "/NewItem/Root/Mark");
		}
		// Its sub-page: the list of a category (ShopScrollViewController) and the detail page (ShopDetailPage).
		const string list = shop + "/SubPage/ScrollView";
		var scroll = Add<ShopScrollViewController>(list);
		Add<UIPanel>(list);
		Add<UIGrid>(list + "/Grid");
		Add<UIScrollView>(list + "/Grid");
		Add<UIPanel>(list + "/TempDock");
		Add<UIGrid>(list + "/TempDock");
		scroll.tempDock = Obj(list + "/TempDock").transform;
		scroll.mainUICamera = Get<UICamera>("UIRoot/Camera");
		scroll.newHintTweenSync = Add<UITweenSync>(list);
		const string info = shop + "/DetailPage/UIShop_Info";
		Add<ShopDetailPage>(shop + "/DetailPage");
		foreach (var label in new[] { "Status/Name", "Status/Level", "Status/Description", "Status/Duration", "price/Label" }) Label(info + "/" + label);
		Add<UI2DSprite>(info + "/Status/Icon");
		Obj(info + "/price/UIShop_Info_Gem");
		foreach (var button in new[] { "ButtonUpgrade", "ButtonBuyable", "ButtonUsable", "ItemInCD", "ButtonDock/Center", "ButtonDock/Right", "ButtonDock/Left" })
			Obj(info + "/buttonGroup/" + button);
		Obj(info + "/locked");
		Obj(info).SetActive(false);
		Get<PressMenuController>("UIRoot/Camera/BottomMenu").shopMainPageTweenSync = mainSync;

		// The legacy shop (ShopController): its purchases' receivers under Function, the item grid and the food-pack list.
		const string legacy = "UIRoot/LegacyShop";
		Add<ShopController>(legacy);
		Obj(legacy).transform.localPosition = new Vector3(6000, 0, 0);
		Add<MaxGrowingSlot>(legacy + "/Function/SLOT_UP");
		Add<MaxLength>(legacy + "/Function/LENGTH_UP");
		Add<MatureNow>(legacy + "/Function/MATURE_NOW");
		Add<UIPanel>(legacy + "/ItemList");
		Add<ShopButtonController>(legacy + "/ItemList");
		Add<UIGrid>(legacy + "/ItemList/Grid");
		Add<UIPanel>(legacy + "/FoodPackList");
		Add<FoodPackButtonController>(legacy + "/FoodPackList")._grid = Add<UIGrid>(legacy + "/FoodPackList/Grid");
		Add<EnterShopButton>("UIRoot/Camera/HUD/EnterShopButton");
		Label("UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel");

		// The swipe menu (MenuController) and its page dots (MenuPageIndicator).
		var menu = Add<MenuController>("UIRoot/Menu");
		Add<UIPanel>("UIRoot/Menu");
		Add<UIDragObject>("UIRoot/Menu");
		Obj("UIRoot/Menu/Grid");
		menu.pageIndicator = Add<MenuPageIndicator>("UIRoot/Camera/PageIndicator");
		for (int i = 1; i <= 3; i++) Add<SpriteRenderer>("UIRoot/Camera/PageIndicator/Root/" + i);
	}

	// UIRoot/Collection: the gallery (CollectionController, CollectionButtonController), a page further right.
	static void BuildCollection()
	{
		const string page = "UIRoot/Collection";
		var collection = Add<CollectionController>(page);
		Obj(page).transform.localPosition = new Vector3(4000, 0, 0);
		Label(page + "/TitleLabel");
		Button(page + "/CloseButton", Get<PressMenuController>("UIRoot/Camera/BottomMenu"), "OnBribelixButtonClicked");
		collection.dragBG = Obj(page + "/DragBG");
		Add<BoxCollider>(page + "/DragBG").size = new Vector3(Screen.width, Screen.height, 0);
		const string buttons = page + "/Buttons";
		var cells = Add<CollectionButtonController>(buttons);
		Add<UIPanel>(buttons);
		Add<UITweenSync>(buttons);
		Tween<TweenPosition>(buttons).to = new Vector3(0, -2000, 0);
		var grid = Add<UIGrid>(buttons + "/Grid");
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.maxPerLine = 2;
		Add<UIScrollView>(buttons + "/Grid");
		cells.maxPageNumberLabel = Label(page + "/Page/Max");
		cells.currentPageNumberLabel = Label(page + "/Page/Current");
		Button(page + "/Page/Next", cells, "TurnNextPage");
		Button(page + "/Page/Last", cells, "TurnLastPage");
	}

	// Overlays on the camera: the message box, the tutorial, the options, the rate reminder, the body page, revive,
	// the legacy shop's detail box; and the social parts.
	static void BuildOverlays()
	{
		// MessageBox: the NORMAL and TWO_BUTTONS boxes, each sliding in (its reverse ends the box).
		const string box = "UIRoot/Camera/MessageBox";
		var messageBox = Add<MessageBox>(box);
		Add<UIPanel>(box);
		foreach (var (type, buttonNames) in new[] { ("NORMAL", new[] { "Button" }), ("TWO_BUTTONS", new[] { "OKButton", "NoButton" }) })
		{
			var slide = Tween<TweenPosition>(box + "/" + type);
			slide.from = new Vector3(0, -Screen.height, 0);
			slide.duration = 0.2f;
			slide.onFinished.Add(new EventDelegate(messageBox, "OnBoxReverseTweenFinished"));
			Label(box + "/" + type + "/Title");
			Label(box + "/" + type + "/Message");
			foreach (var name in buttonNames)
			{
				Add<BoxCollider>(box + "/" + type + "/" + name);
				Add<MessageBoxInput>(box + "/" + type + "/" + name);
			}
			Obj(box + "/" + type).SetActive(false);
		}

		// TutorialController: the popup (its tap pages on), the option hints and the click mask.
		const string tutorial = "UIRoot/Camera/Tutorial";
		var tutor = Add<TutorialController>(tutorial);
		DataLoader.FillTutorialController(tutor);
		tutor.popupBG = Blank("Tutorial_PopupBG", 500, 400);
		tutor.popupBGTextOnly = Blank("Tutorial_PopupBGTextOnly", 500, 200);
		tutor.popupPanel = Obj(tutorial + "/Popup");
		var popupTween = Add<UIPlayTween>(tutorial + "/Popup");
		for (int group = 0; group < 2; group++)
		{
			var grow = Tween<TweenScale>(tutorial + "/Popup");
			grow.from = new Vector3(0.1f, 0.1f, 1f);
			grow.duration = 0.2f;
			grow.tweenGroup = group;
		}
		Add<UI2DSprite>(tutorial + "/Popup/BG");
		Button(tutorial + "/Popup/BG", tutor, "OnPopupPressed");
		var dock = Tween<TweenPosition>(tutorial + "/Popup/ContentDock");
		dock.from = new Vector3(0, -60, 0);
		dock.tweenGroup = 2;
		tutor.popupPanel.SetActive(false);
		tutor.optionHint = Obj(tutorial + "/OptionHint");
		Tween<TweenPosition>(tutorial + "/OptionHint").from = new Vector3(0, -Screen.height, 0);
		var hintContent = Add<TutorialPopupContent>(tutorial + "/OptionHint");
		hintContent.text = Label(tutorial + "/OptionHint/Text");
		hintContent.sprite = Add<UI2DSprite>(tutorial + "/OptionHint/Sprite");
		tutor.optionHint.SetActive(false);
		tutor.clickMaskPanel = Obj(tutorial + "/ClickMask");
		Obj(tutorial + "/ClickMask/MaskDock");
		tutor.clickMaskPanel.SetActive(false);

		// OptionController: its first child is the panel; the options button on the HUD opens it.
		const string options = "UIRoot/Camera/Options";
		var option = Add<OptionController>(options);
		var panel = Tween<TweenPosition>(options + "/Root");
		panel.from = new Vector3(Screen.width, 0, 0);
		panel.duration = 0.2f;
		panel.onFinished.Add(new EventDelegate(option, "OnPanelTweenFinished"));
		option.normalSoundButton = Blank("Option_Sound", 80, 80);
		option.disabledSoundButton = Blank("Option_SoundOff", 80, 80);
		option.normalMusicButton = Blank("Option_Music", 80, 80);
		option.disabledMusicButton = Blank("Option_MusicOff", 80, 80);
		option.normalFacebookButton = Blank("Option_Facebook", 80, 80);
		option.disabledFacebookButton = Blank("Option_FacebookOff", 80, 80);
		option.soundButton = Add<UI2DSprite>(options + "/Root/Sound");
		option.soundButton.sprite2D = option.normalSoundButton;
		Button(options + "/Root/Sound", option, "OnSoundButtonClicked");
		option.musicButton = Add<UI2DSprite>(options + "/Root/Music");
		option.musicButton.sprite2D = option.normalMusicButton;
		Button(options + "/Root/Music", option, "OnMusicButtonClicked");
		option.facebookButton = Add<UI2DSprite>(options + "/Root/Facebook");
		option.facebookButton.sprite2D = option.normalFacebookButton;
		Button(options + "/Root/Facebook", option, "OnFacebookPage");
		Button(options + "/Root/Twitter", option, "OnTwitterPage");
		Button(options + "/Root/Hints", tutor, "ShowOptionHints");
		Button(options + "/Root/Close", option, "Hide");
		Obj(options + "/Root").SetActive(false);
		Button("UIRoot/Camera/HUD/OptionButton", option, "Show");

		// RateReminder: its panel slides in; the reverse slide's end hides it.
		var rate = Add<RateReminder>("UIRoot/Camera/RateReminder");
		rate._root = Obj("UIRoot/Camera/RateReminder/Root");
		var rateSlide = Tween<TweenPosition>(rate._root);
		rateSlide.from = new Vector3(0, -Screen.height, 0);
		rateSlide.duration = 0.2f;
		rateSlide.onFinished.Add(new EventDelegate(rate, "HideAfterTween"));
		Button("UIRoot/Camera/RateReminder/Root/OK", rate, "OnOKButtonClicked");
		Button("UIRoot/Camera/RateReminder/Root/No", rate, "OnNoButtonClicked");
		Button("UIRoot/Camera/RateReminder/Root/Background", rate, "OnBackgroundClicked");
		Label("UIRoot/Camera/RateReminder/Root/Message", "Enjoying your creature? Rate us!");
		rate._root.SetActive(false);

		// NewBodyPage: the discovery and detail page of a body.
		const string bodyPage = "UIRoot/Camera/NewBodyPage/NewBody";
		var newBodyPage = Add<NewBodyPage>("UIRoot/Camera/NewBodyPage");
		Add<UIPanel>(bodyPage).sortingOrder = 10;
		var bodySlide = Tween<TweenPosition>(bodyPage);
		bodySlide.from = new Vector3(0, -Screen.height, 0);
		// Longer than the camera's scroll to the new body, which the growth sequence starts as the page closes.
		bodySlide.duration = 0.5f;
		bodySlide.onFinished.Add(new EventDelegate(newBodyPage, "HideAfterTween"));
		for (int i = 1; i <= 5; i++) Add<UI2DSprite>(bodyPage + "/Rarity/" + i).sprite2D = Blank("Star", 30, 30);
		foreach (var label in new[] { "Price", "BodyDescription", "BodyName", "Depth" }) Label(bodyPage + "/" + label);
		Add<UI2DSprite>(bodyPage + "/BodyBG");
		Add<UI2DSprite>(bodyPage + "/Body/BodySprite");
		Add<AnimatedBodyController>(bodyPage + "/Body/BodySprite");
		Obj(bodyPage + "/Body/BodyRest");
		Button(bodyPage + "/CloseButton", null, null);
		Button(bodyPage + "/FacebookShare", newBodyPage, "ShareFacebook");
		Button(bodyPage + "/TwitterShare", newBodyPage, "ShareTwitter");
		Label(bodyPage + "/NewTag", "NEW");
		Label(bodyPage + "/NewTag2", "NEW");
		Obj(bodyPage).SetActive(false);

		// ReviveController: its popup under Root, the revive effect's animator.
		const string revive = "UIRoot/Camera/Revive";
		var reviver = Add<ReviveController>(revive);
		reviver._conditionLabel = Label(revive + "/Root/Condition");
		reviver.bribelixNameLabel = Label(revive + "/Root/Name");
		reviver.loseLengthLabel = Label(revive + "/Root/LoseLength");
		Button(revive + "/Root/Revive", reviver, "ConfirmRevive");
		Button(revive + "/Root/Cancel", reviver, "CancelRevive");
		Obj(revive + "/Root").SetActive(false);
		reviver.reviveSFX = Obj(revive + "/ReviveSFX");
		Add<Animator>(revive + "/ReviveSFX").AddState("Base Layer.Sfx_Revive");
		Get<Animator>(revive + "/ReviveSFX").enabled = false;

		// The legacy shop's detail box (ShopItemDetailBox).
		const string detail = "UIRoot/Camera/ShopItemDetailBox";
		var detailBox = Add<ShopItemDetailBox>(detail);
		Add<UIPanel>(detail + "/BG");
		Add<UI2DSprite>(detail + "/BG/Pic");
		Label(detail + "/BG/Price");
		Add<UI2DSprite>(detail + "/BG/Price/Currency");
		foreach (var label in new[] { "Duration", "Name", "Description" }) Label(detail + "/BG/" + label);
		Button(detail + "/BG/OK", detailBox, "OnOKButtonPressed");
		Button(detail + "/BG/Cancel", detailBox, "OnCancelButtonPressed");
		Obj(detail + "/BG").SetActive(false);

		// The social parts: the leaderboard's friends, a friend's card, the mailbox and the superball count.
		Add<FacebookLeaderBoardFriendUI>("UIRoot/FacebookFriends");
		Add<FacebookUserInfoDetailPanel>("UIRoot/Camera/FacebookUserInfo");
		Obj("UIRoot/Camera/FacebookUserInfo/BG").SetActive(false);
		var mail = Add<MailBoxController>("UIRoot/Camera/MailBox");
		mail.titleLabel = Label("UIRoot/Camera/MailBox/Pivot/Title");
		mail.messageCountLabel = Label("UIRoot/Camera/MailBox/Pivot/Count");
		mail.mailItemGrid = Add<UIGrid>("UIRoot/Camera/MailBox/Pivot/Content/Grid");
		mail.scrollView = Add<UIScrollView>("UIRoot/Camera/MailBox/Pivot/Content/Grid");
		mail.contentPivot = Obj("UIRoot/Camera/MailBox/Pivot/Content");
		mail.pivot = Obj("UIRoot/Camera/MailBox/Pivot");
		mail.pivot.SetActive(false);
	}

	// UIRoot/Result: the result screen of a cut (ResultScreenController), hidden until a cut: the dropping bodies, the
	// pot (Pot, with the length boosters), the popping bodies (PopupCutBody), and its camera.
	static void BuildResult()
	{
		const string result = "UIRoot/Result";
		var screen = Add<ResultScreenController>(result);
		Obj(result).transform.localPosition = new Vector3(-4000, 0, 0);
		screen.mainCameraObject = Obj("UIRoot/Camera");
		screen.moneyLabel = Label(result + "/BG/MoneyLabel");
		screen.recordLabel = Label(result + "/BG/RecordLabel");
		Obj(result + "/BG/WholeBodyRoot");
		Add<Camera>(result + "/Camera").enabled = false;
		Obj(result + "/Camera").SetActive(false);

		const string pot = result + "/BG/Pot";
		var thePot = Add<Pot>(pot);
		Tween<TweenPosition>(pot).to = new Vector3(0, 600, 0);
		Add<UIPanel>(pot + "/ScorePanel");
		Label(pot + "/ScorePanel/LengthLabel/Number", "0");
		Add<BiDirectionAnimationNumber>(pot + "/ScorePanel/LengthLabel/Number");
		Tween<TweenScale>(pot + "/ScorePanel/LengthLabel/Number");
		Label(pot + "/ScorePanel/Money/Number", "0");
		Obj(pot + "/ScorePanel/LengthLabel/NewRecord").SetActive(false);
		Obj(pot + "/ScorePanel/Money/NewRecord").SetActive(false);
		Obj(pot + "/ScorePanel/NewBody/NewBody").SetActive(false);
		Add<UIPanel>(pot + "/CollectionPanel");
		Add<CollectionPanel>(pot + "/CollectionPanel");
		Label(pot + "/CollectionPanel/Title");
		Label(pot + "/CollectionPanel/Current");
		Add<UIPanel>(pot + "/SocialPanel");
		var social = Add<SocialPanel>(pot + "/SocialPanel");
		social.loginButton = Obj(pot + "/SocialPanel/Login");
		Add<UI2DSprite>(pot + "/SocialPanel/Login/Sprite");
		social.loginButtonNormalSprite = Blank("Social_Login", 200, 80);
		social.loginButtonConnectingSprite = Blank("Social_Connecting", 200, 80);
		social.friendUI = Obj(pot + "/SocialPanel/Friends");
		social.functionsUI = Obj(pot + "/SocialPanel/Functions");
		screen._socialPanel = social;
		Add<Animator>(pot + "/Bg_Cauldron/RootAnimator").AddState("Base Layer.Idle");
		CoinRewardPanel(pot + "/MoneyRewardPanel", Obj(result + "/BG/MoneyLabel"));
		thePot.mask = Get<FrontMostMask>("UIRoot/Camera/FrontMostMask");
		var boosters = Add<LengthBoosterController>(pot + "/LengthBooster");
		thePot.lengthBoosterController = boosters;
		boosters.mask = Obj(pot + "/LengthBooster/Mask");
		boosters.lockText = Label(pot + "/LengthBooster/Mask/LockText");
		boosters.boosterButtonList = new List<GameObject>();

		const string popup = result + "/BG/PopupBody";
		Add<PopupCutBody>(popup);
		Add<UIPlayTween>(popup + "/BodyDock");
		Obj(popup + "/FadeOutBodyDock");
		Obj(popup + "/SfxDiscover").SetActive(false);
		Add<ResultScreenBackButton>(result + "/BG/BackButton");
		Obj(result + "/BG").SetActive(false);

		// The superball count (SuperballController) on the HUD.
		var superball = Add<SuperballController>("UIRoot/Camera/HUD/Superball");
		superball.superballCountLabel = Label("UIRoot/Camera/HUD/Superball/Count");
		superball.connectSocialPanel = social;
	}
}
