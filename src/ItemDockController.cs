/*
 * Shows a bought item in the scene. After a successful purchase it finds the child dock named
 * after the item's shop category and loads a prefab from a path built from that category and the
 * item's image name. The dock's contents are then replaced with a new instance of the prefab, and
 * any particle scaler on the dock is refreshed.
 */
using UnityEngine;

public class ItemDockController : MonoBehaviour
{
    private const string ITEM_PREFAB_PATH = "Art/Item/";
    private const string ITEM_PREFAB_POSTFIX = "_prefab";
    private static ItemDockController _instance = null;

    public static ItemDockController Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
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

    public void RegisterDelegate()
    {
        NewShopController.Instance.onItemBought -= OnItemBought;
        NewShopController.Instance.onItemBought += OnItemBought;
    }

    public void OnItemBought(NewShopData shopData, NewShopController.EBuyResult result)
    {
        Debug.Log("OnItemBought for item dock: " + shopData.id);
        if (!NewShopController.IsPurchaseSuccess(result))
        {
            Debug.Log("purchase failed.");
            return;
        }
        ItemData data = GameDataCenter.Instance.CommonItemData.itemDataDict[shopData.id];
        Transform dock = this.transform.FindChild(shopData.Category);
        // A category with no matching dock child is ignored.
        if (dock != null)
        {
            Debug.Log("Dock for item found");
            // Example: category Hat and image cap give the path Art/Item/Hat/cap_prefab.
            UnityEngine.Object prefab = Resources.Load(ITEM_PREFAB_PATH + shopData.Category + "/" + data.img + ITEM_PREFAB_POSTFIX);
            if (prefab == null)
            {
                Debug.LogWarning("Item prefab not found: " + ITEM_PREFAB_PATH + shopData.Category + "/" + data.img + ITEM_PREFAB_POSTFIX);
                return;
            }
            // Old children are removed only after the prefab has loaded, so a missing prefab
            // leaves the dock's current item in place.
            BribelixUtil.DeleteAllChildren(dock);
            GameObject item = Instantiate(prefab) as GameObject;
            Debug.Log("Item found. adjust position and particle");
            item.transform.parent = dock;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            // A dock with a ParticleScaler rescans and rescales its particles so they match the
            // newly placed item.
            if (dock.gameObject.GetComponent<ParticleScaler>() != null)
            {
                dock.gameObject.GetComponent<ParticleScaler>().ScanParticle();
                dock.gameObject.GetComponent<ParticleScaler>().ScaleParticle();
            }
        }
    }
}
