/*
 * Shows the body length on a label and plays a pop tween when it changes. The length is the body
 * count plus one for the head. Play runs when save data finishes loading. It also runs after a
 * short delay when the camera switches to Eating mode and the body count differs from the last
 * shown value. OnTweenFinish sends the shown length to the tutorial trigger and then calls the
 * onTweenFinish listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class LengthLabelLevelUpTween : MonoBehaviour
{
    #region MonoBehavior
    private static LengthLabelLevelUpTween _instance = null;
    public static LengthLabelLevelUpTween Instance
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

        _tweener = gameObject.GetComponent<UIPlayTween>();
        _parentTweener = transform.parent.gameObject.GetComponent<TweenPosition>();
        _uiLabel = transform.FindChild("Label").gameObject.GetComponent<UILabel>();
    }

    // Use this for initialization
    void Start()
    {
        RefreshLength();
        // Removing before adding keeps a single subscription of this handler even if Start runs
        // again.
        CameraMover.Instance.onCameraModeChange -= OnCameraModeChange;
        CameraMover.Instance.onCameraModeChange += OnCameraModeChange;

        SaveDataCenter.Instance.onLoadComplete -= Play;
        SaveDataCenter.Instance.onLoadComplete += Play;
    }
    #endregion

    #region Public Interface
    public delegate void OnLengthLabelTweenFinish();

    public OnLengthLabelTweenFinish onTweenFinish;

    public delegate void OnLengthLabelTweenStart();

    public OnLengthLabelTweenFinish onTweenStart;

    public void RefreshLength()
    {
        _uiLabel.text = string.Empty + (BodyController.Instance.bodyCount + 1); // +1 for the head
        // Records the count now shown so that OnCameraModeChange can tell whether the body has
        // grown since.
        _oldCount = BodyController.Instance.bodyCount;
    }

    public void OnCameraModeChange(CameraMover.ECameraMode mode)
    {
        Debug.Log("OnCameraModeChange: " + mode);
        // If isEnabled is false while the count has changed in Eating mode, neither branch runs,
        // so the tutorial lock stays as it was.
        if (mode == CameraMover.ECameraMode.Eating && _oldCount != BodyController.Instance.bodyCount)
        {
            if (isEnabled)
            {
                // Invoke calls Play by name after PLAY_DELAY, which is 0.3 seconds.
                Invoke("Play", PLAY_DELAY);
            }
        }
        else
        {
            // Any other mode, or an unchanged count, releases the tutorial input lock on the head.
            HeadController.Instance.tutorialLockInput = false;
        }
    }

    public void Play()
    {
        RefreshLength();
        isPlaying = true;

        _tweener.Play(true);
        // The parent position tween is reset before playing forward, so every play starts from its
        // beginning.
        _parentTweener.ResetToBeginning();
        _parentTweener.PlayForward();
        if (onTweenStart != null)
            onTweenStart();
    }

    public void OnTweenFinish()
    {
        isPlaying = false;

        Debug.Log("OnLengthLabelTweenFinish: " + (int.Parse(_uiLabel.text) - 1).ToString());
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The label holds bodyCount plus 1, so subtracting 1 reports the body count itself: a
        // label of 5 gives Length 4.
        param["Length"] = (int.Parse(_uiLabel.text) - 1).ToString();
        TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.LENGTH_TWEEN_FINISH, param);

        if (onTweenFinish != null)
            onTweenFinish();
    }
    #endregion

    public UIPlayTween _tweener;
    public TweenPosition _parentTweener;
    private UILabel _uiLabel;
    private int _oldCount;
    private float PLAY_DELAY = 0.3f;

    public bool isPlaying = false;
    public bool isEnabled = true;
}
