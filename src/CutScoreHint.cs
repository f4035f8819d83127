/*
 * Shows a floating "+score" label that fades and moves, then destroys itself. SetNumber styles it
 * small and dark for a growing body, or large and white with a green combo outline. OnEffectFinish
 * reports the object's name to the controller, then destroys it.
 */
using UnityEngine;

public class CutScoreHint : MonoBehaviour
{
	private UILabel _label;

	private TweenAlpha _tweenAlpha;

	private TweenPosition _tweenPos;

	private TotalBodyScore _controller;
	
	public int MATURE_FONT_SIZE = 200;

	public int IMMATURE_FONT_SIZE = 80;

	public Color MATURE_FONT_COLOR = Color.white;

	public Color MATURE_FONT_EDGE_COLOR = Color.yellow;
	
	public Color IMMATURE_FONT_COLOR = Color.black;
	
	public Color COMBO_FONT_COLOR = Color.green;

	private void Awake()
	{
		_label = gameObject.GetComponent<UILabel>();
		_tweenAlpha = gameObject.GetComponent<TweenAlpha>();
		_tweenPos = gameObject.GetComponent<TweenPosition>();
	}

	public void SetNumber(int score, TotalBodyScore controller, int YOffset, bool isGrowing, bool isCombo)
	{
		_controller = controller;
		
		_label.text = "+"+score;
		
		if(isGrowing)
		{
			_label.color = IMMATURE_FONT_COLOR;
			_label.effectColor = IMMATURE_FONT_COLOR;
			_label.fontSize = IMMATURE_FONT_SIZE;
		}else
		{
			_label.color = Color.white;
			_label.fontSize = MATURE_FONT_SIZE;
			
			if(isCombo)
			{
				_label.effectColor = COMBO_FONT_COLOR;
			}else
			{
				_label.effectColor = MATURE_FONT_EDGE_COLOR;
			}
		}

		_tweenAlpha.enabled = true;
		// The offset is subtracted from the current from and to values, e.g. YOffset 2 with height
		// 80 lowers both by 160; a second call would shift them again.
		_tweenPos.from.y -= (YOffset * _label.height);
		_tweenPos.to.y -= (YOffset * _label.height);
		_tweenPos.enabled = true;
	}
	
	public void OnEffectFinish()
	{	
		if(_controller != null)
		{
			_controller.OnTweenOver(this.gameObject.name);
		}

		Destroy(gameObject);
	}
}
