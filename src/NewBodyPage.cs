/*
 * Shows a detail page for one body part. It serves both a part just found in the soil, when
 * isNewInSoil is set, and one viewed from the collection. ShowInfo fills in the labels, the sprite
 * or animated body, the soil plate and the rarity stars. It then slides the page in and moves the
 * HUD mask one sort step below the page. SetMask then shows the mask and wires both mask release
 * and the close button to CloseNewBodyPage. Hide slides the page out, puts back the mask order and
 * either opens the rate reminder or resumes FastScrollPanel. HideAfterTween deactivates the page
 * once the slide has ended.
 */
using UnityEngine;
using System.IO;
public class NewBodyPage : MonoBehaviour
{
    private static NewBodyPage _instance;
    private GameObject _bodyRoot;
    private Transform _rarityRoot;
    private UIPanel _panel;
    private UILabel _descriptionLabel;
    private UILabel _nameLabel;
    private UILabel _priceLabel;
    private UILabel _depthDescriptionLabel;
    private UI2DSprite _bodySprite;
    private UI2DSprite _bodyBGSprite;
    [HideInInspector]
    public UIButton closeButton;
    private UIButton facebookShareButton;
    
    private GameObject _oldBodyPartRest;

    public bool isVisible = false;

    public bool isNewInSoil = false;

    public BodyData data;

    private GameObject _newTagUp;
    private GameObject _newTagBottom;

    /// <summary>
    /// -1 means no order is saved. Hide restores only values above 0, so a saved order of 0 is
    /// never put back.
    /// </summary>
    private int _maskOriginalOrder = -1;

    public delegate void OnPageHidden();

    public OnPageHidden onPageHidden;

    private BodyData _bodyData;

    /// <summary>
    /// Resources folder prefix for the soil plate sprites; BodyData.imgSoil is appended to it.
    /// </summary>
    private string GROUND_ELEMENT_PATH = "Ground/";

    /// <summary>
    /// DelayShareFB reads the capture back from persistentDataPath under this name.
    /// </summary>
    private string _screenshotName = "collectionShot.png";

    

    public static NewBodyPage Instance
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

        BuildObjReference();
    }

    // Use this for initialization
    void Start()
    {

    }

    private void BuildObjReference()
    {
        _bodyRoot = transform.FindChild("NewBody").gameObject;
        _panel = _bodyRoot.GetComponent<UIPanel>();
        _rarityRoot = _bodyRoot.transform.FindChild("Rarity");
        _priceLabel = _bodyRoot.transform.FindChild("Price").gameObject.GetComponent<UILabel>();
        _descriptionLabel = _bodyRoot.transform.FindChild("BodyDescription").gameObject.GetComponent<UILabel>();
        _nameLabel = _bodyRoot.transform.FindChild("BodyName").gameObject.GetComponent<UILabel>();
        _bodyBGSprite = _bodyRoot.transform.FindChild("BodyBG").gameObject.GetComponent<UI2DSprite>();
        _bodySprite = _bodyRoot.transform.FindChild("Body").FindChild("BodySprite").gameObject.GetComponent<UI2DSprite>();
        _oldBodyPartRest = _bodyRoot.transform.FindChild("Body").FindChild("BodyRest").gameObject;
        closeButton = _bodyRoot.transform.FindChild("CloseButton").gameObject.GetComponent<UIButton>();
        facebookShareButton = _bodyRoot.transform.FindChild("FacebookShare").gameObject.GetComponent<UIButton>();

        // The Depth label is optional. Without it, _depthDescriptionLabel stays null and ShowInfo
        // skips the depth text.
        if (_bodyRoot.transform.FindChild("Depth") != null)
            _depthDescriptionLabel = _bodyRoot.transform.FindChild("Depth").gameObject.GetComponent<UILabel>();

        _newTagUp = _bodyRoot.transform.FindChild("NewTag").gameObject;
        _newTagBottom = _bodyRoot.transform.FindChild("NewTag2").gameObject;

    }

    public void SetMask(float delay)
    {
        // Invoke calls by method name, so this reaches the parameterless SetMask after delay
        // seconds.
        Invoke("SetMask", delay);
    }

    public void SetMask()
    {
        HudController.Instance.mask.isVisible = true;
        // The mask goes one below the first child's panel: a page order of 20 puts the mask at 19,
        // so the page draws above the dim layer. CloseNewBodyPage undoes this with
        // RevertSortOrder.
        HudController.Instance.mask.sortOrder = transform.GetChild(0).gameObject.GetComponent<UIPanel>().sortingOrder - 1;
        HudController.Instance.mask.onMaskPressed = null;
        HudController.Instance.mask.onMaskReleased = CloseNewBodyPage;

        // Clearing first keeps a single close handler even if SetMask runs more than once.
        closeButton.onClick.Clear();
        closeButton.onClick.Add(new EventDelegate(this, "CloseNewBodyPage"));
    }

    public void CloseNewBodyPage()
    {
        // Reverts the order before hiding the mask; Hide may then set sortOrder again from
        // _maskOriginalOrder.
        HudController.Instance.mask.RevertSortOrder();
        HudController.Instance.mask.isVisible = false;
        Hide();

        closeButton.onClick.Clear();
    }

    public void ShowNewTag(bool isShow)
    {
        _newTagUp.SetActive(isShow);
        _newTagBottom.SetActive(isShow);
    }

	/// <summary>
	/// Target of the delayed overload's Invoke. It plays the new-body sound, then shows the stored
	/// _bodyData.
	/// </summary>
	public void ShowInfo()
	{
		AudioManager.Instance.Play(AudioManager.ESFXType.NewBody, false);
		ShowInfo(_bodyData);
	}

	public void ShowInfo(BodyData newBody, float delay)
    {
        _bodyData = newBody;
        Invoke("ShowInfo", delay);
    }

    public void ShowInfo(BodyData newBody)
    {
        CollectionButtonController.Instance.Hide();
        data = newBody;
        isVisible = true;

        _bodyRoot.SetActive(true); // show panel
        _bodyRoot.GetComponent<TweenPosition>().PlayForward();

        // Saves the mask's current order so that Hide can put it back.
        _maskOriginalOrder = HudController.Instance.mask.sortOrder;
        HudController.Instance.mask.sortOrder = _panel.sortingOrder - 1;

        _nameLabel.text = newBody.TEXT_name;
        _priceLabel.text = string.Empty + newBody.sellingPrice;
        _descriptionLabel.text = newBody.TEXT_description;
        if (_depthDescriptionLabel != null)
            _depthDescriptionLabel.text = newBody.TEXT_deep;

        // A body with a static Image is shown as a sprite along with the leftover body part.
        // Otherwise the animated body is built from img, drawn one order above the panel, and uses
        // the discover animation for soil finds.
        if (newBody.Image != null)
        {
            _bodySprite.sprite2D = newBody.Image;
            _bodySprite.enabled = true;
            _bodySprite.gameObject.GetComponent<AnimatedBodyController>().Clear();
            _oldBodyPartRest.SetActive(true);
        }
        else
        {
            _bodySprite.enabled = false;
            _oldBodyPartRest.SetActive(false);

            _bodySprite.gameObject.GetComponent<AnimatedBodyController>().Set(newBody.img);
            _bodySprite.gameObject.GetComponent<AnimatedBodyController>().tailDock.gameObject.SetActive(true);
            _bodySprite.gameObject.GetComponent<AnimatedBodyController>().SetDrawingOrder(_panel.sortingOrder + 1);

            if (isNewInSoil)
            {
                _bodySprite.gameObject.GetComponent<AnimatedBodyController>().SetAnimationState(AnimatedBodyController.EBodyAnimationState.discover);
            }
            else
            {
                _bodySprite.gameObject.GetComponent<AnimatedBodyController>().SetAnimationState(AnimatedBodyController.EBodyAnimationState.normal);
            }
        }

        // Plate:
        Sprite plate = Resources.Load(GROUND_ELEMENT_PATH + data.imgSoil, typeof(Sprite)) as Sprite;
        // Resources.Load with "as Sprite" gives null when no sprite exists at that path, which
        // leaves the plate empty.
        _bodyBGSprite.sprite2D = plate;

        SetRarity(newBody.Rarity);

        if (isNewInSoil)
        {
            FlurryController.Instance.paramDict.Clear();
            // Length is the body count plus one for the head, the same value the length label
            // shows.
            FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
            // The event name is the enum name with the body id appended.
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Newbody_.ToString() + data.id, FlurryController.Instance.paramDict, false);
        }

        // delete the newly received status in collection
        if (!isNewInSoil && GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Contains(data.id))
        {
            // Viewing a part from the collection clears its "new" mark and refreshes the hint
            // count; soil finds keep the mark.
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Remove(data.id);
            NewCollectionHint.Instance.RefreshNumber();
        }

        // The scroll is paused while the page is open and resumed in Hide, unless the rate
        // reminder is shown there instead.
        if (FastScrollPanel.Instance != null)
            FastScrollPanel.Instance.Pause();
    }

    private void SetRarity(int rarity)
    {
        // Turns on the first rarity children. Rarity 3 with five children shows three stars, a
        // value above the child count shows all of them, and 0 or less shows none.
        for (int i = 0; i < _rarityRoot.childCount; i++)
        {
            if (i < rarity)
                _rarityRoot.GetChild(i).gameObject.GetComponent<UI2DSprite>().enabled = true;
            else
                _rarityRoot.GetChild(i).gameObject.GetComponent<UI2DSprite>().enabled = false;
        }
    }

    public void Hide()
    {
        CollectionButtonController.Instance.Show();
        bool isShowTag = _newTagUp.activeSelf;

        TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.NEW_BODY_PAGE_CLOSE, null);

        isVisible = false;

        if (_maskOriginalOrder > 0)
        {
            HudController.Instance.mask.sortOrder = _maskOriginalOrder;
            _maskOriginalOrder = -1;
        }

        _bodyRoot.GetComponent<TweenPosition>().PlayReverse();
        // onPageHidden runs as the slide-out starts, not when it ends.
        if (onPageHidden != null)
            onPageHidden();

        // Ask user to rate
        if (isNewInSoil && !string.IsNullOrEmpty(data.RateUs))
        {
            RateReminder.Instance.Show();
        }
        else if (FastScrollPanel.Instance != null)
            FastScrollPanel.Instance.Resume();
    }

    public void HideAfterTween()
    {
        // Uses isVisible to tell the two slides apart. After a slide out, the root is switched
        // off. After a slide in, the panel is refreshed and both buttons are toggled off and on.
        if (!isVisible)
        {
            if (_bodyRoot != null)
            {
                _bodyRoot.SetActive(false);
            }
        }
        else
        {
            _panel.Refresh();
            closeButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);
            facebookShareButton.gameObject.SetActive(false);
            facebookShareButton.gameObject.SetActive(true);
        }
    }

    public void ShareFacebook()
    {
        Debug.Log("Try share facebook");
        Application.CaptureScreenshot(_screenshotName);
        // use delay to make screen shot correctly
        Invoke("DelayShareFB", 0.5f);

        // analytics
        FlurryController.Instance.paramDict.Clear();
        // The shared paramDict is cleared first so that keys from earlier events are not sent with
        // this one.
        FlurryController.Instance.paramDict["Body ID"] = data.id;
        if(isNewInSoil)
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Newbody_Fb.ToString(), FlurryController.Instance.paramDict, false);
        else
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Collection_Info_Fb.ToString(), FlurryController.Instance.paramDict, false);
    }

    public void DelayShareFB()
    {
        // Reads the screenshot that ShareFacebook saved and posts it with the localized
        // Share_Newbody_Fb text. If the file is not there yet, ReadAllBytes throws.
        byte[] bytes     = File.ReadAllBytes(Application.persistentDataPath + "/" + _screenshotName);
        Facebook.instance.postImage(bytes, LocalizationManager.Instance.GetText("Share_Newbody_Fb"), null);
    }

    public void ShareTwitter()
    {
        Debug.Log("Try share twitter");
        Application.CaptureScreenshot(_screenshotName);
        // use delay to make screen shot correctly
        Invoke("DelayShareTwitter", 0.5f);

        // analytics
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Body ID"] = data.id;
        if (isNewInSoil)
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Newbody_Twitter.ToString(), FlurryController.Instance.paramDict, false);
        else
            FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Collection_Info_Twitter.ToString(), FlurryController.Instance.paramDict, false);
    }

    public void DelayShareTwitter()
    {
        Debug.Log("DelayShareTwitter");
    }
}
