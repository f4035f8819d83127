// Stand-in for NGUI's UIPlayTween: plays the tweens of one group on its target (and children) and calls onFinished when all end.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// In the stub, only a call to Play starts the tweens. NGUI's UIPlayTween also plays forward on its
/// trigger, which is a click by default.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy) return;
		bool fwd = playDirection == Direction.Reverse ? !forward : forward;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		mActive = 0;
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
				continue;
			}
			if (resetOnPlay)
			{
				tw.Play(fwd);
				tw.ResetToBeginning();
			}
			tw.Play(fwd);
		}
	}

	void OnTweenFinished()
	{
		if (--mActive == 0) EventDelegate.Execute(onFinished);
	}
}
