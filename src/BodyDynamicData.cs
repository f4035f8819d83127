/*
 * Saves the per-slot state of a growing body: its id, its slot index, the time left to mature, and
 * a mold status with the timers for molding and rotting.
 */
using UnityEngine;

[System.Serializable]
public class BodyDynamicData
{
	public string ID;
	public int index;
	public float growingTimeLeft;

	public enum EMoldStatus
	{
		NORMAL,
		MOLDING,
		ROTTEN
	}
	public EMoldStatus moldStatus;
	public float moldTimeLeft;
	public float rottenTimeLeft;
}
