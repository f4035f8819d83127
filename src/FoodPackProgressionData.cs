/*
 * Serializable row of per-level food spawn settings with one integer weight per food kind;
 * GetFoodWeightByEnum maps each EFoodType value to its field.
 */
using UnityEngine;

[System.Serializable]
public class FoodPackProgressionData
{
    public enum EFoodType
    {
        FoodRegular_Small = 0,
        FoodRegular_Medium,
        FoodRegular_Large,

        FoodBomb_1,
        FoodVolumeUp,
        FoodBodySpeedDown,

        FoodGrow_Small,
        FoodGrow_Medium,
        /// <summary>
        /// Max equals 8, the number of kinds, and has no weight field.
        /// </summary>
        Max,
    }

    public int Level;
    public float SpawnRate;
	public float SpawnRateVar;
    public float SpeedMultiplier;

    public int FoodRegular_Small;
    public int FoodRegular_Medium;
    public int FoodRegular_Large;
    public int FoodBomb_1;
    public int FoodVolumeUp;
    public int FoodBodySpeedDown;
    public int FoodGrow_Small;
    public int FoodGrow_Medium;

}
