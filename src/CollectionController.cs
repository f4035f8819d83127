/*
 * Keeps the player's collected bodies, keyed by body id, and pushes every change to the collection
 * grid and title. Start seeds the default body, registers this transform as the collection menu
 * and refreshes. CheckIsNewCollection adds an unseen body, records it in the saved new-collection
 * list and refreshes again. Refresh sets the title from the collected count, resets and redraws
 * the button grid, then raises onCollectionNumberChange.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionController : MonoBehaviour
{
	
	public delegate void OnCollectionNumberChange(int newCount);
	
	public const string DEFAULT_BODY_ID = @"Body_Common01_Bribelix";
	
	public const string UNBORN_BODY_NAME = "Body_Common02_Bad";
	public const string DEAD_BODY_NAME = "Body_Common03_Dead";
	
	public OnCollectionNumberChange onCollectionNumberChange;
	
	public GameObject dragBG;
	
	private UILabel _titleLabel;
	
	[HideInInspector]
	public GameObject closeButton;
		
	public float buttonDragThreshold = 50;
	
	private static CollectionController _instance = null;
	
	public Dictionary<string, BodyData> BodydataCollection = new Dictionary<string, BodyData>();
	
	public static CollectionController Instance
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
	}
	
	void BuildObjReference(){
		_titleLabel = transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();
		closeButton = transform.FindChild("CloseButton").gameObject;
	}
	
	public int GetCurrentCollectionNumber(){
		if(BodydataCollection == null){
			return 0;
		}
		return BodydataCollection.Count;
	}

	// Use this for initialization
	void Start () {
		// The default body counts as collected even when nothing else has been added.
		if(!BodydataCollection.ContainsKey(DEFAULT_BODY_ID)){
			BodydataCollection[DEFAULT_BODY_ID] = GameDataCenter.Instance.BodyData.GetDataFromBodyID(DEFAULT_BODY_ID);
		}
		
		MenuController.Instance.RegisterMenu(MenuController.EMenuType.COLLECTION, transform);
				
		Refresh();
	}
	
	/// <summary>
	/// Returns true only the first time a body id is seen; a known id returns false and changes
	/// nothing.
	/// </summary>
	public bool CheckIsNewCollection(Body body){
		if(BodydataCollection.ContainsKey(body.bodyData.id)){
			return false;
		}else{
			if(!GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Contains(body.bodyData.id)){
				GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Add(body.bodyData.id);
				NewCollectionHint.Instance.RefreshNumber();
			}
			else{
				Debug.LogWarning("Add to new collection list failed. ID existed!");
			}
			BodydataCollection[body.bodyData.id] = body.bodyData;
			
			Refresh();
			
			return true;
		}
	}
	
	public void Refresh(){
		_titleLabel.text = GameDataCenter.Instance.TitleData.GetTitleStringFromCollectionNumber(GetCurrentCollectionNumber());
		CollectionButtonController.Instance.SetPageNumber();
		CollectionButtonController.Instance.Refresh();
		
		if(onCollectionNumberChange != null){
			onCollectionNumberChange(BodydataCollection.Count);
		}
	}
	
	/// <summary>
	/// Forwards presses so that releasing a press over this panel lets the menu snap to a page.
	/// </summary>
	public void OnPress(bool isPressed){
		MenuController.Instance.OnPress(isPressed);
	}
}
