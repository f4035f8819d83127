/*
 * Keeps the ordered list of body segments that hang below the head. It adds a segment when food
 * points fill the current level's grow bar, and removes every segment from a cut point down to the
 * tail. TailBody is where each segment is created: it stacks the segment under the previous one,
 * gives it a realtime grow-up deadline, tracks it through GrowingBodyList, growingCount,
 * NextGrowUpBody and LastGrowUpBody, and then moves the tail. A cut runs in two calls: CutBody
 * parks the cut segments under a separate root and plays a tween, and OnCutResultFinish later
 * raises onBodyCut for each and destroys them. Segments are looked up by names that parse as
 * integers, and that integer is also their HUD cooldown slot id.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyController : MonoBehaviour
{
    /// <summary>
    /// Joined with DEFAULT_BODY_TYPE in TailBody, so every segment is instantiated from this one
    /// prefab whatever BodyData it is given.
    /// </summary>
    public const string BODY_PREFAB_PATH = "Bribelix/Prefab/";
    public const string DEFAULT_BODY_TYPE = "BodyBase";

    /// <summary>
    /// Only the first instance to run Awake is stored; any later one leaves Instance unchanged.
    /// </summary>
    private static BodyController _instance = null;
    public static BodyController Instance { get { return _instance; } }

    public bool isInitialized;

    public Sprite CDBodySprite;
    public Sprite normalTailSprite;
    public Sprite capTailSprite;

    /// <summary>
    /// Added in TailBody; removed in BodyGrowingFinish or when cut in RemoveBodyFrom.
    /// GetShortestGrowingTime and GetLongestGrowingTime scan it.
    /// </summary>
    public List<GameObject> GrowingBodyList = new List<GameObject>();		//正在長大的Body
    public delegate void OnBodyTailedDelegate(GameObject newTailedObj);
    public delegate void OnBodyCutDelegate(GameObject cutBodyObj);
    public delegate void OnBodyGrownUp(GameObject bodyObj);
    public delegate void OnBodyGrowBoost(GameObject bodyObj);
    public delegate void OnBodyReset();
    public delegate void OnBodyLengthNewRecord();

    public OnBodyTailedDelegate onBodyTailed;
    public OnBodyCutDelegate onBodyCut;
    public OnBodyGrownUp onBodyGrownUp;
    public OnBodyGrowBoost onBodyGrowBoost;
    public OnBodyReset onBodyReset;
    public OnBodyLengthNewRecord onBodyLengthNewRecord;

    /// <summary>
    /// Sum of BodyData.Length over the current segments. bodyCount counts segments instead.
    /// </summary>
    private int _bodyLength;
    public int bodyCount { get { return _bodyList == null ? 0 : _bodyList.Count; } }

    public int bodyLength { get { return _bodyLength; } }
    /// <summary>
    /// Segments whose grow timer is still running; once it reaches maxGrowingBody, TailBody marks
    /// the head's stomach as full.
    /// </summary>
    public int growingCount;
    /// <summary>
    /// (realtime deadline, segment) with the earliest deadline among segments tailed since it was
    /// last cleared. Finishing or cutting that segment sets it to (0, null) without scanning the
    /// others, and the next TailBody refills it.
    /// </summary>
    public KeyValuePair<float, GameObject> NextGrowUpBody;
    /// <summary>
    /// Same as NextGrowUpBody but keeps the latest deadline.
    /// </summary>
    public KeyValuePair<float, GameObject> LastGrowUpBody;

    private Transform _bodyRoot;
    private Transform _bodyToRemoveRoot;

    public Transform _tailRoot;
    private List<GameObject> _bodyList;
    private Transform _tailObjTrans;
    private Vector3 _tailObjDefaultLocalPosition;
    private SpriteRenderer _tailRenderer;
        
    /// <summary>
    /// Segments cut by RemoveBodyFrom, kept under _bodyToRemoveRoot until OnCutResultFinish
    /// destroys them.
    /// </summary>
    private List<GameObject> _listOfDeletedObj = new List<GameObject>();

    public List<BodyData> bodyDataToBeTailed = new List<BodyData>();
    
    private BribelixLevelData levelData;

    /// <summary>
    /// Uses the segment count as the row index and clamps to the last row: with 5 rows and 7
    /// segments, row 4 is returned. Returns null until level data is loaded.
    /// </summary>
    public LevelData GetCurrentBribelixLevelData()
    {
        if (levelData == null || levelData.levelDataList == null) return null;
        
        //BodyController的Count直接反映Cho身體的長短
        if (levelData.levelDataList.Count <= this.bodyCount)
            return levelData.levelDataList[levelData.levelDataList.Count - 1];
        
        else
            return levelData.levelDataList[this.bodyCount];
    }

    public Transform GetBodyPosition(int bodyIndex)
    {
        // Any index outside 0..Count-1 yields null rather than throwing.
        if (_bodyList == null || bodyIndex < 0 || bodyIndex > _bodyList.Count - 1) return null;
        
        return _bodyList[bodyIndex].transform;
    }

    public Vector3 GetBodyPicSize(int bodyIndex)
    {
        // Out-of-range indices give Vector3.zero; otherwise this is the size of the segment
        // sprite's bounds.
        if (_bodyList == null || bodyIndex < 0 || bodyIndex > _bodyList.Count - 1) return Vector3.zero;

        return _bodyList[bodyIndex].GetComponent<Body>().sprite.sprite.bounds.size;
    }

    void Awake()
    {
        if (_instance == null)
            _instance = this;

        // The default tail and its starting local position are cached here; SetTailPosition
        // restores that position when the body is empty or ends in a non-animated segment.
        _tailObjTrans = transform.FindChild("Tail").FindChild("BribelixHeadTail");
        _tailObjDefaultLocalPosition = _tailObjTrans.localPosition;

        _tailRenderer = transform.FindChild("Tail").FindChild("BribelixHeadTail").gameObject.GetComponent<SpriteRenderer>();
    }

	void Start () 
    {
        // Initialize creates _bodyList and BuildObjReference finds _bodyRoot and levelData.
        // TailBody needs all of them, so nothing can be tailed before Start has run.
        Initialize();
        BuildObjReference();
        RegisterDelegate();
    }

    void Initialize()
    {
        _bodyList = new List<GameObject>();
        // The HUD gets one cooldown slot per body allowed to grow at once.
        HudController.Instance.SetMaxSlotCount(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxGrowingBody);

        isInitialized = true;
    }

    void Reset()
    {
        // Sets every segment and counter back to empty and raises onBodyReset.
        GrowingBodyList.Clear();

        // A default pair is (0, null), which TailBody treats as empty because its Value is null.
        NextGrowUpBody = new KeyValuePair<float, GameObject>();
        LastGrowUpBody = new KeyValuePair<float, GameObject>();

        for (int i = _bodyList.Count - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the old segments from _bodyRoot right away, so none is left
            // there when LoadFromDynamicList tails the saved ones in the same frame.
            DestroyImmediate(_bodyList[i].gameObject);
        }
        _bodyList.Clear();
        _bodyLength = 0;
        growingCount = 0;

        if (onBodyReset != null) onBodyReset();
    }

    void ClearAllDelegate()
    {
        onBodyTailed = null;
        onBodyCut = null;
    }

    void BuildObjReference()
    {
        _bodyRoot = transform.FindChild("Body");
        _bodyToRemoveRoot = transform.FindChild("BodyToBeRemoved");

        _tailRoot = transform.FindChild("Tail");
        levelData = GameDataCenter.Instance.BribelixData.bribelixLevel;
    }

    void RegisterDelegate()
    {
        // Removing the handler before adding it leaves a single subscription even if
        // RegisterDelegate runs more than once.
        ShopController.Instance.onItemBought -= OnItemBought;
        ShopController.Instance.onItemBought += OnItemBought;
    }

    #region Actions
    public void OnFeedEaten(FoodFly feed)
    {
        PrepareBody(feed);
    }

    public void PrepareBody(FoodFly feed)
    {
        // Growth is decided by the length rule in GrowBody_MutateByLength.
        GrowBody_MutateByLength(feed);
    }

    /// <summary>
    /// Returns until this food's eaten count reaches its GrowUpCount. After that, HeadController
    /// takes the count off and the BodyData mapped to the food ID is tailed.
    /// </summary>
    void GrowBody_MutateByFood(FoodFly feed)
    {
        int eatenCount = HeadController.Instance.FeedEatenCountDict[feed.feedData.staticData.ID];
        if (eatenCount < feed.feedData.staticData.GrowUpCount)
        {
            return;
        }

        HeadController.Instance.MinusGrowUpCount(feed);

        BodyData newBodyData = GameDataCenter.Instance.BodyData.GetDataFromFoodID(feed.feedData.staticData.ID);
        TailBody(newBodyData);
    }

    /// <summary>
    /// Adds the food's GrowPoint to eatenPoint and fills the grow bar against the current level's
    /// GrowBar. With GrowBar 10, eatenPoint 8 and GrowPoint 3, the total 11 reaches the bar: the
    /// point resets to 0, dropping the extra 1, and one segment is tailed with the growing effect.
    /// A total below the bar only plays the swallow effect.
    /// </summary>
    void GrowBody_MutateByLength(FoodFly feed)
    {
        LevelData currentLevelData; //BodyController的Count直接反映Cho身體的長短
        // The same last-row clamp as GetCurrentBribelixLevelData.
        if (bodyCount >= levelData.levelDataList.Count)
        {
            currentLevelData = levelData.levelDataList[levelData.levelDataList.Count - 1];
        }
        else
        {
            currentLevelData = levelData.levelDataList[bodyCount];
        }

        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint += feed.feedData.staticData.GrowPoint;
        // A negative GrowPoint can take the total below zero, so it is floored at 0.
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint < 0)
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint = 0;

        HudController.Instance.growBarGauge.SetBar(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint, currentLevelData.GrowBar);
        
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint >= currentLevelData.GrowBar)
        {
            // The segment's data is chosen by the count before the new segment is added.
            BodyData newBodyData = GameDataCenter.Instance.BribelixData.bribelixLevel.GetBodyDataByLevel(bodyCount);

            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint = 0;

            Transform newTailedObj = TailBody(newBodyData).transform;

            List<Transform> transList = new List<Transform>();
            transList.Add(newTailedObj);
            HeadController.Instance.PlayGrowingEffects(transList, false);
        }
        else
        {
            HeadController.Instance.PlaySwallowEffects();
        }
    }
    
    public void GrowBodySequence(int count, bool forcePlayLongAnimation = false)
    {
        // Tails count segments one after another, resetting eatenPoint first. Each segment takes
        // BodyData for the count at that moment, so successive segments use successive levels. One
        // growing effect then covers all of them; a count of 0 or less adds nothing and plays no
        // effect.
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint = 0;
        
        List<Transform> transList = new List<Transform>();
        for (int i = 0; i < count; i++ )
        {
            BodyData newBodyData = GameDataCenter.Instance.BribelixData.bribelixLevel.GetBodyDataByLevel(bodyCount);
            transList.Add(TailBody(newBodyData).transform);
        }

        if(transList.Count != 0)
            HeadController.Instance.PlayGrowingEffects(transList, forcePlayLongAnimation);
        
    }

    public GameObject TailBody(BodyData data)
    {
        // Creates a segment from the prefab and stacks it under the last one. It registers the
        // segment as growing, updates the counters and HUD cooldown, moves the tail, and checks
        // the length record. Returns the new object.
        GameObject newBody = Instantiate(Resources.Load(BODY_PREFAB_PATH + DEFAULT_BODY_TYPE)) as GameObject;

        // The index the segment will occupy becomes its id, both for StartGrowing and for its HUD
        // cooldown slot.
        int bodyName = _bodyList.Count;
        newBody.transform.parent = _bodyRoot;
        Body bodyScript = newBody.GetComponent<Body>();
        bodyScript.StartGrowing(bodyName, data);

        SpriteRenderer sprite = bodyScript.sprite;
        BoxCollider collider = newBody.GetComponent<BoxCollider>();
        // The collider matches the sprite's bounds with zero depth.
        collider.size = new Vector3(sprite.sprite.bounds.size.x, sprite.sprite.bounds.size.y, 0);
        if (_bodyList.Count == 0)
        {
            // The first segment's top edge sits at the root's origin: a sprite 25 tall is centred
            // at y = -12.5.
            newBody.transform.localPosition = new Vector3(0, -sprite.sprite.bounds.size.y / 2.0f, 0);
        }
        else 
        {
            BodyData lastBodyData = _bodyList[_bodyList.Count - 1].GetComponent<Body>().bodyData;

            // If the previous segment is neither animated nor has an Image, an error is logged and
            // the new object is returned before it is added to _bodyList or to any counter.
            if(_bodyList[_bodyList.Count - 1].GetComponent<Body>().isAnimatedBody == false && lastBodyData.Image == null)
            {
                Debug.LogError("Body image null: " + lastBodyData.id);
                return newBody;
            }

            // Centres are spaced by half the sum of the two heights so the edges touch. With the
            // previous segment at -12.5, 25 tall, and a new one 50 tall, the new centre is -12.5 -
            // 37.5 = -50.
            newBody.transform.localPosition = _bodyList[_bodyList.Count - 1].transform.localPosition
                + new Vector3(0, -(_bodyList[_bodyList.Count - 1].GetComponent<Body>().sprite.sprite.bounds.size.y + sprite.sprite.bounds.size.y) / 2.0f, 0);
        }

        _oldTailSize = newBody.GetComponent<Body>().sprite.sprite.bounds.size;
        
        float growingTime = 0;
        // Deadline = realtimeSinceStartup plus GrowingTime of the level row for the count before
        // the add, clamped to the last row. Realtime keeps it independent of Time.timeScale.
        if (bodyCount >= levelData.levelDataList.Count)
        {
            growingTime = Time.realtimeSinceStartup + levelData.levelDataList[levelData.levelDataList.Count - 1].GrowingTime;
        }
        else
        {
            growingTime = Time.realtimeSinceStartup + levelData.levelDataList[bodyCount].GrowingTime;
        }

        _bodyList.Add(newBody);

        //正在長大的body指的是這張種子還在變大，還沒在地上生菌
        GrowingBodyList.Add(newBody);

        // An empty pair, whose Value is null, is always replaced; otherwise only an earlier
        // deadline wins.
        if (NextGrowUpBody.Value == null || NextGrowUpBody.Key > growingTime)
            NextGrowUpBody = new KeyValuePair<float, GameObject>(growingTime, newBody);

        if (LastGrowUpBody.Value == null || LastGrowUpBody.Key < growingTime)
            LastGrowUpBody = new KeyValuePair<float, GameObject>(growingTime, newBody);
        
        growingCount++;

        _bodyLength += data.Length;

        if (onBodyTailed != null)
            onBodyTailed(newBody);

        HudController.Instance.PushGrowUPCD(bodyName, growingTime);

        // IsStomachFull is only set here; nothing in this class clears it.
        if (growingCount >= GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxGrowingBody) HeadController.Instance.IsStomachFull = true;

        // Must come after the add, because SetTailPosition reads the last entry of _bodyList.
        SetTailPosition();

        //最大長度紀錄
        if(bodyCount > GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord)
        {
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord = bodyCount;
            if (onBodyLengthNewRecord != null) onBodyLengthNewRecord();
            FacebookLeaderBoardFriendUI.Instance.UpdateMyScore();

            Debug.Log("Update length record: " + bodyCount);

            FlurryController.Instance.paramDict.Clear();
            //  foodPack
            if (FeedSpawnController.Instance.currentPatternData != null)
            {
                FlurryController.Instance.paramDict["Foodpack"] = FeedSpawnController.Instance.currentPatternData.FoodPack;
            }
            else
            {
                FlurryController.Instance.paramDict["Foodpack"] = "NULL";
            }
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Clear_.ToString() + (bodyCount + 1).ToString()
                , FlurryController.Instance.paramDict, false);
        }
        else
        {
            // paramDict is not cleared on this branch, so it carries whatever the last event left
            // in it.
            FlurryController.Instance.logEventWithParameters(
                FlurryController.EEventTiming.Playfield_Clear_Repeat_.ToString() + (bodyCount + 1).ToString()
                , FlurryController.Instance.paramDict, false);
        }

        return newBody;
    }

    //oldRow size: 25
    //old local pos = (0, 25)
    //newRow size = 50
    //new ideal pos = (0, 25 + 25)
    //(old local pos) + (0, (old size + new size) / 2)

    public void OnSwipe(SwipeGesture gesture)
    {
        // Turns a swipe into a cut height in screen pixels. The camera's local y is scaled from UI
        // units to pixels by Screen.height / activeHeight. With activeHeight 1280, Screen.height
        // 1920 and the camera at local y -400, the offset is -600, so a swipe at y 500 gives
        // cutterPos -100.
        UIRoot mUIRoot = NGUITools.FindInParents<UIRoot>(this.transform);

        //必須使用camera的localPosition來算是因為camera有在移動
        //再進一步來說，這部分會有誤差的原因是因為camera的gameObject.transform.position不會跟著camera的localPosition移動
        //但是傻瓜相機卻會使用gameObject.transform.position來做pick的偵測
        //目前雖然以hack的方式把position theSame (2014/11/27) 但確實是沒辦法意味著position會一致
        //目前cutterPos會誤差的原因是因為camera跟著CameraMover移動一大段距離，但position卻跟隨Cho移動
        float cutterPos = gesture.Position.y + TouchDetect.Instance.ControlCamera.transform.localPosition.y * (Screen.height / (float)mUIRoot.activeHeight);
        
        if (_bodyList == null || _bodyList.Count == 0) return;

        for (int i = 0; i < _bodyList.Count; i++)
        {
            // Segments run from the head down, so the first one whose screen y is below the cut
            // height receives the slash; one swipe slashes at most one segment.
            if (cutterPos > _bodyList[i].GetComponent<Body>().screenPos.y)
            {
                _bodyList[i].GetComponent<Body>().OnSlash(gesture);
                return;
            }
        }
    }

    /// <summary>
    /// Returns false when the name is null or no child of _bodyRoot has it. Otherwise the name is
    /// parsed as an index and every segment from there to the tail is removed. The resting cooldown
    /// set here is cleared by SetTailPosition once OnCutResultFinish runs.
    /// </summary>
    public bool CutBody(string bodyName)
    {
        int cutIndex = -1;

        if (bodyName == null || _bodyRoot.FindChild(bodyName) == null) return false;

        cutIndex = int.Parse(bodyName);

        HeadController.Instance.IsInRestingCD = true;

        RemoveBodyFrom(cutIndex);

        _tailRenderer.transform.FindChild("Hint").gameObject.SetActive(false);
        _tailRenderer.sprite = normalTailSprite;

        return true;
    }

    /// <summary>
    /// Walks from the tail back to index, so RemoveAt never shifts an entry that is still to be
    /// visited. A still-growing segment loses its HUD cooldown, leaves GrowingBodyList and
    /// growingCount, and clears NextGrowUpBody or LastGrowUpBody if they point to it. An index past
    /// the end removes nothing, but the tween and AttachResult still run with an empty list.
    /// </summary>
    void RemoveBodyFrom(int index)
    {
        Debug.Log("RemoveBodyFrom: " + index);
        _listOfDeletedObj.Clear();
        List<GameObject> listOfObjToBeAttached = new List<GameObject>();
        for (int i = _bodyList.Count - 1; i >= index; i--)
        {
            Body b = _bodyList[i].GetComponent<Body>();
            b.Freeze();

            int id = int.Parse(_bodyList[i].name);
            if (b.IsGrowing) //判斷長大中的body被刪除的時候要把它從待長大的清單中刪除
            {
                HudController.Instance.DeleteGrowUPCD(id);

                growingCount--;
                GrowingBodyList.Remove(_bodyList[i]);

                if (NextGrowUpBody.Value == _bodyList[i])
                    NextGrowUpBody = new KeyValuePair<float, GameObject>(0, null);

                if (LastGrowUpBody.Value == _bodyList[i])
                    LastGrowUpBody = new KeyValuePair<float, GameObject>(0, null);
            }

            // A same-named copy goes to the result screen, while the original is reparented for
            // the leaving tween and destroyed later.
            GameObject newBody = Instantiate(_bodyList[i].gameObject) as GameObject;
            newBody.name = _bodyList[i].name;
            listOfObjToBeAttached.Add(newBody);

            GameObject cutBody = _bodyList[i];
            _bodyList.RemoveAt(i);

            cutBody.transform.parent = _bodyToRemoveRoot;
            _listOfDeletedObj.Add(cutBody);

            _bodyLength -= b.bodyData.Length;
        }

        // The tween restarts from its beginning on every cut.
        _bodyToRemoveRoot.gameObject.GetComponent<TweenPosition>().enabled = true;
        _bodyToRemoveRoot.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
        _bodyToRemoveRoot.gameObject.GetComponent<TweenPosition>().PlayForward();
        
        ResultScreenController.Instance.AttachResult(listOfObjToBeAttached);
    }
    
    public void ResetBodyToRemoveRootPosition()
    {
        // Puts the removal root back at the tween's start and stops the tween, ready for the next
        // cut.
        _bodyToRemoveRoot.transform.localPosition = _bodyToRemoveRoot.gameObject.GetComponent<TweenPosition>().from;
        _bodyToRemoveRoot.gameObject.GetComponent<TweenPosition>().enabled = false;
    }

    public void OnCutResultFinish()
    {
        // Second half of a cut. The tail goes back under _tailRoot, and each parked segment is
        // passed to onBodyCut and then destroyed, last first. The tail is then repositioned and
        // the removal root reset.
        _tailObjTrans.transform.parent = _tailRoot;
        
        for (int i = _listOfDeletedObj.Count - 1; i >= 0; i--)
        {
            GameObject currentBodyObj = _listOfDeletedObj[i];
            _listOfDeletedObj.RemoveAt(i);

            onBodyCut(currentBodyObj);

            Destroy(currentBodyObj);
        }

        //group position reset
        SetTailPosition();
        ResetBodyToRemoveRootPosition();
    }

    public void SetTailPosition()
    {
        // An empty body puts the tail root at the origin and shows the default tail at its cached
        // position.
        if (_bodyList == null || _bodyList.Count == 0)
        {
            _tailRoot.transform.localPosition = Vector3.zero;
            _tailObjTrans.gameObject.SetActive(true); //因為可能會從cap換回好小魚
            _tailObjTrans.transform.localPosition = _tailObjDefaultLocalPosition;
        }
        else
        {
            GameObject lastGo = _bodyList[_bodyList.Count - 1];
            Debug.Log("Set tail position: " + lastGo.name);

            // An animated last segment hides the default tail and shows its own tailDock. Its
            // RootScale is set back to one while its animator is briefly disabled, then restored
            // to its earlier enabled state. The segment before it is sent to the underground
            // animation state.
            if (lastGo.GetComponent<Body>().isAnimatedBody)
            {
                if (_tailObjTrans == null) //由于会碰到Scene Awake初始顺序问题，还是拿不到child，所以这个只能先额外判断。
                {
                    _tailObjTrans = transform.FindChild("Tail").FindChild("BribelixHeadTail");
                }

                _tailObjTrans.gameObject.SetActive(false);
                var animator = lastGo.GetComponent<Body>().bodyAnimatorController._animator;

                var wasEnabled = animator.enabled;
                animator.enabled = false;
                animator.transform.FindChild("RootScale").localScale = Vector3.one;
                animator.enabled = wasEnabled;
                lastGo.GetComponent<Body>().bodyAnimatorController.tailDock.gameObject.SetActive(true);
                if (_bodyList.Count > 1)
                {
                    Debug.Log("hide tail: " + _bodyList[_bodyList.Count - 2].name);
                    _bodyList[_bodyList.Count - 2].GetComponent<Body>().bodyAnimatorController.SetAnimationState(
                    AnimatedBodyController.EBodyAnimationState.underground);
                }
            }
            else
            {
                _tailObjTrans.gameObject.SetActive(true);

                SpriteRenderer sr = lastGo.gameObject.GetComponent<Body>().sprite;
                // A non-animated last segment puts the tail root at its bottom edge: centre -50
                // with height 50 gives -75.
                _tailRoot.transform.localPosition = new Vector3(0, lastGo.transform.localPosition.y - sr.sprite.bounds.size.y / 2.0f, 0);
                _tailObjTrans.transform.localPosition = _tailObjDefaultLocalPosition;
            }
        }

        // Every path ends the resting cooldown started by CutBody.
        HeadController.Instance.IsInRestingCD = false;
    }

    //avoid confused
    Vector3 _oldTailSize;
    #endregion

    #region delegate
    public void BodyGrowingStart(string bodyName)
    {
        // The segment name, parsed as an integer, is its HUD cooldown slot id.
        HudController.Instance.GrowUPCDStart(int.Parse(bodyName));
    }

    public void BodyGrowingBoost(string bodyName, float amount)
    {
        // Raises onBodyGrowBoost with the segment found by name under _bodyRoot.
        if (onBodyGrowBoost != null)
            onBodyGrowBoost(_bodyRoot.FindChild(bodyName).gameObject);
    }

    public void BodyGrowingFinish(string bodyName)
    {
        // A segment that was cut now sits under _bodyToRemoveRoot, so it is not found here; the
        // call only logs a warning and leaves every counter unchanged.
        if (_bodyRoot.FindChild(bodyName) == null)
        {
            Debug.LogWarning("BodyGrowingFinish failed: " + bodyName);
            return;
        }

        // Undoes what TailBody registered for this segment, raises onBodyGrownUp and closes its
        // HUD cooldown.
        growingCount--;
        GrowingBodyList.Remove(_bodyRoot.FindChild(bodyName).gameObject);

        if (NextGrowUpBody.Value == _bodyRoot.FindChild(bodyName).gameObject)
            NextGrowUpBody = new KeyValuePair<float, GameObject>(0, null);

        if (LastGrowUpBody.Value == _bodyRoot.FindChild(bodyName).gameObject)
            LastGrowUpBody = new KeyValuePair<float, GameObject>(0, null);

        if (_bodyRoot.FindChild(bodyName) != null)
            if (onBodyGrownUp != null)
                onBodyGrownUp(_bodyRoot.FindChild(bodyName).gameObject);

        HudController.Instance.GrowUPCDFinish(int.Parse(bodyName));
    }

    /// <summary>
    /// Nothing is done when the result is at or above FAILED_UNKNOWN in the enum order.
    /// </summary>
    public void OnItemBought(ShopItemData itemData, ShopController.EBuyResult result)
    {
        Debug.Log("On item bought: " + itemData.ID + "; " + result);
        //if not success, then return
        if (result >= ShopController.EBuyResult.FAILED_UNKNOWN) return;

        // Only LENGTH_UP acts: the tail hint is hidden and the normal tail sprite restored, just
        // as after a cut.
        switch (itemData.itemType)
        {
            //直接堆疊，不會有two body的格子存在，所以沒有 second skin 道具。

            case ShopItemData.EItemType.LENGTH_UP:
                _tailRenderer.transform.FindChild("Hint").gameObject.SetActive(false);
                _tailRenderer.sprite = normalTailSprite;
                break;
        }
    }
    #endregion

    public float GetShortestGrowingTime()
    {
        // Returns 0 when nothing is growing; otherwise the smallest _growingTimeLeft, with -1
        // marking that none has been read yet.
        if (GrowingBodyList == null || GrowingBodyList.Count == 0) return 0;

        float ret = -1;
        for (int i = 0; i < GrowingBodyList.Count; i++)
        {
            if (ret < 0 || ret > GrowingBodyList[i].GetComponent<Body>()._growingTimeLeft)
            {
                ret = GrowingBodyList[i].GetComponent<Body>()._growingTimeLeft;
            }
        }
        return ret;
    }

    public Body GetLongestGrowingTime()
    {
        // Returns the growing Body with the most time left, or null when none; on a tie the
        // earlier one in the list is kept.
        if (GrowingBodyList == null || GrowingBodyList.Count == 0) return null;

        Body ret = null;
        float retTime = -1;
        for (int i = 0; i < GrowingBodyList.Count; i++)
        {
            if (retTime < 0 || retTime < GrowingBodyList[i].GetComponent<Body>()._growingTimeLeft)
            {
                ret = GrowingBodyList[i].GetComponent<Body>();
                retTime = GrowingBodyList[i].GetComponent<Body>()._growingTimeLeft;
            }
        }
        return ret;
    }

    public Soil GetNearestStartMoldingTime()
    {
        // Returns the soil whose startMoldTimeStamp is earliest but still in the future. Rotten
        // segments, soil already molding and segments without soil (logged) are skipped; null if
        // none qualifies.
        if (_bodyList == null) return null;

        float ret = -1;
        int startIndex = 0;
        for (int i = 0; i < _bodyList.Count; i++)
        {
            if (_bodyList[i].GetComponent<Body>().soil == null)
            {
                Debug.LogError("Error: body " + _bodyList[i].name + " has no corresponding soil data!");
                continue;
            }
            
            if (_bodyList[i].GetComponent<Body>().IsRotten || _bodyList[i].GetComponent<Body>().soil.isMolding) continue; //not count in

            if (ret < 0 || ret > _bodyList[i].GetComponent<Body>().soil.startMoldTimeStamp)
            {
                if (_bodyList[i].GetComponent<Body>().soil.startMoldTimeStamp > Time.realtimeSinceStartup)
                {
                    ret = _bodyList[i].GetComponent<Body>().soil.startMoldTimeStamp;
                    startIndex = i;
                }
            }
        }

        if (ret < 0) return null;
        else return _bodyList[startIndex].GetComponent<Body>().soil;
    }

    #region dynamic data

    public List<BodyDynamicData> ToDynamicList()
    {
        // Records each segment's dynamic data from head to tail; LoadFromDynamicList tails them
        // back in that order.
        List<BodyDynamicData> ret = new List<BodyDynamicData>();

        for (int i = 0; i < _bodyList.Count; i++)
        {
            ret.Add(_bodyList[i].GetComponent<Body>().GetDynamicData());
        }

        return ret;
    }

    public void LoadFromDynamicList(List<BodyDynamicData> dataList, float timeOffset)
    {
        // Clears the body, then tails each saved segment by body ID and applies its saved state
        // with timeOffset. Each TailBody call still does all of its usual work, including
        // onBodyTailed, the HUD cooldown push, the record check and analytics. The grow bar is
        // then refreshed against the row for the restored count.
        Reset();
        HudController.Instance.SetMaxSlotCount(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxGrowingBody);
        
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject go = TailBody(GameDataCenter.Instance.BodyData.GetDataFromBodyID(dataList[i].ID));
            go.GetComponent<Body>().LoadDynamicData(dataList[i], timeOffset);
        }

        LevelData currentLevelData; //BodyController的Count直接反映Cho身體的長短
        if (bodyCount >= levelData.levelDataList.Count)
        {
            currentLevelData = levelData.levelDataList[levelData.levelDataList.Count - 1];
        }
        else
        {
            currentLevelData = levelData.levelDataList[bodyCount];
        }

        HudController.Instance.growBarGauge.SetBar(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.eatenPoint, currentLevelData.GrowBar);
        levelData = GameDataCenter.Instance.BribelixData.bribelixLevel;
    }

    #endregion
}
