/*
 * A tappable slot sprite that switches between an on look and an off look, pulses its scale while
 * on, and reports each release to a BodyCDStatus by its GameObject name.
 */
using UnityEngine;

public class StomachSlot : MonoBehaviour {
	
	private bool _isOn;
	public bool isOn {
		get{
			return _isOn;
		}
		set{
			// Skipping an unchanged value keeps PlayAnimation from saving a mid-pulse scale as the
			// resting one.
			if(value == _isOn){
				return;
			}
			if(value){
				PlayAnimation();
				if(_render != null){
					_render.sprite = OnSprite;
				}
			}
			else{
				StopAnimation();
				if(_render != null){
					_render.sprite = OffSprite;
				}
			}
			_isOn = value;
			// Presses reach OnPress only while the slot is on.
			collider.enabled = value;
		}
	}
	
	public Sprite OnSprite;
	public Sprite OffSprite;
	SpriteRenderer _render;
	
	public BodyCDStatus Controller;
	
	private TweenScale _tweener;
	public Vector3 _originalScale = Vector3.one;
	
	void Awake () {
		_render = gameObject.GetComponent<SpriteRenderer>();
		_tweener = gameObject.GetComponent<TweenScale>();
	}
	
	public void PlayAnimation ()
	{
		_originalScale = transform.localScale;
		_tweener.enabled = true;
		_tweener.PlayForward();
	}
	
	public void StopAnimation ()
	{
		_tweener.enabled = false;
		transform.localScale = _originalScale;
	}
	
	public void OnPress (bool isPressed)
	{
		if(!isPressed){
			Controller.OnSlotPressed(name);
		}
	}
}
