// Stand-in for iTween: PunchScale and Stop as the game calls them, a component that runs on the engine clock.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 _startScale;
	private Vector3 _amount;
	private float _time = 1f;
	private float _elapsed;
	private string _onComplete;
	private GameObject _onCompleteTarget;
	private bool _stopped;

	// Shakes the target's localScale by amount, dying away over time, then back to where it was.
	public static void PunchScale(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._startScale = target.transform.localScale;
		if (args.ContainsKey("amount")) tween._amount = (Vector3)args["amount"];
		if (args.ContainsKey("time")) tween._time = System.Convert.ToSingle(args["time"]);
		if (args.ContainsKey("oncomplete")) tween._onComplete = (string)args["oncomplete"];
		if (args.ContainsKey("oncompletetarget")) tween._onCompleteTarget = (GameObject)args["oncompletetarget"];
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween._stopped = true;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (_stopped) return;
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Min(_elapsed / _time, 1f) : 1f;
		float swing = t >= 1f ? 0f : Mathf.Pow(2, -10 * t) * Mathf.Sin(t * 2 * Mathf.PI / 0.3f);
		transform.localScale = _startScale + _amount * swing;
		if (t < 1f) return;
		_stopped = true;
		Destroy(this);
		if (!string.IsNullOrEmpty(_onComplete))
		{
			GameObject receiver = _onCompleteTarget != null ? _onCompleteTarget : gameObject;
			receiver.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
