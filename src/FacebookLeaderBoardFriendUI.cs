/*
 * Places a profile picture for each leaderboard user on a row whose ground height comes from their
 * MAX_LENGTH score, and moves the player's own picture to the front of its row at a larger size.
 * OnLeaderboardResult is subscribed to LeaderboardSync in Start; it caches each successful result
 * and hands it to SetUserData. UpdateMyScore writes the player's saved record into that same
 * cached dictionary and lays it out again. SetUserData reuses a child named after each user ID or
 * creates one from a Resources prefab, groups pictures by row in _depthToObjectList, then
 * recomputes x positions for every affected row, tweening rows the player's picture enters or
 * leaves. Each layout then starts a coroutine that refreshes children one at a time, and
 * ClearNonExistUser destroys children whose names are missing from a given dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class FacebookLeaderBoardFriendUI : MonoBehaviour {

    /// <summary>
    /// Set only by the first Awake that finds it null, so Instance keeps pointing at the first
    /// component even if another one wakes later.
    /// </summary>
    private static FacebookLeaderBoardFriendUI _instance;

    /// <summary>
    /// Local y offset added after a picture is snapped to ground height; the player's tween target
    /// reuses it so both kinds of placement agree.
    /// </summary>
    private static float OBJECT_Y_OFFSET = -106.0f;
    /// <summary>
    /// Edge length in pixels of the player's enlarged picture; x positions in the player's row
    /// leave this much room before the other pictures.
    /// </summary>
    private static float MY_PIC_WIDTH = 200.0f;

    /// <summary>
    /// Last successful result, kept so UpdateMyScore can edit one score in place and lay the same
    /// dictionary out again.
    /// </summary>
    private Dictionary<string, FacebookLeaderboardUser> resultCache;

    public static FacebookLeaderBoardFriendUI Instance { get { return _instance; } }

    private string FACEBOOK_USER_PREFAB_PATH = "GUI/FacebookFriend_Earth";

    public Dictionary<string, Texture2D> fbProfilePicCache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Row key (score plus one, truncated to int) to the pictures in that row; emptied at the start
    /// of every SetUserData, and the player's picture is kept at index 0 of its row.
    /// </summary>
    private Dictionary<int, List<GameObject>> _depthToObjectList = new Dictionary<int, List<GameObject>>();

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

	// Use this for initialization
	void Start () {
        RegisterDelegate();
	}

    private void RegisterDelegate()
    {
        // Removing before adding keeps the handler subscribed exactly once even if this runs
        // again.
        LeaderboardSync.Instance.onLeaderBoardGetFinished -= OnLeaderboardResult;
        LeaderboardSync.Instance.onLeaderBoardGetFinished += OnLeaderboardResult;
    }

    public void OnLeaderboardResult(string error, Dictionary<string, FacebookLeaderboardUser> result)
    {
        Debug.Log("OnLeaderboardResult");
        // On error, resultCache and the pictures already on screen are left as they were.
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError("Error! " + error);
            return;
        }
        resultCache = result;
        SetUserData(resultCache);
    }

    public void UpdateMyScore()
    {
        // Does nothing until the player's own profile and a leaderboard result holding their record have both arrived.
        if (resultCache == null || LeaderboardSync.Instance.myFacebookResult == null || !resultCache.ContainsKey(LeaderboardSync.Instance.myFacebookResult.id))
        {
            return;
        }
        // Overwrites the cached MAX_LENGTH score with the saved total-length record, so the layout
        // that follows puts the player's picture on the row for that value.
        resultCache[LeaderboardSync.Instance.myFacebookResult.id].record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord;
        SetUserData(resultCache);
    }

    /// <summary>
    /// Reads LeaderboardSync.Instance.myFacebookResult.id for every user, so the player's profile
    /// must be set before this is called.
    /// </summary>
    public void SetUserData(Dictionary<string, FacebookLeaderboardUser> friendResult)
    {
        Debug.Log("SetUserData");
        GameObject item;
        bool isAnyItemReused = false;

        _depthToObjectList.Clear();
        // Rows whose x layout must be redone: the row each picture now lands in, plus, for a
        // reused picture, the score it held before SetData replaces it, so a row a picture leaves
        // is closed up too.
        List<int> RowToBeRealign = new List<int>();
        // Both stay -1 when the player's ID is not among the keys, and then no row gets the
        // player-specific layout.
        int myRow = -1;
        int myPreviousRow = -1;
        foreach (KeyValuePair<string, FacebookLeaderboardUser> pair in friendResult)
        {
            if (string.IsNullOrEmpty(pair.Key))
            {
                continue;
            }

            Debug.Log("Set user data: " + pair.Key);
            // A user without a record gets one with MAX_LENGTH 0, so they land on row 1 instead of
            // being skipped.
            if (pair.Value.record == null)
            {
                pair.Value.record = new LeaderboardRecord();
                pair.Value.record.scoreRecord = new Dictionary<string, float>();
                pair.Value.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] = 0;
                pair.Value.record.FacebookID = pair.Key;
            }
            // Row key is this value truncated by the int casts below; for example, a score of 41.7
            // gives 42.7 and row 42, and a score of 0 gives row 1.
            float height = pair.Value.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] + 1;

            // Children are named after user IDs, so a name lookup is how an existing picture is
            // found and reused across calls.
            if (transform.FindChild(pair.Key) == null)
            {
                item = Instantiate(Resources.Load(FACEBOOK_USER_PREFAB_PATH)) as GameObject;
                item.transform.parent = transform;
                item.transform.localScale = Vector3.one;
                item.name = pair.Key;
                item.transform.localPosition = Vector3.zero;
            }
            else
            {
                isAnyItemReused = true;
                item = transform.FindChild(pair.Key).gameObject;

                // The reused picture's score is still its old value here, so this records the row
                // it is leaving.
                if (!RowToBeRealign.Contains(item.GetComponent<FacebookFriendUI>().score))
                {
                    RowToBeRealign.Add(item.GetComponent<FacebookFriendUI>().score);
                }
            }
            // World Y is set first so the ground height applies, then the local offset is
            // added on top; a picture already shown moves to its new score's row the same way.
            item.transform.position = new Vector3(item.transform.position.x, GroundController.Instance.GetGroundY((int)height), item.transform.position.z);
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + OBJECT_Y_OFFSET, item.transform.localPosition.z);

            //need to align x
            if (!RowToBeRealign.Contains((int)height))
            {
                RowToBeRealign.Add((int)height);
            }

            if (!_depthToObjectList.ContainsKey((int)height))
            {
                _depthToObjectList[(int)height] = new List<GameObject>();
            }

            //sorting, me first
            if (string.Compare(pair.Key, LeaderboardSync.Instance.myFacebookResult.id) == 0)
            {
                List<GameObject> rowObjects = new List<GameObject>();
                rowObjects.Add(item);
                rowObjects.AddRange(_depthToObjectList[(int)height]);
                _depthToObjectList[(int)height] = rowObjects;
                // Read before SetData below replaces the score, so it holds the row the player's
                // picture occupied before this layout.
                myPreviousRow = item.GetComponent<FacebookFriendUI>().score;
                myRow = (int)height;
            }
            else
            {
                _depthToObjectList[(int)height].Add(item);
            }

            item.SetActive(true);
            item.GetComponent<FacebookFriendUI>().SetData(pair.Value);
            Debug.Log("Set finished");
        }

        Debug.Log("Re adjust x position");
        // Rows that no longer hold any picture are skipped, since nothing is left in them to move.
        for (int i = 0; i < RowToBeRealign.Count; i++)
        {
            Debug.Log("_rowToBeRealign: " + RowToBeRealign[i]);
            if (!_depthToObjectList.ContainsKey(RowToBeRealign[i]))
            {
                continue;
            }

            List<GameObject> rowObjects = _depthToObjectList[RowToBeRealign[i]];
            //if this is my row, make my pic at first
            if (RowToBeRealign[i] == myPreviousRow && myPreviousRow != myRow)
            {
                // The player's picture has left this row: each remaining picture jumps to the x
                // formula used beside the enlarged picture and then tweens for one second to even
                // spacing k*(width+margin). When the player stays in the same row this branch is
                // skipped and the next one handles it.
                for (int k = 0; k < rowObjects.Count; k++)
                {
                    rowObjects[k].transform.localPosition = new Vector3((MY_PIC_WIDTH - FacebookFriendUI.PROFILE_PIC_WIDTH) / 2 + MY_PIC_WIDTH + (k - 1) * (FacebookFriendUI.PROFILE_PIC_WIDTH + FacebookFriendUI.PROFILE_PIC_MARGIN),
                                                                rowObjects[k].transform.localPosition.y, rowObjects[k].transform.localPosition.z);
                    Vector3 target = new Vector3(k * (FacebookFriendUI.PROFILE_PIC_WIDTH + FacebookFriendUI.PROFILE_PIC_MARGIN),
                                                rowObjects[k].transform.localPosition.y, rowObjects[k].transform.localPosition.z);
                    HOTween.To(rowObjects[k].transform, 1.0f, new TweenParms().Prop("localPosition", target));
                }
            }
            else if (RowToBeRealign[i] == myRow)
            {
                // x centres the standard-size slot within the enlarged one at (MY_PIC_WIDTH -
                // PROFILE_PIC_WIDTH)/2; y is this row's ground height minus this object's world y,
                // divided by a fixed constant, then shifted by OBJECT_Y_OFFSET and the same
                // half-difference.
                Vector3 target = new Vector3((MY_PIC_WIDTH - FacebookFriendUI.PROFILE_PIC_WIDTH) / 2, ((GroundController.Instance.GetGroundY(RowToBeRealign[i]) - transform.position.y) / 0.001760563f) + OBJECT_Y_OFFSET - (MY_PIC_WIDTH - FacebookFriendUI.PROFILE_PIC_WIDTH) / 2, rowObjects[0].transform.localPosition.z);
                HOTween.To(rowObjects[0].transform, 1.0f, new TweenParms().Prop("localPosition", target));
                // Enlarges the player's picture, and its first child's texture, which is kept 10
                // pixels wider and taller than the picture.
                rowObjects[0].gameObject.GetComponent<FacebookFriendUI>()._imageTexture.width = (int)MY_PIC_WIDTH;
                rowObjects[0].gameObject.GetComponent<FacebookFriendUI>()._imageTexture.height = (int)MY_PIC_WIDTH;
                rowObjects[0].gameObject.GetComponent<FacebookFriendUI>()._imageTexture.transform.GetChild(0).gameObject.GetComponent<UITexture>().width = (int)MY_PIC_WIDTH + 10;
                rowObjects[0].gameObject.GetComponent<FacebookFriendUI>()._imageTexture.transform.GetChild(0).gameObject.GetComponent<UITexture>().height = (int)MY_PIC_WIDTH + 10;


                for (int j = 1; j < rowObjects.Count; j++)
                {
                    // The other pictures in the player's row start at even spacing and tween right
                    // past the enlarged picture; j-1 is used because slot 0 belongs to the player.
                    rowObjects[j].transform.localPosition = new Vector3(j * (FacebookFriendUI.PROFILE_PIC_WIDTH + FacebookFriendUI.PROFILE_PIC_MARGIN),
                                                                rowObjects[j].transform.localPosition.y, rowObjects[j].transform.localPosition.z);
                    Vector3 target1 = new Vector3((MY_PIC_WIDTH - FacebookFriendUI.PROFILE_PIC_WIDTH) / 2 + MY_PIC_WIDTH + (j-1) * (FacebookFriendUI.PROFILE_PIC_WIDTH + FacebookFriendUI.PROFILE_PIC_MARGIN),
                                                rowObjects[j].transform.localPosition.y, rowObjects[j].transform.localPosition.z);
                    HOTween.To(rowObjects[j].transform, 1.0f, new TweenParms().Prop("localPosition", target1));
                }
            }
            //if not, put pic evenly
            else
            {
                // Rows not involving the player are snapped to even spacing with no tween.
                for (int j = 0; j < rowObjects.Count; j++)
                {
                    rowObjects[j].transform.localPosition = new Vector3(j * (FacebookFriendUI.PROFILE_PIC_WIDTH + FacebookFriendUI.PROFILE_PIC_MARGIN), 
                                                                rowObjects[j].transform.localPosition.y, rowObjects[j].transform.localPosition.z);
                }
            }
        }

        // Each call starts another coroutine, so calls made less than five seconds apart produce
        // refresh passes that overlap.
        StartCoroutine(RefreshUICoroutine());
    }

    private IEnumerator RefreshUICoroutine()
    {
        // Waits five seconds, then refreshes one child every two seconds; childCount is read on
        // each pass, so children added or destroyed in the meantime change how far it goes. Every
        // child must carry a FacebookFriendUI.
        yield return new WaitForSeconds(5);

        for (int i = 0; i < transform.childCount; i++)
        {
            Debug.Log("RefreshUI: " + transform.GetChild(i).gameObject.GetComponent<FacebookFriendUI>().userID);
            transform.GetChild(i).gameObject.GetComponent<FacebookFriendUI>().RefreshByData();
            yield return new WaitForSeconds(2);
        }
    }

    public void ClearNonExistUser(Dictionary<string, object> userDataDict)
    {
        // Only child names are compared with the keys, so this relies on children being named by
        // user ID, as SetUserData does.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (!userDataDict.ContainsKey(transform.GetChild(i).name))
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
