/*
 * Runs the result sequence after a cut. AttachResult stacks the cut bodies under one root and,
 * half a second later, WholeBodyDropDown shows the screen and tweens the stack down into the pot.
 * The pot's trigger calls StartToShake, which shakes the pot once per body at a fixed interval.
 * After the last shake, PopupNextBody pops each body in turn through PopupCutBody, and once the
 * root is empty the pot lifts. Show and Hide swap between the main camera and this screen's camera
 * and background.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultScreenController : MonoBehaviour {
	public const int BODY_DRAWING_ORDER = 100;
	private const float SWITCH_CAMERA_DELAY = 0.5f;

	private const float DROP_DURATION_BASE = 1.7f;
	/// <summary>
	/// The drop lasts the base plus this much per body, and this value is also the shake interval.
	/// </summary>
	private const float DROP_DURATION_PER_BODY = 0.26f;
	
	public GameObject mainCameraObject;

	GameObject 				_mainBGObj;
	GameObject				_cameraObj;
	/// <summary>
	/// Scene Y of the root, where the bottom body is aligned before the drop.
	/// </summary>
	float					_defaultWholeBodyRootY;
	Transform 				_wholeBodyRoot;
	[HideInInspector]
	public Pot				_pot;
	PopupCutBody			_popupCutBody;

	public UILabel			moneyLabel;
	public UILabel			recordLabel;
	
	public SocialPanel 		_socialPanel;

	// static instance
	static ResultScreenController _instance = null;
	public static ResultScreenController Instance {
		get {
			return _instance;
		}
	}

	// _lowestBodyY
	float _lowestBodyY;
	int bodyCount;
	/// <summary>
	/// Starts at the body count and is counted down by BodyInPotShake.
	/// </summary>
	int _shakeCount;

	// result data
	public CutResultTotalData totalResult = new CutResultTotalData();

	void Awake () {
		if (_instance == null) _instance = this;
		BuildObjReference();
	}
	
	void Start () {

	}

	void Update () {

	}

	void BuildObjReference () {
		_mainBGObj = transform.FindChild("BG").gameObject;
		_cameraObj = transform.FindChild("Camera").gameObject;

		_wholeBodyRoot = _mainBGObj.transform.FindChild("WholeBodyRoot");
		_defaultWholeBodyRootY = _wholeBodyRoot.transform.localPosition.y;
		_pot = _mainBGObj.transform.FindChild("Pot").gameObject.GetComponent<Pot>();
		_popupCutBody = _mainBGObj.transform.FindChild("PopupBody").gameObject.GetComponent<PopupCutBody>();

	}

	public void Show () {
		PressMenuController.Instance.menuType = PressMenuController.EMenuType.Result;
		ADController.Instance.HideBanner();

		TouchDetect.Instance.IdleHint.SetActive(false);
		mainCameraObject.camera.enabled = false;
		_mainBGObj.SetActive(true);
		_cameraObj.SetActive(true);

		_popupCutBody.Clear();
		totalResult.Clear();

		moneyLabel.text = string.Empty + GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin;
		ResultScreenBackButton.Instance.onPressed = null;
		// The record is shown plus one, matching the share message.
		recordLabel.text = string.Empty + (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord + 1).ToString();
	}

	public void Hide () {
		PressMenuController.Instance.menuType = PressMenuController.EMenuType.None;
		ADController.Instance.ShowBanner();

		TouchDetect.Instance.IdleHint.SetActive(true);
		TouchDetect.Instance.HideIdleHint();
		mainCameraObject.camera.enabled = true;
		_mainBGObj.SetActive(false);
		_cameraObj.SetActive(false);
		TouchDetect.Instance.canDrag = true;
		BodyController.Instance.OnCutResultFinish();
		TouchDetect.Instance.gameObject.collider.enabled = true;
	}

	/// <summary>
	/// Walks from last to first: the last body sits at the root's origin, and each earlier one sits
	/// below the next by its own sprite height. For example, three bodies 2 units tall end at 0, -2
	/// and -4, with index 0 lowest.
	/// </summary>
	public void AttachResult (List<GameObject> bodyList) {
		for (int i = bodyList.Count -1 ; i >= 0 ; i -- ) {
			GameObject obj = bodyList[i];
			obj.layer = gameObject.layer;
			NGUITools.SetChildLayer(obj.transform, gameObject.layer);
			obj.transform.parent = _wholeBodyRoot;
			if (i == bodyList.Count - 1) obj.transform.localPosition = Vector3.zero;
			else		obj.transform.localPosition = bodyList[i+1].transform.localPosition - new Vector3(0, bodyList[i].GetComponent<Body>().sprite.bounds.size.y, 0);

			obj.GetComponent<Body>().bodyAnimatorController._animator.enabled = false;
			obj.GetComponent<Body>().bodyAnimatorController._animator.transform.localScale = Vector3.one;
			obj.GetComponent<Body>().bodyAnimatorController.SetDrawingOrder(BODY_DRAWING_ORDER);

			obj.transform.localScale = Vector3.one;

			_lowestBodyY = obj.transform.localPosition.y;
			// Only the bottom body collides, and it gets a gravity-free Rigidbody because Unity
			// sends trigger events only when one side has a rigidbody.
			if (i == 0) {
				obj.collider.enabled = true;
				obj.AddComponent<Rigidbody>().useGravity = false;
			}
			else {
				obj.collider.enabled = false;
			}
		}

		Invoke("WholeBodyDropDown", SWITCH_CAMERA_DELAY);
	}

	////////////////////////////////////////////////
	// result actions
	public void WholeBodyDropDown () {
		Show();
		_wholeBodyRoot.gameObject.SetActive(true);
		Debug.Log("WholeBodyDropDown @" + Time.realtimeSinceStartup);
		AudioManager.Instance.Play(AudioManager.ESFXType.BribelixDropToPot);

		BodyController.Instance.ResetBodyToRemoveRootPosition();
		// Shifts the root so the bottom body sits at the default root Y; with a default of 0 and a
		// lowest Y of -4, the root moves to 4.
		_wholeBodyRoot.transform.localPosition = new Vector3 (
			_wholeBodyRoot.transform.localPosition.x,
			_defaultWholeBodyRootY - _lowestBodyY,
			_wholeBodyRoot.transform.localPosition.z
		);

		_wholeBodyRoot.gameObject.GetComponent<TweenPosition>().from = _wholeBodyRoot.transform.localPosition;
		// For example, 5 bodies give 1.7 + 5 × 0.26 = 3.0 seconds.
		_wholeBodyRoot.gameObject.GetComponent<TweenPosition>().duration = DROP_DURATION_BASE + DROP_DURATION_PER_BODY * _wholeBodyRoot.transform.childCount;
		_wholeBodyRoot.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		_wholeBodyRoot.gameObject.GetComponent<TweenPosition>().PlayForward();

		// initialize body popup
		bodyCount = _wholeBodyRoot.childCount;
		_shakeCount = bodyCount;
		// still have to reset the pot
		_pot.Reset();
	}

	public void StartToShake () {
		// Ignored while the loop runs, so extra contacts can't restart it. The first shake is
		// immediate and the rest follow every 0.26 seconds; 3 bodies shake at 0, 0.26 and 0.52
		// seconds.
		if (IsInvoking("BodyInPotShake")) return;
		Debug.Log("StartToShake@"+Time.realtimeSinceStartup + "/" + DROP_DURATION_PER_BODY + "/" + Time.timeScale);
		InvokeRepeating("BodyInPotShake", DROP_DURATION_PER_BODY, DROP_DURATION_PER_BODY);
		BodyInPotShake();
	}

	// shake
	public void BodyInPotShake () {
		_shakeCount --;
		_pot.PotShake();
		_pot.IncrementLengthDisplay();

		if (_shakeCount == 0) {
			_pot.gameObject.collider.enabled = false;
			CancelInvoke("BodyInPotShake");
			PopupNextBody();
		}
	}

	/// <summary>
	/// SingleBodyPopupFinished calls back here for each next body. When the root has no children,
	/// the popup fades and the pot lifts.
	/// </summary>
	public void PopupNextBody () {
		if (_wholeBodyRoot.childCount == 0) {
			_popupCutBody.PlayBodyFadeOut();
			PopupBodyFinished();
		}
		else {
			_popupCutBody.PlayBodyPopup(_wholeBodyRoot.GetChild(0).gameObject);
		}
	}

	public void PlayNewbodyCameraTween () {
		_cameraObj.GetComponent<TweenPosition>().PlayForward();
	}
	
	public void ResetCamera () {
		_cameraObj.GetComponent<TweenPosition>().enabled = false;
		_cameraObj.transform.localPosition = Vector3.zero;
	}

	public void SingleBodyPopupFinished () {
		PopupNextBody();
	}

	public void PopupBodyFinished () {
		_pot.Lift();
	}

	

	// button functions
	public void ShareFacebook () {
		// Fills the share text with the record plus one and the length unit, then logs the body
		// count plus one.
		Facebook.instance.postMessageWithLink(
			LocalizationManager.Instance.GetText("Share_Length_Fb")
			.Replace("[best]", (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord + 1).ToString() + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure)
			.Replace("(url)", "http://share.example/game"),
			"http://share.example/game",
			string.Empty,
			null
		);
		// flurry
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Result_Fb.ToString(), FlurryController.Instance.paramDict, false);
	}
	/// <summary>
	/// Only the analytics event is logged here.
	/// </summary>
	public void ShareTwitter () {
		// flurry
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Result_Twitter.ToString(), FlurryController.Instance.paramDict, false);
	}
		


}
