/*
 * Controls a full-screen dimming panel. Setting isVisible switches the Black child on or off.
 * Showing it sets isLocked for 0.3 seconds, scheduled through TimeIndependentInvoke, and MaskInput
 * ignores presses while the lock holds. Callers move sortOrder to put the mask just below a
 * dialog. Hiding drops both press callbacks, so whatever opens the mask must set them again after
 * showing it.
 */
using UnityEngine;

public class Mask : MonoBehaviour
{
    private const float LOCK_DURATION_AFTER_VISIBLE = 0.3f;

    private UIPanel _panel;
    private GameObject _maskObj;
    /// <summary>
    /// Holds only one earlier value. Two sets in a row lose the first, and RevertSortOrder goes
    /// back just one step.
    /// </summary>
    private int _lastSortOrder;
    private bool _isVisible;
    private OnMaskPressed _onMaskPressed;
    private OnMaskReleased _onMaskReleased;

    public bool isLocked = false;

    public int sortOrder
    {
        get
        {
            // Returns 0 until Awake has found the UIPanel.
            if (_panel == null)
                return 0;
            return _panel.sortingOrder;
        }
        set
        {
            if (_panel != null)
            {
                _lastSortOrder = _panel.sortingOrder;
                _panel.sortingOrder = value;
            }
        }
    }

    public void RevertSortOrder()
    {
        _panel.sortingOrder = _lastSortOrder;
    }

    public float alpha
    {
        get
        {
            // Returns -1 when there is no panel, a value real alpha in 0 to 1 never takes.
            if (_panel == null)
                return -1.0f;
            return _panel.alpha;
        }
        set
        {
            if (_panel != null)
                _panel.alpha = value;
        }
    }

    public float z
    {
        get
        {
            return transform.localPosition.z;
        }
        set
        {
            transform.localPosition = 
                new Vector3(transform.localPosition.x, transform.localPosition.y, value);
        }
    }

    public bool isVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            // Setting the current value again does nothing, so Show's lock and Hide's callback
            // clearing run only on a real change.
            if (value == _isVisible)
                return;

            _isVisible = value;
            if (_isVisible)
                Show();
            else
                Hide();
        }
    }

    public OnMaskPressed onMaskPressed
    {
        get
        {
            return _onMaskPressed;
        }
        set
        {
            _onMaskPressed = value;
        }
    }

    public OnMaskReleased onMaskReleased
    {
        get
        {
            return _onMaskReleased;
        }
        set
        {
            _onMaskReleased = value;
        }
    }

    public delegate void OnMaskPressed();

    public delegate void OnMaskReleased();

    public void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        _panel = gameObject.GetComponent<UIPanel>();
        _maskObj = transform.FindChild("Black").gameObject;
    }

    private void Show()
    {
        isLocked = true;
        _maskObj.SetActive(true);
        // Unlock runs after LOCK_DURATION_AFTER_VISIBLE seconds through this helper. Until then
        // OnPress in MaskInput returns early.
        BribelixUtilInstance.Instance.TimeIndependentInvoke(Unlock, LOCK_DURATION_AFTER_VISIBLE);
    }

    public void Unlock()
    {
        isLocked = false;
    }

    private void Hide()
    {
        // Because both callbacks are cleared here, showing the mask again without assigning new
        // callbacks leaves taps on it with no effect.
        _onMaskPressed = null;
        _onMaskReleased = null;
        _maskObj.SetActive(false);
    }
}
