/*
 * Runs one leaderboard sync: it uploads the score, fetches the friend list on commit, then shows a
 * result message and, on success, hands the friends' records to the friend UI and to
 * LeaderboardSync. The _isSyncing flag stops a second sync from starting until the current one
 * ends, and a 30 s timer shows the failure box if no result arrives. Both LeaderboardSync handlers
 * are added at the start, and each removes itself when it fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookLeaderBoard : MonoBehaviour 
{
	public string SYNC_SUCCESS_MESSAGE = "Sync Successed!";
	public string SYNC_FAILED_MESSAGE = "Sync Failed!";

	public const float MAX_RETRY_TIME = 30f;
	public const int MAX_RETRY_COUNT = 3;
	
	public const string LEADER_BOARD_NAME_ON_PARSE = "TestScore";
	public const string LEADER_BOARD_LENGTH_SCORE_NAME = "MAX_LENGTH";
	
	public static List<string> LeaderboardNameSet = new List<string>(){"Score1"};
	
	private static FacebookLeaderBoard _instance = null;

    private int _currentRetryCount = 0;
 
    public static FacebookLeaderBoard Instance 
    {
        get 
        {
            return _instance;
        }
    }
	
	private bool _isSetLeaderBoard = true;

	public Dictionary<string, FacebookLeaderboardUser> facebookLeaderboardCache;
	
	private bool _isSyncing = false;
	
	// Use this for initialization
	void Awake () 
	{
	
	}
	
	void Start()
	{
		// The first instance to run Start becomes the singleton; Instance is null before that.
		if (_instance == null)
			_instance = this;
	}
	
	public void SyncLeaderboard()
	{
		
		if (_isSyncing)
		{
			return;
		}
		
		_isSyncing = true;
		
		// Reset for each sync so that SyncFailed allows MAX_RETRY_COUNT fresh attempts.
		_currentRetryCount = 0;
		
		// hide UI and warn connection error after 30 seconds
		Invoke("SyncFailedPostProcess", MAX_RETRY_TIME);
		LeaderboardSync.Instance.onLeaderBoardCommitFinished += OnCommitFinished;
		LeaderboardSync.Instance.onLeaderBoardGetFinished += OnGetFinished;
		LeaderboardSync.Instance.UploadScore();
	}
	
	public void SyncFailed()
	{
		// With MAX_RETRY_COUNT 3, the first three failures each resend through SendMaxLength, and
		// the fourth shows the failure box.
		if (_currentRetryCount < MAX_RETRY_COUNT)
		{
			_currentRetryCount++;
			SendMaxLength();
		}
		else
		{
			SyncFailedPostProcess();
		}
	}
	
	public void SyncFailedPostProcess()
	{
		// Cancelling the pending timer stops a direct call, such as one from SyncFailed, from
		// being followed by a second failure box at the timeout.
		CancelInvoke("SyncFailedPostProcess");
		_isSyncing = false;
			
		MessageBoxSetting setting = new MessageBoxSetting();
		setting.message = SYNC_FAILED_MESSAGE;
		setting.onButtonPressed = null;				// 可以自訂按下按鈕時要做什麼
        setting.onButtonReleased = MessageBox.Instance.Hide;		// 可以自訂放開按鈕時要做什麼
		
		MessageBox.Instance.Show(setting);
	}
	
	public void OnCommitFinished(bool isSuccess)
	{
		DebugLabel.Instance.Append("OnCommitFinished: "  + isSuccess);
		LeaderboardSync.Instance.onLeaderBoardCommitFinished -= OnCommitFinished;
		
		// The friend list is requested whether or not the upload succeeded.
		GetMaxLengthBoard();
	}
		
	public void OnGetFinished(string error, Dictionary<string, FacebookLeaderboardUser> result)
	{
		CancelInvoke("SyncFailedPostProcess");
		LeaderboardSync.Instance.onLeaderBoardGetFinished -= OnGetFinished;
		
		DebugLabel.Instance.Append("OnGetFinished");
		
		MessageBoxSetting setting = new MessageBoxSetting();
		// A null or empty error counts as success; only then are the results cached and passed on.
		if (error != null && error.Length > 0)
		{
			setting.message = error;
		}
		else
		{
			setting.message = SYNC_SUCCESS_MESSAGE;
		}
		
		setting.onButtonPressed = null;				// 可以自訂按下按鈕時要做什麼
        setting.onButtonReleased = MessageBox.Instance.Hide;		// 可以自訂放開按鈕時要做什麼
		
		MessageBox.Instance.Show(setting);
		
		_isSyncing = false;
		
		if (error == null || error.Length == 0)
		{
			facebookLeaderboardCache = result;
			FacebookLeaderBoardFriendUI.Instance.SetUserData(facebookLeaderboardCache);
			LeaderboardSync.Instance.OnGetFriendScores(error, result);
			ServerMessageManager.Instance.GetMessageList();
		}
    }
	
	public void SendMaxLength()
	{
		// Needs a FacebookLeaderBoardAndroid on the same GameObject; otherwise GetComponent
		// returns null and the call throws.
		gameObject.GetComponent<FacebookLeaderBoardAndroid>().TestSendLeaderScore();
	}
	
	public void ShareNewBody()
	{
	}
	
	public void GetMaxLengthBoard()
	{
		// Needs a FacebookSync on the same GameObject for the same reason.
		gameObject.GetComponent<FacebookSync>().GetFriendList();

	}
}
