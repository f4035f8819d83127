/*
 * Keeps the player's gift and poke messages from a Parse table in memory and shows the incoming
 * count on a label. GetMessageList asks ParseManager for a user's record. OnGetMessageList caches
 * it, rebuilds messageIDDictionary as lists of user IDs per message type, fires onServerMessage
 * and schedules the label update. Sending, claiming, poking and requesting call ParseManager and
 * then change the lists at once, without waiting for the reply. Inspector test flags trigger the
 * same calls with test IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class ServerMessageManager : MonoBehaviour {
	public const string GIFT_TABLE_NAME = "Neu_User";
	public enum EMessageType{
		GIFT_GET,
		GIFT_SEND,
		POKE_GET,
		POKE_SEND,
		GIFT_REQ_SEND,
		GIFT_REQ_GET,
		MAX
	}
	/// <summary>
	/// Message type to the other users' IDs. OnGetMessageList is the only place keys are added, so
	/// before the first non-null result every key is missing and the edit methods leave the lists
	/// alone.
	/// </summary>
	public Dictionary<EMessageType, List<string> > messageIDDictionary = new Dictionary<EMessageType, List<string>>();

	public delegate void OnServerMessage();
	public OnServerMessage 			onServerMessage;

	public delegate void OnPokeDone();
	public OnPokeDone			onPokeDone;
        
	public delegate void OnSendGiftDone();
	public OnSendGiftDone 		onSendGiftDone;

	public ServerMessageRecord  cachedRecord;

	public GameObject			messageCountLabel;
	
	public string				testMyID = string.Empty;
	public string				testTargetID = string.Empty;
	
	public bool					isTestSendingGift = false;
	public bool					isTestGetGiftList = false;
	public bool					isTestGetGift = false;
	
	private static ServerMessageManager 	_instance = null;
	public static ServerMessageManager Instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		if( _instance == null ){
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each flag clears itself, so setting it in the inspector runs the call once on the next
		// frame.
		if( isTestSendingGift ){
			isTestSendingGift = false;
			SendGiftToUser(testMyID, testTargetID);
		}
		if( isTestGetGiftList ){
			isTestGetGiftList = false;
			GetMessageList(testMyID);
		}
		if( isTestGetGift ){
			isTestGetGift = false;
			GetGift(testMyID, testTargetID);
		}

	}
	
	public void GetMessageList(){
		// Needs the Facebook result held by LeaderboardSync; without it nothing is requested.
		if( LeaderboardSync.Instance.myFacebookResult == null ){
			Debug.LogError("Get message list failed: empty facebook me result!");
			return;
		}
		
		GetMessageList(LeaderboardSync.Instance.myFacebookResult.id);
	}
	
	public void GetMessageList(string myId){
		Debug.Log("GetMessageList");

		Singleton<ParseManager>.Instance.RequestServerMessageList( GIFT_TABLE_NAME, myId, OnGetMessageList);
	}
	
	public void OnGetMessageList(ServerMessageRecord serverRecord){
		cachedRecord = serverRecord;

		// Clearing happens before the null check, so a null result leaves no keys and schedules no
		// count update, and the label keeps its old text.
		messageIDDictionary.Clear();

		if( serverRecord == null ){
			Debug.Log("OnGetMessageList: null result.");
			
			if( onServerMessage != null ){
				onServerMessage();
			}
			
			return;
		}
		
		// 1
		messageIDDictionary[EMessageType.GIFT_SEND] = new List<string>();
		if( serverRecord.giftSend != null ){
			for( int i = 0; i < serverRecord.giftSend.Count; i++ ){
				Debug.Log("Gift to: " + serverRecord.giftSend[i].receiver);
				
				messageIDDictionary[EMessageType.GIFT_SEND].Add(serverRecord.giftSend[i].receiver);
			}
		}
		else{
			Debug.Log("No gift send record!");
		}
		
		// 2
		messageIDDictionary[EMessageType.GIFT_GET] = new List<string>();
		if( serverRecord.giftGet != null ){
			for( int i = 0; i < serverRecord.giftGet.Count; i++ ){
				Debug.Log("Gift from: " + serverRecord.giftGet[i].sender);
				
				// The sender is appended once per gift, so a user who sent two appears twice and
				// counts twice; Remove in GetGift takes out one occurrence.
				messageIDDictionary[EMessageType.GIFT_GET].Add(serverRecord.giftGet[i].sender);
			}
		}
		else{
			Debug.Log("Empty gift box!");
		}

		// 3
		messageIDDictionary[EMessageType.GIFT_REQ_GET] = new List<string>();
		if( serverRecord.giftReqGet != null ){
			for( int i = 0; i < serverRecord.giftReqGet.Count; i++ ){
				Debug.Log("Gift from: " + serverRecord.giftReqGet[i].sender);
				
				messageIDDictionary[EMessageType.GIFT_REQ_GET].Add(serverRecord.giftReqGet[i].sender);
			}
		}
		else{
			Debug.Log("Empty gift req!");
		}

		// 4
		messageIDDictionary[EMessageType.GIFT_REQ_SEND] = new List<string>();
		if( serverRecord.giftReqSend != null ){
			for( int i = 0; i < serverRecord.giftReqSend.Count; i++ ){
				Debug.Log("poke to: " + serverRecord.giftReqSend[i].receiver);
				
				messageIDDictionary[EMessageType.GIFT_REQ_SEND].Add(serverRecord.giftReqSend[i].receiver);
			}
		}
		else{
			Debug.Log("Empty gift req send!");
		}

		// 5
		messageIDDictionary[EMessageType.POKE_GET] = new List<string>();
		if( serverRecord.pokeGet != null ){
			for( int i = 0; i < serverRecord.pokeGet.Count; i++ ){
				Debug.Log("poke from: " + serverRecord.pokeGet[i].sender + ", content: " + serverRecord.pokeGet[i].content);
				
				messageIDDictionary[EMessageType.POKE_GET].Add(serverRecord.pokeGet[i].sender);
			}
		}
		else{
			Debug.Log("Empty poke get!");
		}
		// Sent pokes are not read from the record; this list only grows through PokeUser until the
		// next fetch.
		messageIDDictionary[EMessageType.POKE_SEND] = new List<string>();


		// The label is shown even when the count turns out to be zero.
		messageCountLabel.SetActive(true);

		// The count is read 0.2 seconds later, so local edits made during that delay are included.
		Invoke("DelayCountUpdate", 0.2f);
		
		if( onServerMessage != null ){
			onServerMessage();
		}
	}

	/// <summary>
	/// Counts only incoming messages (gifts, pokes and gift requests received) and caps the text:
	/// 60 gifts, 30 pokes and 10 requests make 100, shown as "99+".
	/// </summary>
	public void DelayCountUpdate(){
		
		
		int messageCount = 0;
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_GET) ){
			messageCount += messageIDDictionary[EMessageType.GIFT_GET].Count;
		}
		if( messageIDDictionary.ContainsKey(EMessageType.POKE_GET) ){
			messageCount += messageIDDictionary[EMessageType.POKE_GET].Count;
		}
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_REQ_GET) ){
			messageCount += messageIDDictionary[EMessageType.GIFT_REQ_GET].Count;
		}
		
		if( messageCount <= 99 ){
			messageCountLabel.GetComponent<UILabel>().text = "" + messageCount;
		}
		else{
			messageCountLabel.GetComponent<UILabel>().text = "99+";
		}

	}

	public void GetGift(string myId, string targetid){
		Singleton<ParseManager>.Instance.GetGiftFromUser( GIFT_TABLE_NAME, myId, targetid, OnGetGift);
		
		// Removed locally before OnGetGift reports, so the count drops even if the claim fails.
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_GET) && messageIDDictionary[EMessageType.GIFT_GET].Contains(targetid) ){
			messageIDDictionary[EMessageType.GIFT_GET].Remove(targetid);
		}
	}
	
	public void OnGetGift(bool isSuccess){
		Debug.Log("get gift. success? " + isSuccess);
		if( isSuccess ){
			// A successful claim adds one superball to the saved data, then refreshes its display.
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball ++;
			SuperballController.Instance.UpdateSuperballCount();
		}
	}
	
	public void SendGiftToUser(string myId, string targetId){
		Debug.Log("SendGiftToUser: " + myId + " -> " + targetId);
		Singleton<ParseManager>.Instance.SendGiftToUser( GIFT_TABLE_NAME, myId, targetId, OnSendGiftSuccess);
		
		// Sending to a user who asked for a gift clears their request and records the send.
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_REQ_GET) && messageIDDictionary[EMessageType.GIFT_REQ_GET].Contains(targetId) ){
			messageIDDictionary[EMessageType.GIFT_REQ_GET].Remove(targetId);
		}
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_SEND) ){
			messageIDDictionary[EMessageType.GIFT_SEND].Add(targetId);
		}
	}

	/// <summary>
	/// The result list is not examined; the callback itself counts as done.
	/// </summary>
	public void OnSendGiftSuccess(List<GiftRecord> Results){
		if( onSendGiftDone != null ){
			onSendGiftDone();
		}
	}
        
	public void PokeUser(string myID, string targetID){
		Debug.Log("Poke User: " + myID + " -> " + targetID);
		Singleton<ParseManager>.Instance.PokeUser( GIFT_TABLE_NAME, myID, targetID, 9999, OnPokeSuccess);
		
		// Poking back a user who poked the player removes their incoming poke.
		if( messageIDDictionary.ContainsKey(EMessageType.POKE_GET) && messageIDDictionary[EMessageType.POKE_GET].Contains(targetID) ){
			messageIDDictionary[EMessageType.POKE_GET].Remove(targetID);
		}
		if( messageIDDictionary.ContainsKey(EMessageType.POKE_SEND) ){
			messageIDDictionary[EMessageType.POKE_SEND].Add(targetID);
		}
	}
	
	public void OnPokeSuccess(bool isSuccess){
		Debug.Log("On poke done: " + isSuccess);
		// onPokeDone fires whether or not the poke succeeded.
		if( onPokeDone != null ){
			onPokeDone();
		}
	}
        
	public void ReqGiftFromUser(string myID, string targetID){
		Debug.Log("ReqGiftFromUser: " + myID + " -> " + targetID);
		Singleton<ParseManager>.Instance.ReqGiftFromUser( GIFT_TABLE_NAME, myID, targetID, OnGiftReqDone);
		
		// Unlike the other lists, this one skips duplicates, so repeated requests to one user are
		// recorded once.
		if( messageIDDictionary.ContainsKey(EMessageType.GIFT_REQ_SEND) && messageIDDictionary[EMessageType.GIFT_REQ_SEND].Contains(targetID) == false ){
			messageIDDictionary[EMessageType.GIFT_REQ_SEND].Add(targetID);
		}
	}
	
	public void OnGiftReqDone(bool isSuccess){
		// The result is only logged; the local list has already been changed.
		Debug.Log("On gift req done: " + isSuccess);
	}

}
