using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's server over Parse: scores, players' data, messages, gifts, pokes and the games list.
/// </summary>
public class ParseManager : Singleton<ParseManager>
{
	public void UpdateScore(string board, string fbId, Dictionary<string, float> scores, string email, Action done)
	{
	}

	public void SendMyData(string table, string fbId, string json, Action done)
	{
	}

	public void RetreiveAllLeaderBoard(string board, List<string> fbIds, List<string> boardNames, Action<List<LeaderboardRecord>> done)
	{
	}

	public void RequestServerMessageList(string table, string myId, Action<ServerMessageRecord> done)
	{
	}

	public void GetGiftFromUser(string table, string myId, string targetId, Action<bool> done)
	{
	}

	public void SendGiftToUser(string table, string myId, string targetId, Action<List<GiftRecord>> done)
	{
	}

	public void PokeUser(string table, string myId, string targetId, int content, Action<bool> done)
	{
	}

	public void ReqGiftFromUser(string table, string myId, string targetId, Action<bool> done)
	{
	}

	public void RequestOurGames(string table, Action<List<OurGamesRecord>> done)
	{
	}
}
