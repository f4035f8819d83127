/*
 * When a press is released, opens the detail panel for this row's friend and hides the mailbox
 * without clearing it. It then hooks the panel's close callback to ShowContent so the mailbox
 * reappears, removing the hook first so only one copy stays.
 */
using UnityEngine;

public class ProfilePicButton : MonoBehaviour {

	public MailItemController controller;
	
	void OnPress(bool isPress)
	{		
		if (!isPress) {
			FacebookUserInfoDetailPanel.Instance.Show(controller.fbID, controller.profilePic);
			
			MailBoxController.Instance.Close(false);
			
			FacebookUserInfoDetailPanel.Instance.onPanelClosed -= MailBoxController.Instance.ShowContent;
			FacebookUserInfoDetailPanel.Instance.onPanelClosed += MailBoxController.Instance.ShowContent;
		}	
	}
}
