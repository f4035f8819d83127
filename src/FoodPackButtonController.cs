/*
 * Builds one food pack button in a grid for each feed pack entry and marks the button whose ID
 * matches the saved current feed pack as equipped. After a successful food pack purchase it makes
 * the bought pack current and rebuilds the whole list. Instance holds the first controller to
 * wake.
 */
using UnityEngine;

public class FoodPackButtonController : MonoBehaviour {
    private const string FOODPACK_ITEM_BUTTON_PATH = "GUI/";
    private const string FOODPACK_ITEM_BUTTON_BASE_PREFAB = "FoodPackButtonBase";
    private static FoodPackButtonController _instance = null;
    public static FoodPackButtonController Instance
    {
        get
        {
            return _instance;
        }
    }
    public UIGrid _grid;
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        BuildObjReference();
    }

    // Use this for initialization
    void Start()
    {
        NewShopController.Instance.onFoodpackBought -= OnFoodpackBought;
        NewShopController.Instance.onFoodpackBought += OnFoodpackBought;
        ScanButtons();
    }

    private void BuildObjReference()
    {
    }

    public void Clear()
    {
        // Only children whose names start with the prefix given in ScanButtons are deleted, so
        // other grid children stay.
        BribelixUtil.DeleteAllChildrenWithPrefix(_grid.transform, "1FOODPACK_");
    }

    public void ScanButtons()
    {
        // Each scan starts from an empty grid, so repeated scans never duplicate buttons.
        Clear();
        if (GameDataCenter.Instance.FeedPackData.feedPackList == null || GameDataCenter.Instance.FeedPackData.feedPackList.Count == 0)
        {
            Debug.LogError("Food pack data is empty!");
        }
        for (int i = 0; i < GameDataCenter.Instance.FeedPackData.feedPackList.Count; i++)
        {
            FeedPackData currentData = GameDataCenter.Instance.FeedPackData.feedPackList[i];
            GameObject buttonObj = Instantiate(Resources.Load(FOODPACK_ITEM_BUTTON_PATH + FOODPACK_ITEM_BUTTON_BASE_PREFAB)) as GameObject;
            buttonObj.SetActive(true);
            // The prefab's own z depth is kept while x and y are zeroed, and the grid's Reposition
            // at the end lays the buttons out.
            float z = buttonObj.transform.localPosition.z;
            buttonObj.name = "1FOODPACK_" + currentData.id;
            buttonObj.transform.parent = _grid.transform;
            buttonObj.transform.localScale = Vector3.one;
            buttonObj.transform.localPosition = new Vector3(0, 0, z);
            buttonObj.gameObject.GetComponent<FoodPackItemButton>().SetInfo(currentData);
            if (currentData.id == (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID))
            {
                buttonObj.gameObject.GetComponent<FoodPackItemButton>().isEquipped = true;
            }
            else
            {
                buttonObj.gameObject.GetComponent<FoodPackItemButton>().isEquipped = false;
            }
        }
        // The panel is refreshed and the grid repositioned once, after every button has been
        // added.
        _grid.transform.parent.gameObject.GetComponent<UIPanel>().Refresh();
        _grid.Reposition();
    }

    public void OnFoodpackBought(FeedPackData data, NewShopController.EBuyResult result)
    {
        if (NewShopController.IsPurchaseSuccess(result))
        {
            // The current ID is set before the rescan, so the bought pack's new button is the one
            // marked equipped.
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID = data.id;
            ScanButtons();
        }
    }
}
