/*
 * Shows a detail panel for one leaderboard friend. Show looks the ID up in LeaderboardSync's
 * cached friend scores to fill the labels; if the ID is not there, it builds a record holding only
 * the ID. It then copies the picture and disables the gift and poke buttons when
 * ServerMessageManager's sent lists already hold that ID. Poke and GiveGift each send at most once
 * per Show and lock their button. Hide deactivates the panel and calls onPanelClosed. Awake must
 * run before Show, because pivot is looked up there.
 */
using UnityEngine;

public class FacebookUserInfoDetailPanel : MonoBehaviour
{
	#region Delegate
	public delegate void OnPanelClosed();
	#endregion
	
	/// <summary>
	/// Only the first instance to wake is stored here; later instances work but cannot be reached
	/// through Instance.
	/// </summary>
	private static FacebookUserInfoDetailPanel _instance;
	
	public static FacebookUserInfoDetailPanel Instance {
		get {
			return _instance;
		}
	}
	
	public GameObject pivot;
	
	public UILabel userNameLabel;
	public UITexture userPic;
	public UILabel collectionTitleLabel;
	public UILabel lengthRecordLabel;
	public UI2DSprite GiftButtonSprite;
	public UI2DSprite PokeButtonSprite;
	public Sprite normalGiftSprite;
	public Sprite normalPokeSprite;
	public Sprite disabledSprite;
		
	public bool isPoked;
	public bool isGiveGift;
	
	public OnPanelClosed onPanelClosed;
	
	public FacebookLeaderboardUser userData;
	
	void Awake()
	{
		if (_instance == null) {
			_instance = this;
		}
		
		// Any pivot set in the inspector is replaced by the child named "BG"; Show and Hide toggle
		// that child, not this object.
		pivot = transform.FindChild("BG").gameObject;
	}
	
	void Start () {
	
	}
	
	public void Show(string id, UITexture picTexture)
	{
		pivot.SetActive(true);
		
		if (LeaderboardSync.Instance._scoreResultCache != null &&
			LeaderboardSync.Instance._scoreResultCache.ContainsKey(id)) {
			userData = LeaderboardSync.Instance._scoreResultCache[id];
			// Scores are looked up by the enum member's name as a string, so the keys are
			// "MAX_LENGTH" and "COLLECTION".
			float length = userData.record.scoreRecord[LeaderboardSync.ELeaderboardType.MAX_LENGTH.ToString()];
			float collection = userData.record.scoreRecord[LeaderboardSync.ELeaderboardType.COLLECTION.ToString()];
			// The length is truncated before the unit is appended, e.g. 12.7 shows as "12 "
			// followed by the measure string.
			lengthRecordLabel.text = string.Empty + (int)length + " " + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure;
			collectionTitleLabel.text = GameDataCenter.Instance.TitleData.GetTitleStringFromCollectionNumber((int)collection);
			userNameLabel.text = userData.userData.name;
		} else {
			// The poke and the gift still go to this ID.
			userData = new FacebookLeaderboardUser();
			userData.userData = new FacebookFriend();
			userData.userData.id = id;
		}
		
		// The panel shows the caller's texture object itself, so it does not need a second
		// download.
		userPic.mainTexture = picTexture.mainTexture;
		
		// Before the message list has loaded (or after a failed one) there are no sent lists, so
		// both buttons start enabled.
		if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.GIFT_SEND) &&
			ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.GIFT_SEND].Contains(id)) {
			// isGiveGift mirrors the sprite and makes GiveGift return early.
			GiftButtonSprite.sprite2D = disabledSprite;
			isGiveGift = true;
		} else {
			isGiveGift = false;
			GiftButtonSprite.sprite2D = normalGiftSprite;
		}
		if (ServerMessageManager.Instance.messageIDDictionary.ContainsKey(ServerMessageManager.EMessageType.POKE_SEND) &&
			ServerMessageManager.Instance.messageIDDictionary[ServerMessageManager.EMessageType.POKE_SEND].Contains(id)) {
			PokeButtonSprite.sprite2D = disabledSprite;
			isPoked = true;
		} else {
			isPoked = false;
			PokeButtonSprite.sprite2D = normalPokeSprite;
		}
	}
	
	public void Hide()
	{
		pivot.SetActive(false);
	
		// ProfilePicButton uses this callback to reopen the mailbox content.
		if (onPanelClosed != null) {
			onPanelClosed();
		}
	}
	
	public void Poke()
	{
		// Together with the reset in Show, this guard allows one poke per opening of the panel.
		if (isPoked) {
			return;
		}
		
		Debug.Log("Poke");
		
		// Removing before adding keeps at most one copy of this handler on the event, even after
		// several Show and Poke rounds.
		ServerMessageManager.Instance.onPokeDone -= OnPokeDone;
		ServerMessageManager.Instance.onPokeDone += OnPokeDone;
		// The sender is the player's own Facebook ID, so myFacebookResult must already be loaded.
		ServerMessageManager.Instance.PokeUser(LeaderboardSync.Instance.myFacebookResult.id, userData.userData.id);

		// The button is locked at once, without waiting for onPokeDone, and OnPokeDone does not
		// unlock it.
		PokeButtonSprite.sprite2D = disabledSprite;
		isPoked = true;
	}
	
	public void OnPokeDone()
	{
		// The handler removes itself after one completion.
		ServerMessageManager.Instance.onPokeDone -= OnPokeDone;
	}
	
	public void GiveGift()
	{
		if (isGiveGift) {
			return;
		}
		
		Debug.Log("GiveGift");
		
		// This uses the same remove-then-add pattern as Poke, so only one OnGiveDone stays
		// subscribed.
		ServerMessageManager.Instance.onSendGiftDone -= OnGiveDone;
		ServerMessageManager.Instance.onSendGiftDone += OnGiveDone;
				
		ServerMessageManager.Instance.SendGiftToUser(LeaderboardSync.Instance.myFacebookResult.id, userData.userData.id);
		
		GiftButtonSprite.sprite2D = disabledSprite;
		isGiveGift = true;
	}
	
	public void OnGiveDone()
	{
		ServerMessageManager.Instance.onSendGiftDone -= OnGiveDone;
	}
}
