/*
 * Serializable pairing of a path name with the HOTween ease type used for it.
 */
using UnityEngine;

[System.Serializable]
public class FoodPath
{
	public string Name;
	public Holoville.HOTween.EaseType easeType;
}
