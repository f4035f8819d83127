// The title screen's part of the scene: the data hub, localization, save, sound, analytics and the opening.
using UnityEngine;

public static partial class SceneBuilder
{
	// The data hub: last of the roots to wake, since BribelixDataCenter's Awake starts a new game through
	// MoldController and PressMenuController, which must be awake before it.
	static void BuildData()
	{
		var data = Obj("GameDataCenter");
		Add<GameDataCenter>("GameDataCenter");
		foreach (var child in new[] { "FoodData", "BodyData", "FoodPackData", "BribelixData", "ShopData", "EnvironmentData", "SoilData",
			"TreasureData", "MoldData", "NewShopData", "ItemData", "TitleData", "FoodPackProgressionData", "FoodPackPatternData", "TutorialData" })
			Obj("GameDataCenter/" + child);
		Add<FeedDataCenter>("GameDataCenter/FoodData");
		Add<BodyDataCenter>("GameDataCenter/BodyData");
		Add<FeedPackDataCenter>("GameDataCenter/FoodPackData");
		Add<BribelixDataCenter>("GameDataCenter/BribelixData");
		Add<ShopDataCenter>("GameDataCenter/ShopData");
		Add<EnvironmentDataCenter>("GameDataCenter/EnvironmentData");
		Add<SoilDataCenter>("GameDataCenter/SoilData");
		Add<TreasureDataCenter>("GameDataCenter/TreasureData");
		Add<MoldDataCenter>("GameDataCenter/MoldData");
		Add<NewShopDataCenter>("GameDataCenter/NewShopData");
		Add<ItemDataCenter>("GameDataCenter/ItemData");
		Add<TitleDataCenter>("GameDataCenter/TitleData");
		Add<FoodPackProgressionDataCenter>("GameDataCenter/FoodPackProgressionData");
		Add<FoodpackPatternDataCenter>("GameDataCenter/FoodPackPatternData");
		Add<TutorialDataCenter>("GameDataCenter/TutorialData");
		DataLoader.Fill(data);
	}

	static void BuildTitle()
	{
		DataLoader.FillLocalization(Add<LocalizationManager>("LocalizationManager"));
		Add<SaveDataCenter>("SaveDataCenter").isAutoLoading = false;
		Add<FlurryController>("FlurryController");

		var audio = Add<AudioManager>("AudioManager");
		Add<AudioSource>("AudioManager");
		foreach (var channel in new[] { "Surface", "Soil", "0", "1", "2", "3", "4", "5", "6", "7" }) Add<AudioSource>("AudioManager/" + channel);

		// The title and the paged opening.
		var opening = Add<OpeningController>("Opening");
		Add<BoxCollider>("Opening").size = new Vector3(10000, 10000, 1);
		opening.titleCamera = Obj("Opening/TitleCamera");
		Add<UICamera>("Opening/TitleCamera");
		opening.titlePage = Obj("Opening/TitleCamera/TitlePage");
		opening.lengthLabel = Label("Opening/TitleCamera/TitlePage/LengthLabel");
		opening.startGamePanel = Obj("Opening/TitleCamera/TitlePage/StartGamePanel");
		Button("Opening/TitleCamera/TitlePage/StartGamePanel/StartButton", opening, "StartGame");
		Button("Opening/TitleCamera/TitlePage/StartGamePanel/LoadButton", opening, "Load");
		opening.titleObj = Obj("Opening/Title");
		var titleAnimator = Add<Animator>("Opening/Title/Bribelix");
		titleAnimator.AddState("Base Layer.Title", 0f);
		titleAnimator.AddState("Base Layer.AfterOpening", 0f);
		titleAnimator.AddTransition(null, "afterOpenning", null, "Base Layer.AfterOpening");
		opening.openingObj = Obj("Opening/Opening");
		// Pages 0..2 turn on a tap (their own collider); the last one is the intro animation, whose end
		// (an animation event) brings the title back for the naming panel.
		for (int i = 0; i < 4; i++) Add<UI2DSprite>("Opening/Opening/Sprite/" + i).sprite2D = Resources.Load<Sprite>("Opening/Page" + i);
		for (int i = 0; i < 3; i++) Button("Opening/Opening/Sprite/" + i, opening, "TurnPage");
		Add<OpeningAnimationEndTrigger>("Opening/Opening/Sprite/3");
		Add<Animator>("Opening/Opening/Sprite/3").AddState("Base Layer.Intro", 2f, null, "TriggerAnimationEnd");
		opening.skipText = Obj("Opening/Opening/SkipText");
		Label("Opening/Opening/SkipText", "");
		Add<LocalizedText>("Opening/Opening/SkipText").TextID = "Opening_Skip";
		opening.skipButton = Obj("Opening/Opening/SkipButton");
		Button("Opening/Opening/SkipButton", opening, "BackFromAnimation");
		Inactive("Opening/Opening/SkipText");
		Inactive("Opening/Opening/SkipButton");
		Inactive("Opening/Opening");
		opening.namingPanel = Obj("Opening/NamingPanel");
		var namingTween = Add<TweenPosition>("Opening/NamingPanel");
		namingTween.from = new Vector3(0, -800, 0);
		namingTween.to = Vector3.zero;
		namingTween.duration = 0.3f;
		namingTween.enabled = false;
		namingTween.onFinished.Add(new EventDelegate(opening, "OnNamingPanelTweenFinished"));
		opening.namingField = Add<UIInput>("Opening/NamingPanel/Input");
		opening.namingField.label = Label("Opening/NamingPanel/Input/Label");
		Button("Opening/NamingPanel/OK", opening, "SendNaming");
		Inactive("Opening/NamingPanel");
		opening.whiteMask = Add<SpriteRenderer>("Opening/WhiteMask");

		// The "our games" pages that the title's buttons close first.
		// (Its uiCamera, the main UI camera, is linked in ScenePlatform.cs.)
		var ourGames = Add<OurGamesController>("OurGames");
		ourGames.maskObject = Obj("OurGames/Mask");
		Obj("OurGames/root");
		ourGames.inTarget = Obj("OurGames/InTarget").transform;
		ourGames.rightOutTarget = Obj("OurGames/RightOutTarget").transform;
		ourGames.leftOutTarget = Obj("OurGames/LeftOutTarget").transform;
	}
}
