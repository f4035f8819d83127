/*
 * Reports two scores to Google Play Games through Unity's Social API and then opens the
 * leaderboard UI. The calls form a chain: COLLECTION is reported, its success callback reports
 * LENGTH, and that success opens the UI. A failed report stops the chain. If the user is not
 * signed in, the report is dropped and Signin activates the platform and authenticates; on success
 * it restarts the whole chain, which logs the analytics event again.
 */
using Social=UnityEngine.Social;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using GooglePlayGames;

public class GoogleplayLeaderboardAndroid : MonoBehaviour {

	public delegate void VoidDelegate();
	
	void Awake() {
	
	}
	
	void Start () {
	}
	
	public void SetLeaderboard() {
		SetCollection();
	
        	// paramDict is shared, so clearing it makes "Length" the only parameter sent with this
        	// event.
        	FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.GameCenter_Enter.ToString(), FlurryController.Instance.paramDict, false);
	}
	
	public void SetCollection() {
		SetLeaderboard(GameCenter.EGCLeaderboardType.COLLECTION, SetLength);
	}
	
	public void SetLength() {
		SetLeaderboard(GameCenter.EGCLeaderboardType.LENGTH, ShowUI);
	}
	
	public void ShowUI() {
		Social.ShowLeaderboardUI();	
	}
	
	public void SetLeaderboard(GameCenter.EGCLeaderboardType type, VoidDelegate voidDelegate = null)
	{
		if (!Social.localUser.authenticated) {
			
			Debug.Log("Not logged in yet");
			
			Signin();
			return;
		}
		
		int score = 0;
		switch (type) {
			case GameCenter.EGCLeaderboardType.COLLECTION:
				score = CollectionController.Instance.GetCurrentCollectionNumber();
			break;
				
			case GameCenter.EGCLeaderboardType.LENGTH:
				score = BodyController.Instance.bodyCount + 1;
			break;
				
			default:
				// For MAX, nothing is reported and the next step is never called.
				return;
		}
		
		// GameCenter.Instance must exist, because the board ID comes from its table indexed by the
		// enum value.
		Social.ReportScore(score, GameCenter.Instance.leaderboardID[(int)type], (bool success) => {
			if (success) {
				DebugLabel.Instance.Append("Success!");
				// The next step runs only after a successful report.
				if (voidDelegate != null) {
					voidDelegate();
				}
			}
			else {
				DebugLabel.Instance.Append("Failed!");
			}
		});
	}
	
	private void Signin() {
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		
		if (!Social.localUser.authenticated) {
			Debug.Log ("Authenticating...");	
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Debug.Log ("Success! " + Social.localUser.userName);
					// After sign-in the chain restarts from the COLLECTION report.
					SetLeaderboard();
				} else {
					Debug.Log ("Failed!");
				}
			});
		} else {
			Debug.Log("Already authenticated!");
			
			SetLeaderboard();
		}
	}
}
