/*
 * Briefly shows a grow-up message whenever BodyController raises onBodyTailed, and can keep a
 * vertical list with one count item per body id. Start runs in a fixed order: it clears the item
 * map, subscribes to the event, finds the child objects, then calls Hide. Hide needs
 * _growUpMessagedock, so BuildObjReference must run before it. Hiding sets the message scale to
 * zero rather than deactivating the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyGrowHint : MonoBehaviour
{
	
	/// <summary>
	/// Joined with DEFAULT_BODYCOUNTITEM_NAME to form the Resources.Load path
	/// "GUI/BodyCountListItem".
	/// </summary>
	public const string BODYCOUNTITEM_PREFAB_PATH = "GUI/";
	public const string DEFAULT_BODYCOUNTITEM_NAME = "BodyCountListItem";
	
	/// <summary>
	/// Show returns at once while this is false, so the message only appears once it is set true.
	/// </summary>
	public bool isEnabled = false;
	private Transform _growUpMessagedock;
	private Transform _bodyCountListDock;

	private SpriteRenderer _bodyPicRenderer;
	private UILabel _textLabel;
	private Transform _lowestGroupItem;
	
	/// <summary>
	/// Seconds passed to Invoke, which runs on scaled game time, so a smaller Time.timeScale
	/// stretches the delay.
	/// </summary>
	public float DISPLAY_DURATION = .5f;
	public float ITEM_OFFSET_Y = -5f;
	
	/// <summary>
	/// Holds one list item per BodyData.id, which decides between creating a new item and
	/// incrementing an existing one.
	/// </summary>
	private Dictionary<string, GameObject> _groupItemDict = new Dictionary<string, GameObject>();
	
	
	void Awake ()
	{
		
	}
	
	void Start()
	{
		Initialize();
		
		RegisterBodyTailedDelegate();
		
		BuildObjReference();
		
		Hide();
	}
	
	private void Initialize()
	{
		_groupItemDict.Clear();
	}
	
	private void RegisterBodyTailedDelegate()
	{
		// Removing the handler before adding it keeps the handler attached only once, even if this
		// runs again.
		BodyController.Instance.onBodyTailed -= OnBodyTailed;
		BodyController.Instance.onBodyTailed += OnBodyTailed;
	}
	
	private void BuildObjReference()
	{
		_growUpMessagedock = transform.FindChild("GrowUpMessage");
		// The SpriteRenderer comes from the Body component's sprite member, not from the BodyPic
		// object itself.
		_bodyPicRenderer = _growUpMessagedock.FindChild("BodyPic").GetComponent<Body>().sprite;
		_textLabel = _growUpMessagedock.FindChild("HintLabel").gameObject.GetComponent<UILabel>();
		
		_bodyCountListDock = transform.FindChild("BodyCountList");
	}
	
	public void OnBodyTailed(GameObject newBodyObj)
	{
		Show();
	}
	
	private void IncrementBodyCount(BodyData bodyData)
	{
		// The count is kept only as the label's text: a new id gets an item showing "1", and each
		// later call parses the text and adds one, so "3" becomes "4".
		if(!_groupItemDict.ContainsKey(bodyData.id))
		{
			InstantiateBodyCountListItem(bodyData);
		}
		else
		{
			GameObject item = _groupItemDict[bodyData.id];
			int count = int.Parse(item.GetComponent<BodyCountListItemController>().countLabel.text) + 1;
			item.GetComponent<BodyCountListItemController>().countLabel.text = string.Empty + count;
		}
	}
	
	private void InstantiateBodyCountListItem(BodyData bodyData)
	{
		//create BodyCountListItem
		GameObject obj = Instantiate(Resources.Load(BODYCOUNTITEM_PREFAB_PATH + DEFAULT_BODYCOUNTITEM_NAME)) as GameObject;
		obj.transform.parent = _bodyCountListDock;
		obj.transform.localScale = Vector3.one;

		// With no item placed yet, the first item sits at the dock's origin.
		if(_lowestGroupItem == null)
		{
			obj.transform.localPosition = Vector3.zero;
		}
		else
		{
			// Each new item sits below the previous lowest one by the offset plus half the sprite
			// height; with ITEM_OFFSET_Y -5 and a height of 2 the step is -5 - 1 = -6 units.
			obj.transform.localPosition = _lowestGroupItem.transform.localPosition + new Vector3(0f, ITEM_OFFSET_Y - bodyData.Image.bounds.size.y / 2f, 0f);
		}
		
		// The newest item becomes the anchor that the next item is placed below.
		_lowestGroupItem = obj.transform;
		
		_groupItemDict[bodyData.id] = obj;
		
		obj.GetComponent<BodyCountListItemController>().bodyPic.sprite = bodyData.Image;
		obj.GetComponent<BodyCountListItemController>().bodyPic.color = bodyData.Tint;
		obj.GetComponent<BodyCountListItemController>().countLabel.text = "1";
	}
	
	public void Show()
	{
		if(!isEnabled)return;
		
		_growUpMessagedock.transform.localScale = Vector3.one;
		
		// Cancelling first restarts the countdown, so tails that arrive close together keep the
		// message up until DISPLAY_DURATION after the last one.
		CancelInvoke("Hide");
		Invoke("Hide", DISPLAY_DURATION);
	}
	
	public void Hide()
	{
		_growUpMessagedock.transform.localScale = Vector3.zero;
	}
}
