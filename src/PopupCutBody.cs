/*
 * Shows one body at a time in a dock and moves the previous body into a fade-out dock. It adds the
 * body's price to the result totals and chooses what happens after the dock's UIPlayTween
 * finishes. Growing or rotten bodies swap to shared bad/dead data. Normal bodies fly sideways
 * depending on whether their numeric name is odd or even. Bodies new to the collection get a
 * discover effect and an info page. Every path ends in Finish, which reports back through
 * ResultScreenController.SingleBodyPopupFinished. DelayedCoinAnimation turns the price into coins,
 * at one coin per COIN_TO_EFFECT_RATIO, and shows a score hint.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupCutBody : MonoBehaviour {
	#region variables
	/// <summary>
	/// A price of 500 gives 10 coins. A price of 30 gives 0, which PrepareCoinAnimation raises to
	/// 1.
	/// </summary>
	public static float COIN_TO_EFFECT_RATIO 		= 50.0f;
	private static float BAD_BODY_ANIMATION_DURATION = 2f;
	private static float POP_UP_MONEY_DELAY 		= 0.1f;

	private string SCORE_HINT_PREFAB_PATH 			= "GUI/ScoreHintLabel";
	
	private Transform 	_bodyDock;
	private Transform 	_fadeOutBodyDock;
	private GameObject 	_discoverSFXRoot;

	private NewBodyPage _newBodyPage;

	public 	TweenPosition normalBodyPositionTween;
	public 	bool 	_isReversed;
	
	private Body 	_currentBody;
	private int 	_currentPriceToBePlayed;
	
	/// <summary>
	/// Seconds until Finish is invoked after the dock tween. Zero means no discover animation and
	/// an immediate finish.
	/// </summary>
	private float 	_discoverAnimTime;

	#endregion

	#region MonoBehaviour functions

	private void Awake () {
		BuildObjReference();	
	}

	private void Start(){
		_newBodyPage = NewBodyPage.Instance;
	}

	private void BuildObjReference(){
		_bodyDock 			= transform.FindChild("BodyDock");	
		_fadeOutBodyDock 	= transform.FindChild("FadeOutBodyDock");
		_discoverSFXRoot 	= transform.FindChild("SfxDiscover").gameObject;
	}
	#endregion

	#region Body popup
	public void PlayBodyPopup(GameObject bodyObj){
		int tweenGroup = 0;
		
		//Play Body Fadeout
		PlayBodyFadeOut();
		
		// Counts every popped body, whatever its kind.
		ResultScreenController.Instance.totalResult.length++;
		
		//Only one body at a time is allowed, so no need to have a list
		bodyObj.SetActive(true);
		_currentBody = bodyObj.GetComponent<Body>();

		// Resets the dock tween's finish callback to the discover path, undoing the new-collection
		// callback a previous popup may have left. The new-collection case swaps it back below.
		EventDelegate.Remove(_bodyDock.gameObject.GetComponent<UIPlayTween>().onFinished, new EventDelegate.Callback(PlayNewBodyPostEffect) );
		EventDelegate.Add(_bodyDock.gameObject.GetComponent<UIPlayTween>().onFinished, new EventDelegate.Callback(PlayDiscoverEffect));
		
		//Only if the body is Growing or Rotten, show BlowUp Animation
		bool newCollection = false;
		AudioManager.Instance.Play(AudioManager.ESFXType.BribelixJumpFromPot, false);
		
		// Rotten is checked first, so a body flagged both rotten and growing is treated as rotten.
		if( _currentBody.IsGrowing || _currentBody.IsRotten ){
			if( _currentBody.IsRotten){
				// The animator and body data are replaced before the collection check, so the
				// check sees the shared bad/dead entry rather than the body's own.
				_currentBody.bodyAnimatorController.Set("Body_Common03_Dead");
				_currentBody.bodyData = GameDataCenter.Instance.BodyData.GetDataFromBodyID("Body_Common03_Dead");
				newCollection = CollectionController.Instance.CheckIsNewCollection(_currentBody);				
			}else{
				_currentBody.bodyAnimatorController.Set("Body_Common02_Bad");
				_currentBody.bodyData = GameDataCenter.Instance.BodyData.GetDataFromBodyID("Body_Common02_Bad");
				newCollection = CollectionController.Instance.CheckIsNewCollection(_currentBody);				
			}
			
			// A known bad body is frozen and credited with the fixed immature or rotten price, and
			// it waits BAD_BODY_ANIMATION_DURATION (2 s) before Finish.
			if( ! newCollection ){
				_currentBody.bodyAnimatorController.SetDrawingOrder(100);
				_currentBody.Freeze();
				_currentBody.bodyAnimatorController.tailDock.GetComponent<SpriteRenderer>().enabled = true;
				
				//set anim time and money
				if(_currentBody.IsGrowing){
					ResultScreenController.Instance.totalResult.money += GameDataCenter.Instance.BribelixData.bribelixData.ImmatureBodyPrice;
				}
				else if(_currentBody.IsRotten){
					ResultScreenController.Instance.totalResult.money += GameDataCenter.Instance.BribelixData.bribelixData.RottenBodyPrice;
				}
				
				//Set Timer for Animation
				_discoverAnimTime = BAD_BODY_ANIMATION_DURATION;
				_currentBody.bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.discover_bad);
				_isReversed = false;
			}
		}
		else{
			newCollection = CollectionController.Instance.CheckIsNewCollection(_currentBody);
		}
		
		if( newCollection ){
			EventDelegate.Remove(_bodyDock.gameObject.GetComponent<UIPlayTween>().onFinished, new EventDelegate.Callback(PlayDiscoverEffect) );
			EventDelegate.Add(_bodyDock.gameObject.GetComponent<UIPlayTween>().onFinished, new EventDelegate.Callback(PlayNewBodyPostEffect));
		}
		
		bodyObj.GetComponent<Body>().bodyAnimatorController.SetDrawingOrder(50);
		
		//Get cash value from body. Growing and Rotten will use different value from BodyData
		if( ! _currentBody.IsGrowing && ! _currentBody.IsRotten ){
			ResultScreenController.Instance.totalResult.money += _currentBody.bodyData.sellingPrice;
			_discoverAnimTime = 0;
			_currentBody.bodyAnimatorController.tailDock.GetComponent<SpriteRenderer>().enabled = true;
			_currentBody.bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
			_currentBody.bodyAnimatorController._animator.speed = 1000;
			// The name must parse as an int. An even name such as "4" keeps normal facing, lands
			// 100 units right of the tween's start and tilts -25°. An odd name such as "7" is
			// mirrored, lands 100 units left and tilts +25°.
			if( int.Parse(bodyObj.name) % 2 == 0 ){
				_currentBody.bodyAnimatorController.transform.localScale = Vector3.one;
				normalBodyPositionTween.to = new Vector3(normalBodyPositionTween.from.x + 100, normalBodyPositionTween.to.y, normalBodyPositionTween.to.z);
				normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to = new Vector3(normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to.x, normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to.y, -25f);
			}else{
				_currentBody.bodyAnimatorController.transform.localScale = new Vector3(-1f,1f,1f);
				normalBodyPositionTween.to = new Vector3(normalBodyPositionTween.from.x - 100, normalBodyPositionTween.to.y, normalBodyPositionTween.to.z);
				normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to = new Vector3(normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to.x, normalBodyPositionTween.gameObject.GetComponent<TweenRotation>().to.y, 25f);
			}
		}
		
		// Reparenting and resetting the local transform centers the body in the dock, whatever its
		// previous parent.
		bodyObj.transform.parent 		= _bodyDock;
		bodyObj.transform.localPosition = Vector3.zero;
		bodyObj.transform.localScale 	= Vector3.one;
		bodyObj.transform.localEulerAngles	= Vector3.zero;
		_currentBody.bodyAnimatorController.tailDock.gameObject.SetActive(true);
		_currentBody.bodyAnimatorController.headDock.gameObject.SetActive(true);
		
		_bodyDock.gameObject.GetComponent<UIPlayTween>().tweenGroup = tweenGroup;
		// When this tween finishes, it fires whichever callback was left on onFinished above.
		_bodyDock.gameObject.GetComponent<UIPlayTween>().Play(true);
	}
	
	public void DelayedCoinAnimation(){
		// Uses the instance held by the result screen's pot, not a reference stored here.
		ResultScreenController.Instance._pot._rewardPanel.PrepareCoinAnimation((int)(_currentPriceToBePlayed / COIN_TO_EFFECT_RATIO));
		
		//set score hint
		GameObject labelObj = Instantiate(Resources.Load(SCORE_HINT_PREFAB_PATH)) as GameObject;
		labelObj.transform.parent = this.transform;
		labelObj.transform.localPosition = Vector3.zero;
		labelObj.transform.localScale = Vector3.one;
		bool isImmaturePrice = false;
		// Growing and Rotten prices are shown as immature prices.
		if(_currentBody.IsGrowing || _currentBody.IsRotten){
			isImmaturePrice = true;
		}
		labelObj.GetComponent<CutScoreHint>().SetNumber(_currentPriceToBePlayed, null, 1, isImmaturePrice, false);
	}
	#endregion
	
	#region Body Animations
	
	public void PlayBodyFadeOut(){
		//set fadeoutbodydock position
		_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().from = normalBodyPositionTween.to;
		if( _bodyDock.transform.childCount != 0 ){
			// Only one body is kept fading out; any older one is destroyed at once.
			if(_fadeOutBodyDock.transform.childCount != 0 ){
				Object.DestroyImmediate(_fadeOutBodyDock.transform.GetChild(0).gameObject);
			}
			
			_bodyDock.transform.GetChild(0).parent 					= _fadeOutBodyDock;
			
			_fadeOutBodyDock.transform.GetChild(0).localPosition	= Vector3.zero;
			// Drawing order 200 keeps the departing body above the new one, which is set to 50.
			_fadeOutBodyDock.transform.GetChild(0).gameObject.GetComponent<Body>().bodyAnimatorController.SetDrawingOrder(200);
			// Uses the same parity rule as PlayBodyPopup, so the body keeps moving 100 units
			// further in the direction it landed.
			if( int.Parse(_fadeOutBodyDock.transform.GetChild(0).gameObject.name) % 2 == 0 ){
				_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to = new Vector3(_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().from.x + 100, _fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to.y, _fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to.z);
			}else{
				_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to = new Vector3(_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().from.x - 100, _fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to.y, _fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().to.z);
			}
			
		}
		// The fade-out tween restarts even when there was no body to move.
		_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		_fadeOutBodyDock.gameObject.GetComponent<TweenPosition>().PlayForward();
	}
	
	
	public void PlayDiscoverEffect(){
		_currentBody.bodyAnimatorController.tailDock.gameObject.SetActive(true);
		
		if( Mathf.Approximately(_discoverAnimTime,0) ){
		}else{
			_currentBody.bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.discover);
		}
		
		// Invoke with a delay of 0 still schedules Finish, so normal bodies finish as soon as
		// possible.
		if( _discoverAnimTime >= 0 ){
			Invoke ("Finish", _discoverAnimTime);
		}
	}
	
	public void PlayNewBodyPreEffect(){
		ResultScreenController.Instance._pot.PotShakeRepeat( 2f );
	}
	
	/// <summary>
	/// Reuses PlayDiscoverEffect for its animation but cancels the Finish it scheduled. The popup
	/// instead waits 3 s, then shows the info page, whose close button calls Finish.
	/// </summary>
	public void PlayNewBodyPostEffect(){
		_discoverSFXRoot.SetActive(true);
		
		PlayDiscoverEffect();

		CancelInvoke("Finish");
		Invoke("HideNewbodyEffect", 3.0f);
	}

	public void HideNewbodyEffect(){
		_discoverSFXRoot.SetActive(false);
		
		_newBodyPage.ShowInfo(_currentBody.bodyData);
		// Clearing first keeps only one Finish handler on the close button.
		_newBodyPage.closeButton.onClick.Clear();
		_newBodyPage.closeButton.onClick.Add(new EventDelegate(this, "Finish"));
	}

	public void Finish(){
		// While the info page is visible, completion waits until the page has finished hiding.
		// Removing the handler before adding it prevents a duplicate subscription.
		if(_newBodyPage.isVisible){
			_newBodyPage.onPageHidden -= Finish_AfterNewbodyPageHidden;
			_newBodyPage.onPageHidden += Finish_AfterNewbodyPageHidden;
			_newBodyPage.Hide();

			_currentBody.gameObject.SetActive(false);
		}else{
			//apply hide when not a new item
			if( _currentBody.IsRotten || _currentBody.IsGrowing){
				_currentBody.gameObject.SetActive(false);
			}

			ResultScreenController.Instance.SingleBodyPopupFinished();
		}		
	}

	public void Finish_AfterNewbodyPageHidden(){
		// Unsubscribes itself, so the handler runs once per hide.
		_newBodyPage.onPageHidden -= Finish_AfterNewbodyPageHidden;
		ResultScreenController.Instance.ResetCamera();
		ResultScreenController.Instance.SingleBodyPopupFinished();
	}
	
	/// <summary>
	/// DestroyImmediate removes the bodies in the same frame, so the child counts in both docks
	/// drop to zero before any later PlayBodyPopup.
	/// </summary>
	public void Clear(){
		if(_fadeOutBodyDock.transform.childCount != 0 ){
			Object.DestroyImmediate(_fadeOutBodyDock.transform.GetChild(0).gameObject);
		}
		if(_bodyDock.transform.childCount != 0 ){
			Object.DestroyImmediate(_bodyDock.transform.GetChild(0).gameObject);
		}
	}
	#endregion
}
