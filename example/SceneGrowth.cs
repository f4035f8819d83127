// The growing bodies' part of the scene: the HUD's slot prefabs that BodyCDStatus and GrowUpCD lay out, one a
// growing body that maxGrowingBody allows.
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildGrowth()
	{
		// A stomach slot (BodyCDStatus, StomachSlot): its on and off pictures, the pulse while on, and the touch that
		// scrolls to the growing body (enabled while on).
		Prefab("GUI/UIGameSlot", p =>
		{
			p.AddComponent<SpriteRenderer>();
			var slot = p.AddComponent<StomachSlot>();
			slot.OnSprite = Blank("UIGameSlot_On", 40, 40);
			slot.OffSprite = Blank("UIGameSlot_Off", 40, 40);
			var pulse = Tween<TweenScale>(p);
			pulse.to = new Vector3(1.2f, 1.2f, 1f);
			pulse.style = UITweener.Style.PingPong;
			p.AddComponent<BoxCollider>().enabled = false;
		});

		// A growing countdown (GrowUpCD): a label holding the seconds left.
		Prefab("GUI/GrowUpSlot", p => p.AddComponent<UILabel>().text = "0");
	}
}
