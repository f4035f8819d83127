/*
 * Shows a rating prompt that pauses the game by setting Time.timeScale to 0 and slides in with a
 * TweenPosition. Each button logs the player's decision to Flurry and plays the slide in reverse.
 * HideAfterTween restores time and deactivates the prompt once the reverse slide ends. After the
 * OK button opens the store page, Show does nothing for the rest of this instance's life.
 */
using UnityEngine;

public class RateReminder : MonoBehaviour {
	public const string 			RATE_URL 		= "http://rate.example/app";
	
	private static RateReminder	_instance;		
	public static RateReminder 	Instance { get {return _instance;}}
	
	public GameObject 			_root;
	
	private bool 				_isIdleHintShow	;	
	
	public bool isRateusPressed;
	
	private void Awake() {
		// The first instance to wake becomes the singleton, and later instances are ignored.
		if (_instance == null) {
			_instance = this;
		}
 	}
	
	public void Show(){
		if( isRateusPressed == true ){
			return;
		}
		Time.timeScale = 0f;
		TouchDetect.Instance.DisableIdleHint();
		
		InputController.Instance.UnlockInput();
		_root.SetActive(true);

		// Snapping to the tween's start position first makes each showing slide in from the same
		// place.
		_root.transform.localPosition	= _root.GetComponent<TweenPosition>().from;
		
		_root.GetComponent<TweenPosition>().PlayForward();

		FlurryController.Instance.paramDict.Clear();
		// The reported length is one more than the body controller's current body count.
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Rateus_Popup.ToString(), FlurryController.Instance.paramDict, false);

		//pause fastscroll
		if( FastScrollPanel.Instance != null ){
			// Fast scroll is paused here and re-enabled in HideAfterTween.
			FastScrollPanel.Instance.Pause();
		}
	}
	 
	public void Hide(){
		_root.GetComponent<TweenPosition>().PlayReverse();		
	}
	
	public void HideAfterTween(){
		// Acts only when the tween that just ended was the reverse (closing) slide, so the end of
		// the opening slide does not close the prompt.
		if( _root.GetComponent<TweenPosition>().direction != AnimationOrTween.Direction.Reverse ){
			return;
		}
		// Restores the normal time scale that Show set to 0.
		Time.timeScale = 1;
		_root.SetActive(false);			
		
		//resume fastscroll
		if( FastScrollPanel.Instance != null ){
			FastScrollPanel.Instance.isEnabled = true;
		}
	}
	
	public void OnOKButtonClicked(){
		// Set before opening the URL, so Show returns immediately from now on.
		isRateusPressed = true;

		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Decision"] = "Yes";
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Rateus_Action.ToString(), FlurryController.Instance.paramDict, false);

		Application.OpenURL(RATE_URL);
		Hide();
	}
	
	public void OnNoButtonClicked(){
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Decision"] = "No";
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Rateus_Action.ToString(), FlurryController.Instance.paramDict, false);

		Hide();
	}
	
	/// <summary>
	/// A tap on the background is logged as "No", the same as the No button.
	/// </summary>
	public void OnBackgroundClicked(){
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Decision"] = "No";
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Rateus_Action.ToString(), FlurryController.Instance.paramDict, false);

		Hide();
	}
}
