// The touch's part of the scene (issue 5): the fast-scroll panel's picture, the idle hint's text, and the hint buttons that scroll the camera
// (SlotHint on the warning's stomach-full icon, CapHint on the cap hint over the head).
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildTouch()
	{
		Add<UIPanel>("UIRoot/Camera/FastScrollPanel");
		Get<UILabel>("UIRoot/Camera/PlayField/IdleHint/Label").text = "Hold to eat!";
		Add<BoxCollider>("UIRoot/Camera/HUD/Warning/Icons/Slot");
		Add<SlotHint>("UIRoot/Camera/HUD/Warning/Icons/Slot");
		Add<BoxCollider>("UIRoot/Bribelix/HeadParts/Hint/CAP");
		Add<CapHint>("UIRoot/Bribelix/HeadParts/Hint/CAP");
	}
}
