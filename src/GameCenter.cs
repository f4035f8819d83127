/*
 * Holds the leaderboard IDs, indexed by EGCLeaderboardType, and adds a
 * GoogleplayLeaderboardAndroid component on Awake; SetLeaderboard makes sure that component is
 * enabled and then starts its score report.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour {

		public enum EGCLeaderboardType
		{
			LENGTH,
			COLLECTION,
			MAX
		}
		
		/// <summary>
		/// The order must match the enum: LENGTH uses index 0 and COLLECTION index 1, while MAX has
		/// no entry.
		/// </summary>
		private string[] _leaderboardID = new string[] {
			"YOUR_LENGTH_LEADERBOARD_ID",
			"YOUR_COLLECTION_LEADERBOARD_ID"
		};
		public string[] leaderboardID { get { return _leaderboardID; } }
		
		private static GameCenter _instance = null;
		public static GameCenter Instance {
			get {
				return _instance;
			}
		}
		
		void Awake() {
			if (_instance == null) {
				_instance = this;
			}
			gameObject.AddComponent<GoogleplayLeaderboardAndroid>();
		}
		
		public void SetLeaderboard() {
			// A disabled component is enabled first and the call is delayed 0.2 seconds through
			// Invoke. Invoke finds the method by its name, so DelaySetLeaderboard must keep that
			// name.
			if (gameObject.GetComponent<GoogleplayLeaderboardAndroid>().enabled == false) {
				gameObject.GetComponent<GoogleplayLeaderboardAndroid>().enabled = true;
				Invoke("DelaySetLeaderboard", 0.2f);
			} else {
				DelaySetLeaderboard();
			}
		}
		
		public void DelaySetLeaderboard() {
			gameObject.GetComponent<GoogleplayLeaderboardAndroid>().SetLeaderboard();
		}
}
