/*
 * Inspector test hook: ticking REFRESH runs one pass on the next frame. It shows or hides the
 * result screen, then attaches, drops or pops bodies according to the other flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultScreenControllerTest : MonoBehaviour {
	
	public bool REFRESH = false;
	public bool isShow = false;
	public bool isAttachTestResult = false;
	public bool isPlayDropToPot = false;
	public bool isPopupNextBody = false;

	public GameObject bodyToAttached;
	public int duplicateNumber;
	// Update is called once per frame
	void Update () {
		if (REFRESH) {
			// Cleared at once so each tick triggers a single pass.
			REFRESH = false;

			if (isShow) ResultScreenController.Instance.Show();
			else ResultScreenController.Instance.Hide();

			if (isAttachTestResult) {
				List<GameObject> list = new List<GameObject>();
				for (int i = 0 ; i < duplicateNumber ; i ++) {
					// Adds the same object duplicateNumber times.
					list.Add (bodyToAttached);
				}
				ResultScreenController.Instance.AttachResult(list);
			}

			if (isPlayDropToPot) ResultScreenController.Instance.WholeBodyDropDown();

			if (isPopupNextBody) ResultScreenController.Instance.PopupNextBody();
		}


	}
}
