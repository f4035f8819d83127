// Stand-in for NGUI's NGUITools: the helpers the game calls (layers, parent lookup, cameras, widget colliders).
using UnityEngine;

public static class NGUITools
{
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The first enabled camera whose culling mask holds the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null) return;
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(go);
	}

	// Fits the object's box collider around its widgets (its own, else those of its children), in its local space.
	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) return;
		UIWidget[] widgets = go.GetComponent<UIWidget>() != null ? new UIWidget[] { go.GetComponent<UIWidget>() } : go.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			Vector2 po = w.pivotOffset;
			Vector3 a = new Vector3(-po.x * w.width, -po.y * w.height, 0f);
			Vector3 b = a + new Vector3(w.width, w.height, 0f);
			for (Transform t = w.transform; t != go.transform && t != null; t = t.parent)
			{
				a = Vector3.Scale(a, t.localScale) + t.localPosition;
				b = Vector3.Scale(b, t.localScale) + t.localPosition;
			}
			Vector3 lo = Vector3.Min(a, b), hi = Vector3.Max(a, b);
			min = any ? Vector3.Min(min, lo) : lo;
			max = any ? Vector3.Max(max, hi) : hi;
			any = true;
		}
		if (!any) return;
		box.center = (min + max) * 0.5f;
		box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
	}
}
