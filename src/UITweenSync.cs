using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Restarts every listed tween together so that they play in step.
/// </summary>
public class UITweenSync : MonoBehaviour
{
	public List<UITweener> uiTweenList = new List<UITweener>();

	/// <summary>
	/// Each tween goes back to its start, playing forward; whether it plays stays with its owner, so a
	/// tween at rest is left at rest.
	/// </summary>
	public void Sync()
	{
		for(int i = 0; i < uiTweenList.Count; i++)
		{
			// Entries may be null when a button has no tween.
			if(uiTweenList[i] == null)
				continue;
			
			bool isPlaying = uiTweenList[i].enabled;
			uiTweenList[i].Play(true);
			uiTweenList[i].ResetToBeginning();
			uiTweenList[i].enabled = isPlaying;
		}
	}
}
