using UnityEngine;

/// <summary>
/// Marks the parent that receives the press and drag of the shop buttons under it.
/// A drag that starts on a button scrolls the list's scroll view instead; each touch keeps to the axis of its
/// first move, so a drag does not cross over to the other axis.
/// </summary>
public class ForbidCrossDrag : MonoBehaviour
{
	private UIScrollView _scrollView;
	private bool _isPressed = false;
	private bool _isAxisSet = false;
	private bool _isHorizontal = false;

	void Start()
	{
		_scrollView = GetComponentInChildren<UIScrollView>();
	}

	public void OnPress(bool isPressed)
	{
		_isPressed = isPressed;
		_isAxisSet = false;
	}

	public void OnDrag(Vector2 delta)
	{
		if (!_isPressed || _scrollView == null)
		{
			return;
		}
		if (!_isAxisSet)
		{
			_isAxisSet = true;
			_isHorizontal = Mathf.Abs(delta.x) > Mathf.Abs(delta.y);
		}
		if (_isHorizontal)
		{
			_scrollView.MoveRelative(new Vector3(delta.x, 0, 0));
		}
		else
		{
			_scrollView.MoveRelative(new Vector3(0, delta.y, 0));
		}
	}
}
