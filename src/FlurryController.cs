/*
 * Sends analytics events through the Flurry Android plugin. Awake makes the first instance the
 * shared one and starts a session with the key constant, so later events belong to that session.
 * Each logging method writes a warning to the Unity log and passes the event name to the plugin.
 * Callers turn EEventTiming values into event names with ToString, as PushBehaviorScript does.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : MonoBehaviour {
	/// <summary>
	/// Names reported to analytics come from ToString on these values, so renaming an entry changes
	/// the event name that is sent.
	/// </summary>
	public enum EEventTiming{
		First_Launch,                                //0
		Collection_Arrow_Left,                    //1
		Collection_Arrow_Right,                    //2
		Collection_Info,                                //3
		Collection_Info_Fb,                                //4
		Collection_Info_Twitter,                    //5
		Option_BGM,                                //6
		Option_Follow_Fb,                        //7
		Option_Follow_Twitter,                    //8
		Option_Hint,                                //9
		Option_SFX,                                //10
		Ourgames_Enter,                        //11
		Ourgames_Left,                                //12
		Ourgames_Right,                        //13
		Playfield_Clear_,                        //14
		Playfield_Clear_Repeat_,                        //15
		Playfield_Name,                        //16
		Playfield_Animation_Levelup,                        //17
		Playfield_WaterBucket_Free_Yes,                        //18
		Playfield_WaterBucket_Ad_Yes,                        //19
		Playfield_WaterBucket_iAP_Yes,                        //20
		Playfield_WaterBucket_Free_No,                        //21
		Playfield_WaterBucket_Ad_No,                        //22
		Playfield_WaterBucket_iAP_No,                        //23
		Playfield_Eat_Bomb,                                //24
		Playfield_Newbody_,                        //25
		Playfield_Result_Fb,                        //26
		Playfield_Result_Retry,                        //27
		Playfield_Result_Twitter,                        //28
		Press_Icon_Collection,                                //29
		Press_Icon_Field,                                //30
		Press_Icon_Option,                                //31
		Press_Icon_Screenshot,                                //32
		Press_Icon_Shop,                                //33
		Rateus_Popup,                                //34
		Rateus_Action,                                //35
		Screenshot_Share_Fb,                                //36
		Screenshot_Share_Twitter,                         //37
		Shop_Buy_,                                //38
		Shop_Buy_Wating,                                //39
		Shop_Redirect_Popup,                                //40
		Shop_Redirect_Action,                                //41
		Tutorial_Trigger,                        //42
		Playfield_Newbody_Twitter,
		Playfield_Newbody_Fb,
		Booster_Purchase_1,
		Booster_Purchase_2,
		Booster_Purchase_3,
		GameCenter_Enter,
		MAX,
	}
	/// <summary>
	/// Key passed to onStartSession in Awake.
	/// </summary>
	private const string  API_KEY = "YOUR_FLURRY_API_KEY";

	
	/// <summary>
	/// Read only by logEventWithParameters, which puts its ToString text into the warning message.
	/// </summary>
	public Dictionary<string, string> paramDict = new Dictionary<string, string>();
	
	private static FlurryController _instance = null;
	public static FlurryController Instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		if( _instance == null ){
			_instance = this;	
		}
		// A session is started on every instance's Awake, including instances that do not become
		// Instance.
		FlurryAndroid.onStartSession( API_KEY, false, false );
	}

	/// <summary>
	/// The parameters and isTimed are handed to the plugin unchanged.
	/// </summary>
	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false){
		Debug.LogWarning("logEventWithParameters: " + eventName + "/" + paramDict.ToString());
		
		FlurryAndroid.logEvent( eventName, parameters, isTimed );
	}
        
	/// <summary>
	/// Same path without parameters; here isTimed has no default and must be given.
	/// </summary>
	public void logEvent(string eventName, bool isTimed){
		Debug.LogWarning("logEvent: " + eventName );
		
		FlurryAndroid.logEvent( eventName, isTimed );
	}
}
