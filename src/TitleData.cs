/*
 * Serializable record for one title rank: the collection count it needs and its reward name and
 * amount.
 */
using UnityEngine;

[System.Serializable]
public class TitleData {
	public int TotalCollection;
	public string RankupReward;
	public int RankupRewardAmount;
}
