/*
 * Keeps one new-item hint per shop category on the main page, reachable through a static instance.
 * In Awake it maps each category name to the NewItem/Root transform of the child with that name,
 * then hides every hint. Refresh hides all hints, then shows them for the listed categories.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMainPage : MonoBehaviour {
	private Dictionary<string, Transform> _newHintDict = new Dictionary<string, Transform>();

	//=================================================================
	private static ShopMainPage _instance = null;
	
	public static ShopMainPage Instance{
		get{
			return _instance;
		}
	}

	void Awake () {
		// Only the first instance is stored; later ones do not replace it.
		if(_instance == null){
			_instance = this;
		}
		
		BuildObjReference();
		HideAll();
	}
	
	public void BuildObjReference(){
		// Categories with no child of that name get no dictionary entry and are skipped by the
		// other methods.
		for(int i = 0; i < (int)NewShopData.EShopCategory.None; i++){
			if(transform.FindChild(((NewShopData.EShopCategory)i).ToString()) != null){
				Transform _box = transform.FindChild(((NewShopData.EShopCategory)i).ToString()).FindChild("NewItem");
				_newHintDict[((NewShopData.EShopCategory)i).ToString()] = _box.FindChild("Root");
			}
		}
	}
	
	//=================================================================
	public void SetCategoryNewHint(string category, bool isVisible){
		if(_newHintDict.ContainsKey(category)){
			// The SpriteRenderer is optional; the first child of Root is always toggled.
			if(_newHintDict[category].gameObject.GetComponent<SpriteRenderer>() != null){
				_newHintDict[category].gameObject.GetComponent<SpriteRenderer>().enabled = isVisible;
			}
			_newHintDict[category].GetChild(0).gameObject.SetActive(isVisible);
			
		}
	}
	
	public void HideAll(){
		if(_newHintDict == null){
			return;
		}
		foreach(KeyValuePair<string, Transform> pair in _newHintDict){
			if(pair.Value.gameObject.GetComponent<SpriteRenderer>() != null){
				pair.Value.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			}
			pair.Value.GetChild(0).gameObject.SetActive(false);
		}
	}
	
	public void Refresh(List<string> newItemCategory){
		// Hiding first ensures that categories missing from the list lose their hint.
		HideAll();
		for(int i = 0; i < newItemCategory.Count; i++){
			if(_newHintDict.ContainsKey(newItemCategory[i])){
				SetCategoryNewHint(newItemCategory[i], true);
			}
		}
	}
}
