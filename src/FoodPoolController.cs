/*
 * Pools food fly objects so they are reused rather than created each time. Generic flies from one
 * prefab wait in _availableItemList, and image flies wait in _availableItemDict under their image
 * name. Getting one takes a pooled idle object or makes a new one, names it after the list it
 * returns to, and counts it in FlyCount. PutBackFly files it by that name, then ResetFly hides it
 * under this object and renames it "FlypoolItem", which marks it as pooled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodPoolController : MonoBehaviour {
    public const string FLY_PREFAB_PATH = "Food/Prefab/";
    public const string DEFAULT_FOOD_TYPE = "FlyBase";
    public const string FOOD_PREFAB_PATH = "Art/FoodSet/";

    private static FoodPoolController _instance;
    public static FoodPoolController Instance {
        get { return _instance; }
    }

    public bool isInitialized = false;

    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }

    public int AvailableCount {
        get {
            return _availableItemList.Count;
        }
    }

    /// <summary>
    /// Pooled flies are parked far off screen with scale zero.
    /// </summary>
    private Vector3 HIDDEN_POSITION = new Vector3(-5000, 0, 0);
    public int MaxFlyCount = 20;
    public int StartFlyCount = 5;
    /// <summary>
    /// Counts flies handed out and not yet returned: each get adds one and PutBackFly subtracts
    /// one.
    /// </summary>
    public int FlyCount = 0;

    // Dictionary to flyItem

    public List<GameObject> _availableItemList = new List<GameObject>();
    public Dictionary<string, List<GameObject>> _availableItemDict = new Dictionary<string, List<GameObject>>();

    public GameObject GetFly() {
        GameObject targetObj = null;
        if (AvailableCount == 0) {
            // The limit is checked only when the list is empty. With MaxFlyCount 20 and 20 flies
            // out, the request returns null.
            if (FlyCount == MaxFlyCount) {
                Debug.LogError("FlyPoolController error: pool count limit exceeded!");
                return null;
            }
            targetObj = InstantiateSingleFly(true);
        } else {
            // If every pooled item is flying, a new one is made.
            for (int i = 0; i < _availableItemList.Count; i++) {
                // An item with no FoodFly, or one that is not flying, can be reused.
                if (_availableItemList[i].GetComponent<FoodFly>() == null
                    || !_availableItemList[i].GetComponent<FoodFly>().isFlying) {
                    targetObj = _availableItemList[i];
                    break;
                }
            }
            if (targetObj == null) targetObj = InstantiateSingleFly(true);
        }
        // The name is the key that sends it back to this list in PutBackFly.
        targetObj.name = DEFAULT_FOOD_TYPE;
        // A newly made fly was added to the list on creation, so this removal covers both new and
        // reused flies.
        _availableItemList.Remove(targetObj);
        targetObj.transform.localScale = Vector3.one;
        FlyCount++;
        return targetObj;
    }

    public GameObject GetPrefabFly(FeedData flyData) { // Not manage
        if (flyData == null) {
            return null;
        }
        GameObject targetObj = null;

        // The image list is created on first use because InstantiatePrefabFly adds to it.
        if (!_availableItemDict.ContainsKey(flyData.img) || _availableItemDict[flyData.img].Count == 0) {
            if (!_availableItemDict.ContainsKey(flyData.img)) {
                _availableItemDict[flyData.img] = new List<GameObject>();
            }
            targetObj = InstantiatePrefabFly(flyData.img);
        } else {
            for (int i = 0; i < _availableItemDict[flyData.img].Count; i++) {
                if (!_availableItemDict[flyData.img][i].GetComponent<FoodFly>().isFlying) {
                    targetObj = _availableItemDict[flyData.img][i];
                    break;
                }
            }
            // Every pooled one still flying: a new one is made.
            if (targetObj == null) targetObj = InstantiatePrefabFly(flyData.img);
        }
        targetObj.name = flyData.img;
        
        _availableItemDict[flyData.img].Remove(targetObj);
        targetObj.transform.localScale = Vector3.one;
        FlyCount++;
        return targetObj;
    }

    public GameObject GetNonManagedFly() {
        return InstantiateSingleFly(false);
    }

    /// <summary>
    /// Returns the fly under its current name, so it must still carry the name GetFly or
    /// GetPrefabFly gave it; GetFly's go back to the generic list. ResetFly then renames it.
    /// </summary>
    public void PutBackFly(GameObject targetFly) {
        if (targetFly.name == DEFAULT_FOOD_TYPE) {
            _availableItemList.Add(targetFly);
        } else {
            if (!_availableItemDict.ContainsKey(targetFly.name)) {
                _availableItemDict[targetFly.name] = new List<GameObject>();
            }
            _availableItemDict[targetFly.name].Add(targetFly);
        }
        ResetFly(targetFly);
        FlyCount--;
    }

    // Use this for initialization
    void Start() {
        Initialize();
    }

    void OnDestroy() {
        Clear();
    }

    private void Initialize() {
        isInitialized = true;
    }

    private void InstantiateStartCount() {
        for (int i = 0; i < StartFlyCount; i++) {
            InstantiateSingleFly(true);
        }
    }

    private GameObject InstantiateSingleFly(bool isManaged) {
        // Loads Food/Prefab/FlyBase from Resources. An unmanaged fly is neither hidden nor listed.
        GameObject targetObj = Instantiate(Resources.Load(FLY_PREFAB_PATH + DEFAULT_FOOD_TYPE)) as GameObject;
        if (isManaged) {
            ResetFly(targetObj);
            _availableItemList.Add(targetObj);
        }
        return targetObj;
    }

    private GameObject InstantiatePrefabFly(string prefabName) {
        GameObject targetObj = Instantiate(Resources.Load(FOOD_PREFAB_PATH + prefabName)) as GameObject;
        // Gives the fly and all its children the pool's layer, plus a Rigidbody without gravity.
        targetObj.layer = gameObject.layer;
        NGUITools.SetChildLayer(targetObj.transform, gameObject.layer);
        ResetFly(targetObj);

        targetObj.AddComponent<Rigidbody>();
        targetObj.GetComponent<Rigidbody>().useGravity = false;

        _availableItemDict[prefabName].Add(targetObj);
        return targetObj;
    }

    /// <summary>
    /// ResetAll reads the "FlypoolItem" name as already pooled.
    /// </summary>
    private void ResetFly(GameObject item) {
        item.name = "FlypoolItem";
        item.transform.parent = transform;
        item.transform.localScale = Vector3.zero;
        item.transform.localPosition = HIDDEN_POSITION;
    }

    public void Clear() {
        // Destroys every child of the pool, pooled or out, counting each one off FlyCount.
        for (int i = transform.childCount; i > 0; i--) {
            Destroy(transform.GetChild(i - 1).gameObject);
            FlyCount--;
        }
    }

    public void ResetAll() {
        // Only the flies out of the pool go back; a pooled one is already named "FlypoolItem".
        for (int i = transform.childCount; i > 0; i--) {
            if (transform.GetChild(i - 1).name != "FlypoolItem")
                PutBackFly(transform.GetChild(i - 1).gameObject);
        }
    }
}
