// Stand-in for NGUI's UIPanel and UIRoot: plain state (alpha, sorting order, clipping offset, root height).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int sortingOrder;
	public Vector2 clipOffset;

	// NGUI rebuilds its draw calls here; nothing is drawn in the stand-in.
	public void Refresh()
	{
	}
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 720;
}
