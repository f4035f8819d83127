/*
 * On release, unless the camera is scrolling, repositions it and scrolls to the bottom.
 */
using UnityEngine;

public class CapHint : MonoBehaviour {

    public void OnPress(bool isPress)
    {
        if (isPress == false && !CameraMover.Instance.isScrolling)
        {
            CameraMover.Instance.ImmediatelyRepositionCamera();
            CameraMover.Instance.ScrollToBottom();
        }
    }
}
