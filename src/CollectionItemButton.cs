/*
 * Runs one cell of the body collection grid. Awake finds the child widgets, so they exist before
 * anything calls SetInfo. SetInfo fills the cell from a BodyData: rarity stars, either a static
 * sprite or an animated body, the soil background, a black tint when locked, and the new tag. It
 * then schedules SetToRenderer two seconds later. SetToRenderer converts the body's sprite
 * renderers into UI2DSprite widgets, tints them again and keeps the head and tail docks where they
 * were. OnPress forwards every press to the collection's drag background, and on a short, unlocked
 * tap it opens NewBodyPage for this body and logs an analytics event.
 */
using UnityEngine;

public class CollectionItemButton : MonoBehaviour
{
	private string GROUND_ELEMENT_PATH = "Ground/";
	private bool _isLocked = true;
	
   	public TweenScale tweenNewLabel;
	
	private UI2DSprite _bodySprite;
	private UI2DSprite _bgSprite;
	private AnimatedBodyController _animBodyController;
	private UILabel _nameLabel;
	private UILabel _idLabel;
	private GameObject _newTag;
	private Transform _rarityRoot;
	private BodyData _data;
	
	private Color _allSpriteColor;
	
	private Vector3 _pressPosition;
	
	/// <summary>
	/// The getter reads activeInHierarchy, so it returns false when the tag or any of its parents
	/// is inactive, and also when there is no tag.
	/// </summary>
	public bool isNew
	{
		set
		{ 
			if(_newTag != null)
				_newTag.SetActive(value);
			
			if(tweenNewLabel != null )
				tweenNewLabel.enabled = value;

		}
		get{ 
			if(_newTag == null)
				return false;
			return _newTag.activeInHierarchy; 
		}
	}
	
	void Awake ()
	{
		BuildObjReference();
	}
	
	private void BuildObjReference()
	{
		_bodySprite =  transform.FindChild("Body").FindChild("BodySprite").gameObject.GetComponent<UI2DSprite>();
		_bgSprite = transform.FindChild("BG").gameObject.GetComponent<UI2DSprite>();
		_animBodyController =  transform.FindChild("Body").FindChild("BodySprite").gameObject.GetComponent<AnimatedBodyController>();
		
		_newTag = transform.FindChild("NewLabel").gameObject;
	
		_rarityRoot = transform.FindChild("Rarity");
	}
	
	void Start ()
	{
		
	}
	
	public void SetInfo(BodyData data, bool isLocked)
	{
		_data = data;
		
		// Stars are counted from 1, and child i-1 is active only while i is no greater than
		// Rarity; for example, Rarity 2 with five star children shows the first two.
		for(int i = 1; i <= _rarityRoot.childCount; i++)
		{
			if(i > data.Rarity)
			{
				_rarityRoot.GetChild(i-1).gameObject.SetActive(false);
			}
			else
			{
				_rarityRoot.GetChild(i-1).gameObject.SetActive(true);
			}
		}
		
		// A static Image takes priority; with none, the animated controller shows the body, with
		// its head dock visible and its animator paused until setup is done.
		if(data.Image != null)
		{
			_bodySprite.enabled = true;
			_bodySprite.sprite2D = data.Image;
			_animBodyController.enabled = false;
		}
		else
		{
			_animBodyController.enabled = true;
			_animBodyController.Set(data.img);
			_animBodyController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.normal);
			_animBodyController.SetDrawingOrder(_bodySprite.depth);
			
			_bodySprite.enabled = false;
			_animBodyController.headDock.gameObject.SetActive(true);
			_animBodyController._animator.enabled = false;
			
		}
		
		// The sprite is loaded from "Ground/" plus imgSoil; the "as Sprite" cast gives null if the
		// asset is missing or is not a Sprite.
		Sprite soilSprite = Resources.Load(GROUND_ELEMENT_PATH + data.imgSoil, typeof(Sprite)) as Sprite;
		_bgSprite.sprite2D = soilSprite;
		
		_allSpriteColor = Color.white;
		
		// A locked body is drawn as a black silhouette and never shows the new tag.
		if(isLocked)
		{		
			_allSpriteColor = Color.black;
			isNew = false;			
		}
		
		// The true argument also collects sprites on inactive children, so hidden parts get the
		// tint too.
		UI2DSprite[] allSprite = transform.FindChild("Body").gameObject.GetComponentsInChildren<UI2DSprite>(true);
		if(allSprite != null)
		{
			for(int i = 0; i < allSprite.Length; i++)
			{
				allSprite[i].color = _allSpriteColor;
			}
		}
		
		_isLocked = isLocked;
		
		_animBodyController._animator.enabled = true;
		_animBodyController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.normal);
		
		// Conversion waits two seconds of scaled game time after setup.
		Invoke("SetToRenderer", 2f);
	}
	
	public void SetToRenderer()
	{
		// Dock positions are saved before conversion and written back at the end, so the
		// conversion and the pivot changes leave the head and tail where they were.
		Vector3 headPosition = _animBodyController.headDock.transform.localPosition;
		Vector3 tailPosition = _animBodyController.tailDock.transform.localPosition;
		
		gameObject.GetComponent<SpriteRenderer2UI2DSprite>().ScanSpriteRenderer();
		gameObject.GetComponent<SpriteRenderer2UI2DSprite>().Transform2UI2DSprite();
		
		// The tint is applied again because conversion creates new UI2DSprite widgets; null
		// entries are skipped.
		UI2DSprite[] allSprite = transform.FindChild("Body").gameObject.GetComponentsInChildren<UI2DSprite>(true);
		if(allSprite != null)
		{
			for(int i = 0; i < allSprite.Length; i++)
			{
				if(allSprite[i] == null)continue;
				allSprite[i].color = _allSpriteColor;
			}
		}
		
		if(_animBodyController.headDock.gameObject.GetComponent<UI2DSprite>() != null)
		{
			// The head widget pivots from its bottom edge and the tail widget from its top edge;
			// the saved positions are restored after each change.
			_animBodyController.headDock.gameObject.GetComponent<UI2DSprite>().pivot = UIWidget.Pivot.Bottom;
		}
		_animBodyController.headDock.transform.localPosition = headPosition;
		
		if(_animBodyController.tailDock.gameObject.GetComponent<UI2DSprite>() != null)
		{
			_animBodyController.tailDock.gameObject.GetComponent<UI2DSprite>().pivot = UIWidget.Pivot.Top;
		}
		
		_animBodyController.tailDock.transform.localPosition = tailPosition;
		
	}
	
	public void OnPress(bool isPressed)
	{
		// Every press is forwarded so the list still scrolls when a drag starts on a button;
		// DontRequireReceiver means a missing handler is not an error.
		CollectionController.Instance.dragBG.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
		
		if(isPressed)
		{
			// The parent's position is saved at press time so the release can tell a tap from a
			// scroll.
			_pressPosition = transform.parent.localPosition;
			return;
		}
		
		if(_isLocked)return;
		
		// The release counts as a tap only if the parent moved no more than buttonDragThreshold;
		// with a threshold of 10, a move of 12 is ignored.
		float yDelta = transform.parent.localPosition.y - _pressPosition.y;
		if(Mathf.Abs(yDelta) > CollectionController.Instance.buttonDragThreshold)return;
		
		NewBodyPage.Instance.isNewInSoil = false;
		
		// Opening the page passes the new state on to NewBodyPage and then clears the cell's own
		// tag.
		if(isNew)
		{
			NewBodyPage.Instance.ShowNewTag(true);
			isNew = false;
		}
		else
		{
			NewBodyPage.Instance.ShowNewTag(false);
		}
		
		NewBodyPage.Instance.SetMask();
			
		NewBodyPage.Instance.ShowInfo(_data);
		
		// paramDict is shared, so it is cleared first to keep keys from earlier events out of this
		// one.
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Body ID"] = _data.id;
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Collection_Info.ToString(), FlurryController.Instance.paramDict, false);
	}
	
	public void CloseNewBodyPage()
	{
		// Restores the mask order, hides the mask and page, and removes the close button's
		// handlers so the next opener can attach its own.
		HudController.Instance.mask.RevertSortOrder();
		HudController.Instance.mask.isVisible = false;
		NewBodyPage.Instance.Hide();
		NewBodyPage.Instance.closeButton.onClick.Clear();
	}
	
	public void OnDrag(Vector2 delta)
	{
	}
	
}
