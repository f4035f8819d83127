/*
 * Serializable per-level row of growth settings, a body with two mutation body and integer rate
 * pairs, and soil, treasure and revive names.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public int Level;
    public int GrowBar;
    public int GrowingTime;
    public string Body;
    public string MutationBodyA;
    public int MutationRateA;
    public string MutationBodyB;
    public int MutationRateB;
    public string Soil;
    public string Treasure;
    public string Revive;
}
