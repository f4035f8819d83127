using System.Collections.Generic;

/// <summary>
/// One player's scores on the server, keyed by leaderboard name.
/// </summary>
public class LeaderboardRecord
{
	public string FacebookID;
	public Dictionary<string, float> scoreRecord;
}
