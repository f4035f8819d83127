/*
 * Shows a short status message and two icons, and the icons also hold the "length at maximum" and
 * "stomach full" states. Body and shop events are handled only while isEnabled is true. A new
 * segment can turn icons on with a red message, while a cut, a grown body, or a length or slot
 * upgrade turns them off with a green one. Each message restarts the label's fade tween.
 */
using UnityEngine;

public class WarningController : MonoBehaviour {
	public bool isEnabled = false;
	
	private static WarningController _instance = null;
	public static WarningController Instance {
        get {
            return _instance;
        }
    }
	
	UILabel _msgLabel;
	TweenAlpha _tweenAlpha;
	UI2DSprite _slotFullIcon;
	UI2DSprite _maxLengthReachedIcon;
	
	string MAX_LENGTH_REACHED_MSG = "Need more soil!";
	string LENGTH_AVAILABLE_MSG = "Have place to grow!";
	string LENGTH_UP_MSG = "Can be longer now!";
	string SLOT_FULL_MSG = "Stomach full!";
	string SLOT_AVAILABLE_MSG = "Stomach ready!";
	public string TIRED_MSG = "I'm tired,\ntaking a break...";
	public string TIRED_RECOVER_MSG = "Ready to EAT!";
	public string NOT_ENOUGH_MONDY = "Need more coin/gem!";
	
	void Awake ()
	{
		if(_instance == null){
			_instance = this;
		}
		
		BuildObjReference();
	}
	
	// Use this for initialization
	void Start () {
		Clear();
		RegisterDelegate();
	}
	
	void BuildObjReference ()
	{
		_msgLabel = transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		_tweenAlpha = _msgLabel.gameObject.GetComponent<TweenAlpha>();
		_slotFullIcon = transform.FindChild("Icons").FindChild("Slot").gameObject.GetComponent<UI2DSprite>();
		_maxLengthReachedIcon = transform.FindChild("Icons").FindChild("Length").gameObject.GetComponent<UI2DSprite>();
	}
	
	void RegisterDelegate ()
	{
		BodyController.Instance.onBodyTailed -= this.OnBodyTailed;
		BodyController.Instance.onBodyTailed += this.OnBodyTailed;
		BodyController.Instance.onBodyCut -= this.OnBodyCut;
		BodyController.Instance.onBodyCut += this.OnBodyCut;
		BodyController.Instance.onBodyGrownUp -= this.OnBodyGrownUp;
		BodyController.Instance.onBodyGrownUp += this.OnBodyGrownUp;
		ShopController.Instance.onItemBought -= this.OnItemBought;
		ShopController.Instance.onItemBought += this.OnItemBought;
	}
	
	public void Clear ()
	{
		_slotFullIcon.enabled = false;
		_maxLengthReachedIcon.enabled = false;
		_msgLabel.text = string.Empty;
	}
	
	public void OnBodyTailed (GameObject newBody)
	{
		if(!isEnabled){
			return;
		}
		
		string msg = string.Empty;
		// Icons are only turned on here, and the other handlers clear them. With both limits hit,
		// the text is "Need more soil!" and "Stomach full!" on two lines. The message is shown
		// even when it is empty.
		if(BodyController.Instance.bodyLength >= GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxBodyLength){
			_maxLengthReachedIcon.enabled = true;
			msg += MAX_LENGTH_REACHED_MSG; 
		}
		
		if(BodyController.Instance.growingCount == GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxGrowingBody){
			_slotFullIcon.enabled = true;
			if(msg.Length > 0){
				msg += "\n";
			}
			msg += SLOT_FULL_MSG;
		}
		
		ShowWarningMsg(msg, Color.red);
	}
	
	public void OnBodyCut (GameObject cutBody)
	{
		if(!isEnabled){
			return;
		}
		
		string msg = string.Empty;
		// Only icons that were on produce a line, and nothing is shown when neither was on.
		if(_maxLengthReachedIcon.enabled){
			_maxLengthReachedIcon.enabled = false;
			msg += LENGTH_AVAILABLE_MSG;
		}
		
		if(_slotFullIcon.enabled){
			_slotFullIcon.enabled = false;
			if(msg.Length > 0){
				msg += "\n";
			}
			msg += SLOT_AVAILABLE_MSG;
		}
		
		if(msg.Length > 0){
			ShowWarningMsg(msg, Color.green);
		}
	}
	
	public void OnBodyGrownUp (GameObject grownBody)
	{
		if(!isEnabled){
			return;
		}
		
		if(_slotFullIcon.enabled){
			_slotFullIcon.enabled = false;
			ShowWarningMsg(SLOT_AVAILABLE_MSG, Color.green);
		}
	}
	
	public void OnItemBought (ShopItemData item, ShopController.EBuyResult result)
	{
		if(!isEnabled){
			return;
		}
		
		switch(item.itemType){
		case ShopItemData.EItemType.LENGTH_UP:
			// The handlers ignore their argument, so null is passed. For a length upgrade,
			// LENGTH_UP_MSG then replaces whatever text the cut handler showed.
			OnBodyCut(null);
			ShowWarningMsg(LENGTH_UP_MSG, Color.green);
			break;
		case ShopItemData.EItemType.SLOT_UP:
			OnBodyGrownUp(null);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Rebuilds the red text from the icons alone, without checking isEnabled or the body state.
	/// </summary>
	public void RefreshMsg ()
	{
		string msg = string.Empty;
		if(_maxLengthReachedIcon.enabled){
			msg += MAX_LENGTH_REACHED_MSG;
		}
		if(_slotFullIcon.enabled){
			if(msg.Length > 0){
				msg += "\n";
			}
			msg += SLOT_FULL_MSG;
		}
		ShowWarningMsg(msg, Color.red);
	}
	
	public void ShowWarningMsg (string msg, Color fontColor)
	{
		Debug.Log("ShowWarningMsg");
		// Restarting the fade and setting alpha to 1 makes each new message fully visible even
		// after the previous one faded out.
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
		_msgLabel.alpha = 1f;
		_msgLabel.color = fontColor;
		_msgLabel.text = msg;
	}
}
