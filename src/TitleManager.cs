/*
 * Relays CollectionController's collection-number changes to onTitleChange listeners and decides
 * title locking from the current number. Indexes above that number are locked, so with 3 the
 * titles 0 to 3 are open and 4 is locked.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour {
	
	public delegate void OnTitleChange(int newTitleIndex);
	public OnTitleChange			onTitleChange;
	
	private static TitleManager _instance = null;
	public static TitleManager Instance{
		get{
			return _instance;
		}
	}

	void Awake(){
		if( _instance == null ){
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		RegisterDelegates();
	}
	
	void RegisterDelegates(){
		// Removing first keeps a single subscription if this runs again.
		CollectionController.Instance.onCollectionNumberChange -= OnCollectionNumberChanged;
		CollectionController.Instance.onCollectionNumberChange += OnCollectionNumberChanged;
	}
	
	public void OnCollectionNumberChanged(int newNumber){
		if( onTitleChange != null ){
			onTitleChange(newNumber);
		}
	}
	
	public bool isItemLocked(int titleIndex){
		if( titleIndex > CollectionController.Instance.GetCurrentCollectionNumber() ){
			return true;
		}
		else{
			return false;	
		}
	}
}
