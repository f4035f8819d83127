/*
 * Animates a fill gauge with HOTween on unscaled time, tweening its fill toward a fraction and
 * flashing its colour to white and back.
 */
using UnityEngine;
using Holoville.HOTween;

public class gaugeUI : MonoBehaviour {
	private const float TWEEN_TIME = 0.2f;

	UI2DSprite _sprite;
	
	Color _originalColor;
	
	// Use this for initialization
	void Start () {
		_sprite = transform.FindChild("Gauge").gameObject.GetComponent<UI2DSprite>();
		_originalColor = _sprite.color;
	}
	
	public void SetBar (int current, int max)
	{
		HOTween.Kill(_sprite);
		_sprite.color = _originalColor;
		// The float cast keeps the division fractional, so 3 of 4 gives 0.75. Killing earlier
		// tweens first stops a running flash from competing with these.
		HOTween.To(_sprite, TWEEN_TIME, new TweenParms().Prop("fillAmount", (float)current / max).UpdateType(UpdateType.TimeScaleIndependentUpdate));

		HOTween.To(_sprite, TWEEN_TIME, new TweenParms().Prop("color", Color.white).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(2, LoopType.Yoyo));
		
	}
	
	public void FlashBar ()
	{
		_sprite.fillAmount = 1;
		// 100 yoyo loops of 0.2 s flash for about 20 s, and StopFlash ends it early.
		HOTween.To(_sprite, TWEEN_TIME, new TweenParms().Prop("color", Color.white).UpdateType(UpdateType.TimeScaleIndependentUpdate).Loops(100, LoopType.Yoyo));
	}
	
	public void StopFlash ()
	{
		HOTween.Kill(_sprite);
		_sprite.color = _originalColor;
	}
}
