/*
 * Runs the title screen and the opening story. At Start it shows the title page and page 0 of the
 * numbered sprites under Opening/Sprite. A saved name shows the best length and lets Load resume
 * the save; otherwise only a new game can start. In the opening, presses turn pages by
 * cross-fading sprite alpha. The naming panel's reverse tween then ends the opening and starts the
 * game. Load stays locked until the save preload completes.
 */
using UnityEngine;
using Holoville.HOTween;
public class OpeningController : MonoBehaviour
{
    private static OpeningController _instance = null;
    public static OpeningController Instance
    {
        get
        {
            return _instance;
        }
    }
    public GameObject skipText;
    public GameObject skipButton;
    public GameObject titleObj;
    public GameObject openingObj;
    public GameObject namingPanel;
    public UIInput namingField;
    /// <summary>
    /// Index of the page shown; it advances only in UnlockPress, after a turn's fades finish.
    /// </summary>
    private int _currentIndex = 0;
    private Transform _spriteRoot;
    private bool _isInOpening = false;
    /// <summary>
    /// Set while a page turn is fading, so presses during the fade are ignored.
    /// </summary>
    private bool _isTurnLocked = false;
    public GameObject titleCamera;
    public GameObject titlePage;
    public bool isLoadLocked = true;
    public GameObject startGamePanel;
    public UILabel lengthLabel;
    public SpriteRenderer whiteMask;
    public PreloadData _data;
    /// <summary>
    /// True when no named save exists; Load then starts a new game instead of loading.
    /// </summary>
    private bool _newGameOnly = false;

    private float LOCK_INPUT_DURATION = 0.5f;
    public  float TURN_DURATION = 0.3f;
    /// <summary>
    /// At 0.02 per fixed step, the white mask fades from alpha 1 to about 0 in roughly 50 fixed
    /// updates.
    /// </summary>
    private float _fadeStep = 0.02f;
    /// <summary>
    /// Guards EndOpening so the game starts once, whether the call comes from TurnPage, a delayed
    /// Invoke or the naming panel.
    /// </summary>
    private bool _isEndOpening = false;
    private const string LENGTH_LABEL_PREFIX = "Opening_BestPrefix";
    private const string NEW_GAME_STRING_ON_LENGTH_LABEL = "Opening_NewStringOnLengthLabel";

    private bool _isInputLocked = false;
    /// <summary>
    /// BackFromAnimation sets this to 1, and FixedUpdate lowers it while it is at least 0.
    /// </summary>
    private float _fadeAlpha = 0;
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        // Page sprites are children named by their index (0, 1, 2 and so on) and are found by that
        // number string.
        _spriteRoot = this.transform.FindChild("Opening").FindChild("Sprite");
    }
    // Use this for initialization
    void Start()
    {
        SaveDataCenter.Instance.onPreloadComplete -= OnPreloadComplete;
        SaveDataCenter.Instance.onPreloadComplete += OnPreloadComplete;
        // This object's collider receives the presses; it stays off on the title screen until a
        // saved name or the opening enables it.
        this.collider.enabled = false;
        _spriteRoot.gameObject.SetActive(true);
        CloseAllPage();
        OpenTitlePage();
        ShowPage(0);
    }

    /// <summary>
    ///    Close all page under sprite root
    /// </summary>
    public void CloseAllPage()
    {
        for (int i = 0; i < _spriteRoot.childCount; i++)
        {
            _spriteRoot.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///     Show the page specific by index
    /// </summary>
    public void ShowPage(int index)
    {
        // A child with exactly that index name must exist.
        _spriteRoot.FindChild("" + index).gameObject.SetActive(true);
    }

    /// <summary>
    ///     Play the animation 0 of opening.
    ///     Hide title sprite object, show opening sprite object.
    /// </summary>
    public void StartGame()
    {
        Debug.Log("StartGame");
        // While the games overlay is visible, the press only closes the overlay.
        if (OurGamesController.Instance.isVisible)
        {
            OurGamesController.Instance.OnClose();
            return;
        }
        _isInOpening = true;
        titlePage.SetActive(false);
        this.collider.enabled = true;
        titleObj.transform.GetChild(0).gameObject.GetComponent<Animator>().SetBool("openning", false);
        // The title is moved far off screen rather than deactivated, and BackFromAnimation moves
        // it back to the origin.
        titleObj.transform.localPosition = new Vector3(10000, 0, 0);
        openingObj.SetActive(true);
    }

    /// <summary>
    ///    Display the bribelix that name on title
    /// </summary>
    public void OpenTitlePage()
    {
        titleCamera.SetActive(true);
        titlePage.SetActive(true);
        _data = SaveDataCenter.Instance.PreloadSavedData();
        if (_data != null && _data.dynamicData != null && !string.IsNullOrEmpty(_data.dynamicData.Name))
        {
            this.collider.enabled = true;
            // The best length shown is the saved record plus one; for example, a record of 4 shows
            // as 5 followed by the default length measure.
            lengthLabel.text = LocalizationManager.Instance.GetText(LENGTH_LABEL_PREFIX) + " " + (_data.dynamicData.totalLengthRecord + 1)
                + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure;
            titleObj.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("afterOpenning");
        }
        else
        {
            _newGameOnly = true;
            lengthLabel.text = LocalizationManager.Instance.GetText(NEW_GAME_STRING_ON_LENGTH_LABEL);
            Debug.Log("New game!");
        }
    }

    public void ShowNamingPanel()
    {
        namingPanel.SetActive(true);
        // Resetting to the tween's start position lets the panel slide in again each time it is
        // shown.
        namingPanel.transform.localPosition = namingPanel.GetComponent<TweenPosition>().from;
        namingPanel.GetComponent<TweenPosition>().PlayForward();

        namingField.defaultText = LocalizationManager.Instance.GetText("Naming_DefaultName");
        namingField.value = LocalizationManager.Instance.GetText("Naming_DefaultName");
        namingField.label.text = LocalizationManager.Instance.GetText("Naming_DefaultName");
        namingField.UpdateLabel();
        Debug.Log("default: " + namingField.defaultText);
    }

    public void SendNaming()
    {
        FlurryController.Instance.paramDict.Clear();
        // Analytics records whether the player kept the default name, by comparing the label text
        // with the default text.
        if (string.Compare(namingField.defaultText, namingField.label.text) == 0)
        {
            FlurryController.Instance.paramDict["Default"] = "TRUE";
        }
        else
        {
            FlurryController.Instance.paramDict["Default"] = "FALSE";
        }
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Name.ToString(), FlurryController.Instance.paramDict, false);
        Debug.Log("Set name: " + namingField.label.text);
        lengthLabel.text = namingField.label.text;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.Name = namingField.label.text;
        // Playing the tween in reverse slides the panel out; OnNamingPanelTweenFinished then ends
        // the opening.
        namingPanel.GetComponent<TweenPosition>().PlayReverse();
    }

    public void OnNamingPanelTweenFinished()
    {
        // The tween also finishes after playing forward, but only a reverse finish closes the
        // panel.
        if (namingPanel.GetComponent<TweenPosition>().direction != AnimationOrTween.Direction.Reverse)
        {
            return;
        }
        namingPanel.SetActive(false);
        EndOpening();
    }

    public void CloseTitlePage()
    {
        titleCamera.SetActive(false);
        titlePage.SetActive(false);
    }

	/// <summary>
	///    Process the flow of turning page
	/// </summary>
    public void TurnPage()
    {
        if (_isTurnLocked)
        {
            return;
        }
        // A turn from an index with no page ends the opening at once.
        if (_spriteRoot.FindChild("" + _currentIndex) == null)
        {
            EndOpening();
            return;
        }
        _isTurnLocked = true;
        GameObject currentSprite = _spriteRoot.FindChild("" + _currentIndex).gameObject;
        if (_spriteRoot.FindChild((_currentIndex + 1).ToString()) != null)
        {
            GameObject nextSprite = _spriteRoot.FindChild((_currentIndex + 1).ToString()).gameObject;
            nextSprite.SetActive(true);
            nextSprite.GetComponent<UI2DSprite>().alpha = 0;
            // Cross-fade: the current page fades out over the first half of TURN_DURATION, and the
            // next page fades in over the second half after a delay of that half. With 0.3, each
            // fade takes 0.15 s.
            HOTween.To(currentSprite.GetComponent<UI2DSprite>(), TURN_DURATION / 2, new TweenParms()
                .Prop("alpha", 0));
            HOTween.To(nextSprite.GetComponent<UI2DSprite>(), TURN_DURATION / 2, new TweenParms()
                .Prop("alpha", 1f)
                .Delay(TURN_DURATION / 2));
            // The turn lock lifts and the index advances only once both fades are done.
            Invoke("UnlockPress", TURN_DURATION);
            if (currentSprite.collider != null)
            {
                currentSprite.collider.enabled = false;
            }
            // A next page with its own collider takes input itself, so this object's collider is
            // switched off; otherwise this object keeps taking presses.
            if (nextSprite.collider != null)
            {
                this.collider.enabled = false;
            }
            else
            {
                this.collider.enabled = true;
            }
        }
        else
        {
            HOTween.To(currentSprite.GetComponent<UI2DSprite>(), TURN_DURATION / 2, new TweenParms()
                        .Prop("alpha", 0));
            // On the last page only the fade-out plays, and then the opening ends.
            Invoke("EndOpening", TURN_DURATION / 2);
        }
    }

    public void UnlockPress()
    {
        _isTurnLocked = false;
        _currentIndex++;
    }

    public void EndOpening()
    {
        if (_isEndOpening)
        {
            return;
        }
        // The flag is set before anything else, so any later call returns at once.
        _isEndOpening = true;
        Hide();
        GameDataCenter.Instance.BribelixData.StartGame(true);
    }

    public void Hide()
    {
        CloseTitlePage();
        AudioManager.Instance.Initialize();
        this._spriteRoot.gameObject.SetActive(false);
        openingObj.SetActive(false);
        this.collider.enabled = false;

    }

    public void OnPreloadComplete()
    {
        isLoadLocked = false;
    }

    public void Load()
    {
        // Loading is ignored until OnPreloadComplete clears the lock.
        if (isLoadLocked)
        {
            return;
        }
        Debug.Log("LoadTrigger: " + OurGamesController.Instance.isVisible + "; " + _isInputLocked);
        if (OurGamesController.Instance.isVisible)
        {
            OurGamesController.Instance.OnClose();
            return;
        }
        if (_isInputLocked)
        {
            return;
        }
        // With no named save there is nothing to load, so Load starts the opening instead.
        if (_newGameOnly)
        {
            Debug.Log("Load");
            StartGame();
            return;
        }
        Hide();
        SaveDataCenter.Instance.LoadThenStart();
    }

    public void LockInput()
    {
        _isInputLocked = true;
        // Cancelling first restarts the half-second window, so repeated locks extend it instead of
        // stacking several unlocks.
        CancelInvoke("UnlockInput");
        Invoke("UnlockInput", LOCK_INPUT_DURATION);
    }

    public void UnlockInput()
    {
        Debug.Log("UnlockInput");
        _isInputLocked = false;
        OurGamesController.Instance.uiCamera.gameObject.SetActive(true);
        // Unlocking also turns on the games UI camera and the start game panel.
        startGamePanel.SetActive(true);
    }

    public void OnPress(bool isPress)
    {
        if (_isInputLocked)
        {
            return;
        }
        if (!isPress)
        {
            Debug.Log("OnPress");
            // During the opening a release shows the skip controls; otherwise a release opens the
            // naming panel.
            if (_isInOpening)
            {
                skipText.SetActive(true);
                skipButton.SetActive(true);
            }
            else
            {
                ShowNamingPanel();
            }
        }
    }

    public void BackFromAnimation()
    {
        _isInOpening = false;
        // Starting the fade at 1 flashes the white mask fully opaque, and FixedUpdate then fades
        // it out.
        _fadeAlpha = 1;
        titlePage.SetActive(true);
        skipButton.SetActive(false);
        titleObj.transform.localPosition = Vector3.zero;
        // Only a new game needs the title's after-opening trigger here, because with a save it was
        // already set in OpenTitlePage.
        if (_newGameOnly)
        {
            titleObj.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("afterOpenning");
        }
        openingObj.SetActive(false);
    }

    void FixedUpdate()
    {
        // Fading stops once _fadeAlpha goes negative, which leaves the mask at or near
        // transparent.
        if (_fadeAlpha >= 0)
        {
            whiteMask.color = new Color(whiteMask.color.r, whiteMask.color.g, whiteMask.color.b, _fadeAlpha);
            _fadeAlpha -= _fadeStep;
        }
    }
}
