/*
 * Represents one length booster purchase button. `SetButtonData` stores the booster and fills its
 * length, unit and price labels. It switches colors and background to the locked look when the
 * worm tokens are fewer than the price. A click hands the stored booster back to the controller
 * that set it up.
 */
using UnityEngine;

public class LengthBoosterButton : MonoBehaviour {
	[HideInInspector]
	public LengthBoosterController controller;

	public LengthBoosterData data;

	public UILabel lengthLabel;

	public UILabel measureLabel;

	public UILabel priceLabel;

	public UI2DSprite bgSprite;

	public Color normalPriceColor;

	public Color lockedPriceColor;

	public Color normalLengthColor;

	public Color lockedLengthColor;

	public Sprite normalSprite;

	public Sprite lockedSprite;
	// Use this for initialization
	void Start () {
	}


	/// <summary>
	/// A price equal to the current tokens counts as affordable; for example, price 30 with 30
	/// tokens shows the normal look.
	/// </summary>
	public void SetButtonData(LengthBoosterData inData)
	{
		data = inData;
		
		lengthLabel.text = "" + inData.length;
		measureLabel.text = GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure.ToUpper();
		priceLabel.text = "" + inData.price;


		if(inData.price > GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens)
		{
			priceLabel.color = lockedPriceColor;
			bgSprite.sprite2D = lockedSprite;
			lengthLabel.color = lockedLengthColor;
			measureLabel.color = lockedLengthColor;
		}
		else
		{
			priceLabel.color = normalPriceColor;
			bgSprite.sprite2D = normalSprite;
			lengthLabel.color = normalLengthColor;
			measureLabel.color = normalLengthColor;
		}
	}

	/// <summary>
	/// `controller` is hidden from the inspector and is assigned by
	/// `LengthBoosterController.SetButton`; a button never set that way has no controller.
	/// </summary>
	public void OnButtonClicked()
	{
		controller.TryToBuyBooster(data);
	}
}
