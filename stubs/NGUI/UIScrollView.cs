// Stand-in for NGUI's UIScrollView, UIDragScrollView and UIDragObject: moving content under a clipping panel.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mHasStart;
	bool mPressed;
	Vector3 mStartPosition;

	void Awake()
	{
		mHasStart = true;
		mStartPosition = transform.localPosition;
	}

	// Moves the view's content; the panel's clipping moves the other way so the clip stays on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2(relative.x, relative.y);
	}

	// Back to where the view started.
	public void ResetPosition()
	{
		if (mHasStart) MoveRelative(mStartPosition - transform.localPosition);
	}

	// A touch on a UIDragScrollView: while pressed, each drag moves the view by its delta.
	public void Press(bool pressed) { mPressed = pressed; }

	public void Drag(Vector2 delta)
	{
		if (mPressed) MoveRelative(new Vector3(delta.x, delta.y, 0));
	}
}

// Passes the press and the drag on its object to its scroll view.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.Drag(delta);
	}
}

// Moves its target by each drag's delta, along dragMovement, while enabled.
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 dragMovement = Vector3.one;

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.localPosition += Vector3.Scale(new Vector3(delta.x, delta.y, 0), dragMovement);
	}
}
