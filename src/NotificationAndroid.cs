/*
 * Schedules and cancels Android local notifications by creating the Java alarm-receiver object and
 * calling its static startAlarm or cancelAlarm. NotificationManager reaches LocalPop and
 * ClearLocalPop through broadcast messages.
 */
using UnityEngine;

public class NotificationAndroid : MonoBehaviour {

	private AndroidJavaObject _nativeObj;

	// Use this for initialization
	void Start () {
	
	}

	public void SendNotification()
	{
		DebugLabel.Instance.Append("SendNotification");
		_nativeObj = new AndroidJavaObject("com.zenvafen.notification.AlarmReceiver", new object[0]);
		_nativeObj.CallStatic("startAlarm", "BribelixTest", "Test notification", "Hello world~", 10);
	}

	public void LocalPop(NotificationSetting setting)
	{
		_nativeObj = new AndroidJavaObject("com.zenvafen.notification.AlarmReceiver", new object[0]);
		// The title is passed as both of the first two arguments, and the float delay is truncated
		// to an int, so a delay of 259200.7 is sent as 259200.
		_nativeObj.CallStatic("startAlarm", setting.title, setting.title, setting.message, (int)setting.delay);
	}

	public void ClearLocalPop()
	{
		_nativeObj = new AndroidJavaObject("com.zenvafen.notification.AlarmReceiver", new object[0]);
		_nativeObj.CallStatic("cancelAlarm");
	}
}
