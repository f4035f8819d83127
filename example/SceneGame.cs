// The running game's part of the scene: the managers, then the NGUI root with the control camera and its play field,
// the creature (head, body, cutter, food), the ground, and the HUD. Menus and pages are in SceneMenus.cs.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class SceneBuilder
{
	// Where the earth begins below the play field (the camera's Soil mode scrolls there), in the root's units.
	const float GroundTopY = -600f;

	static void BuildGame()
	{
		BuildManagers();
		BuildCamera();
		BuildCreature();
		BuildGround();
		BuildHud();
		BuildMenus();
	}

	// The singletons without a picture; MoldController and PressMenuController (BuildHud) wake before GameDataCenter.
	static void BuildManagers()
	{
		Add<MoldController>("MoldController");
		Add<PauseManager>("PauseManager");
		Add<BribelixUtilInstance>("BribelixUtilInstance");
		Add<DebugLabel>("DebugLabel");
		Label("DebugLabel/Label");
		Add<InputController>("InputController");
		Add<FeedSpawnController>("FeedSpawnController");
		Add<FoodFunctionController>("FoodFunctionController");
		Add<ItemEffectManager>("ItemEffectManager");
		Add<IAPManager>("IAPManager");
		Add<ADController>("ADController");
		Add<NotificationManager>("NotificationManager");
		Add<TitleManager>("TitleManager");
		Add<ComboBonusManager>("ComboBonusManager");
		DataLoader.FillLengthBooster(Add<LengthBoosterDataCenter>("LengthBoosterDataCenter"));
		Add<ParseManager>("ParseManager");
		Add<ServerMessageManager>("ServerMessageManager");
		Add<GameCenter>("GameCenter");
		var leaderboard = Add<LeaderboardSync>("LeaderboardSync");
		Add<FacebookSync>("LeaderboardSync/FacebookSync");
		leaderboard.webserviceSync = Obj("LeaderboardSync/FacebookSync");
	}

	// UIRoot/Camera: the NGUI camera that the play field drags (UIDraggableCamera), with the play field's touch collider.
	static void BuildCamera()
	{
		Add<UIRoot>("UIRoot").activeHeight = Screen.height;
		var camera = Add<Camera>("UIRoot/Camera");
		Add<UICamera>("UIRoot/Camera");
		Add<UIDraggableCamera>("UIRoot/Camera");
		Add<CameraStopDetector>("UIRoot/Camera");
		Add<SpringPosition>("UIRoot/Camera").enabled = false;

		// The play field: a screen-sized collider that carries the touch (TouchDetect), the camera modes (CameraMover,
		// CameraSnap) and the drag of the camera (UIDragCamera).
		const string field = "UIRoot/Camera/PlayField";
		Add<BoxCollider>(field).size = new Vector3(Screen.width, Screen.height, 0);
		var touch = Add<TouchDetect>(field);
		touch.ControlCamera = camera;
		touch.IdleHint = Obj(field + "/IdleHint");
		touch.canPress = touch.canSwipe = touch.canDrag = true;
		touch.dragDirection = TouchDetect.EDragDirection.VERTICAL_LARGER_THERSHOLD;
		Label(field + "/IdleHint/Label");
		Add<UIDragCamera>(field).draggableCamera = Get<UIDraggableCamera>("UIRoot/Camera");
		var mover = Add<CameraMover>(field);
		Add<CameraSnap>(field);
		Add<CameraDraggingDynamicMomentum>(field);
		Get<InputController>("InputController").touchController = touch;

		// The earth top that Soil mode scrolls to (in the camera's space: the root's).
		Obj("UIRoot/GroundTop").transform.localPosition = new Vector3(0, GroundTopY, 0);
		mover.cameraGroundTop = Obj("UIRoot/GroundTop").transform;
		mover.FrontMostMaskObj = Add<FrontMostMask>("UIRoot/Camera/FrontMostMask");
		Add<UI2DSprite>("UIRoot/Camera/FrontMostMask/Mask");
		Add<UIPanel>("UIRoot/Camera/SoilModeMask");
		mover.soilModeMask = Add<SoilModeMask>("UIRoot/Camera/SoilModeMask");
		Add<FastScrollPanel>("UIRoot/Camera/FastScrollPanel");
	}

	// UIRoot/Bribelix: the creature. HeadParts (HeadController and its animated parts), BodyParts (BodyController),
	// the cutter, the food's flight band and pool, and the item dock.
	static void BuildCreature()
	{
		var act = Add<BribelixActController>("UIRoot/Bribelix");

		const string head = "UIRoot/Bribelix/HeadParts";
		act.Head = Add<HeadController>(head);
		const string animatorPath = head + "/RootScale/RootAnimator";
		HeadAnimator(Add<Animator>(animatorPath));
		Add<HeadAnimationTriggers>(animatorPath);
		Add<MouthRatioAnimator>(animatorPath).enabled = false;
		const string parts = animatorPath + "/RootPosition/RootScale";
		Add<SpriteRenderer>(parts + "/BribelixHeadFace").sprite = Blank("BribelixHeadFace", 200, 120);
		Obj(parts + "/BribelixHeadFace").transform.localPosition = new Vector3(0, 60, 0);
		var mouth = parts + "/BribelixHeadMouth/BribelixHeadMouth_Main";
		Add<SpriteRenderer>(mouth).sprite = Blank("BribelixHeadMouth_Main", 160, 100);
		var mouthTrigger = Add<BoxCollider>(mouth);
		mouthTrigger.isTrigger = true;
		mouthTrigger.size = new Vector3(160, 100, 0);
		Add<Rigidbody>(mouth).isKinematic = true;
		Add<HeadCollision>(mouth);
		Add<SpriteRenderer>(parts + "/AnchorLips_Down").sprite = Blank("AnchorLips_Down", 200, 40);
		Obj(parts + "/AnchorLips_Down").transform.localPosition = new Vector3(0, -40, 0);
		Add<SpriteRenderer>(parts + "/BribelixHeadMiddle/BribelixHeadMiddle_Img").sprite = Blank("BribelixHeadMiddle_Img", 200, 100);
		Add<ParticleSystem>(head + "/Sfx_BombEffect");
		// The head's touch and its hit box (food that meets the closed mouth bounces off).
		Add<BoxCollider>(head + "/EatCollider").size = new Vector3(300, 300, 0);
		Add<EatCollider>(head + "/EatCollider");
		var hit = Add<BoxCollider>(head + "/FoodHitCollider");
		hit.isTrigger = true;
		hit.size = new Vector3(200, 90, 0);
		Obj(head + "/FoodHitCollider").transform.localPosition = new Vector3(0, 15, 0);
		Add<FoodHitCollider>(head + "/FoodHitCollider").isEnabledDuringOpeningMouth = false;
		var bombText = act.Head.bombFlyingText = Label(head + "/BombText");
		Tween<TweenPosition>(bombText.gameObject).onFinished.Add(new EventDelegate(act.Head, "OnBombTextFinished"));
		Obj(head + "/BombText").SetActive(false);

		// The hints over the head (HeadHint: a child per hint type), the head's effects and its hat and glasses.
		var hint = Add<HeadHint>(head + "/Hint");
		Obj(head + "/Hint/CAP");
		Label(head + "/Hint/DIALOGUE/Text");
		Tween<TweenPosition>(head + "/Hint/DIALOGUE");
		Tween<TweenScale>(head + "/Hint/DIALOGUE");
		Obj(head + "/Hint/NEED_NEW_FOOD");
		Add<BribelixHeadSFX>(head + "/SFX");
		Add<IceSFX>(head + "/SFX/ICE");
		Add<ParticleSystem>(head + "/SFX/ICE/Sfx_IceEffect");
		Add<SpriteRenderer>(head + "/SFX/ICE/Ice_Feet").sprite = Blank("Ice_Feet", 200, 40);
		var equip = Add<BribelixEquip>(head + "/Equip");
		equip.hatDock = Obj(head + "/Equip/HatDock");
		equip.glassDock = Obj(head + "/Equip/GlassDock");

		// The body: segments under Body, the cut ones fly off under BodyToBeRemoved, the tail follows the last segment.
		const string bodyPath = "UIRoot/Bribelix/BodyParts";
		var body = act.Body = Add<BodyController>(bodyPath);
		body.CDBodySprite = Blank("CDBody", 100, 100);
		body.normalTailSprite = Blank("BribelixHeadTail", 100, 30);
		body.capTailSprite = Blank("BribelixHeadTail_Cap", 100, 30);
		Obj(bodyPath + "/Body");
		var flyOff = Tween<TweenPosition>(bodyPath + "/BodyToBeRemoved");
		flyOff.to = new Vector3(0, 2000, 0);
		Add<SpriteRenderer>(bodyPath + "/Tail/BribelixHeadTail").sprite = body.normalTailSprite;
		Obj(bodyPath + "/Tail/BribelixHeadTail").transform.localPosition = new Vector3(0, -15, 0);
		Obj(bodyPath + "/Tail/BribelixHeadTail/Hint").SetActive(false);
		Obj(bodyPath).transform.localPosition = new Vector3(0, -100, 0);

		act.Cutter = Add<CutController>("UIRoot/Bribelix/Cutter");
		act.Cutter.uiCamera = Get<Camera>("UIRoot/Camera");

		// Food crosses the band between FlyBound's markers, from the mouth's height up: the lower half of the band meets
		// the head (the open mouth's trigger, 50 high at y 30, eats; the closed mouth's hit box bounces), the upper half
		// flies over it.
		Add<FeedController>("UIRoot/Bribelix/Feed");
		Obj("UIRoot/Bribelix/Feed/FlyBound/MinY").transform.localPosition = new Vector3(0, -10, 0);
		Obj("UIRoot/Bribelix/Feed/FlyBound/MaxY").transform.localPosition = new Vector3(0, 150, 0);
		Obj("UIRoot/Bribelix/Feed/FlyBound/MinX").transform.localPosition = new Vector3(-Screen.width / 2 - 100, 0, 0);
		Obj("UIRoot/Bribelix/Feed/FlyBound/MaxX").transform.localPosition = new Vector3(Screen.width / 2 + 100, 0, 0);
		Add<FoodPoolController>("UIRoot/Bribelix/FoodPool");

		// The dock of the research shop's items, a child per category (ItemDockController).
		Add<ItemDockController>("UIRoot/Bribelix/ItemDock");
		foreach (var category in new[] { "FoodPack", "Crystal", "Necklace", "Other", "Costume", "ProgPack" }) Obj("UIRoot/Bribelix/ItemDock/" + category);
	}

	// The head's controller: the growing states that HeadController waits for, and the explosion.
	static void HeadAnimator(Animator a)
	{
		a.AddState("Base Layer.Anim_Bribelix_Idle");
		a.AddState("Base Layer.Anim_Bribelix_Growing", 1.5f, "Base Layer.Anim_Bribelix_Idle");
		a.AddState("Base Layer.Anim_Bribelix_GrowingNormal", 1f, "Base Layer.Anim_Bribelix_Idle");
		a.AddState("Base Layer.Anim_Bribelix_Explosion");
		a.AddTransition(null, "growing", true, "Base Layer.Anim_Bribelix_Growing");
		a.AddTransition(null, "growingNormal", true, "Base Layer.Anim_Bribelix_GrowingNormal");
		a.AddTransition(null, "explosion", true, "Base Layer.Anim_Bribelix_Explosion");
		a.AddTransition("Base Layer.Anim_Bribelix_Explosion", "normal", true, "Base Layer.Anim_Bribelix_Idle");
	}

	// UIRoot/Ground: the soil column (GroundController lays the pieces), its camera bound, the stone, the record line
	// and the cap hint under the ground.
	static void BuildGround()
	{
		var ground = Add<GroundController>("UIRoot/Ground");
		Obj("UIRoot/Ground").transform.localPosition = new Vector3(0, GroundTopY, 0);
		ground.CameraBound = Add<UIWidget>("UIRoot/Ground/CameraBound");
		// The bound reaches from the top of the screen (at the camera's rest) to below the last soil piece (two 50-unit
		// pieces a level row): CameraMover.ScrollToBottom lines the screen's bottom up with its bottom.
		int rows = JArray.Parse(DataLoader.ReadSheet("LevelData")).Count;
		ground.CameraBound.height = Screen.height / 2 - (int)GroundTopY + rows * 2 * 50;
		ground.fbFakeIcon = new System.Collections.Generic.List<Sprite>();
		Add<SpriteRenderer>("UIRoot/Ground/SoilCap");
		Add<BestIndicatorController>("UIRoot/Ground/BestIndicator");
		Add<BoxCollider>("UIRoot/Ground/UndergroundCapHint");
		Add<UndergroundCapHint>("UIRoot/Ground/UndergroundCapHint");
		Get<HeadHint>("UIRoot/Bribelix/HeadParts/Hint").UndergroundCapHint = Obj("UIRoot/Ground/UndergroundCapHint");
		Obj("UIRoot/Ground/UndergroundCapHint").SetActive(false);
	}

	// On the camera (fixed on screen): the HUD (HudController and its parts), the score panel with the grow bar and
	// the money, the status line, and the bottom menu.
	static void BuildHud()
	{
		const string hud = "UIRoot/Camera/HUD";
		Add<HudController>(hud);
		Add<EatenHudController>(hud + "/FoodEatenPanel");
		Add<UIPanel>(hud + "/MaskPanel");
		Add<Mask>(hud + "/MaskPanel");
		Add<UI2DSprite>(hud + "/MaskPanel/Black");
		Add<BoxCollider>(hud + "/MaskPanel/Black").size = new Vector3(Screen.width, Screen.height, 0);
		Add<MaskInput>(hud + "/MaskPanel/Black");
		Obj(hud + "/MaskPanel/Black").SetActive(false);
		Add<EatGauge>(hud + "/EatGauge");
		Add<UI2DSprite>(hud + "/EatGauge/Gauge");

		// The stomach slots and the growing countdowns (BodyCDStatus, GrowUpCD).
		var slots = Add<BodyCDStatus>(hud + "/StomachSlots");
		Add<UIGrid>(hud + "/StomachSlots");
		slots.hudSlotLabel = Label(hud + "/SlotLabel");
		slots.hudCDClock = Obj(hud + "/Clock");
		Tween<TweenPosition>(hud + "/Clock");
		slots.shortestCDOnClock = Label(hud + "/Clock/Label");
		Add<GrowUpCD>(hud + "/GrowUpCD");

		// The status line (WarningController): shown, as the scene set it.
		var warning = Add<WarningController>(hud + "/Warning");
		warning.isEnabled = true;
		Label(hud + "/Warning/Label");
		Tween<TweenAlpha>(hud + "/Warning/Label").from = 1f;
		Get<TweenAlpha>(hud + "/Warning/Label").to = 0f;
		Get<TweenAlpha>(hud + "/Warning/Label").delay = 2f;
		Add<UI2DSprite>(hud + "/Warning/Icons/Slot");
		Add<UI2DSprite>(hud + "/Warning/Icons/Length");

		// The grow bar (HudController finds it beside the HUD).
		Add<gaugeUI>("UIRoot/Camera/ScorePanel/GrowBarPanel");
		Add<UI2DSprite>("UIRoot/Camera/ScorePanel/GrowBarPanel/Gauge").fillAmount = 0f;

		// The money and the length (TotalBodyScore; the length label pops through LengthLabelLevelUpTween).
		const string score = "UIRoot/Camera/TotalBodyScore";
		var total = Add<TotalBodyScore>(score);
		var up = Tween<TweenPosition>(score);
		up.to = new Vector3(0, 300, 0);
		up.duration = 0.3f;
		var coin = Label(score + "/coinScoreLabel");
		Label(score + "/gemScoreLabel");
		Obj(score + "/SocialButtonpanel");
		Tween<TweenPosition>(score + "/LengthPanel").from = new Vector3(0, 30, 0);
		var dish = Add<LengthLabelLevelUpTween>(score + "/LengthPanel/Dish");
		var lengthPop = Add<UIPlayTween>(score + "/LengthPanel/Dish");
		lengthPop.tweenTarget = Obj(score + "/LengthPanel/Dish/Label");
		lengthPop.onFinished.Add(new EventDelegate(dish, "OnTweenFinish"));
		Label(score + "/LengthPanel/Dish/Label", "1");
		var pop = Tween<TweenScale>(score + "/LengthPanel/Dish/Label");
		pop.from = new Vector3(1.5f, 1.5f, 1f);
		pop.duration = 0.3f;
		total.crystalGainAnimationPanel = CoinRewardPanel(score + "/CoinReward", coin.gameObject);

		// The bottom menu (PressMenuController): the play field, the research shop and the collection.
		const string menu = "UIRoot/Camera/BottomMenu";
		var press = Add<PressMenuController>(menu);
		var hide = Tween<TweenPosition>(menu);
		hide.from = new Vector3(0, -Screen.height / 2 + 60, 0);
		hide.to = new Vector3(0, -Screen.height / 2 - 200, 0);
		hide.duration = 0.3f;
		Button(hud + "/LeaderboardButton", Get<GameCenter>("GameCenter"), "SetLeaderboard");
		Button(menu + "/UIGeneralMain_Bribelix", press, "OnBribelixButtonClicked");
		Button(menu + "/UIGeneralMain_Research", press, "OnResearchButtonClicked");
		Button(menu + "/UIGeneralMain_Collection", press, "OnCollectionButtonClicked");
		var itemHint = Add<NewItemHint>(menu + "/UIGeneralMain_Research/NewItemHint");
		itemHint.categoryNameList = new System.Collections.Generic.List<string> { "ProgPack", "Crystal", "Necklace", "Costume" };
		itemHint.BGSprite = Add<UI2DSprite>(menu + "/UIGeneralMain_Research/NewItemHint/BG");
		itemHint.NumberLabel = Label(menu + "/UIGeneralMain_Research/NewItemHint/Number");
		var collectionHint = Add<NewCollectionHint>(menu + "/UIGeneralMain_Collection/NewCollectionHint");
		collectionHint.BGSprite = Add<UI2DSprite>(menu + "/UIGeneralMain_Collection/NewCollectionHint/BG");
		collectionHint.NumberLabel = Label(menu + "/UIGeneralMain_Collection/NewCollectionHint/Number");
		collectionHint.tweenScale = Tween<TweenScale>(menu + "/UIGeneralMain_Collection/NewCollectionHint/Number");
		Obj(menu).transform.localPosition = new Vector3(0, -Screen.height / 2 + 60, 0);
	}

	// A coin shower (MoneyRewardPanel): a pool of coins in a box that fly to the money label.
	static MoneyRewardPanel CoinRewardPanel(string path, GameObject moneyHud)
	{
		var panel = Add<MoneyRewardPanel>(path);
		panel.MoneyHud = moneyHud;
		Add<BoxCollider>(path + "/Pool").size = new Vector3(200, 100, 0);
		Add<UI2DSprite>(path + "/Pool/1");
		panel.flyingNumber = Label(path + "/FlyingNumber");
		Tween<TweenPosition>(path + "/FlyingNumber");
		Obj(path + "/FlyingNumber").SetActive(false);
		return panel;
	}
}
