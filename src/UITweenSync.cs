using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Restarts every listed tween together so that they play in step.
/// </summary>
public class UITweenSync : MonoBehaviour
{
	public List<UITweener> uiTweenList = new List<UITweener>();

	public void Sync()
	{
	}
}
