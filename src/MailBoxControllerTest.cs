/*
 * Inspector toggles for trying out the mailbox. Each toggle triggers one call on the next Update
 * and resets itself: load testMailList, clear all rows, or clear only done rows. The
 * MailBoxController must sit on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailBoxControllerTest : MonoBehaviour {
	private MailBoxController _controller;
	
	public List<SocialMail> testMailList;
	
	public bool isSendTestMail;
	
	public bool isClearMailBox;
	
	public bool isClearReadMail;
	
	void Awake() {
		_controller = gameObject.GetComponent<MailBoxController>();
	}
	
	void Update() {
		if (isSendTestMail) {
			isSendTestMail = false;
			_controller.ProcessMail(testMailList);
		}
		
		if (isClearMailBox) {
			isClearMailBox = false;
			_controller.ClearMail(false);
		}
		
		if (isClearReadMail) {
			isClearReadMail = false;
			_controller.ClearMail(true);
		}
	}
}
