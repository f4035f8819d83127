/*
 * Flies a pool of coin objects from random points inside the "Pool" child's box collider to the
 * MoneyHud's world position, and shows a rising "+N" label. Pool children are named by number,
 * starting at 1, and `_poolItemStatusDict` maps each number to true while the coin is free and
 * false while it is in flight. PrepareCoinAnimation reactivates the pool, grows it if needed, and
 * starts one tween per free coin. Each tween's completion calls OnSingleCoinAnimationEnd, which
 * parks the coin, frees its slot and notifies `onCoinAnimationEnd`. InitializePool must run before
 * any other method, because the others use the pool root and the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MoneyRewardPanel : MonoBehaviour {

	private const int INITIAL_POOL_COUNT = 10;
	private const float DURATION_BASE = 1f;
	private const float DURATION_VARIATION = 0.5f;
	private const float NUMBER_FLYING_Y_DISTANCE = 200f;

	private const int MAX_COIN_COUNT = 100;

	public GameObject MoneyHud;
	public OnCoinAnimationEnd onCoinAnimationEnd;

	public delegate void OnCoinAnimationEnd(string coinName);
	public UILabel 	flyingNumber;
	private Transform _poolRoot;
	private GameObject _poolItem;
	private Vector2 _minItemLocalPosition;
	private Vector2 _maxItemLocalPosition;

	/// <summary>
	/// Keyed by the number in each pool child's name; a number that was never added makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	private Dictionary<int, bool> _poolItemStatusDict;

	public bool isPlayAnimation = false;

#region MonoBehavior functions	
	void Start () {
		InitializePool();
	}

	/// <summary>
	/// Setting the flag, for example from the Inspector, starts one ten-coin animation on the next
	/// frame; clearing it first makes it run only once.
	/// </summary>
	void Update () {
		if(isPlayAnimation){
			isPlayAnimation = false;
			PrepareCoinAnimation(INITIAL_POOL_COUNT);			
		}
	}
#endregion

#region Pool Function

	public void InitializePool(){

		_poolItemStatusDict = new Dictionary<int, bool>();

		_poolRoot = this.transform.FindChild("Pool");
		// The cast throws if the pool's collider is not a BoxCollider. Only its center and size
		// are read, to bound where coins spawn.
		BoxCollider bc = (BoxCollider)_poolRoot.collider;
		
		// For example, center (0,0) and size (400,200) give a min corner of (-200,-100) and a max
		// corner of (200,100).
		_minItemLocalPosition.x = bc.center.x - bc.size.x / 2;
		_minItemLocalPosition.y = bc.center.y - bc.size.y / 2;

		_maxItemLocalPosition.x = bc.center.x + bc.size.x / 2;
		_maxItemLocalPosition.y = bc.center.y + bc.size.y / 2;

		// Child 0 serves as the clone template and is recorded as free under number 1.
		_poolItem = _poolRoot.GetChild(0).gameObject;
		_poolItemStatusDict[1] = (_poolItem != null);
		
		// Cloning INITIAL_POOL_COUNT - 1 times means that, with the template, a pool that starts
		// with one child ends with ten.
		for (int i = 0; i < INITIAL_POOL_COUNT - 1; i++) {
			InstantiateItem();
		}

		Hide();
	}

	private int InstantiateItem(){

		GameObject obj = Instantiate(_poolItem) as GameObject;
		obj.transform.parent = _poolRoot;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// The clone's name is the child count after parenting, and this number is both its
		// dictionary key and what FindChild looks up later.
		obj.name = string.Empty + _poolRoot.childCount;
		_poolItemStatusDict[_poolRoot.childCount] = true;
		return _poolRoot.childCount;
	}

	public float GetMaxCoinAnimationDuration(){
		// Matches the longest duration PrepareCoinAnimation can pick: DURATION_BASE +
		// DURATION_VARIATION = 1 + 0.5.
		return 1.5f;
	}

	public float PrepareCoinAnimation(int coinCounts){
		_poolRoot.gameObject.SetActive(true);

		// Clamped to 1..MAX_COIN_COUNT, so 0 or a negative value plays one coin and 250 plays 100.
		int counts = coinCounts;
		if(counts <= 0){
			counts = 1;
		}else if(counts > MAX_COIN_COUNT){
			counts = MAX_COIN_COUNT;
		}

		// Sentinel that the first real duration replaces. It is returned unchanged only if no coin
		// gets started.
		float minDuration = 999f;
			
			if(counts > _poolRoot.childCount){
				for (int i = 0; i < counts - _poolRoot.childCount; i++) {
					InstantiateItem();
				}
			}

			List<GameObject> firstCoinsGameObjs = new List<GameObject>();

			// Scans child numbers from 1 upward and keeps free coins until enough are collected.
			for(int i=1; i <= _poolRoot.childCount; i++){
				if(IsItemFree(i)){
					firstCoinsGameObjs.Add(_poolRoot.FindChild(string.Empty + i).gameObject);
				}

				if(firstCoinsGameObjs.Count == counts){
					break;
				}
			}

			if(firstCoinsGameObjs.Count < counts){
				// If too few coins are free, because some are still in flight, new clones are
				// added; they start free.
				for(int i=firstCoinsGameObjs.Count; i < counts; i++){
					int newItemNumber = InstantiateItem();
					if(IsItemFree(newItemNumber)){
						firstCoinsGameObjs.Add(_poolRoot.FindChild(string.Empty + newItemNumber).gameObject);
					}
				}				
			}

			for(int i=0; i < firstCoinsGameObjs.Count; i++){
				// Each coin gets a random duration in 0.5..1.5 seconds, so the coins arrive
				// staggered.
				float duration = DURATION_BASE + Random.Range(-DURATION_VARIATION, DURATION_VARIATION);

				firstCoinsGameObjs[i].transform.localPosition = new Vector3(Random.Range(_minItemLocalPosition.x, _maxItemLocalPosition.x), 
					Random.Range(_minItemLocalPosition.y, _maxItemLocalPosition.y), 
					0
					);

				if( duration < minDuration){
					minDuration = duration;
				}

				firstCoinsGameObjs[i].transform.localScale = Vector3.one;
				// Killing any running tween on this transform first stops a coin that is reused
				// mid-flight from being driven by two tweens at once.
				HOTween.Kill (firstCoinsGameObjs[i].transform);
				// The target is a world position, so coins fly to the HUD wherever it sits. The
				// completion message passes the coin's name, so the callback can find and free the
				// right slot.
				HOTween.To (firstCoinsGameObjs[i].transform, duration, new TweenParms().Prop("position", MoneyHud.transform.position)
					.Ease (EaseType.EaseOutExpo)
					.OnComplete(gameObject, "OnSingleCoinAnimationEnd", firstCoinsGameObjs[i].name)
					);

				// Marks the coin busy until OnSingleCoinAnimationEnd frees it.
				_poolItemStatusDict[int.Parse(firstCoinsGameObjs[i].name)] = false;
			}

		// The shortest duration, which is when the first coin reaches the HUD.
		return minDuration;

	}	

	public void SetFlyNumber(int number){
		if(flyingNumber == null){
			return;
		}
		// The label starts at the bottom edge of the spawn rectangle and rises
		// NUMBER_FLYING_Y_DISTANCE (200) units. Resetting before PlayForward replays the tween
		// from the start on every call. A TweenPosition component is required.
		flyingNumber.gameObject.SetActive(true);

		flyingNumber.text = "+" + number;
		flyingNumber.transform.localPosition = new Vector3(flyingNumber.transform.localPosition.x, 
			_minItemLocalPosition.y,
			0);

		flyingNumber.gameObject.GetComponent<TweenPosition>().from = flyingNumber.transform.localPosition;
		flyingNumber.gameObject.GetComponent<TweenPosition>().to = flyingNumber.transform.localPosition + new Vector3(0, NUMBER_FLYING_Y_DISTANCE, 0);
		flyingNumber.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		flyingNumber.gameObject.GetComponent<TweenPosition>().PlayForward();
	}

#endregion
	
#region callback functions	
	private bool IsItemFree(int i){
		if( ! _poolItemStatusDict[i] ){
			return false;
		}
		return true;
	}

	public void OnSingleCoinAnimationEnd(string objName){
		// Zero scale hides the coin while leaving it active. PrepareCoinAnimation restores scale
		// one when the coin is reused.
		_poolRoot.FindChild(objName).localPosition = Vector3.zero;
		_poolRoot.FindChild(objName).localScale = Vector3.zero;
		_poolItemStatusDict[int.Parse(objName)] = true;
		

		AudioManager.Instance.Play(AudioManager.ESFXType.GemCollect, false);

		if(onCoinAnimationEnd != null){
			onCoinAnimationEnd(objName);
		}
	}
#endregion

	public void ClearCoinAnimations(){

	}
	
	public void Hide(){
		// PrepareCoinAnimation reactivates the root, so hiding between runs is safe.
		_poolRoot.gameObject.SetActive(false);
	}
}
