/*
 * One mailbox row. SetItem stores the mail and its ID, starts the profile picture request, and
 * writes the name plus type-specific description and button text. actionButtonPressed always shows
 * the pressed sprite, calls onButtonPressed with the ID only the first time, and then marks the
 * row done. MailBoxController sets the callback and reads isActionDone and mailAttached when it
 * clears rows.
 */
using UnityEngine;

public class MailItemController : MonoBehaviour {
	
	#region Delegate
	public delegate void OnButtonPressed(string id);
	#endregion
	public SocialMail mailAttached;
	
	public string fbID;
	
	public UITexture profilePic;
	public UILabel userNameLabel;
	public UILabel descriptionLabel;
	public UILabel actionLabel;
	
	public FacebookFriendUI picLoader;
	
	public UI2DSprite buttonSprite;
	public Sprite buttonNormalSprite;
	public Sprite buttonPressedSprite;
	public bool isActionDone;
	
	public OnButtonPressed onButtonPressed;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void actionButtonPressed() {
		
		// The sprite is set before the check, so pressing a row that is already done still shows
		// it pressed.
		buttonSprite.sprite2D = buttonPressedSprite;
		
		if (isActionDone) {
			return;
		}
		
		if (onButtonPressed != null) {
			onButtonPressed(fbID);
		}
		
		// The row is marked done even with no callback, as for SYSTEM_GIFT, so ClearMail(true)
		// then removes it.
		isActionDone = true;
	}
	
	public void SetItem(SocialMail mail) {
		mailAttached = mail;
		fbID = mail.fbID;
		
		picLoader.userID = fbID;
		picLoader.RequestImage();
			
		userNameLabel.text = mail.fbName;
		
		switch (mail.type) {
			case SocialMail.EMailType.SYSTEM_GIFT:
				descriptionLabel.text = "system gift: " + mail.info;
				actionLabel.text = "Claim";
				break;
			case SocialMail.EMailType.USER_GIFT:
				descriptionLabel.text = "Super ball get!";
				actionLabel.text = "Claim";
				break;
				
			case SocialMail.EMailType.USER_POKE:
				descriptionLabel.text = "[FF0000]Poke! " + mail.info;
				actionLabel.text = "Poke";
				break;
			
			case SocialMail.EMailType.USER_GIFT_REQ:
				descriptionLabel.text = "[FF0000]Help! Need a superball! " + mail.info;
				actionLabel.text = "Send";
				break;
				
			case SocialMail.EMailType.USER_LIST:
				descriptionLabel.text = "[FF0000]Ask for a superball! " + mail.info;
				actionLabel.text = "Request";
				break;
			
			// An unlisted type leaves the labels with whatever text the prefab had.
			default:
				break;
				
		}
		
		
	} 
}
