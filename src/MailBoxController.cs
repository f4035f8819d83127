/*
 * Builds the scrolling mailbox from SocialMail entries. ProcessMail creates one prefab row per
 * mail under the grid. For each row it either marks it done or gives it an action callback: send a
 * gift, claim a gift, poke back or request a gift. It then appends the mail to mailList. Each
 * action calls ServerMessageManager with the player's own Facebook ID. ClearMail destroys either
 * all rows or only the done rows and rebuilds mailList from the rows that remain. Close hides both
 * pivots, can clear done rows, and calls onBoxClose. ProcessMail appends to the existing rows
 * without clearing them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailBoxController : MonoBehaviour {
	#region Case
	private const string MAIL_ITEM_PREFAB = "GUI/MailItem";
	/// <summary>
	/// "%d" is swapped in with string.Replace, not a format call; the bracketed hex codes are NGUI
	/// color tags, and "[-]" ends the last color.
	/// </summary>
	private const string MAIL_COUNT_MESSAGE = "[30251F]You have [FF0000]%d[-] messages";
	private const string FRIEND_COUNT_MESSAGE = "[30251F]You have [FF0000]%d[-] friends";
	private const string MAIL_TITLE_MESSAGE = "MAILBOX";
	private const string FRIEND_TITLE_MESSAGE = "REQUEST SUPERBALL";
	#endregion
	
	#region Delegate
	public delegate void OnBoxClose();
	#endregion
	
	public UILabel titleLabel;
	public UILabel messageCountLabel;
	public UIGrid mailItemGrid;
	public UIScrollView scrollView;
	public GameObject pivot;
	public GameObject contentPivot;
	
	public List<SocialMail> mailList = new List<SocialMail>();
	
	public OnBoxClose onBoxClose;
	
	private static MailBoxController _instance = null;
	public static MailBoxController Instance {
		get {
			return _instance;
		}
	}
	
	void Awake() {
		if (_instance == null) {
			_instance = this;
		}
		
	}
	
	void Start () {
	
	}
	
	public void SetTitleType(SocialMail.EMailType type) {
		// USER_LIST gets the friend-request title and every other member gets the mailbox title.
		switch (type) {
			case SocialMail.EMailType.USER_POKE:
			case SocialMail.EMailType.USER_GIFT:
			case SocialMail.EMailType.SYSTEM_GIFT:
			case SocialMail.EMailType.USER_GIFT_REQ:
				titleLabel.text = MAIL_TITLE_MESSAGE;
				break;
			case SocialMail.EMailType.USER_LIST:
				titleLabel.text = FRIEND_TITLE_MESSAGE;
				break;
		}
	}
	
	public void ProcessMail(List<SocialMail> inMailList) {
		Debug.Log ("ProcessMail: " + inMailList.Count);
		bool isFriendList = false;
		for (int i = 0; i < inMailList.Count; i++) {
			// The prefab is loaded from Resources by path and must carry a MailItemController.
			GameObject mailItemObject = Instantiate(Resources.Load(MAIL_ITEM_PREFAB)) as GameObject;
			mailItemObject.transform.parent = mailItemGrid.transform;
			// Scale and position are reset after reparenting so the row is not distorted by its
			// parent; the grid places it when repositionNow is handled.
			mailItemObject.transform.localScale = Vector3.one;
			mailItemObject.transform.localPosition = Vector3.zero;
			
			MailItemController controller = mailItemObject.GetComponent<MailItemController>();
			controller.SetItem(inMailList[i]);
			
			switch (inMailList[i].type) {
				case SocialMail.EMailType.USER_GIFT_REQ:
					// A gift request from someone who has already been sent a gift is shown as
					// done, and that ID is removed from the received-request list.
					if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.GIFT_SEND) &&
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_SEND].Contains(inMailList[i].fbID)) {
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_REQ_GET].Remove(inMailList[i].fbID);
						controller.buttonSprite.sprite2D = controller.buttonPressedSprite;
						controller.isActionDone = true;
						controller.onButtonPressed = null;
					} else {
						controller.onButtonPressed = SendGift;
					}
					break;
				case SocialMail.EMailType.USER_GIFT:
					if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.GIFT_GET) &&
						!ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_GET].Contains(inMailList[i].fbID)) {
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_GET].Remove(inMailList[i].fbID);
						controller.buttonSprite.sprite2D = controller.buttonPressedSprite;
						controller.isActionDone = true;
						controller.onButtonPressed = null;
					} else {
						controller.onButtonPressed = GetGift;
					}
					break;
				case SocialMail.EMailType.USER_POKE:
					// A poke from someone already poked is shown as done, and that ID is removed
					// from the received-poke list.
					if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.POKE_SEND) &&
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.POKE_SEND].Contains(inMailList[i].fbID)) {
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.POKE_GET].Remove(inMailList[i].fbID);
						controller.buttonSprite.sprite2D = controller.buttonPressedSprite;
						controller.isActionDone = true;
						controller.onButtonPressed = null;
					} else {
						controller.onButtonPressed = PokeBack;
					}
					break;
				case SocialMail.EMailType.USER_LIST:
					// A single USER_LIST entry in the batch switches the count label to the friend
					// text.
					if (!isFriendList) {
						isFriendList = true;
					}
					
					// An ID already in GIFT_REQ_SEND is shown as done.
					if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.GIFT_REQ_SEND) &&
						ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_REQ_SEND].Contains(inMailList[i].fbID)) {
						controller.buttonSprite.sprite2D = controller.buttonPressedSprite;
						controller.isActionDone = true;
						controller.onButtonPressed = null;
					} else {
						controller.onButtonPressed = ReqGift;
					}
					
					break;
				// SYSTEM_GIFT ends here with no callback, so pressing its button only marks it
				// done.
				default:
					break;
			}
			
			// Every mail is recorded, done or not, so the count includes rows already done.
			mailList.Add(inMailList[i]);
		}
		
		if (!isFriendList) {
			// The count covers all of mailList, including earlier batches, e.g. 3 existing rows
			// plus 2 new ones shows 5.
			messageCountLabel.text = MAIL_COUNT_MESSAGE.Replace("%d", mailList.Count.ToString());
		} else {
			messageCountLabel.text = FRIEND_COUNT_MESSAGE.Replace("%d", mailList.Count.ToString());
		}
			
		mailItemGrid.repositionNow = true;
	}
	
	public void ClearMail(bool isOnlyClearClaimed) {
		Debug.Log ("ClearMail: " + isOnlyClearClaimed);
		
		if (mailItemGrid.transform.childCount == 0 || mailList.Count == 0) {
			return;
		}
		
		// Destroy only takes effect at the end of the frame, so childCount and the GetChild
		// indices do not change during the loop; the label therefore uses oldChildCount minus
		// removedCount.
		int oldChildCount = mailItemGrid.transform.childCount;
		int removedCount = 0;
		mailList.Clear();
		// Because the loop walks from the last child, the kept mails are added back to mailList in
		// reverse order.
		for (int i = mailItemGrid.transform.childCount - 1; i >= 0; i--) {
			if (!isOnlyClearClaimed || 
				mailItemGrid.transform.GetChild(i ).gameObject.GetComponent<MailItemController>().isActionDone) {
				Destroy(mailItemGrid.transform.GetChild(i).gameObject);
				removedCount ++;
			} else {
				mailList.Add(mailItemGrid.transform.GetChild(i).gameObject.GetComponent<MailItemController>().mailAttached);
			}
		}
		// The mail wording is used even when the rows came from a friend list.
		messageCountLabel.text = MAIL_COUNT_MESSAGE.Replace("%d", (oldChildCount-removedCount).ToString());
		mailItemGrid.repositionNow = true;
		
		scrollView.ResetPosition();
		
	}
	
	public void Show() {
		pivot.SetActive(true);
	}
	
	public void ShowContent() {
		Show();
		contentPivot.SetActive(true);
	}
	
	public void HideContent() {
		contentPivot.SetActive(false);
	}
	
	public void ClearAndClose() {
		Close(true);
		// Done rows are cleared before ServerMessageManager is asked for its delayed count update.
		ServerMessageManager.Instance.DelayCountUpdate();
	}
	
	/// <summary>
	/// Close(false) keeps the rows, so ProfilePicButton can bring the same list back with
	/// ShowContent.
	/// </summary>
	public void Close(bool isClear) {
		pivot.SetActive(false);
		contentPivot.SetActive(false);
		
		if (isClear)
			ClearMail(true);
		
		if (onBoxClose != null) {
			onBoxClose();
		}
		
	}
	
	/// <summary>
	/// This and the other actions send the player's own ID first, so myFacebookResult must be
	/// loaded before any button is pressed.
	/// </summary>
	public void GetGift(string id) {
		ServerMessageManager.Instance.GetGift(LeaderboardSync.Instance.myFacebookResult.id, id);
	}
	
	public void PokeBack(string id) {
		Debug.Log("PokeBack: " + id);
		ServerMessageManager.Instance.PokeUser(LeaderboardSync.Instance.myFacebookResult.id, id);
	}
	
	public void SendGift(string id) {
		ServerMessageManager.Instance.SendGiftToUser(LeaderboardSync.Instance.myFacebookResult.id, id);
	}
	
	public void ReqGift(string id) {
		ServerMessageManager.Instance.ReqGiftFromUser(LeaderboardSync.Instance.myFacebookResult.id, id);
	}
	
}
