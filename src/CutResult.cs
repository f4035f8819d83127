/*
 * Plays the receipt shown after a cut. AttachResult moves the cut bodies under the Body root,
 * nearly pauses the game with a tiny Time.timeScale, and takes its start index from the name of
 * the last list element. Bodies are later found by child name, so their names must be consecutive
 * integers. StartCutResult raises the mask and starts ScrollResultList. Each step highlights the
 * body at _currentIndex, scrolls to it with a tween that ignores time scale, plays the head/tail
 * effect, and then calls ShowNextResult, or ShowNewNotification for a newly collected body.
 * ShowInfo bills each body into the running totals and price grids, and a mask release moves on to
 * the next body. When no child with the next index exists, ShowTotalResultPanel saves records and
 * coins, and the next release calls Finish, which restores time scale and mask and clears
 * everything.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CutResult : MonoBehaviour
{
	private string NEW_BODY_BBCODE = "[FF0000]";
	private string MATURE_PRICE_BBCODE = "[EEEE00]";
	private string IMMATURE_PRICE_BBCODE = "[000000]";
	private string COMBO_PRICE_BBCODE = "[FF00FF]";
	
	/// <summary>
	/// Used both as the head/tail panel's sorting order and as the highlighted body's sprite order,
	/// so both draw above the mask.
	/// </summary>
	private int HIGH_LIGHT_DRAWING_ORDER = 100;
	
	private GameObject _bodyResultRoot;
	private GameObject _headTailRoot;
	private CutResultInfo _resultInfo;
	private CutResultTotal _resultTotal;
	
	/// <summary>
	/// Holds the child name of the next body to highlight; -1 means no result is loaded.
	/// </summary>
	private int _startIndex = -1;
	private int _currentIndex = -1;
	
	private CutResultTotalData _cutResultTotalData ;
	private List<int> _newBodyIndexList;
	
	private string IMMATURE_BODY_NAME = "Unborn Body";
	private string ROTTEN_BODY_NAME = "Rotten Body";
	
	/// <summary>
	/// Set once the current body's price row has been added, so a skip does not bill that body a
	/// second time.
	/// </summary>
	private bool _isCurrentGridAppended = false;
	
	/// <summary>
	/// Set when a non-combo step moved the receipt out, telling ShowNextResult to move it back in.
	/// </summary>
	private bool _isMoveOutReceipt = false;
	
	private int _oldMaskOrder = -1;
	private float AUTO_SHOW_NEXT_TIME = 1f;
	
	private Body _currentBody;	
	
	private float SCROLL_TIME = .5f;
	
	/// <summary>
	/// Gameplay almost stops under this scale, while the scroll tween uses
	/// TimeScaleIndependentUpdate and still moves at normal speed.
	/// </summary>
	private float PAUSE_TIME_SCALE = 0.0001f;
	
	private EventDelegate _delegateOnHeadTailEffectFinished;
	
	private Body _currentNewBody;
	
	private Vector3 _originalCameraPosition;
	
	private int _originalMaskOrder;
	// Use this for initialization
	void Awake ()
	{
		BuildObjReference();
	}
	
	void Start ()
	{
		Clear();
		
		_resultInfo.Clear();
		_resultInfo.Hide();
	}
	
	void BuildObjReference()
	{
		_bodyResultRoot = transform.FindChild("Body").gameObject;
		_resultInfo = transform.FindChild("Info").gameObject.GetComponent<CutResultInfo>();
		_resultTotal = transform.FindChild("Total").gameObject.GetComponent<CutResultTotal>();
		
		_headTailRoot = transform.FindChild("HeadAndTail").gameObject;
		_headTailRoot.GetComponent<UIPanel>().sortingOrder = HIGH_LIGHT_DRAWING_ORDER;
	}
	
	public void AttachResult (List<GameObject> bodyList)
	{
		_resultInfo.ResetReceipt();
		_resultTotal.totalResultGrid.Clear();
		ComboBonusManager.Instance.bodyBonusDict.Clear();
		
		Time.timeScale = PAUSE_TIME_SCALE;
		// Highlighting starts at the last element's name and goes up by one each step; for
		// example, "3" leads to 3, 4, 5… until no child has that name.
		_currentIndex = int.Parse(bodyList[bodyList.Count - 1].name);

		
		_cutResultTotalData = new CutResultTotalData();
		
		for(int i = bodyList.Count - 1; i >= 0 ; i --)
		{
			AttachObject(bodyList[i]);
		}
		
		// Setting the root to minus the body's y puts that body at the root parent's origin;
		// TweenTo centers each later body the same way.
		_bodyResultRoot.transform.localPosition = new Vector3(_bodyResultRoot.transform.localPosition.x,
																							 - bodyList[bodyList.Count - 1].transform.localPosition.y ,
																							 _bodyResultRoot.transform.localPosition.z );
	}
	
	private void AttachObject(GameObject body)
	{	
		// Setting a parent keeps the world position, so the old local position is written back
		// afterwards to keep the layout relative to the new root.
		Vector3 oldPosition = body.transform.localPosition;
		
		body.transform.parent = _bodyResultRoot.transform;
		body.transform.localScale = Vector3.one;
		
		body.transform.localPosition = oldPosition;
		// Turning off the collider stops the receipt bodies from taking touches.
		body.collider.enabled = false;
		
		body.GetComponent<Body>().isMatureNowVisible = false;
	}
	
	public void Clear()
	{
		_newBodyIndexList = new List<int>();
		_startIndex = -1;
		_currentIndex  = -1;
		
		for(int i = _bodyResultRoot.transform.childCount -1; i >= 0 ; i--)
		{
			Destroy(_bodyResultRoot.transform.GetChild(i).gameObject);
		}	
	}
	
	public void StartCutResult()
	{
		// The mask's order is saved here and restored in Finish.
		_oldMaskOrder = HudController.Instance.mask.sortOrder;
		
		HudController.Instance.mask.isVisible = true;
		// Placing the mask one order below the info panel keeps the panel above it and the
		// unhighlighted bodies under it.
		HudController.Instance.mask.sortOrder = _resultInfo.GetComponent<UIPanel>().sortingOrder - 1;

		
		ScrollResultList();
	}
	
	public void ScrollResultListSkip()
	{
		// If the current body has already been billed, this only advances; otherwise it bills the
		// body first, so a tap that comes before the tween callback still bills each body once.
		if(_isCurrentGridAppended)
		{
			ScrollResultList();
		}
		else
		{
			ShowInfo(_currentBody);
			ScrollResultList();
		}
	}
	
	public void ScrollResultList()
	{	
		_isCurrentGridAppended = false;
		
		// The previous and next bodies are pushed under the mask around the current one; a false
		// result means no body has this index, which ends the list and opens the totals.
		Highlight (_currentIndex - 1, false);
		if(!Highlight (_currentIndex, true))
		{
			_resultInfo.Hide();
			ShowTotalResultPanel();
		}
		else
		{
			Highlight (_currentIndex + 1, false);
			_currentIndex ++;
		}
	}
	
	public bool Highlight(int index, bool isHighlight)
	{
		Transform t = _bodyResultRoot.transform.FindChild(index.ToString());
		if(t == null)
		{
			return false;
		}
		if(isHighlight)
		{
			// A combo means this body matches the body at index-1.
			bool hasCombo = CheckCombo(index);
			bool isNew = CheckIsNewCollection(index);
			
			// Set for a new body too, so a skip before its page opens bills this body.
			_currentBody = t.gameObject.GetComponent<Body>();
			
			if(isNew)
			{
				_newBodyIndexList.Add(t.gameObject.GetComponent<Body>().bodyData.index);
				_resultInfo.MoveOut();
				// A newly collected body moves the receipt out and goes to ShowNewNotification, so
				// it is billed only after its page closes.
				TweenTo(index, new EventDelegate(this, "ShowNewNotification"));
				
				ShowNewBodyMessage(t.gameObject.GetComponent<Body>());
			}
			else
			{
				if(!hasCombo)
				{
					// Without a combo the receipt slides out and comes back in ShowNextResult;
					// with a combo it stays in place while rows stack up.
					_isMoveOutReceipt = true;
					_resultInfo.MoveOut();
				}
				else
				{
					_isMoveOutReceipt = false;
				}
				
				TweenTo(index, new EventDelegate(this, "ShowNextResult"));
			}
			
			t.gameObject.GetComponent<Body>().SpriteOrder = HIGH_LIGHT_DRAWING_ORDER;
			
			if(t.gameObject.GetComponent<Body>().isAnimatedBody)
			{
				t.gameObject.GetComponent<Body>().bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
			}
		}
		else
		{
			// One order below the mask hides the body behind it.
			t.gameObject.GetComponent<Body>().SpriteOrder = HudController.Instance.mask.sortOrder-1;
			
		}
		
		return true;
	}
	
	public void PlayHeadTailTween()
	{
		_headTailRoot.SetActive(true);
		// Clearing before adding means only the callback stored by the latest TweenTo fires.
		_headTailRoot.GetComponent<UIPlayTween>().onFinished.Clear();
		_headTailRoot.GetComponent<UIPlayTween>().onFinished.Add(_delegateOnHeadTailEffectFinished);
		_headTailRoot.GetComponent<UIPlayTween>().Play(true);
	}
	
	public void TweenTo(int index, EventDelegate callback)
	{
		// The callback is stored even when no body has this index.
		_delegateOnHeadTailEffectFinished = callback;
		Transform t = _bodyResultRoot.transform.FindChild(index.ToString());
		if(t == null)
		{
			return;
		}
		
		_headTailRoot.SetActive(false);
		
		Vector3 toPosition = new Vector3(_bodyResultRoot.transform.localPosition.x, - t.localPosition.y, 
																												_bodyResultRoot.transform.localPosition.z );
		
		// Killing the running tween first keeps quick skips from starting several competing
		// scrolls of the root.
		Holoville.HOTween.HOTween.Kill(_bodyResultRoot.transform);
		Holoville.HOTween.HOTween.To(_bodyResultRoot.transform, 
									 SCROLL_TIME,
									 new TweenParms().Prop("localPosition", toPosition)
									 .UpdateType(UpdateType.TimeScaleIndependentUpdate)
									 .OnComplete(PlayHeadTailTween));
	}
	
	public void ShowNextResult()
	{			
		if(_isMoveOutReceipt)
		{
			_resultInfo.MoveIn();
		}
		
		ShowInfo(_currentBody);
		ShowNextResultWithCheck(false);
	}
	
	public void ShowNextResultWithCheck(bool skipEffect)
	{
		// The next mask release bills the current body if needed and scrolls on; skipEffect does
		// not change what is set here.
		HudController.Instance.mask.onMaskReleased = new Mask.OnMaskReleased(this.ScrollResultListSkip);
		HudController.Instance.mask.onMaskPressed = null;
	}
	
	public bool CheckCombo(int index)
	{
		Transform current = _bodyResultRoot.transform.FindChild(index.ToString());
		Transform previous = _bodyResultRoot.transform.FindChild((index-1).ToString());
		// Index 0 has no body before it, so the first body can never start a combo.
		if(current != null && previous != null)
		{
			return current.gameObject.GetComponent<Body>().CheckCombo(previous.gameObject.GetComponent<Body>());			
		}
		
		return false;
	}
	
	public bool CheckIsNewCollection(int index)
	{
		Transform t = _bodyResultRoot.transform.FindChild(index.ToString());
		if(t != null)
		{
			// no need to show collection, because of growing or rotten
			if(t.gameObject.GetComponent<Body>().IsGrowing ||
				t.gameObject.GetComponent<Body>().IsRotten)
			{
				return false;
			}
			
			return CollectionController.Instance.CheckIsNewCollection(t.gameObject.GetComponent<Body>());
		}
		
		return false;
	}
	
	public void ShowInfo(Body body)
	{
		CutResultGridData newData = new CutResultGridData();
		
		_resultInfo.Show();
		NewBodyPage.Instance.Hide();
		
		_resultInfo.isGrowing = body.IsGrowing;
		_resultInfo.isRotten = body.IsRotten;
		
		_resultInfo.bodyName = body.bodyData.TEXT_name;
		
		// Length grows by the default length for every billed body: three bodies at 10 give 30.
		_cutResultTotalData.length += GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLength;
		
		_resultInfo.comboNumber = "1";
		
		if(body.IsGrowing)
		{
			_resultInfo.bodyName = IMMATURE_BODY_NAME;
			
			_cutResultTotalData.money += GameDataCenter.Instance.BribelixData.bribelixData.ImmatureBodyPrice;
			
			// The price label shows the running total for the cut, not this body's own price.
			_resultInfo.price = string.Empty + _cutResultTotalData.money;
			_resultInfo.ResetReceipt();
			_resultInfo.MoveIn();
			
			newData.Price = GameDataCenter.Instance.BribelixData.bribelixData.ImmatureBodyPrice;
			newData.Name = IMMATURE_BODY_NAME;

			_resultInfo.priceGrid.Append(newData);
			_resultTotal.totalResultGrid.Append(newData);
			
			_isCurrentGridAppended = true;
		}
		else if(body.IsRotten)
		{
			_resultInfo.bodyName = ROTTEN_BODY_NAME;
			
			_cutResultTotalData.money += GameDataCenter.Instance.BribelixData.bribelixData.RottenBodyPrice;
			
			_resultInfo.price = string.Empty + _cutResultTotalData.money;
			_resultInfo.ResetReceipt();
			_resultInfo.MoveIn();
			
			newData.Price = GameDataCenter.Instance.BribelixData.bribelixData.RottenBodyPrice;
			newData.Name = ROTTEN_BODY_NAME;
			
			_resultInfo.priceGrid.Append(newData);
			_resultTotal.totalResultGrid.Append(newData);
			
			_isCurrentGridAppended = true;
		}
		else
		{
			_resultInfo.bodyName = body.bodyData.TEXT_name;
			newData.Name = body.bodyData.TEXT_name;
			
			_cutResultTotalData.money += body.bodyData.sellingPrice;
			
			int gridPrice = body.bodyData.sellingPrice;
			
			// Combo labels: ComboNumber 2 with ComboBonusRatio[1] = 0.25 shows "3" and "125.0".
			// ComboNumber must be at least 1 here, because the ratio list is indexed at
			// ComboNumber-1.
			if(body.comboBonus != null)
			{
				if(body.comboBonus.IsMaxCombo == false)
				{
					_resultInfo.comboNumber = string.Empty + (body.comboBonus.ComboNumber+1).ToString();
					_resultInfo.comboRatio = string.Empty + ((body.bodyData.ComboBonusRatio[body.comboBonus.ComboNumber-1]*100f)+100f).ToString("0.0");
				}
				else
				{
					_resultInfo.comboNumber = "Max";
					_resultInfo.comboRatio = string.Empty + ((body.bodyData.ComboBonusRatio[body.bodyData.ComboBonusRatio.Count-1]*100f)+100f).ToString("00.0");
				}
				
				// The combo bonus is added both to this body's row and to the cut total.
				gridPrice += body.comboBonus.ExtraBonus;
				_cutResultTotalData.money += body.comboBonus.ExtraBonus;
			}
			else
			{
				_resultInfo.ResetReceipt();
				_resultInfo.MoveIn();
			}
			
			_resultInfo.price = string.Empty + _cutResultTotalData.money;
			
			newData.Price = gridPrice;
			
			_resultInfo.priceGrid.Append(newData);
			_resultTotal.totalResultGrid.Append(newData);
			
			_isCurrentGridAppended = true;
		}
		
	}
	
	public void ShowNewBodyMessage(Body body)
	{
		// Saved for ShowNewNotification and OnShowNewBodyMessageComplete, which run after the
		// tween and after the page closes.
		_currentNewBody = body;
	}
	
	public void ShowNewNotification()
	{
		// Clearing the mask handlers stops taps from advancing while the page is open; only the
		// close button resumes the receipt.
		HudController.Instance.mask.onMaskReleased = null;
		HudController.Instance.mask.onMaskPressed = null;
		
		NewBodyPage.Instance.closeButton.onClick.Clear();
		NewBodyPage.Instance.closeButton.onClick.Add(new EventDelegate(this, "OnShowNewBodyMessageComplete"));
		
		NewBodyPage.Instance.ShowInfo(_currentNewBody.bodyData);
	}
	
	public void OnShowNewBodyMessageComplete()
	{
		Debug.Log("OnShowNewBodyMessageComplete");
		
		_resultInfo.Show();
		_resultInfo.MoveIn();
		
		HudController.Instance.mask.onMaskPressed = null;
		NewBodyPage.Instance.Hide();
		
		// The new body is billed only now, and then the mask is armed for the next step.
		ShowInfo(_currentNewBody);
		ShowNextResultWithCheck(true);
	}
	
	public void ShowTotalResultPanel()
	{
		_headTailRoot.SetActive(false);
		
		// A record changes only when it is strictly beaten, and only then is its flag set.
		if(_cutResultTotalData.length > GameDataCenter.Instance.BribelixData.bribelixDynamic.data.cutLengthRecord)
		{
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.cutLengthRecord = _cutResultTotalData.length;
			_cutResultTotalData.isLengthNewRecord = true;
		}
		
		if(_cutResultTotalData.money > GameDataCenter.Instance.BribelixData.bribelixDynamic.data.cutMoneyRecord)
		{
			GameDataCenter.Instance.BribelixData.bribelixDynamic.data.cutMoneyRecord = _cutResultTotalData.money;
			_cutResultTotalData.isMoneyNewRecord = true;
		}
		// The cut's money is added to the coin total once, when the totals panel opens.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin += _cutResultTotalData.money;
		_resultTotal.ShowResult(_cutResultTotalData);
		
		if(_newBodyIndexList != null && _newBodyIndexList.Count > 0)
		{
			_resultTotal.hasNewCollection = true;
		}
		else
		{
			_resultTotal.hasNewCollection = false;
		}
		
		// From here the next mask release ends the result.
		HudController.Instance.mask.onMaskReleased = new Mask.OnMaskReleased(Finish);
		HudController.Instance.mask.onMaskPressed = null;
	}
	
	public void LinkToCollections()
	{
		Debug.Log("LinkToCollections");
		
		// The camera position is saved so CloseCollections can put it back after the view jumps to
		// the collection.
		_originalCameraPosition = TouchDetect.Instance.ControlCamera.transform.position;
		TouchDetect.Instance.ControlCamera.GetComponent<CameraStopDetector>().enabled = false;
		
		TouchDetect.Instance.ControlCamera.transform.position = CollectionController.Instance.transform.position;
		
		_resultTotal.gameObject.SetActive(false);
		_bodyResultRoot.SetActive(false);
		
		MenuController.Instance.isScrollLocked = true;
		
		// The mask is hidden and its handlers are cleared so taps reach the collection; its order
		// is saved for CloseCollections.
		_originalMaskOrder = HudController.Instance.mask.sortOrder;
		
		HudController.Instance.mask.isVisible = false;
		HudController.Instance.mask.onMaskReleased = null;
		HudController.Instance.mask.onMaskPressed = null;
		
		CollectionController.Instance.closeButton.SetActive(true);
		CollectionController.Instance.closeButton.GetComponent<UIButton>().onClick.Clear();
		CollectionController.Instance.closeButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "CloseCollections"));
		
		// Passes the bodies collected in this cut so the collection view can mark them.
		CollectionButtonController.Instance.SetNewBodyIndex(_newBodyIndexList);

	}
	
	public void CloseCollections()
	{
		TouchDetect.Instance.ControlCamera.transform.position = _originalCameraPosition;
		
		
		
		_resultTotal.gameObject.SetActive(true);
		_bodyResultRoot.SetActive(true);
		
		MenuController.Instance.isScrollLocked = false;
		
		// Restores the mask and arms Finish again, so the totals screen behaves as it did before
		// the collection opened.
		HudController.Instance.mask.sortOrder = _originalMaskOrder;
		HudController.Instance.mask.isVisible = true;
	
		
		HudController.Instance.mask.onMaskReleased = new Mask.OnMaskReleased(Finish);
		HudController.Instance.mask.onMaskPressed = null;
		
		CollectionController.Instance.closeButton.SetActive(false);
		
		CollectionButtonController.Instance.ClearNewBody();
		
		TouchDetect.Instance.ControlCamera.GetComponent<CameraStopDetector>().enabled = true;

	}
	
	public void Finish()
	{
		// The scroll tween is stopped before the result is torn down.
		Holoville.HOTween.HOTween.Kill(_bodyResultRoot.transform);
		
		HudController.Instance.mask.onMaskReleased = null;
		HudController.Instance.mask.onMaskPressed = null;
		
		_resultTotal.Hide();
		_headTailRoot.SetActive(false);
		NewBodyPage.Instance.Hide();
		
		// Normal game speed comes back only here, once the whole receipt is done.
		Time.timeScale = 1f;
		HudController.Instance.mask.sortOrder =_oldMaskOrder;
		HudController.Instance.mask.isVisible = false;

		// BodyController is told before the receipt objects are cleared and destroyed.
		BodyController.Instance.OnCutResultFinish();
		
		_resultInfo.Clear();
		_resultInfo.Hide();
		
		Clear();
	}
}
