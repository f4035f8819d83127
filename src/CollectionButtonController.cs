/*
 * Builds the grid of collection buttons, one per entry in the game's body data, and pages through
 * it. Awake caches the grid and tween sync and empties the grid. Start then creates every button
 * and an id-to-button map, and Refresh marks which bodies are collected and flags those in the
 * saved new-collection list. CollectionController calls SetPageNumber and Refresh on every
 * collection change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionButtonController : MonoBehaviour
{
	private const string COLLECTION_ITEM_BUTTON_PATH = @"GUI/";
	private const string COLLECTION_ITEM_BUTTON_BASE_PREFAB = "CollectionItemButtonBase";
	
	private static CollectionButtonController _instance = null;
		
	private UIGrid _grid;
	private UIPanel _panel;
	
	public UITweenSync _tweenSync;
	
	/// <summary>
	/// Filled only by ScanAllBodyData; Refresh finds buttons through it.
	/// </summary>
	private Dictionary<string, GameObject> _bodyIdToObjDict = new Dictionary<string, GameObject>();
	
	private int _currentPage = 1;
	private int _maxPage;
	
	public BoxCollider DraggableBG;
	
	public UILabel maxPageNumberLabel;
	public UILabel currentPageNumberLabel;
	
	/// <summary>
	/// Stays false until ScanAllBodyData finishes, so earlier Refresh calls from
	/// CollectionController do nothing.
	/// </summary>
	public bool isInitialized;
	
	public static CollectionButtonController Instance
	{
		get{
			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake () {
		if(_instance == null){
			_instance = this;
		}
		
		BuildObjReference();
		
		Clear();
	}
			
	// Use this for initialization
	void Start () {
		ScanAllBodyData();
	}
	
	void BuildObjReference(){
		_grid = transform.FindChild("Grid").GetComponent<UIGrid>();
		_panel = gameObject.GetComponent<UIPanel>();
		_tweenSync = gameObject.GetComponent<UITweenSync>();
		// Removing first keeps a single subscription if this runs again.
		_grid.onReposition -= OnGridReposition;
		_grid.onReposition += OnGridReposition;
	}
	
	public void Clear(){
		BribelixUtil.DeleteAllChildren(_grid.transform);
		_bodyIdToObjDict.Clear();
		_tweenSync.uiTweenList.Clear();
	}
	
	public void ScanAllBodyData(){
		Clear();
		
		for(int i=0;i<GameDataCenter.Instance.BodyData.BodyDataList.Count;i++){
			BodyData bodyData = GameDataCenter.Instance.BodyData.BodyDataList[i];
			
			GameObject newButton = Instantiate(Resources.Load(COLLECTION_ITEM_BUTTON_PATH + COLLECTION_ITEM_BUTTON_BASE_PREFAB)) as GameObject;
			float z = newButton.transform.localPosition.z;
			// The body index is padded to three digits (index 7 gives 007), the same format
			// SetNewBodyIndex uses to find the button again.
			newButton.name = string.Empty + bodyData.index.ToString("000");
			newButton.transform.parent = _grid.transform;
			newButton.transform.localScale = Vector3.one;
			newButton.transform.localPosition = new Vector3(0,0,z);
			
			newButton.gameObject.GetComponent<CollectionItemButton>().SetInfo(bodyData, true);
			
			// A repeated id overwrites the entry, which leaves the earlier button in the grid but
			// out of Refresh's reach.
			_bodyIdToObjDict[bodyData.id] = newButton;
			
			// Collects each button's new-label tween so the sync component plays them together.
			_tweenSync.uiTweenList.Add(newButton.gameObject.GetComponent<CollectionItemButton>().tweenNewLabel);
		}
		
		_grid.Reposition();
		
		isInitialized = true;
		
		Refresh();
	}
	
	public void SetNewBodyIndex(List<int> newIndexList){
		for(int i=0;i<newIndexList.Count;i++){
			if(_grid.transform.FindChild(newIndexList[i].ToString("000")) != null)
				_grid.transform.FindChild(newIndexList[i].ToString("000")).gameObject.GetComponent<CollectionItemButton>().isNew = true;
		}
	}
	
	public void ClearNewBody(){
		for(int i=0;i<_grid.transform.childCount;i++){
			_grid.transform.GetChild(i).gameObject.GetComponent<CollectionItemButton>().isNew = false;
		}
	}
	
	public void Refresh(){
		if(!isInitialized || _bodyIdToObjDict == null){
			return;
		}
		
		// Only collected bodies are visited. Each is redrawn with SetInfo(..., false) and takes
		// its new flag from the saved list, so an id removed from that list loses the flag here.
		foreach(KeyValuePair<string, BodyData> bodyPair in CollectionController.Instance.BodydataCollection){
			if(!_bodyIdToObjDict.ContainsKey(bodyPair.Value.id) || _bodyIdToObjDict[bodyPair.Value.id] == null){
				Debug.Log("Null dict entry");
				continue;
			}
			
			_bodyIdToObjDict[bodyPair.Value.id].GetComponent<CollectionItemButton>().SetInfo(bodyPair.Value, false);
			
			if(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Contains(bodyPair.Value.id)){
				_bodyIdToObjDict[bodyPair.Value.id].GetComponent<CollectionItemButton>().isNew = true;
			}
			else{
				_bodyIdToObjDict[bodyPair.Value.id].GetComponent<CollectionItemButton>().isNew = false;
			}
		}
		
		NewCollectionHint.Instance.RefreshNumber();
	}
	
	public void OnGridReposition(){
		// Resizes the grid's collider to fit its widgets after each reposition so drags hit the
		// whole grid.
		NGUITools.UpdateWidgetCollider(_grid.gameObject);
	}
	
	public void SetPageNumber(){
		// There are six buttons to a page, rounded up, so 13 bodies give ceil(2.17) = 3 pages; the
		// scroll view and the counter also go back to page 1.
		_maxPage = Mathf.CeilToInt(GameDataCenter.Instance.BodyData.BodyDataList.Count / 6.0f);
		_grid.gameObject.GetComponent<UIScrollView>().ResetPosition();
		
		_currentPage = 1;
		maxPageNumberLabel.text = string.Empty + _maxPage;
		currentPageNumberLabel.text = string.Empty + _currentPage;
	}
	
	public void RefreshPageNumber(){
		currentPageNumberLabel.text = string.Empty + _currentPage;
	}
	
	public void TurnNextPage(){
		// At the last page nothing happens. Otherwise an analytics event is logged with the body
		// count plus one as Length, and then the view moves three cell widths left.
		if(_currentPage >= _maxPage){
			return;
		}
		
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = string.Empty + (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Collection_Arrow_Right.ToString(), FlurryController.Instance.paramDict, false);
		
		_grid.gameObject.GetComponent<UIScrollView>().MoveRelative(new Vector3(_grid.cellWidth * -3, 0, 0));
		_currentPage++;
		
		RefreshPageNumber();
	}
	
	public void TurnLastPage(){
		if(_currentPage <= 1){
			return;
		}
		
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = string.Empty + (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Collection_Arrow_Left.ToString(), FlurryController.Instance.paramDict, false);
		
		// Mirrors TurnNextPage: it moves three cell widths right and stops at page 1.
		_grid.gameObject.GetComponent<UIScrollView>().MoveRelative(new Vector3(_grid.cellWidth *3, 0, 0));
		_currentPage--;
		
		RefreshPageNumber();
	}
	
	/// <summary>
	/// Snaps to the TweenPosition's start point without playing the tween; Hide snaps to its end
	/// point.
	/// </summary>
	public void Show(){
		transform.localPosition = gameObject.GetComponent<TweenPosition>().from;
	}
	
	public void Hide(){
		transform.localPosition = gameObject.GetComponent<TweenPosition>().to;
	}
}
