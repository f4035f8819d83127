/*
 * Singleton whose SetLeaderboard asks for the LENGTH and then the COLLECTION board, while the
 * per-type overload only writes a log line.
 */
using UnityEngine;

public class GameCenterLeaderboardiOS : MonoBehaviour {

    		private static GameCenterLeaderboardiOS _instance = null;
		public static GameCenterLeaderboardiOS Instance {
			get {
				return _instance;
			}
		}
	
		public bool _isContinueToLeaderboard = false;
	
		void Awake() {
			if (_instance == null) {
				_instance = this;
			}
		}
		
		public void SetLeaderboard() {
			Debug.Log("SetLeaderboard");
			
			// The boards are requested in enum order: LENGTH first, then COLLECTION.
			SetLeaderboard(GameCenter.EGCLeaderboardType.LENGTH);
			SetLeaderboard(GameCenter.EGCLeaderboardType.COLLECTION);
		}
		
		public void SetLeaderboard(GameCenter.EGCLeaderboardType type) {
			Debug.Log("SetLeaderboard type");
		}

}
