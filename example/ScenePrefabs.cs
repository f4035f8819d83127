// The prefabs that the running game loads with Resources.Load: the body segment and the animated body sets, the soil
// piece, the cut effects, the GUI list buttons and the tutorial popup, each with the children its scripts find.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class SceneBuilder
{
	// A blank sprite of that size in scene units (one unit a pixel, as the game's sprites are laid out).
	static Sprite Blank(string name, int width, int height)
	{
		return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 1f);
	}

	// Body states (AnimatedBodyController's names): each bool parameter enters its state; the one-shot states end in
	// Birth, which they do not start from, so that a parameter left set does not replay them.
	const string BodyNormal = "Base Layer.Body_00_Empty_Normal", BodyBirth = "Base Layer.Body_00_Empty_Birth",
		BodyGrowing = "Base Layer.Body_00_Empty_Growing_", BodyStretch = "Base Layer.Body_stretch",
		BodyDiscover = "Base Layer.Body_00_Empty_Discover", BodyDiscoverBad = "Base Layer.Body_00_Empty_DiscoverBad",
		BodyUnderground = "Base Layer.Anim_Body_Underground";

	static void BodyAnimator(Animator a)
	{
		a.AddState(BodyNormal);
		a.AddState(BodyBirth);
		for (int i = 1; i <= 3; i++) a.AddState(BodyGrowing + i);
		a.AddState(BodyUnderground);
		a.AddState(BodyStretch, 0.5f, BodyBirth);
		a.AddState(BodyDiscover, 1f, BodyBirth);
		a.AddState(BodyDiscoverBad, 1f, BodyBirth);
		var rest = new[] { BodyNormal, BodyBirth, BodyUnderground };
		foreach (var from in new[] { BodyNormal, BodyBirth, BodyUnderground, BodyGrowing + 1, BodyGrowing + 2 }) a.AddTransition(from, "growing3", true, BodyGrowing + 3);
		foreach (var from in new[] { BodyNormal, BodyBirth, BodyUnderground, BodyGrowing + 1 }) a.AddTransition(from, "growing2", true, BodyGrowing + 2);
		foreach (var from in rest) a.AddTransition(from, "growing1", true, BodyGrowing + 1);
		a.AddTransition(null, "underground", true, BodyUnderground);
		a.AddTransition(null, "normal", true, BodyNormal);
		foreach (var (param, state) in new[] { ("stretch", BodyStretch), ("discover", BodyDiscover), ("discover_bad", BodyDiscoverBad) })
			foreach (var from in new[] { BodyNormal, BodyUnderground, BodyGrowing + 1, BodyGrowing + 2, BodyGrowing + 3 })
				a.AddTransition(from, param, true, state);
	}

	static void BuildPrefabs()
	{
		// The animated body of each body row (AnimatedBodyController.Set): RootAnimator/RootScale/Body, Tail, Head.
		// Registered before the body data converts, so that no row takes a static image.
		var bodyImages = new HashSet<string>();
		foreach (var row in JArray.Parse(DataLoader.ReadSheet("BodyData"))) bodyImages.Add((string)row["img"]);
		foreach (var img in bodyImages)
			Prefab(AnimatedBodyController.PREFAB_PATH + img, p =>
			{
				BodyAnimator(Add<Animator>(p, "RootAnimator"));
				Add<SpriteRenderer>(p, "RootAnimator/RootScale/Body").sprite = Blank(img, 100, 100);
				Add<SpriteRenderer>(p, "RootAnimator/RootScale/Tail").sprite = Blank(img + "_Tail", 100, 30);
				Add<SpriteRenderer>(p, "RootAnimator/RootScale/Head").sprite = Blank(img + "_Head", 100, 30);
				Obj(p, "RootAnimator/RootScale/Tail").SetActive(false);
				Obj(p, "RootAnimator/RootScale/Head").SetActive(false);
			});

		// A body segment (BodyController.TailBody, Body): the sprite, the growing countdown and gauge, the mature-now button.
		Prefab(BodyController.BODY_PREFAB_PATH + BodyController.DEFAULT_BODY_TYPE, p =>
		{
			var body = p.AddComponent<Body>();
			p.AddComponent<BoxCollider>();
			Add<SpriteRenderer>(p, "Sprite");
			Add<AnimatedBodyController>(p, "Sprite");
			var grow = Tween<TweenScale>(Obj(p, "Sprite"));
			grow.from = new Vector3(1f, 0.8f, 1f);
			grow.duration = 0.3f;
			Label(p, "CDLabel");
			body.cdLabel = Add<TimeFormatText>(p, "CDLabel");
			Add<UI2DSprite>(p, "CDGauge");
			body.cdGauge = Obj(p, "CDGauge");
			Label(p, "GrowUpNOWButton/Price");
			Add<BodyMatureNowButton>(p, "GrowUpNOWButton/Button");
			Add<BoxCollider>(p, "GrowUpNOWButton/Button");
			body.BUY_MATURE_NOW = "Let it grow up now?";
		});

		// A soil piece (GroundController): 50 units high, two to a body length, with its cut line and the mold's dock.
		Prefab("Ground/Prefab/GroundBase", p =>
		{
			var sprite = p.AddComponent<UI2DSprite>();
			sprite.sprite2D = Blank("GroundBase", 640, 50);
			sprite.width = 640;
			sprite.height = 50;
			p.AddComponent<BoxCollider>().size = new Vector3(640, 50, 0);
			Label(p, "CutLinePanel/DepthLabel");
			Obj(p, "CutLinePanel/Knife").SetActive(false);
			Obj(p, "MonsterDock");
		});

		// The mold's monster that appears on a soil holding a body (Soil.StartMoldEffect).
		Prefab("Art/Other/MonsterTemp", p => p.AddComponent<SpriteRenderer>().sprite = Blank("MonsterTemp", 80, 80));

		// The cut effects (CutController): the slash plays Anim_Sfx_Cut; the close-up is a picture.
		Prefab("Art/SfxCut", p => p.AddComponent<Animator>().AddState("Base Layer.Anim_Sfx_Cut", 0.5f));
		Prefab("Art/Other/Sfx_CloseUp", p => p.AddComponent<SpriteRenderer>());

		// The collection's cell (CollectionButtonController, CollectionItemButton).
		Prefab("GUI/CollectionItemButtonBase", p =>
		{
			var cell = p.AddComponent<CollectionItemButton>();
			p.AddComponent<SpriteRenderer2UI2DSprite>();
			p.AddComponent<BoxCollider>();
			Add<UI2DSprite>(p, "Body/BodySprite");
			Add<AnimatedBodyController>(p, "Body/BodySprite");
			Add<UI2DSprite>(p, "BG");
			Label(p, "NewLabel", "NEW");
			cell.tweenNewLabel = Tween<TweenScale>(Obj(p, "NewLabel"));
			cell.tweenNewLabel.to = new Vector3(1.2f, 1.2f, 1f);
			cell.tweenNewLabel.style = UITweener.Style.PingPong;
			for (int i = 1; i <= 5; i++) Add<UI2DSprite>(p, "Rarity/" + i).sprite2D = Blank("Star", 30, 30);
		});

		// The legacy shop's grid button (ShopButtonController, ShopItemButton) and the food-pack list's button.
		Prefab("GUI/ShopItemButtonBase", p =>
		{
			p.AddComponent<ShopItemButton>();
			p.AddComponent<BoxCollider>();
			Label(p, "CoinPriceLabel");
			Label(p, "GemPriceLabel");
			Add<UI2DSprite>(p, "ItemSprite");
		});
		Prefab("GUI/FoodPackButtonBase", p =>
		{
			p.AddComponent<FoodPackItemButton>();
			p.AddComponent<BoxCollider>();
			Label(p, "NameLabel");
			Add<UI2DSprite>(p, "Icon");
			Label(p, "CoinPriceLabel");
			Label(p, "GemPriceLabel");
			Obj(p, "FeedList");
		});

		// The tutorial's popup content (TutorialController.ShowPopup, ShowClickMask).
		Prefab("TutorialUI/Popup_Text", p =>
		{
			var content = p.AddComponent<TutorialPopupContent>();
			content.text = Label(p, "Text");
			content.sprite = Add<UI2DSprite>(p, "Sprite");
		});
	}
}
