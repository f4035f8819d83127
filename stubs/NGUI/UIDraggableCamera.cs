// Stand-in for NGUI's UIDraggableCamera and UIDragCamera: a drag moves the camera, which then coasts on its momentum;
// UIDragCamera only names the camera and is switched on and off (the game's TouchDetect passes the touches on).
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
	public float momentumAmount = 35f;

	bool mPressed;
	Vector2 mMomentum;

	public Vector2 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	public void Press(bool isPressed)
	{
		mPressed = isPressed;
		if (isPressed)
		{
			mMomentum = Vector2.zero;
			SpringPosition sp = GetComponent<SpringPosition>();
			if (sp != null) sp.enabled = false;
		}
	}

	// The camera moves against the finger: delta in screen pixels, scaled by scale.
	public void Drag(Vector2 delta)
	{
		Vector2 offset = Vector2.Scale(delta, -scale);
		transform.localPosition += new Vector3(offset.x, offset.y, 0f);
		mMomentum = Vector2.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
	}

	// Once released the camera keeps going by what is left of its momentum, which decays on the unscaled clock.
	void Update()
	{
		if (mPressed) return;
		if (mMomentum.magnitude <= 0.01f)
		{
			mMomentum = Vector2.zero;
			return;
		}
		Vector2 step = mMomentum * Mathf.Min(1f, 9f * Time.unscaledDeltaTime);
		mMomentum -= step;
		transform.localPosition += new Vector3(step.x, step.y, 0f);
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void Awake()
	{
		if (draggableCamera == null) draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);
	}
}
