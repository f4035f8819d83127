// Stand-in for Google Play Games' PlayGamesPlatform: activating it leaves the work to UnityEngine.Social's stand-in (local player, scores in memory).
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void Activate() { }
	}
}
