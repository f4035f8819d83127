/*
 * Debug harness drawn with IMGUI. Its buttons call SyncFacebook, upload a typed score to a typed
 * board, or fetch friend scores. The delegates registered in Start show the player's Facebook ID
 * and set a flag; once that flag is set, OnGUI lists each friend's scores.
 * LeaderboardSync.Instance must already exist when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardTest : MonoBehaviour {

	public string fbIDString = string.Empty;
	public string scoreString = string.Empty;
	public string boardNameString = string.Empty;
	
	private bool _isGetFriendScoresComplete = false;

	// Use this for initialization
	void Start () {
		RegisterDelegates();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() {
		// GUI.Button returns true only on the event in which it is clicked, so each click starts
		// one call.
		if (GUI.Button(new Rect(10, 10, 150, 100), "Sync Facebook")) {
			Debug.Log("Go sync facebook...");
			LeaderboardSync.Instance.SyncFacebook();
		}
		
		GUI.Label(new Rect(170, 10, 170, 60), "My ID:\n" + fbIDString);
		
		// The score field accepts at most 6 characters and the board field at most 1, so board
		// numbers are single digits.
		scoreString = GUI.TextField(new Rect(350, 10, 50, 20), scoreString, 6);
		GUI.Label(new Rect(425, 10, 100, 30), " on board LV");
		boardNameString = GUI.TextField(new Rect(530, 10, 20, 20), boardNameString, 1);
		if (GUI.Button(new Rect(600, 10, 150, 100), "Submit Score")) {
			FacebookLeaderboardSingleData singleData = ParseScoreFromUI();
			if (singleData != null) {
				LeaderboardSync.Instance.UploadScore(singleData);
			} else {
				Debug.LogError("text field input error");
			}
		}
		
		if (GUI.Button(new Rect(10,180,150,100), "GetFriendScore")) {
			_isGetFriendScoresComplete = false;
			LeaderboardSync.Instance.GetFacebookFriendList();
		}
			
		// Once the flag is set, the list is rebuilt and logged on every OnGUI call, not only once.
		if (_isGetFriendScoresComplete == true) {
			string message = string.Empty;
			float heightGap = 20f;
			// The offset starts at minus one gap, so the first row lands at y = 180, the second at
			// 200, and so on.
			float rowOffset = -heightGap;
			foreach (KeyValuePair<string, FacebookLeaderboardUser> each in LeaderboardSync.Instance.facebookLeaderboardUserDict) {
				
				// Friends whose record has not arrived yet are skipped and take no row.
				if (each.Value.record != null) {
					message = each.Key + ": ";
					foreach (KeyValuePair<string, float> kv in each.Value.record.scoreRecord) {
						message += kv.Key + ":" + kv.Value + ",";
					}
					Debug.Log("#"+message);
					
					rowOffset += heightGap;
					GUI.Label(new Rect(160, 180 + rowOffset, 500, 500), message);
				} else {
					// loading next request
				}
			}
			
			
		}		
			
			
	}
	
	private FacebookLeaderboardSingleData ParseScoreFromUI() {
		FacebookLeaderboardSingleData result = new FacebookLeaderboardSingleData();
		int score = 0;
		// An empty or non-numeric field makes TryParse fail, so the caller logs an input error.
		if (!int.TryParse(scoreString, out score)) {
			return null;
		}
		
		int boardNumber = 0;
		// MAX is 2, so only "1" and "2" pass.
		if (!int.TryParse(boardNameString, out boardNumber) || boardNumber < 1 || boardNumber > (int)LeaderboardSync.ELeaderboardType.MAX) {
			return null;
		}
		
		// The score always goes into maxLength, whichever board is chosen; collection stays 0.
		result.maxLength = score;
		// Board numbers are 1-based, e.g. "2" becomes COLLECTION; "0" and values above 2 were
		// refused above.
		result.type = (LeaderboardSync.ELeaderboardType)(boardNumber - 1);
		
		return result;
	}
	
	private void RegisterDelegates() {
		
		// Removing before adding prevents a second subscription if this runs again.
		LeaderboardSync.Instance.onGetMyFacebookResult -= OnGetMyFacebookResult;
		LeaderboardSync.Instance.onGetMyFacebookResult += OnGetMyFacebookResult;
		
		LeaderboardSync.Instance.onLeaderBoardCommitFinished -= OnLeaderboardCommitFinished;
		LeaderboardSync.Instance.onLeaderBoardCommitFinished += OnLeaderboardCommitFinished;			
		
		LeaderboardSync.Instance.onLeaderBoardGetFinished -= OnGetFriendScores;
		LeaderboardSync.Instance.onLeaderBoardGetFinished += OnGetFriendScores;
	}
	
	public void OnGetMyFacebookResult() {
		if (LeaderboardSync.Instance.myFacebookResult == null) {
			Debug.LogError("Get my facebook profile error");
		} else {
			fbIDString = LeaderboardSync.Instance.myFacebookResult.id;
		}
	}
	
	public void OnLeaderboardCommitFinished(bool isSuccessed) {
	}
	
	/// <summary>
	/// Both arguments are ignored; OnGUI reads facebookLeaderboardUserDict directly.
	/// </summary>
	public void OnGetFriendScores(string error, Dictionary<string, FacebookLeaderboardUser> result) {
		
		Debug.Log("OnGetFriendScores: refresh ui onGUI");
		_isGetFriendScoresComplete = true;
	}
}
