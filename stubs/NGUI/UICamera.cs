// Stand-in for NGUI's UICamera: the host's touch calls send NGUI's touch messages to the touched object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static void Press(GameObject go, bool pressed)
	{
		if (go != null) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	public static void Click(GameObject go)
	{
		if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public static void Drag(GameObject go, Vector2 delta)
	{
		if (go != null) go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
