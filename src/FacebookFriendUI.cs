/*
 * Shows one friend row of a leaderboard: name, score and rank labels plus a profile picture
 * fetched from the Facebook Graph picture endpoint. Values arrive either through SetData followed
 * by RefreshByData, or by a caller setting the properties directly and then calling RequestImage.
 * Downloaded textures are shared through a dictionary on FacebookLeaderBoardFriendUI.Instance,
 * keyed by URL. A repeating check restarts the download until OnImageLoaded accepts a texture,
 * after which the next check stops the repetition.
 */
using UnityEngine;
using System.Collections;

public class FacebookFriendUI : MonoBehaviour 
{
	/// <summary>
	/// Seconds between checks of an unfinished picture download; the first check waits 40 s instead
	/// (see RequestImage).
	/// </summary>
	private const float CHECK_REQUEST_INTERVAL = 20f;
	
	private UILabel _userNameLabel;
	private UILabel _scoreLabel;
	private UILabel _rankLabel;
	
	public static int PROFILE_PIC_WIDTH = 100;	
	public static int PROFILE_PIC_MARGIN = 20;
	
	public UITexture _imageTexture;
	
	private int _score;
	private int _rank;
	
	/// <summary>
	/// Set false by each RequestImage and true only by OnImageLoaded with a non-null texture; the
	/// periodic check and OnImageLoaded both read it.
	/// </summary>
	public bool isImageLoaded = false;
	
	public string url;
	
	private string _userID = string.Empty;
	public string userID
	{
		get
		{
			return _userID;
		}
		set
		{
			_userID = value;
		}
	}
	
	public int score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			
			// The value is always stored, but the label changes only while it exists and is
			// enabled; a score set while hidden is not shown when isScoreVisible is turned on
			// later.
			if (_scoreLabel != null && isScoreVisible)
			{
				// For 42 the text becomes 42 followed by the configured length unit inside NGUI
				// [sub] tags, drawn as a subscript.
				_scoreLabel.text = "" + value + "[sub]" + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure + "[/sub]";
			}
		}
	}
	
	public int rank
	{
		get
		{
			return _rank;
		}
		set
		{
			// Without a Rank child the value is dropped and rank keeps its earlier value, unlike
			// score, which is stored either way.
			if (_rankLabel == null)
			{
				return;
			}
			
			_rank = value;
			_rankLabel.text = "" + _rank;
			
		}
	}
	
	public bool isScoreVisible
	{
		get
		{
			if (_scoreLabel == null)
				return false;
			return _scoreLabel.enabled;
		}
		set
		{
			if (_scoreLabel != null)
				_scoreLabel.enabled = value;
		}
	}
	
	/// <summary>
	/// There is no backing field: the label text is the stored name, so without a UserName child
	/// the getter returns an empty string and sets are lost.
	/// </summary>
	public string userName
	{
		get
		{
			if (_userNameLabel != null)
			{
				return _userNameLabel.text;
			}
			
			return string.Empty;
		}
		set
		{
			
			if (_userNameLabel != null)
			{
				_userNameLabel.text = value;
			}
		}
	}

	/// <summary>
	/// The label children are optional and looked up by name; Pic is fetched without a check, so
	/// the object must have that child or Awake throws.
	/// </summary>
	private void Awake() 
	{
		if (transform.FindChild("UserName") != null)
		{
			_userNameLabel = transform.FindChild("UserName").gameObject.GetComponent<UILabel>();
		}
		
		if (transform.FindChild("Score") != null)
		{
			_scoreLabel = transform.FindChild("Score").gameObject.GetComponent<UILabel>();
		}
		
		if (transform.FindChild("Rank") != null)
		{
			_rankLabel = transform.FindChild("Rank").gameObject.GetComponent<UILabel>();
		}
		
		_imageTexture = transform.FindChild("Pic").GetComponent<UITexture>();
	}
	
	
	public FacebookLeaderboardUser _userData;

	public void SetData(FacebookLeaderboardUser data)
	{
		_userData = data;
	}

	public void RefreshByData()
	{
		userID = _userData.userData.id;
		// scoreRecord holds floats keyed by the leaderboard type name; the cast truncates, so 12.7
		// shows as 12, and a missing MAX_LENGTH key throws.
		score = (int)_userData.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()];
		userName = _userData.userData.name;
		RequestImage();
	}
	
	public void RequestImage()
	{
		// Reset first so that OnImageLoaded accepts the new picture instead of returning early
		// because an earlier one was already loaded.
		isImageLoaded = false;
		url = "https://graph.facebook.com/" + userID + "/picture?type=square&height=" + PROFILE_PIC_WIDTH +  "&width=" + PROFILE_PIC_WIDTH;
		
		Debug.Log("RequestImage of " + userID + " of url " + url + " active? " + this.gameObject.activeInHierarchy + ":" + name);

		// Coroutines cannot start on an inactive GameObject, so the object is activated and the
		// whole request is retried half a second later.
		if (!gameObject.activeInHierarchy)
		{

			this.gameObject.SetActive(true);
			Debug.Log("RequestImage failed: not active yet! retry in 0.5...");
			Invoke("RequestImage", 0.5f);
			return;
			
		}

		StartCoroutine(fetchImageAtUrl(url));
		
		// The first check runs 40 s after the start, then every CHECK_REQUEST_INTERVAL seconds
		// until a check finds the image loaded.
		InvokeRepeating("CheckImageRequest", 40f, CHECK_REQUEST_INTERVAL);
		
	}
	
	public void CheckImageRequest()
	{
		if (isImageLoaded)
		{
			CancelInvoke("CheckImageRequest");
		}
		else
		{
			// if not loaded yet, fetch again
			Debug.Log("Seems not responding. request again: " + url);
			StopCoroutine(fetchImageAtUrl(url));
			StartCoroutine(fetchImageAtUrl(url));
			
		}
	}
	
	
	
	public IEnumerator fetchImageAtUrl (string url) 
	{
		// A cache hit applies the shared texture at once without yielding; only a miss waits for
		// the download.
		if (FacebookLeaderBoardFriendUI.Instance.fbProfilePicCache.ContainsKey(url))
		{
			OnImageLoaded(FacebookLeaderBoardFriendUI.Instance.fbProfilePicCache[url]);
		}
		else
		{
			WWW www = new WWW(url);
			yield return www;
			
			// On error nothing is cached and isImageLoaded stays false, so the repeating check
			// requests the URL again.
			if(!string.IsNullOrEmpty(www.error))
			{
	    		Debug.Log("Error attempting to load profile image: " + www.error);
	    	}
			else
			{
				FacebookLeaderBoardFriendUI.Instance.fbProfilePicCache[url] = www.texture;
				OnImageLoaded(www.texture);
			}
		}
	}
	
	public void OnImageLoaded(Texture2D tex)
	{
		// Only the first non-null texture after a RequestImage is used; textures that arrive later
		// from restarted downloads are ignored.
		if (isImageLoaded)
		{
			return;
		}
		
		if (tex == null)
		{
			Debug.Log("OnImageLoaded failed");
			return;
		}
		
		Debug.Log("OnImageLoaded: " + tex.width + "x" + tex.height);
		isImageLoaded = true;
		
		_imageTexture.mainTexture = tex;
	}
	
	public void OnPress()
	{
		// Clears any close callback left by another caller before showing; the panel takes the id
		// from _userData, so SetData must have run first.
		FacebookUserInfoDetailPanel.Instance.onPanelClosed = null;
		FacebookUserInfoDetailPanel.Instance.Show(_userData.userData.id, _imageTexture);
	}
	
	public void Hide()
	{
	
			// Only the children are toggled; the row itself stays active, so its coroutines and
			// invokes keep running while it is hidden.
			for (var i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		
	}
	
	public void Show()
	{
		
		for (var i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
}
