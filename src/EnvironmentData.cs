/*
 * Serializable record for one environment, keyed by id, holding a background image name, three
 * treasure name and height pairs and five soil name and depth pairs.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentData
{
	public string id;
	public string BackgroundImg;
	public int treasure1y;
	public string treasure1;

	public int treasure2y;
	public string treasure2;

	public int treasure3y;
	public string treasure3;

	public string Soil1;
	public int SoilDeep1;

	public string Soil2;
	public int SoilDeep2;

	public string Soil3;
	public int SoilDeep3;

	public string Soil4;
	public int SoilDeep4;

	public string Soil5;
	public int SoilDeep5;
}
