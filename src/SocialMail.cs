/*
 * A serializable mail record: its type decides the row's text and which action MailBoxController
 * wires, and fbID is the other user's ID passed to that action.
 */
using UnityEngine;

[System.Serializable]
public class SocialMail {
	public enum EMailType
	{
		USER_POKE,
		USER_GIFT,
		SYSTEM_GIFT,
		USER_GIFT_REQ,
		USER_LIST,
	}
	
	public EMailType type;
	public string fbID;
	public string fbName;
	public string info;
}
