/*
 * Passes application pause and resume to a list of objects. On pause each object gets "Pause"; on
 * resume it gets "Resume" with the real seconds since the previous callback. Objects without a
 * matching method are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseManager : MonoBehaviour {
	private float _lastPauseTime = 0;

	public List<GameObject> targetList = new List<GameObject>();
	
	private static PauseManager _instance = null;
	public static PauseManager Instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		
		if( _instance == null ){
			_instance = this;
		}
		
	}

	public void OnApplicationPause(bool isPause){
		Debug.Log("OnApplicationPause " + isPause + "@" + Time.realtimeSinceStartup);
		
		// Measured from the previous callback, so on resume it is the time spent paused: pausing
		// at 100 s and resuming at 130 s sends 30. The first call measures from startup.
		float passedTime = Time.realtimeSinceStartup - _lastPauseTime;
		
		for( int i = 0; i < targetList.Count; i++ ){
			// Entries that are unset or destroyed compare equal to null and are skipped.
			if( targetList[i] == null ){
				continue;
			}
			if( isPause ){
				targetList[i].SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
			}
			else{
				targetList[i].SendMessage("Resume", passedTime, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		_lastPauseTime = Time.realtimeSinceStartup;
	}
}
