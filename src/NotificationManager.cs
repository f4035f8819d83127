/*
 * Queues local reminder notifications when the app pauses and clears them when it resumes. Start
 * adds a NotificationAndroid component to this object and then clears any pending alarms. On
 * pause, the two body notifiers run, though they only log a warning. ScheduledLocalPop then builds
 * one NotificationSetting per entry in scheduledPop and broadcasts it to LocalPop. On resume,
 * ClearLocalPop is broadcast instead, so nothing scheduled survives a return to the app.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {
	
	private const string LOCAL_SCHEDULED_POP_PREFIX = "LocalNotification_";
	
	//pop notification time
	public List<float> scheduledPop = new List<float>(){259200f, 604800f, 2628000f};

	public string BODY_READY_TITLE = "ALL BODY MATURE";
	public string BODY_READY_POST_FIX = " is ready!";
	public string BODY_START_MOLDING_TITLE = "BODY STARTING TO MOLD!";
	public string BODY_START_MOLDING_POST_FIX = " is molding!";

	// Use this for initialization
	void Start ()
	{
		// Attach must run first, because the clearing broadcast needs the receiver component
		// already on this object.
		Attach();
		ClearNotification();
	}

	private void Attach()
	{
		gameObject.AddComponent<NotificationAndroid>();
	}

	public void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			NotificationLongestBodyMature();
			NotificationNearestMoldTimeStart();
			ScheduledLocalPop();
		}
		else
		{
			ClearNotification();
		}
	}

	public void ScheduledLocalPop()
	{
		if (scheduledPop == null || scheduledPop.Count == 0)
		{
			return;
		}
		
		for (int i = 0; i < scheduledPop.Count; i ++)
		{
			NotificationSetting setting = new NotificationSetting();
			setting.title = LocalizationManager.Instance.GetText("LocalNotification_Title");
			// The int overload of Random.Range excludes its upper bound, so the message key suffix
			// is 1, 2 or 3.
			setting.message = LocalizationManager.Instance.GetText(LOCAL_SCHEDULED_POP_PREFIX + Random.Range(1, 4));
			setting.delay = scheduledPop[i];

			// DontRequireReceiver makes the broadcast a silent no-op when no component on this
			// object or its children has LocalPop.
			BroadcastMessage("LocalPop", setting, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void NotificationLongestBodyMature()
	{
		Debug.LogWarning("Disabled: NotificationLongestBodyMature");
	}
	
	public void NotificationNearestMoldTimeStart()
	{
		Debug.LogWarning("Disabled: NotificationNearestMoldTimeStart");
	}

	public void NotificationEatGaugeEmpty()
	{
		Debug.LogWarning("Disabled: NotificationEatGaugeEmpty");
	}

	public void ClearNotification()
	{
		BroadcastMessage("ClearLocalPop", SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Carries one notification from the manager to LocalPop. The delay keeps the same units as the
/// scheduledPop entries.
/// </summary>
public class NotificationSetting
{
	public string title;
	public string message;
	public float delay;
}
