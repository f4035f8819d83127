/*
 * Runs the Facebook side of the leaderboard on Android through the Prime31 plugin. It handles
 * login and reauthorization with publish permissions, fetches the player's profile and friend
 * list, asks ParseManager for the scores of those friends plus the player, and reports the merged
 * dictionary through LeaderboardSync.onLeaderBoardGetFinished. Reauth success clears the cached
 * profile and fetches it again. GetFriendList fetches a missing profile first, then makes a graph
 * request backed by a retry timer; the friend-list completion cancels the timer, rebuilds
 * facebookLeaderboardUserDict, and OnFBFriendScores attaches records and drops friends that have
 * none. Score upload caches its data, makes sure a session and profile exist, and is guarded by
 * _isSendingScore.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FacebookSync : MonoBehaviour{

    const int MAX_FRIENDLIST_RETRY_COUNT = 5;
    const float FRIENDLIST_RETRY_INTERVAL = 2.0f;
    //twitter magic
    string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";

    /// <summary>
    /// Guards Init so the handlers are registered only once per component.
    /// </summary>
    public bool isInitialized = false;
    /// <summary>
    /// Becomes true when a reauthorization request goes out, not when it succeeds; OnReauthFailed
    /// sets it back to false.
    /// </summary>
    public bool isReauthed = false;
    private int _friendListRetryCount = 0;
    private List<string> _fbFriendIDList = new List<string>();
    /// <summary>
    /// Last data passed to SetLeaderBoard; ParseSendScore and ReSendSetLeaderBoard read it, so
    /// SetLeaderBoard must run before either of them.
    /// </summary>
    private FacebookLeaderboardSingleData _cachedLeaderboardUpdate;
    /// <summary>
    /// Friend ID to user; rebuilt when a friend list arrives, and records are attached later by
    /// OnFBFriendScores.
    /// </summary>
    public Dictionary<string, FacebookLeaderboardUser> facebookLeaderboardUserDict = new Dictionary<string, FacebookLeaderboardUser>();
    /// <summary>
    /// The player's profile from getMe, held separately from
    /// LeaderboardSync.Instance.myFacebookResult, which GetFriendList checks first.
    /// </summary>
    public FacebookMeResult myFacebookResult = null;
    /// <summary>
    /// True from ParseSendScore until OnParseSendScoreComplete; uploads requested in that window
    /// are dropped, not queued.
    /// </summary>
    public bool _isSendingScore = false;

    private void Awake()
    {
    }

    public void Init()
    {
        if (isInitialized)
        {
            return;
        }
        RegisterDelegates();
        isInitialized = true;
    }

	// Use this for initialization
	void Start () {
        Init();
	}

    /// <summary>
    /// All seven handlers are removed but only four are added back, so OnSessionOpened,
    /// OnGraphSuccess and OnGraphFailed are not attached by this method.
    /// </summary>
    private void RegisterDelegates()
    {
        FacebookManager.loginFailedEvent -= OnLoginFailed;
        FacebookManager.preLoginSucceededEvent -= PreloginSuccess;
        FacebookManager.sessionOpenedEvent -= OnSessionOpened;
        FacebookManager.graphRequestCompletedEvent -= OnGraphSuccess;
        FacebookManager.graphRequestFailedEvent -= OnGraphFailed;
        FacebookManager.reauthorizationFailedEvent -= OnReauthFailed;
        FacebookManager.reauthorizationSucceededEvent -= OnReauthSuccessed;

        FacebookManager.loginFailedEvent            += OnLoginFailed;
        FacebookManager.preLoginSucceededEvent      += PreloginSuccess;
        FacebookManager.reauthorizationFailedEvent += OnReauthFailed;
        FacebookManager.reauthorizationSucceededEvent += OnReauthSuccessed;
    }

    public void PreloginSuccess()
    {
        Debug.Log("PreloginSuccess");

        // isReauthed is set before the request returns, so a re-authorization in flight is not
        // asked again; a failed one clears it and is asked again on the next sign-in.
        if (!isReauthed)
        {
            Reauth();
        }
    }

    public void TestSendLeaderScore()
    {
        Debug.Log("TestSendLeaderScore");
        ShareStatus();
    }

    public void Reauth()
    {
        isReauthed = true;
        // The result comes back through the reauthorization events registered above, not through a
        // return value.
        FacebookAndroid.reauthorizeWithPublishPermissions(new string[] {"publish_actions", "user_friends", "email"}, FacebookSessionDefaultAudience.Friends);
    }

    private void ShareStatus()
    {
        Dictionary<string, string> parms = new Dictionary<string, string>() {
            { "link", "http://www.google.com" },
            { "name", "link name goes here" },
            { "picture", "http://prime31.com/assets/images/prime31logo.png"},
            { "caption", "the caption for the image is here" }
        };

        FacebookAndroid.showDialog("stream.publish", parms);
    }

    /// <summary>
    /// Matches the bool shape of onReauthComplete, so it can be used as that callback.
    /// </summary>
    public void GetFriendList_AfterReauth(bool isSuccessed)
    {
        if (isSuccessed)
        {
            GetFriendList();
        }
        else
        {
            Debug.LogError("Reauth failed. Unable to get friend list.");
        }
    }

    public void GetFriendList_AfterGetMe(string error, FacebookMeResult result)
    {
        myFacebookResult = result;

        if (result != null)
        {
            GetFriendList();
        }
    }


    public void GetFriendList()
    {
        // Without a profile in LeaderboardSync this only starts a single-sign-on login; the friend
        // request has to be started again once login completes.
        if(LeaderboardSync.Instance.myFacebookResult == null)
        {
            FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SingleSignOn);
            FacebookAndroid.login();
            return;
        }
        
        // GetFriendList_AfterGetMe calls back in here once the profile arrives; a null profile
        // ends the chain.
        if (myFacebookResult == null)
        {
            Facebook.instance.getMe(GetFriendList_AfterGetMe);
            return;
        }

        Debug.Log("Requesting friendList...");
        string url = "v2.1/me/friends";
        // Both outcomes go to OnFacebookGetAppFriendListComplete, which also stops the retry
        // timer.
        Facebook.instance.graphRequest(url, (error, obj) =>
        {
            if (error != null)
                this.OnFacebookGetAppFriendListComplete(error, null);
            else
                this.OnFacebookGetAppFriendListComplete(null, Prime31.Json.decodeObject<FacebookFriendsResult>(obj, null));
        });
        _friendListRetryCount = 0;
        // The first retry fires after 4 s and then every 2 s: getFriends is called at 4, 6, 8 and
        // 10 s, and the fifth tick at 12 s reports failure, unless a completion cancels the timer
        // first.
        InvokeRepeating("GetFriendList_retry", FRIENDLIST_RETRY_INTERVAL * 2, FRIENDLIST_RETRY_INTERVAL);
    }

    public void GetFriendList_retry()
    {
        _friendListRetryCount++;
        if(_friendListRetryCount >= MAX_FRIENDLIST_RETRY_COUNT)
        {
            Debug.LogError("Get friendlist failed: retry count exceeded.");
            if (LeaderboardSync.Instance.onLeaderBoardGetFinished != null)
            {
                LeaderboardSync.Instance.onLeaderBoardGetFinished("fb get friend list failed", null);
            }
            CancelInvoke("GetFriendList_retry");
            return;
        }
        // Retries use getFriends rather than the graph URL; their completion goes through the same
        // handler and stops the timer.
        Facebook.instance.getFriends(OnFacebookGetAppFriendListComplete);
    }

    public void LoginAndReauthFacebook()
    {
        // Logs in only when no reauthorization has been started and the session is invalid;
        // otherwise it does nothing.
        if (!isReauthed && !FacebookAndroid.isSessionValid())
        {
            FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SingleSignOn);
            FacebookAndroid.login();
            return;
        }
    }

    public void SetLeaderBoard(FacebookLeaderboardSingleData data)
    {

        // Cached before the session check so ReSendSetLeaderBoard can resend the same data after
        // login.
        _cachedLeaderboardUpdate = data;

        Debug.Log("Set Android Leaderboard");
        if (!isReauthed && !FacebookAndroid.isSessionValid())
        {
            Debug.Log("FB session invalid");
            FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SingleSignOn);
            FacebookAndroid.login();
            return;
        }
        Debug.Log("FB session valid");

        Debug.Log("SetLeaderBoard: " + _cachedLeaderboardUpdate.maxLength + "," + _cachedLeaderboardUpdate.collection + " on " + _cachedLeaderboardUpdate.type);
        // SendScore_AfterGetMe continues the upload once the profile arrives, and skips it if the
        // profile is null.
        if (myFacebookResult == null)
        {
            Facebook.instance.getMe(SendScore_AfterGetMe);
            return;
        }
        ParseSendScore();
    }

    public void SendScore_AfterGetMe(string error, FacebookMeResult result)
    {
        myFacebookResult = result;
        if (result != null)
        {
            ParseSendScore();
        }
    }

    public void ReSendSetLeaderBoard(bool isSuccessed)
    {
        if (isSuccessed)
        {
            Debug.Log("ReSendSetLeaderBoard");
            
            SetLeaderBoard(_cachedLeaderboardUpdate);
        }
        else
        {
            Debug.Log("get me failed");
        }
    }

    public void OnGetMe(string error, FacebookMeResult result)
    {
        // A null or empty error counts as success.
        if(error == null || error.Length == 0)
        {
            Debug.Log("OnGetMe: " + result.id);
        }
        else
        {
            Debug.Log("OnGetMe failed");
        }
        myFacebookResult = result;
        // The listener is notified whether or not getMe succeeded, and myFacebookResult may be
        // null when it runs.
        if (LeaderboardSync.Instance.onGetMyFacebookResult != null)
        {
            LeaderboardSync.Instance.onGetMyFacebookResult();
        }
    }
    
    public void PrintMe()
    {
        if(myFacebookResult == null)
        {
            return;
        }
        Debug.Log("My data: ");
        Debug.Log("1: " + myFacebookResult.gender);
        Debug.Log("2: " + myFacebookResult.locale);
        if (myFacebookResult.location != null)
        {
            Debug.Log("3: " + myFacebookResult.location.name);
        }
        if (myFacebookResult.hometown != null)
        {
            Debug.Log("4: " + myFacebookResult.hometown.name);
        }
        Debug.Log("5: " + myFacebookResult.timezone);
        Debug.Log("6: " + myFacebookResult.verified);
        Debug.Log("7: " + myFacebookResult.username);
        Debug.Log("8: " + myFacebookResult.link);
        Debug.Log("9: " + myFacebookResult.first_name);
        Debug.Log("10: " + myFacebookResult.last_name);
        Debug.Log("11: " + myFacebookResult.updated_time);
    }

    public void ParseSendScore()
    {
        Debug.Log("ParseSendScore: " + myFacebookResult.id + " on level " + _cachedLeaderboardUpdate.type + ": " + _cachedLeaderboardUpdate.maxLength + ", email: " + _cachedLeaderboardUpdate.email);

        if(_isSendingScore)
        {
            return;
        }
        _isSendingScore = true;
        // MAX_LENGTH and COLLECTION are always uploaded together from the cached data.
        Dictionary<string, float> scoreDict = new Dictionary<string, float>();
        scoreDict[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] = _cachedLeaderboardUpdate.maxLength;
        scoreDict[LeaderboardSync.ELeaderboardType.COLLECTION.ToString()] = _cachedLeaderboardUpdate.collection;

        Singleton<ParseManager>.Instance.UpdateScore("Neu", myFacebookResult.id, scoreDict, _cachedLeaderboardUpdate.email, OnParseSendScoreComplete);
    }

    public void ParseSendMyData()
    {
        Debug.Log("Parse send: " + Facebook.instance.meFullJSON);
        // Uploads the player's full profile JSON under their Facebook ID.
        Singleton<ParseManager>.Instance.SendMyData("Neu_User", myFacebookResult.id, Facebook.instance.meFullJSON, OnParseSendMeComplete);
    }

    public void OnParseSendScoreComplete()
    {
        Debug.Log("OnParseSendScoreComplete");
        if (LeaderboardSync.Instance.onLeaderBoardCommitFinished != null)
        {
            LeaderboardSync.Instance.onLeaderBoardCommitFinished(true);
        }

        _isSendingScore = false;
    }

    public void OnParseSendMeComplete()
    {
        Debug.Log("OnParseSendMeComplete");
    }

    #region Facebook response

    public void OnFacebookGetAppFriendListComplete(string error, FacebookFriendsResult ffr)
    {
        Debug.Log("OnFacebookGetAppFriendListComplete");
        // Any response, including an error, stops further retries.
        CancelInvoke("GetFriendList_retry");
        if (error != null && error.Length > 0)
        {
            Debug.Log("GetLeaderBoard, error: " + error);
            if (LeaderboardSync.Instance.onLeaderBoardGetFinished != null)
            {
                LeaderboardSync.Instance.onLeaderBoardGetFinished("fb get list failed", null);
            }
            return;
        }

        // When data is null, the dictionary and ID list keep their previous contents and scores
        // are still requested for them.
        if (ffr != null && ffr.data != null)
        {
            facebookLeaderboardUserDict.Clear();
            Debug.Log("GetLeaderBoard, count: " + ffr.data.Count);
            _fbFriendIDList.Clear();
            for (int i = 0; i < ffr.data.Count; i++)
            {
                FacebookLeaderboardUser appFriend = new FacebookLeaderboardUser();
                appFriend.userData = ffr.data[i];
                facebookLeaderboardUserDict[ffr.data[i].id] = appFriend;
                Debug.Log("Friend: " + ffr.data[i].name + "/" + ffr.data[i].id);
                _fbFriendIDList.Add(ffr.data[i].id);
            }
        }
        else
        {
            Debug.Log("GetLeaderBoard: null result!");
        }

        RequestFBFriendScores();
    }
    #endregion


    public void RequestFBFriendScores()
    {
        Debug.Log("RequestFBFriendScores: Neu of " + _fbFriendIDList.Count + " friend(s)");
        //add me on the list
        Debug.Log("Get my score along with friends'");
        if (myFacebookResult != null)
        {
            // Appended on every call, while the list is cleared only when a friend list arrives,
            // so a repeated call without a new list adds the player's ID again.
            _fbFriendIDList.Add(myFacebookResult.id);
        }
        
        Singleton<ParseManager>.Instance.RetrieveAllLeaderBoard("Neu", _fbFriendIDList, LeaderboardSync.LeaderboardNameSet, OnFBFriendScores);
    }

    public void OnFBFriendScores(List<LeaderboardRecord> result)
    {
        Debug.Log("OnFBFriendScores");

        if (result == null)
        {
            Debug.LogError("Null result!");
            if (LeaderboardSync.Instance.onLeaderBoardGetFinished != null)
            {
                LeaderboardSync.Instance.onLeaderBoardGetFinished("parse get result failed or empty", null);
            }
            return;
        }

        Debug.Log("Result count: " + result.Count);

        for (int i = 0; i < result.Count; i++)
        {
            Debug.Log("Friend #" + result[i].FacebookID);
            foreach (KeyValuePair<string, float> pair in result[i].scoreRecord)
            {
                Debug.Log("Score " + pair.Key + ": " + pair.Value);
            }

            // IDs that are not in the friend list get a stub user, and every such stub is named
            // after the player.
            if (!facebookLeaderboardUserDict.ContainsKey(result[i].FacebookID))
            {
                facebookLeaderboardUserDict[result[i].FacebookID] = new FacebookLeaderboardUser();
                facebookLeaderboardUserDict[result[i].FacebookID].userData = new FacebookFriend();
                facebookLeaderboardUserDict[result[i].FacebookID].userData.id = result[i].FacebookID;
                facebookLeaderboardUserDict[result[i].FacebookID].userData.name = myFacebookResult != null ? myFacebookResult.name : string.Empty;
            }
            facebookLeaderboardUserDict[result[i].FacebookID].record = result[i];
        }

        // Keys are collected first because removing from a Dictionary while enumerating it throws;
        // friends with no stored record are dropped.
        List<string> remove = new List<string>();
        foreach (KeyValuePair<string, FacebookLeaderboardUser> pair in facebookLeaderboardUserDict)
        {
            if (pair.Value.record == null)
            {
                remove.Add(pair.Key);
            }
        }
        foreach(string key in remove)
        {
            facebookLeaderboardUserDict.Remove(key);
        }

        if (LeaderboardSync.Instance.onLeaderBoardGetFinished != null)
        {
            // Success is signalled with an empty error string, which OnLeaderboardResult treats as
            // no error; listeners receive this class's own dictionary, not a copy.
            LeaderboardSync.Instance.onLeaderBoardGetFinished(string.Empty, facebookLeaderboardUserDict);
        }
        else
        {
            Debug.Log("Null callback on LeaderboardSync!");
        }
    }

    #region Facebook delegates

    private void OnSessionOpened()
    {
        Debug.Log("OnSessionOpened");
    }

    private void OnGraphSuccess(object obj)
    {
        Debug.Log("Graph success: ");
    }

    private void OnGraphFailed(object obj)
    {
        Debug.Log("Graph fail: " + (string)obj);
    }

    private void OnLoginFailed(Prime31.P31Error error)
    {
        Debug.Log("OnLoginFailed " + error);
    }

    private void OnReauthSuccessed()
    {
        Debug.Log("OnReauthSuccessed success. Sync");
        // Cleared so nothing uses the old profile while the new one is being fetched.
        myFacebookResult = null;
        Debug.Log("Get my data");
        Facebook.instance.getMe(OnGetMe_AfterReauth);
    }

    public void OnGetMe_AfterReauth(string error, FacebookMeResult result)
    {
        myFacebookResult = result;
        Debug.Log("OnGetMe_AfterReauth");
        // With a listener, success means a non-null profile; without one, this falls back to
        // OnGetMe, which fires onGetMyFacebookResult instead.
        if (LeaderboardSync.Instance.onReauthComplete != null)
        {
            Debug.Log("call LeaderboardSync delegate");
            LeaderboardSync.Instance.onReauthComplete(result != null);
        }
        else
        {
            OnGetMe(error, result);
        }
    }

    public void OnGetMeProfile(string error, FacebookMeResult mer)
    {
        Debug.Log("OnGetMeProfile");
        if (error != null && error.Length > 0)
        {
            Debug.Log("OnGetMeProfile, error: " + error);
        }
        else if (mer != null)
        {
            Debug.Log("Profile: " + mer.gender + "/" + mer.locale);
        }
        else
        {
            Debug.Log("OnGetMeProfile: null result!");
        }
        
    }

    private void OnReauthFailed(Prime31.P31Error error)
    {
        Debug.Log("OnReauth failed. " + error);
        // Failure is reported through the same onReauthComplete callback that success uses, with
        // false.
        isReauthed = false;
        if (LeaderboardSync.Instance.onReauthComplete != null)
        {
            LeaderboardSync.Instance.onReauthComplete(false);
        }
    }
    #endregion
}
