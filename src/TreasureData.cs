/*
 * Serializable record for one treasure: id, name text, image and an integer value.
 */
using UnityEngine;

[System.Serializable]
public class TreasureData {
	public string id;
	public string TEXT_name;
	public string img;
	public int value;
}
