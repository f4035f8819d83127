/*
 * Drives an options panel. Its first child slides in and out through a TweenPosition. The sound
 * and music buttons toggle mute in AudioManager and swap sprites to show the new state, and the
 * follow buttons open web pages. Each handler first logs an analytics event through
 * FlurryController, with a Length parameter of body count plus one. The panel is deactivated only
 * when its reverse tween finishes.
 */
using UnityEngine;

public class OptionController : MonoBehaviour 
{
	private static OptionController _instance = null;
	public static OptionController Instance
	{
		get
		{
			return _instance;
		}
	}
	
	private GameObject _root;
	
	public UI2DSprite soundButton, musicButton, facebookButton;
	public Sprite normalSoundButton, disabledSoundButton;
	public Sprite normalMusicButton, disabledMusicButton;
	public Sprite normalFacebookButton, disabledFacebookButton;
	
	void Awake()
	{
		// Only the first instance to wake is stored; any later one still runs, but Instance keeps
		// pointing at the first.
		if (_instance == null)
		{
			_instance = this;
		}	
		
		// The object must have at least one child; the first child is the panel root that Show and
		// Hide move.
		_root = transform.GetChild(0).gameObject;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Syncs both sprites with AudioManager's current mute flags without changing them, for when
	/// the flags changed elsewhere.
	/// </summary>
	public void RefreshAudioButtonStates()
	{
		if (AudioManager.Instance.isSoundMute)
		{
			soundButton.sprite2D = disabledSoundButton;
		}
		else
		{
			soundButton.sprite2D = normalSoundButton;
		}
		
		if (AudioManager.Instance.isMusicMute)
		{
			musicButton.sprite2D = disabledMusicButton;
		}
		else
		{
			musicButton.sprite2D = normalMusicButton;
		}
	}
	
	public void OnSoundButtonClicked()
	{
		FlurryController.Instance.paramDict.Clear();
		// The count is turned into a string by concatenation, so a bodyCount of 0 is logged as
		// "1".
		FlurryController.Instance.paramDict["Length"] = "" + (BodyController.Instance.bodyCount + 1);
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Option_SFX.ToString(), 
			FlurryController.Instance.paramDict);
		
		// Mute is toggled by passing the negated flag, and the sprite is then chosen from the flag
		// read back afterwards.
		AudioManager.Instance.MuteSound(!AudioManager.Instance.isSoundMute);
		if (AudioManager.Instance.isSoundMute)
		{
			soundButton.sprite2D = disabledSoundButton;
		}
		else
		{
			soundButton.sprite2D = normalSoundButton;
		}
	}
	
	public void OnMusicButtonClicked()
	{
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = "" + (BodyController.Instance.bodyCount + 1);
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Option_BGM.ToString(), 
			FlurryController.Instance.paramDict);
		
		// The same toggle pattern as sound: flip isMusicMute, then pick the sprite from the
		// resulting value.
		AudioManager.Instance.MuteMusic(!AudioManager.Instance.isMusicMute);
		if (AudioManager.Instance.isMusicMute)
		{
			musicButton.sprite2D = disabledMusicButton;
		}
		else
		{
			musicButton.sprite2D = normalMusicButton;
		}
	}
	
	public void OnFacebookPage()
	{
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = "" + (BodyController.Instance.bodyCount + 1);
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Option_Follow_Fb.ToString(), 
			FlurryController.Instance.paramDict);
		
		Application.OpenURL("https://www.facebook.com/profile.php?id=000000000000000");
	} 
	
	public void OnTwitterPage()
	{
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = "" + (BodyController.Instance.bodyCount + 1);
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Option_Follow_Twitter.ToString(), 
			FlurryController.Instance.paramDict);
		
		Application.OpenURL("https://twitter.com/examplestudio");
	}
	
	/// <summary>
	/// Left empty, so the sync button does nothing when clicked.
	/// </summary>
	public void OnFacebookSyncButtonClicked()
	{
	}
	
	public void Show()
	{
		_root.SetActive(true);
		// The root snaps to the tween's start position, so the slide-in always plays in full, even
		// if a previous tween stopped midway.
		_root.transform.localPosition = _root.GetComponent<TweenPosition>().from;
		_root.GetComponent<TweenPosition>().PlayForward();
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = "" + (BodyController.Instance.bodyCount + 1);
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Press_Icon_Option.ToString(), 
			FlurryController.Instance.paramDict);
	}
	
	public void Hide()
	{
		_root.GetComponent<TweenPosition>().PlayReverse();
	}

	/// <summary>
	/// Called when the TweenPosition finishes in either direction; a forward finish returns early,
	/// so only the hide leaves the panel inactive.
	/// </summary>
	public void OnPanelTweenFinished()
	{
		if (_root.GetComponent<TweenPosition>().direction != AnimationOrTween.Direction.Reverse)
		{
			return;
		}
		
		_root.SetActive(false);
	}
}
