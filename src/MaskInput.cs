/*
 * Passes press and release events on the mask to the callbacks held by the HUD's Mask, and skips
 * them while the mask is locked after appearing.
 */
using UnityEngine;

public class MaskInput : MonoBehaviour 
{
    private Mask _controller;
	// Use this for initialization
	void Start () 
    {
        _controller = HudController.Instance.mask;
	}

    public void OnPress(bool isPressed)
    {
        if (_controller.isLocked)
            return;

        if (_controller.onMaskPressed != null && isPressed)
            _controller.onMaskPressed();
        if (_controller.onMaskReleased != null && !isPressed)
            _controller.onMaskReleased();
    }
}
