/*
 * Restores a Parse installation reference from an ID saved in PlayerPrefs; when no ID is saved, it
 * reports a first-launch event to analytics.
 */
using UnityEngine;
using Parse;
public class PushBehaviorScript : MonoBehaviour {
	bool tokenSent = false;
	public ParseObject currentInstallation ;
	void Start () { 
		if(PlayerPrefs.HasKey("currentInstallation")) {
			string objId = PlayerPrefs.GetString("currentInstallation");
			// Builds a reference holding only the ID; no fields are fetched here.
			currentInstallation = ParseObject.CreateWithoutData("_Installation", objId);
		}else{
			FlurryController.Instance.logEvent(FlurryController.EEventTiming.First_Launch.ToString(),false);
		}
	}
	
	void FixedUpdate () { 
		if ( !tokenSent && currentInstallation == null ) 
		{
		} 
	}
}
