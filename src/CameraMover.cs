/*
 * Owns the camera's mode and the tweened scrolls between the eating view at the top, the ground
 * top and positions in the soil. CameraMover is a singleton reached through Instance.
 * SetCameraMode reacts to the old and the new mode together: it toggles drag, collider, HUD and
 * input flags, starts a scroll on the eating/soil transitions, and then notifies
 * onCameraModeChange. Each scroll tweens the draggable camera with HOTween and raises isScrolling,
 * which disables UIDragCamera and makes SetCameraMode ignore requests until a completion callback
 * calls UnlockScrolling. Other scripts set CAMERA_SCROLL_DURATION before starting a scroll to
 * control its length.
 */
using UnityEngine;
using Holoville.HOTween;

public class CameraMover : MonoBehaviour
{	
	public enum ECameraMode
	{
		Eating,
		Soil,
		Menu,
		InGUI,
		/// <summary>
		/// MAX is the starting value of _cameraMode, so the first SetCameraMode call from
		/// ResetCamera matches none of the transition branches and only the generic parts run.
		/// </summary>
		MAX,
	}
	
	private static CameraMover _instance;
	
	public FrontMostMask FrontMostMaskObj;
	
	public delegate void OnCameraModeChange(ECameraMode mode);
	public OnCameraModeChange onCameraModeChange;
	
	public const float CAMERA_SCROLL_DURATION_DEFAULT = 0.2f;
	/// <summary>
	/// Each tween reads this when it is created. The scroll methods never reset it, so a changed
	/// value applies to every later scroll until someone sets the default again.
	/// </summary>
	public float CAMERA_SCROLL_DURATION = CAMERA_SCROLL_DURATION_DEFAULT;
	private const float CAMERA_UNLOCK_DELAY_AFTER_SCROLLING = 0.1f;
	public ECameraMode _cameraMode = ECameraMode.MAX;
	private Vector3 _originalCameraPosition = Vector3.zero;
	
	public Transform cameraGroundTop;
	
	public SoilModeMask soilModeMask;
	
	private UIDragCamera _dragCamera;
	
	
	
	/// <summary>
	/// While this is true UIDragCamera is disabled, so a user drag cannot move the camera during a
	/// tween.
	/// </summary>
	public bool isScrolling {
		get {
			return _isScrolling;
		}
		set {
			if (_dragCamera != null) {
				_dragCamera.enabled = !value;
			}
			_isScrolling = value;
		}
	}
	
	/// <summary>
	/// Writing this field directly skips the UIDragCamera toggle done by the isScrolling setter.
	/// </summary>
	public bool _isScrolling = false;
	
	public static CameraMover Instance
	{
		get{
			return _instance;
		}
	}
	
	public ECameraMode cameraMode
	{
		get{
			return _cameraMode;
		}
		set{
			SetCameraMode(value);
		}
	}
	
	
	void  Awake() {
		// Only the first instance becomes Instance; any later one is never returned.
		if (_instance == null) {
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		// This must run first, because ResetCamera reaches _dragCamera through both SetCameraMode
		// and ScrollToTop.
		BuildObjReference();
		ResetCamera();
	}
	
	void BuildObjReference() {
		_dragCamera = gameObject.GetComponent<UIDragCamera>();
	}
	
	public void ResetCamera()
	{
		SetCameraMode(ECameraMode.Eating);
		ScrollToTop();
	}
	
	public void ImmediatelyRepositionCamera()
	{
		HOTween.Kill(_dragCamera.draggableCamera.transform);
		_dragCamera.draggableCamera.Press(true);
		_dragCamera.draggableCamera.transform.localPosition = Vector3.zero;
	}
	
	void SetCameraMode(ECameraMode newMode)
	{
		// A request made during a scroll, including the unlock delay after it, is dropped without
		// notifying onCameraModeChange.
		if (isScrolling) {
			return;
		}
		
		if (newMode == ECameraMode.Menu) {
			TotalBodyScore.Instance.gameObject.SetActive(false);
			_dragCamera.enabled = false;
			collider.enabled = false;
		} else {
			TotalBodyScore.Instance.gameObject.SetActive(true);
			_dragCamera.enabled = true;
			collider.enabled = true;
		}
		
		if (newMode == ECameraMode.Eating) {
			HudController.Instance.ShowClock();
			TotalBodyScore.Instance.TweenIn();
		} else if (newMode == ECameraMode.Soil) {
			FastScrollPanel.Instance.isEnabled = true;
			TotalBodyScore.Instance.TweenOut();
		} else {
			HudController.Instance.HideClock();
			TotalBodyScore.Instance.TweenOut();
		}
		
		// These branches compare the still unchanged _cameraMode with newMode, so _cameraMode must
		// be assigned only afterwards. Only the first matching branch runs: leaving Menu for Soil
		// only restores canPress and starts no scroll.
		if (_cameraMode != ECameraMode.Menu && newMode == ECameraMode.Menu) {
			InputController.Instance.touchController.canPress = false;	
			InputController.Instance.touchController.canSwipe = false;
		} else if (_cameraMode == ECameraMode.Menu && newMode != ECameraMode.Menu) {
			InputController.Instance.touchController.canPress = true;	
		} else if (_cameraMode == ECameraMode.Eating && newMode == ECameraMode.Soil) {
			PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().enabled = true;
			PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().PlayForward();
			soilModeMask.isEnabled = true;
			
			InputController.Instance.touchController.canPress = false;
			// Horizontal momentum is zeroed before the scroll to the ground top.
			_dragCamera.draggableCamera.currentMomentum = new Vector2(0, _dragCamera.draggableCamera.currentMomentum.y);
			ScrollToEarthTop();
		} else if (_cameraMode == ECameraMode.Soil && newMode == ECameraMode.Eating) {
			TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.CAMERA_BACK_TO_EAT);
			PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().enabled = true;
			PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().PlayReverse();
			
			soilModeMask.isEnabled = false;
			ScrollToTop();
		}
		
		_cameraMode = newMode;
		if (onCameraModeChange != null) {
			onCameraModeChange(_cameraMode);
		}
	}
	
	public void ScrollToTop()
	{
		// If a tween is already running on the camera, this call does nothing and adds no lock or
		// completion callback.
		if (HOTween.IsTweening(_dragCamera.draggableCamera.transform)) {
			return;
		}
		
		isScrolling = true;
		// The ScrollToTop call chain relies on isScrolling being set before the tween starts, so
		// that SetCameraMode refuses changes for the whole scroll.
		_dragCamera.draggableCamera.GetComponent<UIDraggableCamera>().Press(true);
		
		InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.VERTICAL_LARGER_THERSHOLD;
		InputController.Instance.touchController.canSwipe = false;
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("localPosition", Vector3.zero).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnScrollToTopComplete));
	}
	
	public void ScrollToTopWithoutLocking()
	{
		// Unlike ScrollToTop, this sets no lock, makes no tweening check and adds no completion
		// callback, so drag input stays enabled during the tween.
		_dragCamera.draggableCamera.Press(true);
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("localPosition", Vector3.zero).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}
	
	public void ScrollToGrowingBody(int growingOrder)
	{
		// An invalid order is refused before anything is locked or the mode changes.
		if (BodyController.Instance.GrowingBodyList == null || growingOrder >= BodyController.Instance.GrowingBodyList.Count || growingOrder < 0) {
			Debug.LogError("Invalid growing body order: " + growingOrder);
			return;
		}
		isScrolling = true;
		// The mode is written directly, bypassing SetCameraMode, so neither its side effects nor
		// onCameraModeChange run here; ScrollToSoilPosition does notify listeners.
		_cameraMode = ECameraMode.Soil;
		Transform destGrowingBodyT = BodyController.Instance.GrowingBodyList[growingOrder].transform;
		
		// This tweens the world position to the body's world y, with x and z at zero.
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("position", new Vector3(0, destGrowingBodyT.position.y, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnScrollToBottomComplete));
	}
	
	public void ScrollToSoilPosition(Transform targetPosition)
	{
		isScrolling = true;
		_cameraMode = ECameraMode.Soil;
		if (onCameraModeChange != null) {
			onCameraModeChange(_cameraMode);
		}
		InputController.Instance.touchController.canPress = false;
		InputController.Instance.touchController.canSwipe = false;
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("position", new Vector3(0, targetPosition.position.y, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnScrollToBottomComplete));
	}
	
	public void ScrollToNextGrowingBody()
	{
		// With no next growing body nothing is locked and the input stays as it was.
		if (BodyController.Instance.NextGrowUpBody.Value == null) {
			Debug.LogError("Error: try to scroll to next growing body failed.");
			return;
		}
		isScrolling = true;
		InputController.Instance.touchController.canPress = false;
		InputController.Instance.touchController.canSwipe = false;
		_cameraMode = ECameraMode.Soil;
		Transform destGrowingBodyT = BodyController.Instance.NextGrowUpBody.Value.transform;
		
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("position", new Vector3(0, destGrowingBodyT.position.y, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnScrollToBottomComplete));
	}
	
	public void ScrollToBottom()
	{
		isScrolling = true;
		InputController.Instance.touchController.canPress = false;
		InputController.Instance.touchController.canSwipe = false;
		_cameraMode = ECameraMode.Soil;
		// Target y is the negative ground height plus the view's height in root units, so the view
		// bottom lines up with the ground bottom.
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("localPosition", new Vector3(0, (float)-GroundController.Instance.CameraBound.height + NGUITools.FindInParents<UIRoot>(transform).activeHeight, 0)).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(OnScrollToBottomComplete));
	}
	
	private void ScrollToEarthTop()
	{
		Debug.Log ("Scroll To earthtop");
		
		// CameraSnap is stopped and its pending invokes cancelled for this scroll;
		// OnScrollToEarthTopComplete enables it again.
		GetComponent<CameraSnap>().CancelInvoke();
		GetComponent<CameraSnap>().enabled = false;
		
		isScrolling = true;
		InputController.Instance.touchController.canPress = false;
		InputController.Instance.touchController.canSwipe = false;
		// No UpdateType is set, so this tween uses HOTween's default update type, not the
		// time-scale-independent one used by the other scrolls.
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("position", cameraGroundTop.transform.position).OnComplete(OnScrollToEarthTopComplete));
	}
	
	public void WarpToMenu(GameObject target) {
		FrontMostMaskObj.Flash(0.3f);
		// This is an instant jump, hidden behind a 0.3 s mask flash.
		_dragCamera.draggableCamera.transform.position = target.transform.position;
	}
	
	public void WarpToEatingMode()
	{
		// This goes through SetCameraMode, which ignores the change while scrolling, but the
		// position below is reset to zero either way.
		cameraMode = ECameraMode.Eating;
		
		FrontMostMaskObj.Flash(0.3f);
		_dragCamera.draggableCamera.transform.position = Vector3.zero;
	}
	
	void ScrollLeaveMenuUI()
	{
		InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.VERTICAL_LARGER_THERSHOLD;
		HOTween.To(_dragCamera.draggableCamera.transform, CAMERA_SCROLL_DURATION, new TweenParms().Prop("position", _originalCameraPosition));
	}
	
	void OnScrollToTopComplete()
	{
		// isScrolling stays true for CAMERA_UNLOCK_DELAY_AFTER_SCROLLING after the tween ends, so
		// dragging and mode changes wait an extra 0.1 s. UnlockScrolling is called by its string
		// name, so renaming it breaks this call.
		Invoke("UnlockScrolling", CAMERA_UNLOCK_DELAY_AFTER_SCROLLING);
		_dragCamera.draggableCamera.Press(true);
		InputController.Instance.touchController.canPress = true;
	}
	
	void OnScrollToEarthTopComplete()
	{
		// Unlike the other completions this unlocks at once, then snaps x to zero and allows
		// vertical drags and swipes again.
		UnlockScrolling();
		
		GetComponent<CameraSnap>().enabled = true;
		_dragCamera.draggableCamera.transform.localPosition = new Vector3(0, _dragCamera.draggableCamera.transform.localPosition.y, _dragCamera.draggableCamera.transform.localPosition.z);
		InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.VERTICAL;	
		InputController.Instance.touchController.canSwipe = true;
	}
	
	void OnScrollToBottomComplete()
	{
		Invoke("UnlockScrolling", CAMERA_UNLOCK_DELAY_AFTER_SCROLLING);
		InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.VERTICAL;	
		InputController.Instance.touchController.canSwipe = true;
		
		FastScrollPanel.Instance.isEnabled = true;
	}
	
	/// <summary>
	/// This is public and is called by name through Invoke.
	/// </summary>
	public void UnlockScrolling()
	{
		isScrolling = false;
	}
}
