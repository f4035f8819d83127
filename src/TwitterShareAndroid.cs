/*
 * Sets up the Twitter Android plugin and posts a status update. Start subscribes four handlers to
 * TwitterManager events, then initializes the plugin. Share opens the login dialog if the user is
 * not logged in and posts otherwise, so the first call only logs in and a second call is needed to
 * post. Each step and event is appended to DebugLabel.
 */
using UnityEngine;

public class TwitterShareAndroid : MonoBehaviour {
	private string CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	private string CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";

	void Start ()
	{
		RegisterDelegates();

		TwitterAndroid.init( CONSUMER_KEY, CONSUMER_SECRET, "twitterplugin" );
	}
	
	void RegisterDelegates(){
		// Handlers are added with += and never removed here, so each started instance adds another
		// set.
		TwitterManager.loginSucceededEvent += HandleloginSucceededEvent;
		TwitterManager.loginFailedEvent += HandleloginFailedEvent;
		TwitterManager.requestDidFinishEvent += HandlerequestDidFinishEvent;
		TwitterManager.requestDidFailEvent += HandlerequestDidFailEvent;
	}

	public void Share(){
		DebugLabel.Instance.Append("Share");
		
		if( !TwitterAndroid.isLoggedIn() ){
			DebugLabel.Instance.Append("Login");
			TwitterAndroid.showLoginDialog( false );
		}
		else{
			DebugLabel.Instance.Append("Post");     
 			TwitterAndroid.postStatusUpdate("ARHHHHHH" + Random.Range(0, 99) + " test");
		}
	}

	void HandlerequestDidFailEvent (string obj)
	{
		DebugLabel.Instance.Append("HandlerequestDidFailEvent: ");
		DebugLabel.Instance.Append(obj);
	}
	
	void HandlerequestDidFinishEvent (object obj)
	{
		DebugLabel.Instance.Append("HandlerequestDidFinishEvent");
	}

	void HandleloginFailedEvent (string obj)
	{
		DebugLabel.Instance.Append("HandleloginFailedEvent");
	}

	void HandleloginSucceededEvent (string obj)
	{
		DebugLabel.Instance.Append("HandleloginSucceededEvent");
	}
}
