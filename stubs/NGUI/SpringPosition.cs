// Stand-in for NGUI's SpringPosition: eases its transform's local position to target each frame, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void Update()
	{
		Vector3 pos = transform.localPosition;
		// The stub always eases on the unscaled clock. NGUI's SpringPosition uses the unscaled
		// clock only when ignoreTimeScale is set.
		pos = Vector3.Lerp(pos, target, Mathf.Min(1f, strength * Time.unscaledDeltaTime));
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			transform.localPosition = target;
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else transform.localPosition = pos;
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
