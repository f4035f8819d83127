using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows growth slots as a HUD count and, when all slots are full, slides in a clock counting down
/// to the shortest remaining growth time.
/// </summary>
public class BodyCDStatus : MonoBehaviour {
	
	// * Path & References...
	private const string SLOT_PREFAB_PATH = "GUI/";
	private const string SLOT_PREFAB_BASE = "UIGameSlot";
	
	// * Initial Settings
	private const float SLOT_X_OFFSET = 0;
	private const float SLOT_Y_OFFSET = -20f;

	private List< GameObject > _slotList = new List< GameObject >();
	
	// * Useful containers
	private List< GameObject > _emptySlotList = new List< GameObject >();
	private Dictionary<int, GameObject> _bodyIndexToSlotDict = new Dictionary<int, GameObject>();

	// * HUD assigned [HUD 設定]
	public UILabel hudSlotLabel;
	public Color hudSlotColor;
	public GameObject hudCDClock;
	public UILabel shortestCDOnClock;
	
	// * Tween assigned [TWEEN 設定]
	private TweenPosition _clockTweener;
	
	// * Counter [旗幟]
	private float _clockTimeLeft = 0;
	
	// * Flag [旗幟]
	private bool _isClockDisplayed = false;
	
	// Mep slot and body... ensuring the slor turns off only when its puted body is picked up...
	private int _currentLowestOccupiedSlotIndex = -1;
	
	// * System Methods
	void Awake() {
		
		_clockTweener = hudCDClock.GetComponent< TweenPosition >();
	}
	
	void Start () {
		
		/* * Notice that in the first placement, NO GROWING BODY is ASSIGNED!! */
		
		// Make the clock in the hide position
		HideClock();
		
		RegisterDelegates();
	}
	
	// * Functions
	
	// Helper function instantiates a Slot and relocate it inside the dock
	GameObject InstantiateSlot() {
		
		// Create a slot
		GameObject slotObj = Instantiate(Resources.Load(SLOT_PREFAB_PATH+SLOT_PREFAB_BASE)) as GameObject;
		
		// The prefab's own scale is kept because reparenting under this transform would change it.
		Vector3 scale = slotObj.transform.localScale;
		
		// Relocate it inside the slot dock
		slotObj.transform.parent = transform;
		slotObj.transform.localPosition = Vector3.zero;
		slotObj.transform.localScale = scale;
		
		return slotObj;
	}
	
	void RegisterDelegates() {
		// Delegates
		BodyController.Instance.onBodyGrowBoost -= OnBodyGrowBoost;
		BodyController.Instance.onBodyGrowBoost += OnBodyGrowBoost;
	}
	
	/// <summary>
	/// Sets the type and amount of the CD slot this time
	/// </summary>
	/// <param name="maxSlot">If set to <c>true</c> max slot.</param>
	public void SetMaxCDSlot(int maxSlot) {	
		
		// Clear the existing slots
		for (int i = transform.childCount - 1; i >= 0; i--) {
			// Destroy is deferred to frame end, so the lists are cleared below and the old slots
			// detached, which the grid would otherwise still lay out before the new ones.
			Destroy(transform.GetChild(i).gameObject);
		}
		transform.DetachChildren();
		_slotList.Clear();
		_emptySlotList.Clear();
		_bodyIndexToSlotDict.Clear();
		
		AddMaxCDSlot(maxSlot);
	}
	
	/// <summary>
	/// Adds the max CD slot by count
	/// </summary>
	/// <param name="count">Count.</param>
	public void AddMaxCDSlot(int count) {
		
		GameObject slotObj;
		
		int prevCount = _slotList.Count;
		
		for (int i = 0; i < count; i++) {
			slotObj = InstantiateSlot();
		
			// Names continue from the existing count, so each slot's name is its own.
			slotObj.name = "" + (i + prevCount);
			
			slotObj.GetComponent<StomachSlot>().Controller = this;
			
			// Add the slot in the list
			_slotList.Add(slotObj);
			
			// Set all the slots empty by initiallizing it
			_emptySlotList.Add(slotObj);
			slotObj.GetComponent<SpriteRenderer>().sprite = slotObj.GetComponent<StomachSlot>().OffSprite;
		}
		
		gameObject.GetComponent<UIGrid>().Reposition();
		
		UpdateHudSlot();
		
	}
	
	public void SetSlotState(int index, bool isOn) {
		
		// Check if data is correct
		if (_slotList == null || index < 0) {
			Debug.LogError("Set slot #" + index + " failed!");
			return;
		}

		// If we want to set the slot to ON
		if (isOn) {

			// The slot taken is always the last empty one, and none when none is empty; reusing an
			// index overwrites its mapping.
			if (_emptySlotList.Count == 0) {
				return;
			}
			_bodyIndexToSlotDict[index] = _emptySlotList[_emptySlotList.Count-1];
			
			TurnSlot(_bodyIndexToSlotDict[index], true);
		}
		// If we want to set the slot to OFF
		else {
			
			if (_bodyIndexToSlotDict.ContainsKey(index)) {
				
				TurnSlot(_bodyIndexToSlotDict[index], false);
					
				_bodyIndexToSlotDict.Remove(index);					
				
			}
		}
	}
	
		
	/// <summary>
	/// Push the slot on...
	/// </summary>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void PushSlot(bool isOn) {
		
		// Decide to change the slot which one...
		int index;
		
		if (isOn) {		
			
			// Slots fill in order from 0; turning off always frees the highest occupied slot.
			index = ++_currentLowestOccupiedSlotIndex;
			
		}
		else {	
			index = _currentLowestOccupiedSlotIndex;	
			--_currentLowestOccupiedSlotIndex;			
		}
		
		// On failure the counter has already moved, so a later matching push can land out of step.
		if (index >= _slotList.Count || index < 0) {
			Debug.LogError("push slot failed: index out of bound: " + index + " v.s. " + _slotList.Count);
			return;
		}
		
		TurnSlot(_slotList[index], isOn);
		
	}
		
	/// <summary>
	/// Turns the slot on/off depending on the param.
	/// </summary>
	/// <param name="slotObj">Slot object which is started/destroyed, where the body grew</param>
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	private void TurnSlot(GameObject slotObj, bool isOn) {
		
		slotObj.GetComponent<StomachSlot>().isOn = isOn;
		
		// Create a body, the slot is full
		if (isOn) {	
			
			// Remove a slot from empty
			_emptySlotList.Remove(slotObj);
				
			// If all slots are full, set the clock tweening
			if (_emptySlotList.Count == 0) {
				// The countdown only starts on the turn that fills the last slot.
				_clockTimeLeft = BodyController.Instance.GetShortestGrowingTime();
				shortestCDOnClock.text = string.Empty + _clockTimeLeft;
				
				ShowClock();
				
				CancelInvoke("UpdateClock");
				// Cancelling first keeps a single repeating countdown when the last slot is filled
				// again.
				InvokeRepeating("UpdateClock", 1, 1);
			}
				
		}
		else {
		
			// Add the free slot to the empty slot list
			_emptySlotList.Add(slotObj);	

			// Any freed slot hides the clock, but the countdown invoke keeps running until it
			// reaches 0.
			if (_isClockDisplayed) {
				HideClock();
			}
		}
		
		UpdateHudSlot();
	}
	
	/// <summary>
	/// Called when on body creating boost is achieved
	/// </summary>
	/// <param name="bodyObj">Body object.</param>
	public void OnBodyGrowBoost(GameObject bodyObj) {
		
		// To prevent from showing the time to the second (decimal)
		_clockTimeLeft = BodyController.Instance.GetShortestGrowingTime();
		shortestCDOnClock.text = string.Empty + _clockTimeLeft;	
	}
		
	// * Functions related to UI...
	
	/// <summary>
	/// Called when on slot button pressed
	/// </summary>
	/// <param name="slotName">Slot name.</param>
	public void OnSlotPressed(string slotName) {
		
		Debug.Log("OnSlotPressed: " + slotName);
		
		// Make the mount move to the growing body that SetSlotState gave this slot
		foreach (KeyValuePair<int, GameObject> pair in _bodyIndexToSlotDict) {
			if (pair.Value.name == slotName) {
				CameraMover.Instance.ScrollToGrowingBody(BodyController.Instance.GrowingBodyList.IndexOf(BodyController.Instance.GetBodyPosition(pair.Key).gameObject));
			}
		}
	}
	
	public void UpdateClock() {
		
		_clockTimeLeft--;
		
		// Just in case... the clock countdown is invoking anyway
		if (_clockTimeLeft <= 0) {
			CancelInvoke("UpdateClock");
		}
		
		shortestCDOnClock.text = string.Empty + _clockTimeLeft;
		
	}
	
	public void UpdateHudSlot() {
		
		// Shows occupied/total, e.g. 3 of 4 slots full reads "3/4".
		hudSlotLabel.text = string.Empty + (_slotList.Count - _emptySlotList.Count).ToString() + "/" + _slotList.Count;
		
		// If the slot is fully premitted, it shows the number in red
		if (_emptySlotList.Count == 0) {
			hudSlotLabel.color = Color.red;
		}
		else {
			hudSlotLabel.color = hudSlotColor;
		}
	}
		
	public void HideClock() {
		
		_isClockDisplayed = false;
		
		_clockTweener.PlayReverse();
	}
	
	public void ShowClock() {
		
		// Clock is displayed when all soil are occupied
		if (_emptySlotList == null || _emptySlotList.Count != 0) {
			return;
		}
		
		_isClockDisplayed = true;	
		
		_clockTweener.PlayForward();
	}
}
