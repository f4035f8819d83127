/*
 * Serializable runtime state for a pack, holding only whether it is unlocked, false by default.
 */
using UnityEngine;

[System.Serializable]
public class FeedPackDynamic 
{
	public bool isUnlocked = false;


}
