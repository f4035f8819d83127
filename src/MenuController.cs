/*
 * Turns a horizontal drag of the menu strip into a snap to the nearest or next page. Page
 * positions are x values in tempDock. On release, OnPress picks a target index, locks dragging,
 * switches camera and touch mode, and tweens to that dock; OnScrollFinish then realigns the panel
 * clip and unlocks. Index 0 puts the camera in Eating mode, and every other index puts it in Menu
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MenuController : MonoBehaviour {
	
	private const float BUTTON_LOCK_AFTER_PRESS = 0.3f;

    private const float SWITCH_PAGE_DURATION = 0.2f;

	public enum EMenuType{
		SHOP,
		COLLECTION,
		SETTINGS,
		OUT_OF_MENU,
		MAX,
	}
	private static MenuController _instance = null;
	
	public float MENU_NEXT_PAGE_THRESHOLD_RATIO = 0.3f;
	
	public EMenuType forwardMenuType;
	
	public MenuPageIndicator pageIndicator;
	
	public List<float> tempDock = new List<float>();
	
	public EMenuType lastMenuType = EMenuType.MAX;
	public EMenuType currentMenuType = EMenuType.OUT_OF_MENU;
	
	public Dictionary<EMenuType, Transform> menuDict = new Dictionary<EMenuType, Transform>();
	
	private bool _isScrollLocked;
	private int _currentPageIndex = -1;
	public float _pressStartX;
	
	public static MenuController Instance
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
	}
	
	/// <summary>
	/// Dock 0 is x = 0, and each grid child adds the strip x that puts that child at 0: the negated
	/// sum of its x and the grid's x.
	/// </summary>
	void BuildDock(){
		tempDock.Clear();
		tempDock.Add(0);
		for(int i=0;i<transform.FindChild("Grid").childCount;i++){
			tempDock.Add(-(transform.FindChild("Grid").GetChild(i).localPosition.x + transform.FindChild("Grid").localPosition.x));
		}
	}
			
	// Use this for initialization
	void Start () {
		RegisterMenu(EMenuType.OUT_OF_MENU, this.transform);
	}
	
	public void RegisterMenu(EMenuType type, Transform root){
		menuDict[type] = root;
	}
	
	public void LeaveMenu(){
		currentMenuType = EMenuType.OUT_OF_MENU;
		CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Eating;
	}
	
	public bool isScrollLocked
	{
		get{
			return _isScrollLocked;
		}
		
		set{
			_isScrollLocked = value;
			// Disabling UIDragObject is what actually stops drags while a snap tween runs.
			gameObject.GetComponent<UIDragObject>().enabled = !value;
		}
	}
	
	public void OnPress(bool isPressed){
		if(isPressed){
			_pressStartX = transform.localPosition.x;
			return;
		}
		
		if(isScrollLocked){
			return;
		}
		
		int targetIndex = -1;
		
		float dragDistanceX = transform.localPosition.x - _pressStartX;
			
		// From any page past the first, the drag is judged against MENU_NEXT_PAGE_THRESHOLD_RATIO
		// (0.3 by default) of the gap to the neighbouring page. With docks 0, -400 and -800 and
		// page 1 current, a 150 drag right goes to page 0, a 150 drag left goes to page 2, and
		// anything under 120 either way stays put.
		if(_currentPageIndex > 0){
			if(dragDistanceX >= 0 && dragDistanceX >= -(tempDock[_currentPageIndex]-tempDock[_currentPageIndex-1])*MENU_NEXT_PAGE_THRESHOLD_RATIO){
				targetIndex = _currentPageIndex - 1;
			}
			else if(_currentPageIndex < (tempDock.Count - 1) && dragDistanceX < 0 && dragDistanceX < -(tempDock[_currentPageIndex]-tempDock[_currentPageIndex+1])*MENU_NEXT_PAGE_THRESHOLD_RATIO){
				targetIndex = _currentPageIndex + 1;
			}
			else{
				targetIndex = _currentPageIndex;
			}
		}
		else{
			// Otherwise the strip snaps to the nearest dock. At x = -500 the first dock below it
			// is -800 (index 2), but -400 is closer, so the result is index 1; past the last dock,
			// the last index is used.
			for(int i=0;i<tempDock.Count;i++){
				if(transform.localPosition.x > tempDock[i]){
					if(i>0 && (tempDock[i-1]-transform.localPosition.x) < (transform.localPosition.x - tempDock[i])){
						targetIndex = i-1;
					}
					else{
						targetIndex = i;
					}
					break;
				}
			}
			
			if(targetIndex < 0){
				targetIndex = tempDock.Count - 1;
			}
		}
		
		isScrollLocked = true;		
		
		if(targetIndex != 0){
			if(CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Menu){
				CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Menu;				
				InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.DISABLED;
			}
		}else{
			if(CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Eating){
				CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Eating;
				InputController.Instance.touchController.dragDirection = TouchDetect.EDragDirection.VERTICAL_LARGER_THERSHOLD;
			}
		}
		
		HOTween.To
			 (transform,
			 SWITCH_PAGE_DURATION,
			 new TweenParms()
			 .Prop("localPosition", new Vector3(tempDock[targetIndex], 0, transform.localPosition.z))
			 .OnComplete( OnScrollFinish )
			 );
		
		_currentPageIndex = targetIndex;
		// The indicator's page numbers start at 1.
		pageIndicator.SetPage(targetIndex + 1);
	}
	
	public void OnScrollFinish(){
		gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(-transform.localPosition.x, 0);
		isScrollLocked = false;
	}
}
