/*
 * Shows one of several prebuilt dialog layouts on top of the HUD mask; the layout is the child
 * named after the setting's type. Show hides the previous layout, fills in the title and message,
 * and wires the button callbacks, with each release defaulting to Hide. It then raises the mask
 * and puts its own panel one sort step above it. Hide only plays the slide tween in reverse.
 * OnBoxReverseTweenFinished then deactivates the box, hides the mask and fires the
 * MESSAGE_BOX_CLOSE tutorial trigger.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour
{
    #region MonoBehavior
    private static MessageBox _instance = null;
    public static MessageBox Instance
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
    #endregion

    #region Public Interface
    public void Show(MessageBoxSetting setting)
    {
        // A null setting returns before anything changes, which also covers Show() being called
        // before any setting exists.
        if (setting == null)
            return;

        if (_lastSetting != null)
            transform.FindChild(_lastSetting.type.ToString()).gameObject.SetActive(false);

        _boxRoot = transform.FindChild(setting.type.ToString()).gameObject;
        _messageLabel = _boxRoot.transform.FindChild("Message").gameObject.GetComponent<UILabel>();
        _titleLabel = _boxRoot.transform.FindChild("Title").gameObject.GetComponent<UILabel>();

        switch (setting.type)
        {
            case MessageBoxSetting.EMessageBoxType.NORMAL:
                _OKInput = _boxRoot.transform.FindChild("Button").gameObject.GetComponent<MessageBoxInput>();
                // In the single-button layout, releasing a touch on the mask also closes the box.
                // The two-button layout sets this to null, so only its buttons close it.
                HudController.Instance.mask.onMaskReleased = Instance.Hide;
                break;
            case MessageBoxSetting.EMessageBoxType.TWO_BUTTONS:
                _OKInput = _boxRoot.transform.FindChild("OKButton").gameObject.GetComponent<MessageBoxInput>();
                _NoInput = _boxRoot.transform.FindChild("NoButton").gameObject.GetComponent<MessageBoxInput>();
                _NoInput.onButtonPressed = setting.onNoButtonPressed;
                if (setting.onNoButtonReleased != null)
                {
                    _NoInput.onButtonReleased = setting.onNoButtonReleased;
                }
                else
                {
                    // With no No-release callback given, releasing the No button just closes the
                    // box.
                    _NoInput.onButtonReleased = Instance.Hide;
                }
                HudController.Instance.mask.onMaskReleased = null;
                break;
            default:
                break;
        }
        // Presses on the mask never act while a box is shown; only releases can.
        HudController.Instance.mask.onMaskPressed = null;

        _boxRoot.SetActive(true);
        // Snapping to the tween's from position first makes every show slide in from the start,
        // even if the last close tween did not finish.
        _boxRoot.transform.localPosition = _boxRoot.GetComponent<TweenPosition>().from;
        _boxRoot.GetComponent<TweenPosition>().PlayForward();

        _messageLabel.text = setting.message;
        _titleLabel.text = setting.title;

        HudController.Instance.mask.isVisible = true;
        // The box panel goes one above the mask, so a mask order of 10 puts the box at 11.
        gameObject.GetComponent<UIPanel>().sortingOrder = HudController.Instance.mask.sortOrder + 1;

        _OKInput.onButtonPressed = setting.onButtonPressed;
        if (setting.onButtonReleased == null)
        {
            _OKInput.onButtonReleased = Instance.Hide;
        }
        else
        {
            _OKInput.onButtonReleased = setting.onButtonReleased;
        }
        _lastSetting = setting;
    }

    public void Show()
    {
        Show(_lastSetting);
    }

    public void Hide()
    {
        _boxRoot.GetComponent<TweenPosition>().PlayReverse();
    }

    public void OnBoxReverseTweenFinished()
    {
        // This check means that a finish while the tween plays forward leaves the box open.
        if (_boxRoot.GetComponent<TweenPosition>().direction != AnimationOrTween.Direction.Reverse)
            return;

        _boxRoot.SetActive(false);
        HudController.Instance.mask.isVisible = false;

        TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.MESSAGE_BOX_CLOSE, null);
    }
    #endregion

    private MessageBoxInput _OKInput;
    private MessageBoxInput _NoInput;
    private GameObject _boxRoot;
    private UILabel _messageLabel;
    private UILabel _titleLabel;
    private MessageBoxSetting _lastSetting;
}
