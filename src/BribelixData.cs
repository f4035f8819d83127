/*
 * Holds the serialized tuning values for the worm: prices for growing, immature and rotten bodies,
 * the combo limit and default ratios, the unit used to display length, the click-boost settings
 * and the default number of ground slots.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BribelixData 
{
	public float restingTimeForOpeningOverMax;
	
	public float maxOpenDuration = -1;
	public float GrowingBodyPriceRate = 0.2f;
	public int ImmatureBodyPrice = 1;
	public int RottenBodyPrice = 2;
	public int MaxComboBound = 5;
	public int defaultBodyLength = 1;
	public List<float> defaultComboBonusRatio = new List<float>();
	public int defaultMatureNowGemPrice = 10;
	
	public int defaultBodyLengthUnit = 10;
	public string defaultBodyLengthMeasure = "mm";

	public float MATURE_BOOST_AMOUNT_PER_CLICK = 1;
	public float CLICK_LOCK_DURATION = 0.2f;
	
	public int defaultGroundNumber = 20;
}
