/*
 * Lets the leaderboard UI be driven from the inspector: toggles checked in Update either rebuild
 * friendResult from the testData list or push it, with a fake player ID, into the
 * FacebookLeaderBoardFriendUI and SocialPanel on the same GameObject. Set isRefreshTestData before
 * isFireTestData, or the last dictionary built (empty at first) is what gets sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FacebookLeaderBoardFriendUITest : MonoBehaviour {

    /// <summary>
    /// Both are looked up on this GameObject in Awake; either may be absent and is then skipped
    /// when data is fired.
    /// </summary>
    private FacebookLeaderBoardFriendUI _ui;
    private SocialPanel _socialPanel;

    public List<FacebookLeaderboardTestData> testData;
    public bool isFireTestData = false;
    public bool isRefreshTestData = false;

    public Dictionary<string, FacebookLeaderboardUser> friendResult = new Dictionary<string, FacebookLeaderboardUser>();
    public string myFacebookID = string.Empty;

    private void Awake()
    {
        _ui = gameObject.GetComponent<FacebookLeaderBoardFriendUI>();
        _socialPanel = gameObject.GetComponent<SocialPanel>();
    }

	// Use this for initialization
	void Start () {
	
	}

    private void RefreshTestData()
    {
        if (testData == null)
        {
            return;
        }

        // Rebuilt from scratch, and Dictionary.Add throws on a repeated ID in testData, leaving
        // only the entries added before it.
        friendResult.Clear();

        for (int i = 0; i < testData.Count; i++)
        {
            FacebookLeaderboardUser user = GetUser();
            user.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] = testData[i].Score;
            user.userData.id = testData[i].ID;
            user.userData.name = testData[i].Name;
            friendResult.Add(testData[i].ID, user);
        }
    }

    /// <summary>
    /// Returns a user with an empty score dictionary and a blank friend, so RefreshTestData can
    /// assign fields without null checks.
    /// </summary>
    private FacebookLeaderboardUser GetUser()
    {
        FacebookLeaderboardUser user = new FacebookLeaderboardUser();
        user.record = new LeaderboardRecord();
        user.record.scoreRecord = new Dictionary<string, float>();
        user.userData = new FacebookFriend();
        return user;
    }
	
	// Update is called once per frame
	void Update () {
        if (isRefreshTestData)
        {
            // Each flag is cleared before its work runs, so one inspector tick fires exactly once.
            isRefreshTestData = false;
            RefreshTestData();
        }
        if (isFireTestData)
        {
            isFireTestData = false;
            // Replaces LeaderboardSync's player profile with one holding only myFacebookID;
            // SetUserData compares keys against this ID to pick the player's picture.
            LeaderboardSync.Instance.myFacebookResult = new FacebookMeResult();
            LeaderboardSync.Instance.myFacebookResult.id = myFacebookID;
            if (_ui != null)
            {
                _ui.SetUserData(friendResult);
            }
            if (_socialPanel != null)
            {
                _socialPanel.RefreshFriendUI(friendResult);
            }
            


        }
	}
}

/// <summary>
/// Serializable so list entries can be edited in the inspector.
/// </summary>
[Serializable]
public class FacebookLeaderboardTestData
{
    public string ID;
    public string Name;
    public int Score;

    public FacebookLeaderboardTestData()
    {
    }
}
