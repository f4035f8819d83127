// The menus' parts that the other scene files leave out: the music themes' clips, the grow bar's colour, the swipe
// menu's drag and docks, the page dots, the shop tabs' new-item marks, and the cheat panel (CheatManager) with its
// hidden entry button on the HUD.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildMenuParts()
	{
		// AudioManager's two themes hold their music, as the scene's sources did (placeholders: no art).
		Get<AudioSource>("AudioManager/Surface").clip = Resources.Load<AudioClip>("Audio/Music/Surface");
		Get<AudioSource>("AudioManager/Soil").clip = Resources.Load<AudioClip>("Audio/Music/Soil");

		// The grow bar's colour, which its flash turns white and back.
		Get<UI2DSprite>("UIRoot/Camera/ScorePanel/GrowBarPanel/Gauge").color = new Color(0.4f, 0.8f, 0.2f);

		// The swipe menu (MenuController): a sideways drag moves the panel, which snaps to a dock on release: the eating
		// view, then a page a screen to the right each (the panel moves left). A dot a dock on the page indicator.
		var menu = Get<MenuController>("UIRoot/Menu");
		menu.tempDock = new List<float> { 0, -Screen.width, -2 * Screen.width };
		var drag = Get<UIDragObject>("UIRoot/Menu");
		drag.target = menu.transform;
		drag.dragMovement = new Vector3(1, 0, 0);
		Add<BoxCollider>("UIRoot/Menu").size = new Vector3(Screen.width, Screen.height, 0);
		for (int i = 1; i <= 3; i++) Get<SpriteRenderer>("UIRoot/Camera/PageIndicator/Root/" + i).sprite = Blank("PageDot", 20, 20);

		// The research shop's tabs: the mark that ShopMainPage turns on for a tab with new items.
		foreach (var category in new[] { "ProgPack", "Crystal", "Necklace", "Costume", "IAP" })
			Get<UI2DSprite>("UIRoot/Shop/MainPage/" + category + "/NewItem/Root/Mark").sprite2D = Blank("Shop_NewItem", 30, 30);

		// The cheat panel: a page the camera warps to after seven quick taps on the hidden HUD button; its buttons add
		// coins, and Close warps back to the play field.
		const string cheat = "UIRoot/Cheat";
		var cheats = Add<CheatManager>(cheat);
		Obj(cheat).transform.localPosition = new Vector3(8000, 0, 0);
		Button("UIRoot/Camera/HUD/CheatButton", cheats, "TryToEnterCheat");
		Button(cheat + "/MoneyPlus", cheats, "OnMoneyPlusButton");
		Label(cheat + "/MoneyPlus/Label", "+100000");
		Button(cheat + "/MoneyPlus1000", cheats, "OnMoneyPlus1000Button");
		Label(cheat + "/MoneyPlus1000/Label", "+1000");
		Button(cheat + "/Close", Get<CameraMover>("UIRoot/Camera/PlayField"), "WarpToEatingMode");
	}
}
