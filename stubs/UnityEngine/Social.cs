// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser: the local player signs in (not without internet), scores are kept in memory (best per board), and the boards are printed on standard output when shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get; private set; }
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = Application.internetReachability != NetworkReachability.NotReachable;
				if (authenticated) userName = Environment.UserName;
				callback(authenticated);
			}
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.Error.WriteLine("Social: ReportScore " + score + " to " + board);
			if (user.authenticated && (!best.ContainsKey(board) || best[board] < score)) best[board] = score;
			callback(user.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards of " + user.userName + ":");
			foreach (var entry in best) Console.WriteLine(entry.Key + ": " + entry.Value);
		}
	}
}
