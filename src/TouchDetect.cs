using UnityEngine;

/// <summary>
/// The play field's touch collider: presses go to the head, drags move the control camera.
/// Body, Soil and CutController pass their touches on here with SendMessage.
/// </summary>
public class TouchDetect : MonoBehaviour
{
	public enum EDragDirection
	{
		VERTICAL,
		VERTICAL_LARGER_THERSHOLD,
		DISABLED
	}

	public EDragDirection dragDirection;

	public bool canPress;
	public bool canSwipe;
	public bool canDrag;

	/// <summary>
	/// The NGUI camera that carries UIDraggableCamera, CameraStopDetector and SpringPosition.
	/// </summary>
	public Camera ControlCamera;
	/// <summary>
	/// Active while the hint may show; its children show once the player has left the creature
	/// alone for IDLE_HINT_DELAY seconds.
	/// </summary>
	public GameObject IdleHint;

	/// <summary>
	/// With VERTICAL_LARGER_THERSHOLD a drag moves the camera only once it has gone this far up or
	/// down, so a finger holding the mouth open can wander a little.
	/// </summary>
	private const float LARGER_DRAG_THRESHOLD = 40f;
	private const float IDLE_HINT_DELAY = 5f;

	private static TouchDetect _instance = null;
	public static TouchDetect Instance
	{
		get
		{
			return _instance;
		}
	}

	private UIDragCamera _dragCamera;
	private UIDraggableCamera _draggableCamera;
	private bool _isBribelixPressed = false;
	private bool _isDragging = false;
	private float _dragDistance = 0;
	private float _idleTime = 0;
	private bool _isIdleHintShown = true;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Start()
	{
		BuildObjReference();
		HideIdleHint();
	}

	void BuildObjReference()
	{
		_dragCamera = GetComponent<UIDragCamera>();
		_draggableCamera = ControlCamera.GetComponent<UIDraggableCamera>();
	}

	void Update()
	{
		// The count starts again whenever the hint is off.
		if (IdleHint == null || !IdleHint.activeSelf)
		{
			_idleTime = 0;
			return;
		}
		if (_isIdleHintShown)
		{
			return;
		}
		_idleTime += Time.deltaTime;
		if (_idleTime >= IDLE_HINT_DELAY)
		{
			ShowIdleHint(true);
		}
	}

	#region Touch
	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			if (InputController.Instance.isInputLocked)
			{
				return;
			}
			HideIdleHint();
			_isDragging = false;
			_dragDistance = 0;
			_draggableCamera.Press(true);
			if (canPress)
			{
				_isBribelixPressed = true;
				InputController.Instance.OnBribelixPress();
			}
			return;
		}

		// A release always ends what its press started, even if pressing was turned off meanwhile.
		_draggableCamera.Press(false);
		ReleaseBribelix();
	}

	public void OnDrag(Vector2 delta)
	{
		if (InputController.Instance.isInputLocked || !canDrag || dragDirection == EDragDirection.DISABLED)
		{
			return;
		}
		// CameraMover turns the drag camera off while it scrolls or shows a menu.
		if (_dragCamera != null && !_dragCamera.enabled)
		{
			return;
		}

		if (!_isDragging)
		{
			_dragDistance += delta.y;
			if (dragDirection == EDragDirection.VERTICAL_LARGER_THERSHOLD && Mathf.Abs(_dragDistance) < LARGER_DRAG_THRESHOLD)
			{
				return;
			}
			// Once the touch is a drag it no longer holds the mouth open.
			_isDragging = true;
			ReleaseBribelix();
		}

		_draggableCamera.Drag(new Vector2(0, delta.y));
	}

	void ReleaseBribelix()
	{
		if (!_isBribelixPressed)
		{
			return;
		}
		_isBribelixPressed = false;
		InputController.Instance.OnBribelixRelease();
	}
	#endregion

	#region Idle hint
	void ShowIdleHint(bool isShown)
	{
		_isIdleHintShown = isShown;
		if (IdleHint == null)
		{
			return;
		}
		foreach (Transform child in IdleHint.transform)
		{
			child.gameObject.SetActive(isShown);
		}
	}

	/// <summary>
	/// Hides the hint and turns it off until IdleHint is set active again.
	/// </summary>
	public void DisableIdleHint()
	{
		HideIdleHint();
		IdleHint.SetActive(false);
	}

	/// <summary>
	/// Hides the hint and starts the idle count again.
	/// </summary>
	public void HideIdleHint()
	{
		_idleTime = 0;
		ShowIdleHint(false);
	}
	#endregion
}
