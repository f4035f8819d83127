/*
 * Wires the Android Facebook plugin's static events to this component and logs progress to
 * DebugLabel. A pre-login success asks for publish permissions. An opened session, the isTestSend
 * inspector flag or a direct call opens a stream.publish feed dialog with fixed link, name,
 * picture and caption values. A graph request for the app's scores can be parsed into DebugLabel
 * lines, while graph success and failure are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookLeaderBoardAndroid : MonoBehaviour
{
	string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	
	public string accessToken = string.Empty;
	public bool isTestSend;
	
	public int testScore = 100;
	
	void Awake()
	{
		FacebookAndroid.init( true ); // enable debugging
	}
	
	// Use this for initialization
	void Start () 
	{
		DebugLabel.Instance.Append("FB android start 0527");
		RegisterDelegates();
	}
	
	/// <summary>
	/// The handlers go on static events, which outlive this component; OnDestroy removes each one
	/// again.
	/// </summary>
	private void RegisterDelegates()
	{
		FacebookManager.loginFailedEvent += OnLoginFailed;
		FacebookManager.preLoginSucceededEvent += PreloginSuccess;
		FacebookManager.sessionOpenedEvent += TestSendLeaderScore;
		FacebookManager.graphRequestCompletedEvent += OnGraphSuccess;
		FacebookManager.graphRequestFailedEvent += OnGraphFailed;
	}
	
	void OnDestroy()
	{
		FacebookManager.loginFailedEvent -= OnLoginFailed;
		FacebookManager.preLoginSucceededEvent -= PreloginSuccess;
		FacebookManager.sessionOpenedEvent -= TestSendLeaderScore;
		FacebookManager.graphRequestCompletedEvent -= OnGraphSuccess;
		FacebookManager.graphRequestFailedEvent -= OnGraphFailed;
	}
	
	void Update()
	{
		// Acts as a one-shot trigger: the flag is cleared before sending, so ticking it in the
		// inspector sends once.
		if (isTestSend)
		{
			isTestSend = false;
			TestSendLeaderScore();
		}
	}
	
	public void PreloginSuccess()
	{
		DebugLabel.Instance.Append("PreloginSuccess");
		Reauth();
	}
	
	public void TestSendLeaderScore()
    {
		DebugLabel.Instance.Append("TestSendLeaderScore");
		
		SetLeaderBoardScore();
    }
	
	public void Reauth()
	{
		// Asks for both publish_actions and manage_friendlists with an audience of everyone.
		FacebookAndroid.reauthorizeWithPublishPermissions(new string[]{"publish_actions", "manage_friendlists"}, FacebookSessionDefaultAudience.Everyone);
	}
	
	/// <summary>
	/// An error replaces the debug text through Set, while a result is appended; the result must be
	/// a string or the cast throws.
	/// </summary>
	private void completionHandler( string error, object result )
	{
		if( error != null )
		{
			UnityEngine.Debug.LogError( error );
			DebugLabel.Instance.Set("" + error);
		}
		else
		{
			DebugLabel.Instance.Append((string)result);
		}
	}
	
	private void SetLeaderBoardScore()
	{
		var parameters = new Dictionary<string,string>
		{
			{ "link", "http://prime31.com" },
			{ "name", "link name goes here" },
			{ "picture", "http://prime31.com/assets/images/prime31logo.png" },
			{ "caption", "the caption for the image is here" }
		};

		FacebookAndroid.showDialog( "stream.publish", parameters );
	}
	
	private void GetLeaderBoard()
	{
		DebugLabel.Instance.Append("Requesting...");
		string path = "/" + FACEBOOK_APP_ID + "/scores";
		
		Facebook.instance.graphRequest(path, OnLeaderBoardComplete);
	}
	
	private void OnLeaderBoardComplete(string error, object result)
	{
		// Expects a Hashtable whose data key holds an ArrayList of entries, each carrying a user
		// Hashtable.
		Hashtable data = result as Hashtable;
		ArrayList entries = data["data"] as ArrayList;
		
		DebugLabel.Instance.Append("Count: " + entries.Count);
		
		for (int i = 0; i < entries.Count; i++)
		{
			Hashtable entry = entries[i] as Hashtable;
			
			Hashtable user = entry["user"] as Hashtable;
			
			DebugLabel.Instance.Append("ID: " + user["name"]);
			// The unboxing cast needs the score boxed as a double; any other numeric type throws
			// InvalidCastException.
			DebugLabel.Instance.Append("Score: " + (double)user["score"]);
		}
	}
	
	private void OnGraphSuccess(object obj)
	{
		DebugLabel.Instance.Append("Graph success: ");
	}

	private void OnGraphFailed(object obj)
	{
		DebugLabel.Instance.Append("Graph fail: " + obj);
	}

	private void OnLoginFailed(Prime31.P31Error error)
	{
	}
}
