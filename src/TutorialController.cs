/*
 * Runs a tutorial in which tutorialProgress indexes the TutorialRecord list held by
 * GameDataCenter. Game events call Trigger; if the current step's timing and conditions match,
 * ShowTargetTutorial loads its localized text pages and starts its completeFunction chain. Each
 * name in the chain is run through Invoke and hands control back through CallNextCompleteFunction,
 * either directly or once a popup is clicked through. An empty chain, or a matching probed click,
 * calls Progress, which pays any gift, advances the index and starts an AUTO next step at once.
 * Option hints reuse the popup panel with their own pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour
{
	private const string POPUP_PREFAB_PATH = "TutorialUI/";
	private const float LOCK_INPUT_DURATION = 1f;
	
	private static TutorialController _instance = null;
	public static TutorialController Instance
	{
		get{return _instance;}
	}
	
	/// <summary>
	/// Game moments at which Trigger may start the current step. AUTO steps start as soon as the
	/// previous step finishes, and GAME_START calls skip the timing match.
	/// </summary>
	public enum ETutorialTriggerTiming
	{
		AUTO = -1,
		GAME_START = 0,
		LENGTH_TWEEN_FINISH,
		NEW_BODY_PAGE_CLOSE,
		MESSAGE_BOX_CLOSE,
		GROWING_EFFECT_FINISHED,
		CAMERA_BACK_TO_EAT,
		MAX
	}
	
	/// <summary>
	/// Buttons reported through OnProbedButtonClicked. A step finishes on a click whose value
	/// equals its doneOnClick.
	/// </summary>
	public enum ETutorialClickTiming
	{
		NONE = -1,
		LAB_BUTTON_PRESSED = 0,
		PROGFOOD_BUTTON_PRESSED,
		SHOPITEM_BUTTON_PRESSED,
		BUY_BUTTON_PRESSED,
		BUY_CONFIRM_BUTTON_PRESSED,
		PLAYFIELD_BUTTON_PRESSED,
		BRIBELIX_CLICKED,
		CRYSTAL_BUTTON_PRESSED,
		MAX
	}
	
	public delegate void OnPopupPressedDelegate();
	/// <summary>
	/// Runs once the popup's closing tween ends: HidePopup during a tutorial step,
	/// SetOptionHintPopup during option hints.
	/// </summary>
	public OnPopupPressedDelegate onPopupPressedDel;
	
	public List<TutorialRecord> tutorialList;
	
	public List<TutorialRecord> optionHintList;
	
	/// <summary>
	/// Index of the current step in dataCenterTutorialList. Any value at or past Count means the
	/// tutorial is finished.
	/// </summary>
	public int tutorialProgress = 0;
	/// <summary>
	/// Method names still to run for the current step, taken from the front of the list.
	/// </summary>
	public List<string> currentCompleteFunctionList = new List<string>();
	
	public GameObject popupPanel;
	public Sprite popupBG;
	public Sprite popupBGTextOnly;
	public GameObject optionHint;
	public GameObject clickMaskPanel;
	
	/// <summary>
	/// Set for LOCK_INPUT_DURATION after a popup appears, and while it closes. While set,
	/// OnPopupPressed ignores clicks.
	/// </summary>
	public bool _isClickLocked = false;	// for preveting user press magically 
	
	public List<TutorialRecord> dataCenterTutorialList
	{
		get
		{
			return GameDataCenter.Instance.TutorialData.tutorialList;
		}
	}
	
	private TutorialPopupContent _popupContent;
	
	/// <summary>
	/// Text pages still to show in the popup, removed from the front by SetPopupText.
	/// </summary>
	public List<string> currentTextContent = new List<string>();
	
	private int _currentOptionHintPage = 0;
	
	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void Trigger(ETutorialTriggerTiming triggerTiming, Dictionary<string, string> param = null)
	{
		if(tutorialProgress >= dataCenterTutorialList.Count)
		{
			UnityEngine.Debug.LogWarning("Tutorial completed");
			return;
		}
		
		// special block for testing the tween timing - with delayCall by watching the length count
		if(triggerTiming == ETutorialTriggerTiming.CAMERA_BACK_TO_EAT && dataCenterTutorialList[tutorialProgress].triggerTiming == ETutorialTriggerTiming.LENGTH_TWEEN_FINISH)
		{
			// When the camera returns while a LENGTH_TWEEN_FINISH step waits, and the body count
			// already equals that step's Length condition value, input is locked and nothing
			// triggers here. The lock stays until a later Trigger call reaches the line that
			// clears it.
			for(int i = 0; i < dataCenterTutorialList[tutorialProgress].completeCondition.Count; i++)
			{
				if(dataCenterTutorialList[tutorialProgress].completeCondition[i].Key.Contains("Length"))
				{
					if(BodyController.Instance.bodyCount.ToString().CompareTo(dataCenterTutorialList[tutorialProgress].completeCondition[i].Value) == 0)
					{
						UnityEngine.Debug.Log("Lock input for tutorial");
						HeadController.Instance.tutorialLockInput = true;
						return;
					}
				}
			}
		}
		
		HeadController.Instance.tutorialLockInput = false;
		
		// GAME_START skips the timing check, so a GAME_START call can start whatever step is
		// current if its conditions pass.
		if(triggerTiming != ETutorialTriggerTiming.GAME_START)
		{
			if(dataCenterTutorialList[tutorialProgress].triggerTiming != triggerTiming)
			{
				return;
			}
		}
		
		TutorialRecord _record = dataCenterTutorialList[tutorialProgress];
		
		// check trigger condition
		bool _isTriggered = true;
		// A step with conditions never triggers without param. A step with no conditions always
		// triggers.
		if(_record.completeCondition.Count != 0)
		{
			if(param == null)
			{
				_isTriggered = false;
			}
			else
			{
				
				for(int i = 0; i < _record.completeCondition.Count; i++)
				{
					// A key passes this check if param holds it either whole or without its last
					// character. That is how a key such as "Length>" matches a "Length" entry.
					if(!param.ContainsKey(_record.completeCondition[i].Key) && !param.ContainsKey(_record.completeCondition[i].Key.Substring(0, _record.completeCondition[i].Key.Length - 1)))
					{
						_isTriggered = false;
						break;
					}
					
					string _key = _record.completeCondition[i].Key;
					// Example: Key "Length>" with Value "5" passes for a Length of 5 or more and
					// fails at 4, while "<" passes for 5 or less. Both values must parse as
					// integers.
					if(_key.Contains(">") || _key.Contains("<"))
					{
						string _realKey = _key.Substring(0, _key.Length - 1);
						int _currentValue = int.Parse(param[_realKey]);
						int _targetValue = int.Parse(_record.completeCondition[i].Value);
						UnityEngine.Debug.Log("Real key: " + _realKey + "; current: " + _currentValue + " : " + _targetValue);
						if((_key.Contains(">") && _currentValue < _targetValue) || 
							(_key.Contains("<") && _currentValue > _targetValue))
						{
							_isTriggered = false;
						}
					}
					else
					{
						// Plain keys compare case-insensitively after both sides are trimmed, so
						// "Lab" equals " lab ".
						if(param[_record.completeCondition[i].Key].ToLower().Trim().CompareTo(_record.completeCondition[i].Value.ToLower().Trim()) != 0)
						{
							_isTriggered = false;
							break;
						}
					}
				}
			}
		}
		
		if(!_isTriggered)
		{
			return;
		}
		
		// The shared paramDict is cleared first so keys from earlier events do not carry into this
		// one. Only the step index is logged.
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Step"] = string.Empty + tutorialProgress;
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Tutorial_Trigger.ToString(), 
			FlurryController.Instance.paramDict, 
			false);
		
		// start
		ShowTargetTutorial(_record);
	}
	
	public void ShowTargetTutorial(TutorialRecord _targetTutorial)
	{
		// The list is copied, so taking names from it leaves the record's own list intact.
		currentCompleteFunctionList = new List<string>(_targetTutorial.completeFunction.ToArray());
		currentTextContent = new List<string>();
		
		string _fixedKey = "Tutorial_" + tutorialProgress + "_";
		// Pages are read as Tutorial_3_0, Tutorial_3_1 and so on for step 3, stopping at the first
		// key with empty text. A gap in the numbering ends the pages early.
		for(int i = 0; !string.IsNullOrEmpty(LocalizationManager.Instance.GetText(_fixedKey + i)); i++)
		{
			currentTextContent.Add(LocalizationManager.Instance.GetText(_fixedKey + i));
		}
		
		CallNextCompleteFunction();
	}
	
	public void DumpTriggerParam(Dictionary<string, string> dict)
	{
		foreach(KeyValuePair<string, string> _pair in dict)
		{
			UnityEngine.Debug.Log("param: (" + _pair.Key + ", " + _pair.Value);
		}
	}
	
	public void CallNextCompleteFunction()
	{
		if(currentCompleteFunctionList.Count == 0)
		{
			Progress();
			return;
		}
		
		// The name is removed before Invoke, so when the invoked method calls back here the chain
		// moves on. A name that is not a method of this component stops the chain.
		string _functionName = currentCompleteFunctionList[0];
		currentCompleteFunctionList.RemoveAt(0);
		Invoke(_functionName, 0);
	}
	
	public void Progress()
	{
		// Handle gift
		if(dataCenterTutorialList[tutorialProgress].gift.type != TutorialGift.EGiftType.None)
		{
			// Only Gem is handled: its param is parsed as an integer and added to totalCoin.
			switch(dataCenterTutorialList[tutorialProgress].gift.type)
			{
				case TutorialGift.EGiftType.Gem:
				{
					UnityEngine.Debug.Log("Get gem from gift: " + dataCenterTutorialList[tutorialProgress].gift.param);
					AudioManager.Instance.Play(AudioManager.ESFXType.GemCollect, false);
					GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += int.Parse(dataCenterTutorialList[tutorialProgress].gift.param);
				}
				break;
			}
		}
		
		// The index is advanced after the gift, so the gift read above belongs to the step just
		// finished.
		tutorialProgress++;
		
		if(tutorialProgress < dataCenterTutorialList.Count)
		{
			// Only AUTO steps start here. Any other step waits for a matching Trigger call.
			if(dataCenterTutorialList[tutorialProgress].triggerTiming == ETutorialTriggerTiming.AUTO)
			{
				ShowTargetTutorial(dataCenterTutorialList[tutorialProgress]);
			}
		}
	}
	
	public void ShowPopup()
	{
		// Clicks are ignored for one second, until the UnlockInput timer runs.
		_isClickLocked = true;
		Invoke("UnlockInput", LOCK_INPUT_DURATION);
		
		if(FastScrollPanel.Instance != null)
		{
			FastScrollPanel.Instance.isShown = false;
			FastScrollPanel.Instance.Pause();
			FastScrollPanel.Instance.isLocked = true;
		}
		
		TouchDetect.Instance.IdleHint.SetActive(false);
		
		popupPanel.SetActive(true);
		
		// destroy all existing UI
		BribelixUtil.DeleteAllChildren(popupPanel.transform.FindChild("ContentDock"));
		
		// The step's UIPrefab names a prefab under Resources/TutorialUI/. It is placed into
		// ContentDock after the earlier content there is deleted.
		GameObject _UIObj = GameObject.Instantiate(Resources.Load(POPUP_PREFAB_PATH + dataCenterTutorialList[tutorialProgress].UIPrefab)) as GameObject;
		_UIObj.transform.parent = popupPanel.transform.FindChild("ContentDock");
		_UIObj.transform.localPosition = Vector3.zero;
		_UIObj.transform.localScale = Vector3.one;
		
		_popupContent = _UIObj.GetComponent<TutorialPopupContent>();
		
		// Closing this popup continues the step's function chain through HidePopup.
		onPopupPressedDel = new OnPopupPressedDelegate(HidePopup);
		
		SetPopupContent(dataCenterTutorialList[tutorialProgress]);
	}
	
	public void UnlockInput()
	{
		_isClickLocked = false;
	}
	
	public void SetPopupContent(TutorialRecord record)
	{
		// Cleared first, so a close callback left from an earlier popup is not fired by this
		// opening tween.
		popupPanel.gameObject.GetComponent<UIPlayTween>().onFinished.Clear();
		
		// If there is both a sprite slot and a sprite, the large background is used, tween group 1
		// plays, and the dock starts at its from position. Otherwise the text-only background,
		// tween group 0 and the to position are used.
		if(_popupContent.sprite != null && record.spriteContent != null)
		{
			popupPanel.transform.FindChild("BG").gameObject.GetComponent<UI2DSprite>().sprite2D = popupBG;
			popupPanel.transform.FindChild("BG").gameObject.GetComponent<UI2DSprite>().MakePixelPerfect();
			
			popupPanel.transform.FindChild("ContentDock").localPosition = popupPanel.transform.FindChild("ContentDock").gameObject.GetComponent<TweenPosition>().from;
			
			_popupContent.sprite.sprite2D = record.spriteContent;
			_popupContent.sprite.MakePixelPerfect();
			
			popupPanel.gameObject.GetComponent<UIPlayTween>().tweenGroup = 1;
			popupPanel.gameObject.GetComponent<UIPlayTween>().resetOnPlay = true;
			popupPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
		}
		else
		{
			popupPanel.transform.FindChild("BG").gameObject.GetComponent<UI2DSprite>().sprite2D = popupBGTextOnly;
			popupPanel.transform.FindChild("BG").gameObject.GetComponent<UI2DSprite>().MakePixelPerfect();
			
			popupPanel.transform.FindChild("ContentDock").localPosition = popupPanel.transform.FindChild("ContentDock").gameObject.GetComponent<TweenPosition>().to;
			
			popupPanel.gameObject.GetComponent<UIPlayTween>().tweenGroup = 0;
			popupPanel.gameObject.GetComponent<UIPlayTween>().resetOnPlay = true;
			popupPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
		}
		
		SetPopupText();
	}
	
	public void ShowSmallCanvas()
	{
	}
	
	public void ShowFullCanvas()
	{
	}
	
	public void SetPopupText()
	{
		if(_popupContent.text == null || currentTextContent == null)
		{
			return;
		}
		
		// Character 10 is a newline. Escaped forms in the localized text, such as a backslash
		// followed by n, or /n, become real line breaks. The method shows the first remaining page
		// and removes it.
		string _return = string.Empty + (char)10;
		_popupContent.text.text = currentTextContent[0].Replace("\n", _return).Replace("\\n", _return).Replace("/n", _return);
		currentTextContent.RemoveAt(0);
	}
	
	public void OnPopupPressed()
	{
		if(_isClickLocked)
		{
			return;
		}
		
		// Each click shows the next page. After the last page, clicks lock, the popup and the
		// option hint tween closed, and onPopupPressedDel runs when that tween finishes.
		if(currentTextContent.Count != 0)
		{
			SetPopupText();
		}
		else
		{
			_isClickLocked = true;
			popupPanel.gameObject.GetComponent<UIPlayTween>().onFinished.Clear();
			popupPanel.gameObject.GetComponent<UIPlayTween>().onFinished.Add(new EventDelegate(OnPopupPressedTweenFinished));
			popupPanel.gameObject.GetComponent<UIPlayTween>().Play(false);
			optionHint.GetComponent<TweenPosition>().PlayReverse();
		}
	}
	
	public void OnPopupPressedTweenFinished()
	{
		if(onPopupPressedDel != null)
		{
			onPopupPressedDel();
		}
	}
	
	public void HidePopup()
	{
		// Restores the idle hint and the scroll panel that ShowPopup paused, then resumes the
		// step's function chain.
		TouchDetect.Instance.IdleHint.SetActive(true);
		if(FastScrollPanel.Instance != null)
		{
			FastScrollPanel.Instance.isLocked = false;
			FastScrollPanel.Instance.isEnabled = true;
		}
		popupPanel.SetActive(false);
		CallNextCompleteFunction();
	}
	
	/// <summary>
	/// Unlike ShowPopup, this does not resume the chain. The step ends when OnProbedButtonClicked
	/// reports its doneOnClick button.
	/// </summary>
	public void ShowClickMask()
	{
		UnityEngine.Debug.Log("ShowClickMask");
		clickMaskPanel.SetActive(true);
		
		// destroy all existing UI
		BribelixUtil.DeleteAllChildren(clickMaskPanel.transform.FindChild("MaskDock"));
		
		GameObject _UIObj = GameObject.Instantiate(Resources.Load(POPUP_PREFAB_PATH + dataCenterTutorialList[tutorialProgress].UIPrefab)) as GameObject;
		_UIObj.transform.parent = clickMaskPanel.transform.FindChild("MaskDock");
		_UIObj.transform.localPosition = Vector3.zero;
		_UIObj.transform.localScale = Vector3.one;
		
		// Shows only the first text page and leaves it in the list.
		if(currentTextContent.Count > 0)
		{
			_UIObj.GetComponent<TutorialPopupContent>().text.text = currentTextContent[0];
		}
		
		if(dataCenterTutorialList[tutorialProgress].spriteContent != null)
		{
			_UIObj.GetComponent<TutorialPopupContent>().sprite.sprite2D = dataCenterTutorialList[tutorialProgress].spriteContent;
			_UIObj.GetComponent<TutorialPopupContent>().sprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// These four helpers are reached through completeFunction names. Each sets one flag in
	/// GameDataCenter's dynamic data and continues the chain at once.
	/// </summary>
	public void LockShop()
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isResearchLocked = true;
		CallNextCompleteFunction();
	}
	
	public void UnlockShop()
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isResearchLocked = false;
		CallNextCompleteFunction();
	}
	
	public void LockCollection()
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isCollectionLocked = true;
		CallNextCompleteFunction();
	}
	
	public void UnlockCollection()
	{
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isCollectionLocked = false;
		CallNextCompleteFunction();
	}
	
	public void OnProbedButtonClicked(ETutorialClickTiming timing)
	{
		if(tutorialProgress >= dataCenterTutorialList.Count)
		{
			return;
		}
		
		// A click finishes the current step only if it matches the step's doneOnClick. It hides
		// the click mask and calls Progress directly, not CallNextCompleteFunction.
		if(timing != dataCenterTutorialList[tutorialProgress].doneOnClick)
		{
			return;
		}
		
		clickMaskPanel.SetActive(false);
		Progress();
	}

	/// <summary>
	/// Shows the optionHintList pages in order on the popup panel, reading each page's text from
	/// OptionHint_0, OptionHint_1 and so on. Each close runs SetOptionHintPopup.
	/// </summary>
	public void ShowOptionHints()
	{
		FlurryController.Instance.paramDict.Clear();
		
		FlurryController.Instance.paramDict["Length"] = string.Empty + (BodyController.Instance.bodyCount + 1);
			
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Option_Hint.ToString(),
			FlurryController.Instance.paramDict,
			false);
		
		
		OptionController.Instance.Hide();
		
		_currentOptionHintPage = 0;
		
		onPopupPressedDel = new OnPopupPressedDelegate(SetOptionHintPopup);
		popupPanel.SetActive(true);
		
		// destroy all existing UI
		BribelixUtil.DeleteAllChildren(popupPanel.transform.FindChild("ContentDock"));
		
		_isClickLocked = true;
		Invoke("UnlockInput", LOCK_INPUT_DURATION);
		
		currentTextContent = new List<string>();
		currentTextContent.Add(LocalizationManager.Instance.GetText("OptionHint_" + _currentOptionHintPage));
		
		optionHint.SetActive(true);
		optionHint.GetComponent<TweenPosition>().PlayForward();
		
		// Option hints draw into the optionHint object itself rather than into an instantiated
		// prefab, so its TutorialPopupContent must have its slots set.
		_popupContent = optionHint.GetComponent<TutorialPopupContent>();
		SetPopupContent(optionHintList[_currentOptionHintPage]);
	}
	
	public void SetOptionHintPopup()
	{
		_currentOptionHintPage++;
		
		// Example: with three hint records, pages 0, 1 and 2 each show once, and the third close
		// hides both panels and shows the options again.
		if(_currentOptionHintPage >= optionHintList.Count)
		{
			optionHint.SetActive(false);
			popupPanel.SetActive(false);
			OptionController.Instance.Show();
		}
		else
		{
			// Popup it back
			optionHint.GetComponent<TweenPosition>().PlayForward();
			currentTextContent = new List<string>();
			currentTextContent.Add(LocalizationManager.Instance.GetText("OptionHint_" + _currentOptionHintPage));
			_isClickLocked = true;
			Invoke("UnlockInput", LOCK_INPUT_DURATION);
			SetPopupContent(optionHintList[_currentOptionHintPage]);
		}
	}
	
	public bool _testTween = false;
	
	public bool createNewItemBetween = false;
	public int startIndex = 0;
	public int newLength = 0;
	
	// Update is called once per frame
	[ExecuteInEditMode]
	void Update ()
	{
		// Test switches: ticking _testTween replays the popup tween once, and createNewItemBetween
		// is only reset.
		if(_testTween)
		{
			_testTween = false;
			popupPanel.gameObject.GetComponent<UIPlayTween>().resetOnPlay = true;
			popupPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
		}
		
		if(createNewItemBetween)
		{
			createNewItemBetween = false;
		}
	}
}
