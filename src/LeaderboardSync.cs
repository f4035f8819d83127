/*
 * Routes Facebook leaderboard work through the FacebookSync component found on webserviceSync.
 * UploadScore and GetFacebookFriendList first clear the internal delegate wiring, subscribe the
 * FacebookSync handlers their flow needs, initialize FacebookSync if necessary and start the
 * request. SyncFacebook follows the same steps but subscribes nothing. The public delegates are
 * where other code hooks in. OnGetFriendScores keeps the latest non-null friend dictionary in
 * _scoreResultCache, which the detail panel reads. The two small classes are the per-friend record
 * and the upload data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class FacebookLeaderboardUser {
	public LeaderboardRecord record;
	public FacebookFriend userData;
}

/// <summary>
/// Upload data: a board type plus both scores; email defaults to empty.
/// </summary>
public class FacebookLeaderboardSingleData {
	public LeaderboardSync.ELeaderboardType type;
	public int maxLength;
	public int collection;
	public string email = string.Empty;
}

public class LeaderboardSync : MonoBehaviour {
	#region Delegate
	public delegate void OnReauthComplete(bool isSuccessed);
	public delegate void OnGetMyFacebookResult();
	public delegate void OnLeaderboardCommitFinished(bool isSuccessed);
	public delegate void OnLeaderboardGetFinished(string error, Dictionary<string, FacebookLeaderboardUser> result);
	public OnReauthComplete onReauthComplete;
	public OnGetMyFacebookResult onGetMyFacebookResult;
	public OnLeaderboardCommitFinished onLeaderBoardCommitFinished;
	public OnLeaderboardGetFinished onLeaderBoardGetFinished;
	#endregion
		
	public enum ELeaderboardType
	{
		MAX_LENGTH,
		COLLECTION,
		MAX
	}
	
	public string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
		
	public const string LEADER_BOARD_NAME = "Neu";
	public const string LEADER_BOARD_USER_NAME = "Neu_User";
	/// <summary>
	/// These names match the ELeaderboardType members in order, leaving out MAX.
	/// </summary>
	public static List<string> LeaderboardNameSet = new List<string>() {
		"MAX_LENGTH",
		"COLLECTION",
	};
	
	private static LeaderboardSync _instance = null;
	public static LeaderboardSync Instance {
		get {
			return _instance;
		}
	}
	
	private FacebookSync _facebookSync;
	public GameObject webserviceSync;
	
	/// <summary>
	/// This stays null until the first non-null friend score result; a failed fetch keeps the
	/// previous cache.
	/// </summary>
	public Dictionary<string, FacebookLeaderboardUser> _scoreResultCache;
	
	public FacebookMeResult myFacebookResult {
		get {
			return _facebookSync.myFacebookResult;
		}
		set {
			_facebookSync.myFacebookResult = value;
		}
	}
	
	/// <summary>
	/// This is the only accessor that checks for a missing FacebookSync; the other properties
	/// assume Awake found it.
	/// </summary>
	public bool isReauthed {
		get {
			if (_facebookSync == null) {
				return false;
			}
			return _facebookSync.isReauthed;
		}
	}
	
	public Dictionary<string, FacebookLeaderboardUser> facebookLeaderboardUserDict {
		get {
			return _facebookSync.facebookLeaderboardUserDict;
		}
	}
	
	void Awake() {
		if (_instance == null) {
			_instance = this;
		}
		
		_facebookSync = webserviceSync.GetComponent<FacebookSync>();
	}
	
	/// <summary>
	/// Removing a handler that is not subscribed does nothing, so this can run at any time. It
	/// touches only these four handlers and leaves outside subscribers, such as the test harness,
	/// in place.
	/// </summary>
	public void ClearDelegates() {
		onReauthComplete -= _facebookSync.ReSendSetLeaderBoard;
		onReauthComplete -= _facebookSync.GetFriendList_AfterReauth;
		
		onGetMyFacebookResult -= _facebookSync.ParseSendScore;
		onLeaderBoardGetFinished -= OnGetFriendScores;
	}
	
	public void SyncFacebook() {
		// Because nothing is subscribed afterwards, a reauth started here triggers neither a score
		// resend nor a friend fetch.
		ClearDelegates();
		
		if (!_facebookSync.isInitialized) {
				_facebookSync.Init();
		}
		_facebookSync.LoginAndReauthFacebook();
	}
	
		
	public void UploadScore() {
		
		FacebookLeaderboardSingleData data = new FacebookLeaderboardSingleData();
		// Both scores are sent together and the type is always MAX_LENGTH.
		data.maxLength = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord;
		data.collection = CollectionController.Instance.GetCurrentCollectionNumber();
		data.type = ELeaderboardType.MAX_LENGTH;
		
		UploadScore(data);
	}
	
	public void UploadScore(FacebookLeaderboardSingleData data) {
		// Clearing first means a reauth resends the score but does not also start a friend fetch
		// left over from an earlier call.
		ClearDelegates();
		
		onReauthComplete += _facebookSync.ReSendSetLeaderBoard;
		onGetMyFacebookResult += _facebookSync.ParseSendScore;
		
		if (!_facebookSync.isInitialized) {
				_facebookSync.Init();
		}
		_facebookSync.SetLeaderBoard(data);
	}
	
	public void SendMyInfo() {
		_facebookSync.ParseSendMyData();
	}
	
	public void GetFacebookFriendList() {
		ClearDelegates();
				
		onReauthComplete += _facebookSync.GetFriendList_AfterReauth;
		onLeaderBoardGetFinished += OnGetFriendScores;
		
		if (!_facebookSync.isInitialized) {
				_facebookSync.Init();
		}
		_facebookSync.GetFriendList();
	}
	
	public void OnGetFriendScores(string error, Dictionary<string, FacebookLeaderboardUser> result) {
		// A null result only logs; the error string is not read here.
		if (result != null) {
			
			Debug.Log("GetFriendScores: " + result.Count);
			
			_scoreResultCache = result;
		} else {
			Debug.Log("GetFriendScores: error");
		}
	}
	
}
