// The cut and its result: the swipe recognizer that sends OnSwipe to the body, the control camera's view (how a
// swipe's screen pixels meet the body), the pot's parts (drop, trigger, lift, panels, boosters), the popping bodies,
// the score hint prefab and the coin label that follows the money.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildCut()
	{
		// FingerGestures' swipe recognizer, as the scene held it: its gestures go to BodyController.OnSwipe.
		Add<SwipeRecognizer>("FingerGestures/SwipeRecognizer").target = Obj("UIRoot/Bribelix/BodyParts");
		// The control camera shows activeHeight root units over the screen's height (one unit a pixel here), so
		// Body.screenPos and the swipe's pixels meet: BodyController.OnSwipe scales by Screen.height / activeHeight.
		Get<Camera>("UIRoot/Camera").orthographicSize = Get<UIRoot>("UIRoot").activeHeight / 2f;

		BuildPot();
		BuildPopup();

		// The coins that a new segment's price flies (TotalBodyScore.PlayTailBodyScore) and a coin label that
		// follows onCoinChanged (MoneyLabel).
		Label("UIRoot/Camera/HUD/MoneyLabel");
		Add<MoneyLabel>("UIRoot/Camera/HUD/MoneyLabel");
		// The "+price" that rises with the coins goes when its rise ends.
		Get<TweenPosition>("UIRoot/Camera/TotalBodyScore/CoinReward/FlyingNumber").onFinished.Add(
			new EventDelegate(Get<TotalBodyScore>("UIRoot/Camera/TotalBodyScore"), "OnNumberTweenFinished"));

		// "+price" over a popped body (PopupCutBody.DelayedCoinAnimation): it fades and rises, then goes.
		Prefab("GUI/ScoreHintLabel", p =>
		{
			p.AddComponent<UILabel>();
			var hint = p.AddComponent<CutScoreHint>();
			p.AddComponent<TweenAlpha>().to = 0f;
			var rise = p.AddComponent<TweenPosition>();
			rise.to = new Vector3(0, 150, 0);
			rise.onFinished.Add(new EventDelegate(hint, "OnEffectFinish"));
		});
	}

	// The pot (Pot): the dropping stack meets its trigger, it shakes (Bg_Cauldron's animator), lifts to show the score,
	// collection and social panels, and sells length boosters for worm tokens.
	static void BuildPot()
	{
		const string result = "UIRoot/Result";
		const string pot = result + "/BG/Pot";
		var thePot = Get<Pot>(pot);

		// The result screen sits beside the play field (its BG was made after UIRoot/Result moved, keeping its world
		// place): the pot's trigger must meet only the falling stack, not the head's mouth.
		Obj(result + "/BG").transform.localPosition = Vector3.zero;
		// The stack falls from above the pot (WholeBodyRoot's rest height) through it.
		Obj(result + "/BG/WholeBodyRoot").transform.localPosition = new Vector3(0, 400, 0);
		Tween<TweenPosition>(result + "/BG/WholeBodyRoot").to = new Vector3(0, -1000, 0);
		var mouth = Add<BoxCollider>(pot);
		mouth.isTrigger = true;
		mouth.size = new Vector3(300, 100, 100);
		// The lift and the move back down (MoveDown plays it in reverse) both end in OnLiftOver.
		var lift = Get<TweenPosition>(pot);
		lift.duration = 0.5f;
		lift.onFinished.Add(new EventDelegate(thePot, "OnLiftOver"));
		Get<Animator>(pot + "/Bg_Cauldron/RootAnimator").enabled = false;

		// The score panel slides away to show the collection panel, then the social panel (UIPlayTween group 1 slides a
		// panel in, group 0 settles it).
		Tween<TweenPosition>(pot + "/ScorePanel").to = new Vector3(-700, 0, 0);
		Button(pot + "/ScorePanel/NextButton", thePot, "ToCollectionPanel");
		Button(pot + "/PlayButton", thePot, "MoveDown");
		foreach (var panel in new[] { "CollectionPanel", "SocialPanel" })
		{
			Add<UIPlayTween>(pot + "/" + panel).resetOnPlay = true;
			var show = Tween<TweenPosition>(pot + "/" + panel);
			show.from = new Vector3(700, 0, 0);
			show.duration = 0.3f;
			show.tweenGroup = 1;
			var settle = Tween<TweenScale>(pot + "/" + panel);
			settle.from = new Vector3(1.1f, 1.1f, 1f);
			settle.duration = 0.3f;
		}

		// The length boosters: one button per booster row.
		var boosters = Get<LengthBoosterController>(pot + "/LengthBooster");
		for (int i = 1; i <= Get<LengthBoosterDataCenter>("LengthBoosterDataCenter").dataList.Count; i++)
		{
			string path = pot + "/LengthBooster/Booster" + i;
			var button = Add<LengthBoosterButton>(path);
			button.lengthLabel = Label(path + "/Length");
			button.measureLabel = Label(path + "/Measure");
			button.priceLabel = Label(path + "/Price");
			button.bgSprite = Add<UI2DSprite>(path + "/BG");
			button.normalSprite = Blank("Booster_Normal", 160, 160);
			button.lockedSprite = Blank("Booster_Locked", 160, 160);
			button.normalPriceColor = button.normalLengthColor = Color.white;
			button.lockedPriceColor = button.lockedLengthColor = new Color(0.5f, 0.5f, 0.5f);
			Button(path, button, "OnButtonClicked");
			boosters.boosterButtonList.Add(Obj(path));
		}

		// The result camera's zoom to a new body, which ResetCamera stops when the discovery page closes.
		Tween<TweenPosition>(result + "/Camera").to = new Vector3(0, 200, 0);
	}

	// The popping bodies (PopupCutBody): BodyDock jumps a body out of the pot (its UIPlayTween plays the jump, whose
	// end leads to the next body), FadeOutBodyDock carries the previous one away.
	static void BuildPopup()
	{
		const string popup = "UIRoot/Result/BG/PopupBody";
		var jump = Tween<TweenPosition>(popup + "/BodyDock");
		jump.to = new Vector3(100, 300, 0);
		jump.duration = 0.5f;
		Tween<TweenRotation>(popup + "/BodyDock").duration = 0.5f;
		Get<UIPlayTween>(popup + "/BodyDock").resetOnPlay = true;
		Get<PopupCutBody>(popup).normalBodyPositionTween = jump;
		var away = Tween<TweenPosition>(popup + "/FadeOutBodyDock");
		away.to = new Vector3(0, 600, 0);
		away.duration = 0.5f;
	}
}
