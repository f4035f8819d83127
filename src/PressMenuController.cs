/*
 * Handles the main menu's playfield, research and collection buttons, tracking the open menu in
 * menuType and moving the camera to match. Each handler ignores clicks on the menu that is already
 * open and shows a locked message where the saved flags say so. It then logs an analytics event
 * with the body count plus one, changes menuType and warps the camera. On a title change it marks
 * newly unlocked, unbought shop items as new, and later refreshes the shop main page with the
 * categories that have new items.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PressMenuController : MonoBehaviour
{
    public enum EMenuType
    {
        Bribelix, Research, Collection, Setting, Result, None
    }

    public delegate void OnMenuTypeChanged(EMenuType type);

    private static PressMenuController _instance = null;

    public static PressMenuController Instance
    {
        get
        {
            return _instance;
        }
    }

    public OnMenuTypeChanged onMenuTypeChanged;

    /// <summary>
    /// None is the playfield state: the playfield button sets it, and it ignores clicks while None
    /// holds.
    /// </summary>
    private EMenuType _menuType = EMenuType.None;
    public EMenuType menuType
    {
        get
        {
            return _menuType;
        }
        set
        {
            // Listeners hear only real changes, and they run before the field is updated, so
            // reading menuType inside a listener still gives the old value.
            if (_menuType != value)
            {
                if (onMenuTypeChanged != null)
                {
                    onMenuTypeChanged(value);
                }
            }
            _menuType = value;
        }
    }

    private GameObject _bribelixButton;
    private GameObject _researchButton;
    private GameObject _collectionButton;
    public UITweenSync shopMainPageTweenSync;

    void Awake()
    {
        BuildObjReference();
        if (_instance == null)
        {
            _instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        RegisterDelegates();
    }

    public void BuildObjReference()
    {
        // Child names are fixed, and Awake throws if any of these children is missing.
        _bribelixButton = this.transform.FindChild("UIGeneralMain_Bribelix").gameObject;
        _researchButton = this.transform.FindChild("UIGeneralMain_Research").gameObject;
        _collectionButton = this.transform.FindChild("UIGeneralMain_Collection").gameObject;
    }

    public void RegisterDelegates()
    {
        // Removing before adding keeps a single subscription.
        TitleManager.Instance.onTitleChange -= OnTitleChanged;
        TitleManager.Instance.onTitleChange += OnTitleChanged;
    }

    public void OnBribelixButtonClicked()
    {
        if (menuType == EMenuType.None)
        {
            return;
        }

        FlurryController.Instance.paramDict.Clear();
        // The logged length is bodyCount + 1; for example, 3 bodies log Length 4.
        FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Press_Icon_Field.ToString(), FlurryController.Instance.paramDict, false);
        TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.PLAYFIELD_BUTTON_PRESSED);
        menuType = EMenuType.None;
        CameraMover.Instance.WarpToEatingMode();
    }

    public void OnResearchButtonClicked()
    {
        // A click while Research is already on the shop's top page does nothing, but a click from
        // a category page returns to the top page.
        if (menuType == EMenuType.Research && NewShopController.Instance.currentPage == NewShopData.EShopCategory.None)
        {
            return;
        }
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isResearchLocked)
        {
            MessageBoxSetting setting = new MessageBoxSetting();
            setting.type = MessageBoxSetting.EMessageBoxType.NORMAL;
            // The [length] placeholder in the localized text is replaced with 5.
            setting.message = LocalizationManager.Instance.GetText("Menu_Locked").Replace("[length]", "5");
            MessageBox.Instance.Show(setting);
            return;
        }
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Press_Icon_Shop.ToString(), FlurryController.Instance.paramDict, false);
        TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.LAB_BUTTON_PRESSED);
        menuType = EMenuType.Research;
        // The shop returns to its top page with no category and its grid hidden before the camera
        // moves.
        NewShopController.Instance.currentPage = NewShopData.EShopCategory.None;
        NewShopController.Instance.HideGrid();
        CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Menu;
        CameraMover.Instance.WarpToMenu(NewShopController.Instance.gameObject);
        if (shopMainPageTweenSync != null)
        {
            shopMainPageTweenSync.Sync();
        }
        NewShopController.Instance._scrollView.KillGrid();
    }

    public void OnCollectionButtonClicked()
    {
        // Unlike research, collection ignores every click while it is open.
        if (menuType == EMenuType.Collection)
        {
            return;
        }
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isCollectionLocked)
        {
            MessageBoxSetting setting = new MessageBoxSetting();
            setting.type = MessageBoxSetting.EMessageBoxType.NORMAL;
            setting.message = LocalizationManager.Instance.GetText("Menu_Locked").Replace("[length]", "5");
            MessageBox.Instance.Show(setting);
            return;
        }
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Press_Icon_Collection.ToString(), FlurryController.Instance.paramDict, false);
        // The collection button's tween sync runs before the menu and camera change.
        CollectionButtonController.Instance._tweenSync.Sync();
        Debug.Log("OnResearchButtonClicked");
        menuType = EMenuType.Collection;
        CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Menu;
        CameraMover.Instance.WarpToMenu(CollectionController.Instance.gameObject);
    }

    /// <summary>
    /// Returns the button for a menu type; Setting, Result and None have no button and return null.
    /// </summary>
    public GameObject getButtonObjByType(EMenuType targetType)
    {
        switch (targetType)
        {
            case EMenuType.Collection:
                return _collectionButton;
            case EMenuType.Research:
                return _researchButton;
            case EMenuType.Bribelix:
                return _bribelixButton;
            default:
                return null;
        }
    }

    /// <summary>
    /// The unbought items that the new title unlocks become new; hints refresh five seconds later.
    /// </summary>
    public void OnTitleChanged(int newIndex)
    {
        List<string> unlocked;
        // A title index with no entry in the unlock table adds nothing, but the refresh is still
        // scheduled.
        if (GameDataCenter.Instance.NewShopData._shopItemUnlockTitleDict.TryGetValue(newIndex, out unlocked))
        {
            foreach (string id in unlocked)
            {
                // Items already bought or already marked new are skipped, so the new list holds no
                // duplicates.
                if (!GameDataCenter.Instance.BribelixData.bribelixDynamic.data.boughtShopItemID.Contains(id) && !GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Contains(id))
                {
                    GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Add(id);
                }
            }
        }
        // Each title change schedules its own refresh, so several changes within five seconds lead
        // to several refreshes.
        Invoke("RefreshButtonHint", 5);
    }

    public void RefreshButtonHint()
    {
        Dictionary<KeyValuePair<string, int>, int> gradeOneCountDict = new Dictionary<KeyValuePair<string, int>, int>();
        List<string> newItemCategoryList = new List<string>();
        for (int i = 0; i < GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID.Count; i++)
        {
            // Each new ID is looked up in the shop data; for example, new items in categories Hat,
            // Hat and Glass give the list Hat, Glass.
            NewShopData data = GameDataCenter.Instance.NewShopData.GetShopItemData(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newShopItemID[i]);
            KeyValuePair<string, int> pair = new KeyValuePair<string, int>(data.Category, data.Group);
            // Each category is added once, in the order its first new item appears.
            if (!newItemCategoryList.Contains(data.Category))
            {
                newItemCategoryList.Add(data.Category);
            }
            if (data.Grade != 1)
            {
                continue;
            }
            if (gradeOneCountDict.ContainsKey(pair))
            {
                gradeOneCountDict[pair]++;
            }
            else
            {
                gradeOneCountDict[pair] = 1;
            }
        }
        // The main page refresh is skipped when no ShopMainPage instance exists.
        if (newItemCategoryList != null && ShopMainPage.Instance != null)
        {
            ShopMainPage.Instance.Refresh(newItemCategoryList);
        }
    }
}
