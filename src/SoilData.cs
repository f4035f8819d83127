/*
 * Serializable record for one soil type with its texts, image, two treasure IDs with rates, and
 * mold rate, interval and value.
 */
using UnityEngine;

[System.Serializable]
public class SoilData {
	public string id;
	public string TEXT_name;
	public string TEXT_description;
	public string img;
	public string treasure1;
	public int treasureRate1;
	public string treasure2;
	public int treasureRate2;
	
	public int moldRate;
	public int moldInterval;
	public int moldValue;
}
