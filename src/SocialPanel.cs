/*
 * Controls the social panel: a login button while no own Facebook result exists, otherwise a
 * four-slot friend ranking, plus mailbox lists of messages and friends. After LeaderboardSync
 * reports the user's own result, SendScore uploads the score, and a finished upload triggers
 * SendMyInfo. A finished friend fetch shows the ranking and, when functionsUI is set, waits for
 * the server message list before sending the score. Mailbox actions use CheckSync to require
 * cached server messages and reauthorization; if either is missing they subscribe themselves to
 * onServerMessage and run again when that event is raised.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class SocialPanel : MonoBehaviour
{
	public GameObject loginButton;
	public Sprite loginButtonNormalSprite;
	public Sprite loginButtonConnectingSprite;
	
	public GameObject friendUI;
	public GameObject functionsUI;
	
	private const string FACEBOOK_FRIEND_RESULT_PREFAB = "/GUI/FacebookFriend_Result";
	private const int RESULT_COUNT = 4;
	
    // Use this for initialization
    void Start()
	{
		RegisterDelegates();
	}
	
	public void RegisterDelegates()
	{
		// Removing before adding keeps repeated calls to RegisterDelegates from adding duplicate
		// handlers.
		LeaderboardSync.Instance.onGetMyFacebookResult -= SendScore;
		LeaderboardSync.Instance.onGetMyFacebookResult += SendScore;
		
		LeaderboardSync.Instance.onLeaderBoardGetFinished -= OnGetFriendScore;
		LeaderboardSync.Instance.onLeaderBoardGetFinished += OnGetFriendScore;
		
		LeaderboardSync.Instance.onLeaderBoardCommitFinished -= OnSendScoreCompleted;
		LeaderboardSync.Instance.onLeaderBoardCommitFinished += OnSendScoreCompleted;
		
		MailBoxController.Instance.onBoxClose -= HideLoginButton;
		MailBoxController.Instance.onBoxClose += HideLoginButton;
	}
	
	public void SetPanel()
	{
		// A null own result means the Facebook data has not been fetched yet.
		if (LeaderboardSync.Instance.myFacebookResult == null)
		{
			ShowLoginButton();
		}
		else
		{
			ShowFriendLeaderboard();
		}
	}
	
	public void ShowFriendLeaderboard()
	{
		Debug.Log("ShowFriendLeaderboard");
		
		
		if (loginButton != null)
		{
			loginButton.SetActive(false);
		}
		
		if (friendUI != null)
		{
			friendUI.SetActive(true);
			
			// The slots are filled 0.2 s after friendUI is activated, from the dictionary
			// LeaderboardSync holds at that moment.
			Invoke("RefreshFriendUI", 0.2f);
			
		}
	}
	
	public void ShowLoginButton()
	{
		if (loginButton != null)
		{
			loginButton.SetActive(true);
			// Resets the sprite that GetFriendList and OnLoginButtonPressed switch to the
			// connecting one.
			loginButton.transform.FindChild("Sprite").gameObject.GetComponent<UI2DSprite>().sprite2D = loginButtonNormalSprite;
		}
		
		if (friendUI != null)
		{
			friendUI.SetActive(false);
		}
	}
	
	public void HideLoginButton()
	{
		if (loginButton != null)
		{
			loginButton.SetActive(false);
		}
	}
	
    public void SendScore()
	{
		// SendScore also serves as a one-shot onServerMessage handler, so every call unsubscribes
		// it first.
		ServerMessageManager.Instance.onServerMessage -= SendScore;
		
		// Without reauthorization the friend list is requested instead and no score is sent.
		if (!LeaderboardSync.Instance.isReauthed)
		{
			GetFriendList();
			return;
		}
		
		Debug.Log("SendScore: " + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxBodyLength);
		
		if (LeaderboardSync.Instance.myFacebookResult == null)
		{
			Debug.Log("MyData invalid");
			return;
		}
		else
		{
			Debug.Log("MyData valid");
		}
		
		FacebookLeaderboardSingleData singleData = new FacebookLeaderboardSingleData();
		singleData.email = LeaderboardSync.Instance.myFacebookResult.email;
		// The uploaded value is totalLengthRecord together with the current collection number,
		// tagged as MAX_LENGTH.
		singleData.maxLength = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord;
		singleData.collection = CollectionController.Instance.GetCurrentCollectionNumber();
		singleData.type = LeaderboardSync.ELeaderboardType.MAX_LENGTH;
		
		LeaderboardSync.Instance.UploadScore(singleData);
	}
	
	public void OnSendScoreCompleted(bool isSuccess)
	{
		Debug.Log("OnSendScoreCompleted. success?" + isSuccess);
		SendMyInfo();
	}
	
	public void SendMyInfo()
	{
		LeaderboardSync.Instance.SendMyInfo();
	}
	
	public void OnGetFriendScore(string error, Dictionary<string, FacebookLeaderboardUser> result)
	{
		Debug.Log("OnGetFriendScore");
        // On error nothing is shown and no score is sent.
        if (!string.IsNullOrEmpty(error))
		{
            Debug.LogError("OnGetFriendScore error: " + error);
            return;
        }
		
		if (friendUI != null)
		{
			ShowFriendLeaderboard();
		}
		else
		{
			Debug.Log("Friend UI is null!");
		}
	
		// With functionsUI set, the score upload waits for the server message list; without it,
		// the score is sent right away.
		if (functionsUI != null)
		{
			loginButton.SetActive(false);
						
			functionsUI.SetActive(true);
			
			ServerMessageManager.Instance.onServerMessage -= SendScore;
			ServerMessageManager.Instance.onServerMessage += SendScore;
			ServerMessageManager.Instance.GetMessageList();
		}
		else
		{
			SendScore();
		}
    }
	
	public void RefreshFriendUI()
	{
		RefreshFriendUI(LeaderboardSync.Instance.facebookLeaderboardUserDict);
	}
	
	public void RefreshFriendUI(Dictionary<string, FacebookLeaderboardUser> result)
	{
		if (result == null)
		{
			Debug.Log("RefreshFriendUI: result is null!");
			return;
		}
		
		Debug.Log("RefreshFriendUI: " + result.Count);
		
		int index = 0;
		bool foundMe = false;
		const int NUMBER_OF_EXTRA_RESULT = 4;
		// Works on a copy of the values, so removing and adding entries leaves the dictionary
		// untouched.
		List<FacebookLeaderboardUser> onlyRecordedFriend = result.Values.ToList();
		
		Debug.Log("to list");
		
		// The user's own row is rebuilt from the local totalLengthRecord instead of the server's
		// value; myFacebookResult must be non-null here.
		FacebookLeaderboardUser selfData = new FacebookLeaderboardUser();
		selfData.userData = new FacebookFriend();
		selfData.userData.id = LeaderboardSync.Instance.myFacebookResult.id;
		selfData.userData.name = LeaderboardSync.Instance.myFacebookResult.name;
		selfData.record = new LeaderboardRecord();
		selfData.record.scoreRecord = new Dictionary<string, float>();
		selfData.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()] = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord;
		
		// Any server entry for the user is removed so that the user appears only once.
		if (result.ContainsKey(LeaderboardSync.Instance.myFacebookResult.id))
		{
			onlyRecordedFriend.Remove(result[LeaderboardSync.Instance.myFacebookResult.id]);
		}
		
		onlyRecordedFriend.Add(selfData);
		
		// An entry without a record or a MAX_LENGTH score is left out of the ranking.
		List<FacebookLeaderboardUser> descending = onlyRecordedFriend.Where(user => user.record != null && user.record.scoreRecord != null && user.record.scoreRecord.ContainsKey(LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString())).OrderByDescending(user => user.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()]).ToList();
		
		FacebookFriendUI targetUI = null;

		
		// OrderByDescending is stable and the own row was added last, so on equal scores friends
		// rank above the user. Ranks count from 1 over the whole sorted list.
		foreach (FacebookLeaderboardUser user in descending)
		{
			if (user.record == null || user.record.scoreRecord == null || !user.record.scoreRecord.ContainsKey(LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()))
			{
				Debug.LogError("invalid user record in result");
			}
			else
			{
				Debug.Log("null check passed");
			}
			
			index++;
			
			Debug.Log("pick: " + index + " friend: #" + user.userData.id + ", " + user.userData.name + ", " + user.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()]);
			
			// stop loop if target user has been set already and total number of UI cell is covered
			if (foundMe && index > NUMBER_OF_EXTRA_RESULT)
			{
				break;
			}
			
			targetUI = null;
			
			// The user always gets a slot: the slot matching the rank when that rank is 4 or
			// better, otherwise slot 4 showing the real rank. Example: ranked 7, friends 1 to 3
			// fill slots 1 to 3, friends 4 to 6 are skipped, and slot 4 shows the user with rank
			// 7.
			if (string.Compare(user.userData.id, LeaderboardSync.Instance.myFacebookResult.id) == 0)
			{
				foundMe = true;
				if (index > NUMBER_OF_EXTRA_RESULT)
				{
					targetUI = friendUI.transform.FindChild("" + NUMBER_OF_EXTRA_RESULT).gameObject.GetComponent<FacebookFriendUI>();
				}
				else
				{
					targetUI = friendUI.transform.FindChild("" + index).gameObject.GetComponent<FacebookFriendUI>();
				}
			}
			else
			{
				// A friend gets a slot only at ranks 1 to 3, or at rank 4 when the user was
				// already placed above; otherwise slot 4 stays free for the user.
				if (index < NUMBER_OF_EXTRA_RESULT || (index == NUMBER_OF_EXTRA_RESULT && foundMe))
				{
					targetUI = friendUI.transform.FindChild("" + index).gameObject.GetComponent<FacebookFriendUI>();
				}
			}
				
				
			// Skipped friends leave targetUI null and change no slot.
			if (targetUI != null)
			{
				Debug.Log("Set: " + user.userData.id + " on " + targetUI.name);
				targetUI.Show();
				targetUI.rank = index;
				targetUI.score = (int)user.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()];
				targetUI.userName = user.userData.name;
				targetUI.userID = user.userData.id;
				// The picture URL is built from userID, so userID must be set before this call.
				targetUI.RequestImage();
					
			}
		}
		
		// Hides the slots left unused when fewer than four entries were ranked; for example, two
		// entries leave index at 2 and hide slots 3 and 4. After a break, index exceeds 4 and
		// nothing is hidden.
		for (var i = index + 1; i <= NUMBER_OF_EXTRA_RESULT; i++)
		{
			targetUI = friendUI.transform.FindChild("" + i).gameObject.GetComponent<FacebookFriendUI>();
			targetUI.Hide();
		}
	}
	
	public void OpenMessageBox()
	{
		MailBoxController.Instance.Show();
		MailBoxController.Instance.SetTitleType(SocialMail.EMailType.USER_GIFT);
		
		// If CheckSync fails, OpenMessageBox stays subscribed and runs again on the next server
		// message; on success it unsubscribes itself.
		if (CheckSync(OpenMessageBox))
		{
			ServerMessageManager.Instance.onServerMessage -= OpenMessageBox;
		
			HideLoginButton();
		
			MailBoxController.Instance.ShowContent();
		
			// The list is built 0.2 s after the content is shown.
			Invoke("DelayMessageBoxDisplay", 0.2f);
		}
	}
	
	public bool CheckSync(ServerMessageManager.OnServerMessage callback)
	{
		// Removing first means the callback is not subscribed twice, and it is subscribed again
		// only while the check fails.
		ServerMessageManager.Instance.onServerMessage -= callback;
		
		// Both a cached message record and reauthorization are required; otherwise the content is
		// hidden and the login button is shown.
		if (ServerMessageManager.Instance.cachedRecord == null || !LeaderboardSync.Instance.isReauthed)
		{
			Debug.LogError("empty message record!");
			MailBoxController.Instance.HideContent();
			ServerMessageManager.Instance.onServerMessage += callback;
			if (loginButton != null)
			{
				ShowLoginButton();
			}
			
			return false;

		}
		
		return true;
	}
	
	public void DelayMessageBoxDisplay()
	{
		// Builds mail entries in three passes: pokes, then gifts, then gift requests. An entry is
		// listed only while its sender id is still in messageIDDictionary for that type and the
		// sender is a known friend, whose name the entry needs.
		List<SocialMail> mails = new List<SocialMail>();
		
		for (int i = 0; i < ServerMessageManager.Instance.cachedRecord.pokeGet.Count; i++)
		{
			string senderID = ServerMessageManager.Instance.cachedRecord.pokeGet[i].sender;
			// check if user click on this, 
			if (!ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.POKE_GET].Contains(senderID) || !LeaderboardSync.Instance.facebookLeaderboardUserDict.ContainsKey(senderID))
			{
				Debug.Log("already read poke from " + senderID);
				continue;
			}

			SocialMail mail = new SocialMail();
			mail.type = SocialMail.EMailType.USER_POKE;
			mail.fbID = senderID;
			mail.fbName = LeaderboardSync.Instance.facebookLeaderboardUserDict[mail.fbID].userData.name;
			// Only pokes carry content; gift and request entries have no info text.
			mail.info = "" + ServerMessageManager.Instance.cachedRecord.pokeGet[i].content;
			
			Debug.Log("Message: @" + mail.fbID + "(" + mail.fbName + "): " + mail.info);
			mails.Add(mail);

		}
			
		for (int i = 0; i < ServerMessageManager.Instance.cachedRecord.giftGet.Count; i++)
		{
			string senderID = ServerMessageManager.Instance.cachedRecord.giftGet[i].sender;
			
			// check if user click on this, if not, don't display any
			if (!ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_GET].Contains(senderID) || !LeaderboardSync.Instance.facebookLeaderboardUserDict.ContainsKey(senderID))
			{
				Debug.Log("already read gift from " + senderID);
				continue;
			}
			
		
			SocialMail mail = new SocialMail();
			mail.type = SocialMail.EMailType.USER_GIFT;
			mail.fbID = senderID;
			mail.fbName = LeaderboardSync.Instance.facebookLeaderboardUserDict[mail.fbID].userData.name;
			
			
			Debug.Log("Gift: @" + mail.fbID + "(" + mail.fbName + ")");
			mails.Add(mail);

		
			
		
		}
			
		for (int i = 0; i < ServerMessageManager.Instance.cachedRecord.giftReqGet.Count; i++)
		{
			string senderID = ServerMessageManager.Instance.cachedRecord.giftReqGet[i].sender;
			// check if user click on this
			if (!ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_REQ_GET].Contains(senderID) || !LeaderboardSync.Instance.facebookLeaderboardUserDict.ContainsKey(senderID))
			{
				Debug.Log("already read gift req from " + senderID);
				continue;
			}
			
			SocialMail mail = new SocialMail();
			mail.type = SocialMail.EMailType.USER_GIFT_REQ;
			mail.fbID = senderID;
			mail.fbName = LeaderboardSync.Instance.facebookLeaderboardUserDict[mail.fbID].userData.name;
			
			
			Debug.Log("Gift req: @" + mail.fbID + "(" + mail.fbName + ")");
			mails.Add(mail);
			
		}
		
		// The mail list is replaced as a whole: existing mail is cleared before the new entries
		// are processed.
		MailBoxController.Instance.ClearMail(false);
		MailBoxController.Instance.ProcessMail(mails);
	}
	
	public void OpenGiftReqList()
	{
		MailBoxController.Instance.Show();
		MailBoxController.Instance.SetTitleType(SocialMail.EMailType.USER_LIST);
		
		Debug.Log("OpenGiftReqList");
		
		ServerMessageManager.Instance.onServerMessage -= OpenGiftReqList;
		
		if (CheckSync(OpenGiftReqList))
		{
			HideLoginButton();

			MailBoxController.Instance.ShowContent();
		
			Invoke("DelayFriendListDisplay", 0.2f);
		}

	}
	
	public void DelayFriendListDisplay()
	{

		List<SocialMail> mails = new List<SocialMail>();
					
		
		foreach (KeyValuePair<string, FacebookLeaderboardUser> pair in LeaderboardSync.Instance.facebookLeaderboardUserDict)
		{
			
			// Every known friend except the user becomes one USER_LIST entry, in the dictionary's
			// enumeration order.
			if (string.Compare(pair.Key, LeaderboardSync.Instance.myFacebookResult.id) == 0)
			{
				continue;
			}

			SocialMail mail = new SocialMail();
			mail.type = SocialMail.EMailType.USER_LIST;
			mail.fbID = pair.Key;
			mail.fbName = pair.Value.userData.name;
			mails.Add(mail);

		}
		
		MailBoxController.Instance.ClearMail(false);
		MailBoxController.Instance.ProcessMail(mails);
	}
	
	
	/// <summary>
	/// Lists every received gift without filtering by messageIDDictionary; each sender must be in
	/// facebookLeaderboardUserDict or the lookup throws KeyNotFoundException.
	/// </summary>
	public void DelayGiftDisplay()
	{
		List<SocialMail> mails = new List<SocialMail>();
			
		
			for (int i = 0; i < ServerMessageManager.Instance.cachedRecord.giftGet.Count; i++)
			{
				SocialMail mail = new SocialMail();
				mail.type = SocialMail.EMailType.USER_GIFT;
				mail.fbID = ServerMessageManager.Instance.cachedRecord.giftGet[i].sender;
				mail.fbName = LeaderboardSync.Instance.facebookLeaderboardUserDict[mail.fbID].userData.name;
				
				
				Debug.Log("Gift: @" + mail.fbID + "(" + mail.fbName + ")");
				mails.Add(mail);

			}
			
			MailBoxController.Instance.ClearMail(false);
			MailBoxController.Instance.ProcessMail(mails);
	}
	
	public void ShowPokeMessage()
	{
		
	}

	public void PlayFakeFriendUITween()
	{
		ShowFriendLeaderboard();
	}
	
	public void GetFriendList()
	{
		if (loginButton != null)
		{
			// Shows the connecting sprite while the friend list is requested.
			loginButton.transform.FindChild("Sprite").gameObject.GetComponent<UI2DSprite>().sprite2D = loginButtonConnectingSprite;
		}
		
		
		LeaderboardSync.Instance.GetFacebookFriendList();
	}
	
	public void OnLoginButtonPressed()
	{
		// Unlike GetFriendList, this does not null-check loginButton, so it must be assigned.
		loginButton.transform.FindChild("Sprite").gameObject.GetComponent<UI2DSprite>().sprite2D = loginButtonConnectingSprite;
		LeaderboardSync.Instance.GetFacebookFriendList();
	}
}
