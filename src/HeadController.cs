/*
 * Drives the head of the growing creature: it tweens the face, head middle, mouth and lower lip to
 * a mouth-open ratio, decides when the mouth may open or food may be eaten, and counts food eaten
 * per feed ID. Start finds the child transforms, subscribes to shop and body events, seeds the
 * eaten counts and measures the sprites, and the mouth tweens depend on those measurements.
 * Several state flags (resting cooldown, stomach full, cap reached, eat gauge full, bomb and tail
 * effects) are shared by the gating checks and the animator. A growing sequence runs as a chain:
 * PlayGrowingEffects, FixedUpdate polling the animator, GrowingEffectEnd, PlayBodyPopEffect, then
 * OnStretchAnimEnd or ContinueBodyGrowingEffect, then EndEffect, which loops back for each further
 * body or calls FinishGrowingEffect. A separate bomb path runs PlayBombEffects, BombShake and
 * OnBombEffectEnds.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;


public class HeadController : MonoBehaviour
{
	#region Enum
	/// <summary>
	/// Each value's ToString() is passed to the Animator as a bool parameter name, so renaming a
	/// member also renames the parameter it sets.
	/// </summary>
	public enum EAnimatorParam
	{
		full,
		eat,
		swallow,
		growing,
		growingNormal,
		cap,
		normal,
		explosion,
		MAX
	};

	/// <summary>
	/// ChangeMouthOpenRatio sets UP or DOWN from the direction of travel, and OnChangeComplete
	/// resets it to NONE when the face tween finishes.
	/// </summary>
	public enum EMoveState
	{
		UP,
		DOWN,
		NONE
	};
	#endregion


	#region Delegates
	/// <summary>
	/// Invoked by Eat after the eaten count and FeedController have been updated.
	/// </summary>
	public delegate void OnFoodEaten(GameObject food);
	public OnFoodEaten onFoodEaten;

	/// <summary>
	/// Invoked by OnBombEffectEnds once the explosion duration has elapsed.
	/// </summary>
	public delegate void OnBombEffectEnd();
	public OnBombEffectEnd onBombEffectEnd;
	#endregion


	//==========================================
	#region Public Properties

	public HeadController.EMoveState moveState = HeadController.EMoveState.NONE;

	/// <summary>
	/// Checked only by CanOpenMouth; CanEatFeed does not consult it.
	/// </summary>
	public bool tutorialLockInput;

	#region Const Values
	/// <summary>
	/// Seconds of opening per whole unit of ratio, later divided by the head speed factor, so
	/// opening from 0 to 0.5 at factor 1 takes 0.5 s.
	/// </summary>
	public float HEAD_UP_DURATION = 1.0f;
	/// <summary>
	/// Seconds of closing per whole unit of ratio, also divided by the head speed factor.
	/// </summary>
	public float HEAD_DOWN_DURATION = 2.0f;
	/// <summary>
	/// Any requested ratio is clamped to this, so OpenMouth's request for 1 opens to 0.8 with the
	/// default value.
	/// </summary>
	public float MAX_MOUTH_RATIO = 0.8f;
	#endregion

	/// <summary>
	/// Keyed by feed ID; Eat increments an entry and MinusGrowUpCount subtracts GrowUpCount from
	/// it.
	/// </summary>
	public Dictionary<string,int> FeedEatenCountDict = new Dictionary<string, int>();

	#region AutoDetected
	/// <summary>
	/// Filled by GetInitialValues from sprite bounds and rest positions; every mouth tween target
	/// is computed from these values.
	/// </summary>
	public BribelixTransformInfo autoDetectedTransformInfo = new BribelixTransformInfo();
	#endregion


	#endregion

	#region Private Properties

	/// <summary>
	/// Set by the first Awake only, so a later instance never replaces it.
	/// </summary>
	private static HeadController _instance = null;
	public static HeadController Instance { get {
			return _instance;
		} }

	#region Child Object References
	private Transform _bribelixHeadFace;

	private Transform _bribelixHeadUpperMouth;
	private Transform _bribelixHeadMidMouth;
	private Transform _bribelixHeadLowerMouth;

	private Transform _bribelixHeadMiddle;

	private Transform _bombEffectOnBody;

	private Transform _bribelixHeadMouthCollisionArea;
	private Transform _bribelixHeadMouth;
	private Transform _bribelixHeadLipsDown;
	#endregion

	#region State Flag
	/// <summary>
	/// Ratio at which the mouth stops growing in scale and the lower lip and mouth start moving
	/// down instead; below it only the mouth's Y scale changes, above it only positions change.
	/// </summary>
	public float MOUTH_MID_SIZE_RATIO = 0.5f;

	private float _lastMouthRatio;
	#endregion

	#region Timer
	private float _lastChangeMouthRatioTime;
	#endregion

	#endregion

	//==========================================
	#region Properties

	#region State Flag
	private bool _isInRestingCD = false;

	private bool _isStomachFull = false;
	/// <summary>
	/// Setting true closes the mouth through WaitingStomach; setting false calls
	/// StopWaitingStomach, whose body is empty.
	/// </summary>
	public bool IsStomachFull { get {
			return _isStomachFull;
		}
		set { 
			// Assigning the current value does nothing, so the close is not repeated.
			if (value == _isStomachFull) {
				return;
			}
			if (value) {
				WaitingStomach();
			} else {
				StopWaitingStomach();
			}
			// The field is written after the side effect, so WaitingStomach still sees the
			// previous value.
			_isStomachFull = value;
		} 
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="HeadController"/> is in resting cd.
	/// </summary>
	/// <value><c>true</c> if is in resting cd; otherwise, <c>false</c>.</value>
	public bool IsInRestingCD { get {
			return _isInRestingCD;
		}
		set {
			_isInRestingCD = value;
		} }

	/// <summary>
	/// Is bribelix's length meets the length cap (limitation).
	/// </summary>
	private bool _isCapReached = false;
	/// <summary>
	/// Setting the value always pushes the CAP hint state, even when the value is unchanged.
	/// </summary>
	public bool IsCapReached { get {
			return _isCapReached;
		}
		set { 
			_isCapReached = value;
			HeadHint.Instance.EnableHint(HeadHint.EHintType.CAP, value);
		} 
	}


	private bool _isEatGaugeFull = false;
	/// <summary>
	/// The field is always stored, but the animator is left alone while tail effects run;
	/// FinishGrowingEffect reassigns the field to apply the deferred animator state.
	/// </summary>
	public bool IsEatGaugeFull { get {
			return _isEatGaugeFull;
		}
		set {
			_isEatGaugeFull = value;
			if(_isPlayingTailEffects){
				return;
			}
			if(value){
				// Full sets both eat and full; clearing sets full false and normal true, and
				// leaves eat untouched.
				_animator.SetBool(EAnimatorParam.eat.ToString(), true);
				_animator.SetBool(EAnimatorParam.full.ToString(), true);
			} else {
				_animator.SetBool(EAnimatorParam.full.ToString(), false);
				_animator.SetBool(EAnimatorParam.normal.ToString(), true);
			}
		} }

	/// <summary>
	/// Set by PlayBombEffects and cleared by OnBombEffectEnds; while true, CanEatFeed rejects food.
	/// </summary>
	private bool _isPlayingBombEffect = false;
	#endregion

	/// <summary>
	/// Set last in Start, so CanOpenMouth refuses until references and measurements exist.
	/// </summary>
	private bool _isInitialized = false;

	private Animator _animator;
	#endregion

	#region Getter
		/// <summary>
		/// Gets the head's mouth position
		/// </summary>
		/// <value>The mouth position.</value>
	public Vector3 MouthPosition { get {
			// Returns the origin before BuildObjReference has found the collision area.
			if(_bribelixHeadMouthCollisionArea == null){
				return Vector3.zero;
			}
			return _bribelixHeadMouthCollisionArea.transform.position;
		} }
	#endregion

	#region Event handler
	/// <summary>
	/// Handles the on item bought event
	/// </summary>
	/// <param name="name">Name.</param>
	public void OnItemBought(ShopItemData itemData, ShopController.EBuyResult result)
	{
		Debug.Log("On item bought: " + itemData.ID + "; " + result);

		// This relies on every failed purchase result being FAILED_UNKNOWN or ordered after
		// it in EBuyResult.
		if (result >= ShopController.EBuyResult.FAILED_UNKNOWN) {
			// Failed purchases leave every flag untouched.
			return;
		}

		// Buying SLOT_UP or MATURE_NOW frees a full stomach, and LENGTH_UP lifts the length cap;
		// other item types change nothing here.
		switch(itemData.itemType) {
		case ShopItemData.EItemType.SLOT_UP:
			case ShopItemData.EItemType.MATURE_NOW:
			if(IsStomachFull){
				IsStomachFull = false;
			}
			break;
		case ShopItemData.EItemType.LENGTH_UP:
			if(IsCapReached){
				IsCapReached = false;
			}
			break;
		}
	}
	/// <summary>
	/// Raises the body tailed event.
	/// </summary>
	/// <param name="bodyObj">Body object.</param>
	public void OnBodyTailed(GameObject bodyObj){
		// Marks the cap once the body length reaches or passes the stored maximum; the body cut
		// and LENGTH_UP paths clear it again.
		if(BodyController.Instance.bodyLength >= GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxBodyLength){
			IsCapReached = true;
		}
	}

	/// <summary>
	/// Raises the body mature event.
	/// </summary>
	/// <param name="bodyObj">Body object.</param>
	public void OnBodyMature (GameObject bodyObj)
	{
		// A body finishing its growth frees the stomach so the mouth can open again.
		if(IsStomachFull){
			IsStomachFull = false;
		}
	}

	/// <summary>
	/// Raises the body cut event.
	/// </summary>
	/// <param name="bodyObj">Body object.</param>
	public void OnBodyCut (GameObject bodyObj)
	{
		// Cutting the body frees both the stomach and the length cap.
		if(IsStomachFull){
			IsStomachFull = false;
		}
		if(IsCapReached){
			IsCapReached = false;
		}
	}
	#endregion

	#region Unity methods

	void Awake()
	{
		// Any later HeadController keeps running but stays unreachable through Instance.
		if(_instance == null){
			_instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		// References must exist before GetInitialValues measures them, and RegisterDelegate needs
		// the ShopController and BodyController singletons to be set.
		BuildObjReference();
		RegisterDelegate();

		ResetFeedGroupEatenCount();
		GetInitialValues();

		_isInitialized = true;
	}
	#endregion


	#region Init
	void BuildObjReference() {
		// Walks RootScale/RootAnimator/RootPosition/RootScale; the variable holds the innermost
		// RootScale, and FindChild returns null for a missing name, so a renamed child makes the
		// next call throw.
		Transform RootScale = transform.FindChild("RootScale").FindChild("RootAnimator").FindChild("RootPosition").FindChild("RootScale");
		_bribelixHeadFace = RootScale.FindChild("BribelixHeadFace");
		_bribelixHeadMouth = RootScale.FindChild("BribelixHeadMouth");
		_bribelixHeadMouthCollisionArea = _bribelixHeadMouth.FindChild("BribelixHeadMouth_Main");
		_bribelixHeadLipsDown = RootScale.FindChild("AnchorLips_Down");
		_bribelixHeadMiddle = RootScale.transform.FindChild("BribelixHeadMiddle");

		// The Animator sits on RootAnimator, one level above the transforms used for the mouth.
		_animator = transform.FindChild("RootScale").FindChild("RootAnimator").gameObject.GetComponent<Animator>();
		_bombEffectOnBody = transform.FindChild("Sfx_BombEffect");
	}

	void RegisterDelegate()
	{
		// Removing before adding keeps each handler subscribed once even if this runs again.
		ShopController.Instance.onItemBought -= OnItemBought;
		ShopController.Instance.onItemBought += OnItemBought;

		BodyController.Instance.onBodyGrownUp -= OnBodyMature;
		BodyController.Instance.onBodyGrownUp += OnBodyMature;

		BodyController.Instance.onBodyCut -= OnBodyCut;
		BodyController.Instance.onBodyCut += OnBodyCut;

		BodyController.Instance.onBodyTailed -= OnBodyTailed;
		BodyController.Instance.onBodyTailed += OnBodyTailed;
	}

	void GetInitialValues()
	{
		// MouthHeight is the collision sprite's height in world units; it converts a ratio into a
		// distance for the face, lips and mouth.
		autoDetectedTransformInfo.MouthHeight = _bribelixHeadMouthCollisionArea.gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y; 
		autoDetectedTransformInfo.MinFaceY = _bribelixHeadFace.transform.localPosition.y;
		autoDetectedTransformInfo.MinLowerLipsY = _bribelixHeadLipsDown.transform.localPosition.y;
		autoDetectedTransformInfo.MinMouthY = _bribelixHeadMouth.transform.localPosition.y;

		// The head middle must grow by MouthHeight at full ratio, so its maximum Y scale is 1 plus
		// MouthHeight over its image height; with a mouth height of 0.5 and a middle image height
		// of 1 the maximum is 1.5.
		float headMiddleHeight = _bribelixHeadMiddle.transform.FindChild("BribelixHeadMiddle_Img").gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		autoDetectedTransformInfo.MinHeadMiddleScaleY = _bribelixHeadMiddle.transform.localScale.y;
		autoDetectedTransformInfo.MaxHeadMiddleScaleY = autoDetectedTransformInfo.MouthHeight / headMiddleHeight + 1;

		// Hashes are compared against the animator's current state in FixedUpdate to detect when
		// the growing animation starts and ends.
		growingStateHash = Animator.StringToHash(GROWING_ANIMATOR_STATE_NAME);
		longGrowingStateHash = Animator.StringToHash(GROWING_LONG_ANIMATOR_STATE_NAME);
		Debug.Log("longGrowingStateHash: " + longGrowingStateHash);
	}
	#endregion

	/// <summary>
	/// Re-Calculate the FeedEatenCountDict
	/// </summary>
	public void ResetFeedGroupEatenCount()
	{
		// Only IDs missing from the dictionary are added, at 0, so existing counts survive a
		// reset; a missing pack or ID list leaves the dictionary as it is.
		FeedPackData pack = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFeedPackID);
		if(pack == null || pack.feedDataIDList == null){
			return;
		}
		for (int i = 0; i < pack.feedDataIDList.Count; i++) {
			if(!FeedEatenCountDict.ContainsKey(pack.feedDataIDList[i])){
				FeedEatenCountDict.Add(pack.feedDataIDList[i], 0);
			}
		}

	}

	#region Bribelix Controll
	/// <summary>
	/// Changes the mouth open ratio.
	/// _targetRatio: 0 - 1
	/// </summary>
	/// <param name="_targetRatio">Target ratio.</param>
	public bool ChangeMouthOpenRatio(float targetRatio)
	{
		// Animates instead of snapping.
		return ChangeMouthOpenRatio(targetRatio, false);
	}

	/// <summary>
	/// Reads the live face offset, so a call during a tween gives an in-between value; a face at
	/// MinFaceY + 0.4 * MouthHeight gives 0.4.
	/// </summary>
	public float GetCurrentRatio()
	{
		return (_bribelixHeadFace.transform.localPosition.y - autoDetectedTransformInfo.MinFaceY) / autoDetectedTransformInfo.MouthHeight;
	}

	/// <summary>
	/// Kills any running mouth tweens and starts new ones from the current pose, sized so every
	/// part arrives together. It returns false only for a ratio outside 0 to 1, and true otherwise,
	/// including when no movement is needed.
	/// </summary>
	[ExecuteInEditMode]
	public bool ChangeMouthOpenRatio(float _targetRatio, bool isChangeImmediately)
	{
		// Out-of-range requests are rejected before anything changes, while values inside the
		// range above MAX_MOUTH_RATIO are clamped instead.
		if(_targetRatio > 1 || _targetRatio < 0){
			return false;
		}

		float targetRatio = Mathf.Clamp(_targetRatio, 0, MAX_MOUTH_RATIO);

		//Stop all previous tween
		HOTween.Kill(_bribelixHeadFace);
		// Killing first leaves each part where the old tween stopped, so the new tweens continue
		// from there.
		HOTween.Kill(_bribelixHeadLipsDown);
		HOTween.Kill(_bribelixHeadMouth);
		HOTween.Kill(_bribelixHeadMiddle);

		// The ratio comes from the face position, so the new tweens start from wherever an
		// interrupted tween left the face.
		float currentRatio = GetCurrentRatio();
		float durationPerRatio = 0;
		
		if(currentRatio >= targetRatio){
			//Close
			durationPerRatio = HEAD_DOWN_DURATION;
		} else {
			//Open
			durationPerRatio = HEAD_UP_DURATION;
		}
		// A speed factor of 2 halves every duration; a factor of 0 would make the durations
		// infinite.
		durationPerRatio /= GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentHeadSpeedFactor;

		float diffRatio = Mathf.Abs(currentRatio - targetRatio);
		// Nothing is tweened and _lastMouthRatio is not updated when the face is already at the
		// target.
		if(Mathf.Approximately(diffRatio, 0)){
			//No need to change
			moveState = EMoveState.NONE;
			return true;
		}

		if(currentRatio > targetRatio){
			moveState = EMoveState.DOWN;
		} else {
			moveState = EMoveState.UP;
		}

		// Reused by every tween below and only written when animating, so with isChangeImmediately
		// both stay 0 and every part jumps at once.
		float tweenDuration, tweenDelay;
		tweenDuration = tweenDelay = 0;


		#region Face
		//Change face
		if(!isChangeImmediately){
			// When isChangeImmediately is set, tweenDuration stays 0 and every tween finishes at
			// once.
			tweenDuration = durationPerRatio * diffRatio;
		}
		// Only the face tween reports completion, and it lasts the full move, so moveState returns
		// to NONE only after the whole move has finished.
		HOTween.To(_bribelixHeadFace, 
		           tweenDuration, 
		           new TweenParms()
		           .Prop("localPosition", new Vector3(
			_bribelixHeadFace.transform.localPosition.x,
			autoDetectedTransformInfo.MinFaceY + autoDetectedTransformInfo.MouthHeight * targetRatio,
			_bribelixHeadFace.transform.localPosition.z)
		      )
		           .Ease(EaseType.Linear)
		           .OnComplete(OnChangeComplete)
		           );
		#endregion

		#region Change Middle
		if(!isChangeImmediately){
			tweenDuration = durationPerRatio * diffRatio;
		}

		// Scale goes linearly from MinHeadMiddleScaleY to MaxHeadMiddleScaleY; with a minimum of 1
		// and a maximum of 1.5, a ratio of 0.4 gives 1.2.
		HOTween.To(_bribelixHeadMiddle, 
		           tweenDuration, 
		           new TweenParms()
		           .Prop("localScale", 
		      new Vector3(_bribelixHeadMiddle.transform.localScale.x,
		            autoDetectedTransformInfo.MinHeadMiddleScaleY + (autoDetectedTransformInfo.MaxHeadMiddleScaleY - autoDetectedTransformInfo.MinHeadMiddleScaleY) * targetRatio,
		            _bribelixHeadMiddle.transform.localScale.z))
		           .Ease(EaseType.Linear)
		           );
		#endregion
		// Four cases by which side of MOUTH_MID_SIZE_RATIO the current and target ratios fall on;
		// a crossing move is split into a scale phase and a position phase whose durations add up
		// to the face tween.
		if(currentRatio < MOUTH_MID_SIZE_RATIO){
			if(targetRatio < MOUTH_MID_SIZE_RATIO){
                #region Change mouth
                if(!isChangeImmediately) {
                    tweenDuration = durationPerRatio * diffRatio;
                }
                // Below the midpoint the mouth's Y scale equals the ratio itself.
                HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localScale", 
				      new Vector3(_bribelixHeadMouth.localScale.x,
				            targetRatio,
				            _bribelixHeadMouth.localScale.z))
				           .Ease(EaseType.Linear)
				           );
				#endregion
			} else {
				#region Change lower lip
				if(!isChangeImmediately){
					// Opening across the midpoint: from 0.2 to 0.8 with 1 s per ratio, the mouth
					// scales to 0.5 in 0.3 s, then the lip and mouth move down 0.3 * MouthHeight
					// in 0.3 s after a 0.3 s delay, which matches the face's 0.6 s.
					tweenDuration = durationPerRatio * (targetRatio - MOUTH_MID_SIZE_RATIO);
					tweenDelay = durationPerRatio * (MOUTH_MID_SIZE_RATIO - currentRatio);
				}

				HOTween.To(_bribelixHeadLipsDown, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition", 
				      new Vector3(_bribelixHeadLipsDown.transform.localPosition.x,
				            autoDetectedTransformInfo.MinLowerLipsY + autoDetectedTransformInfo.MouthHeight * (targetRatio - MOUTH_MID_SIZE_RATIO),
				            _bribelixHeadLipsDown.transform.localPosition.z))
				           .Delay(tweenDelay)
				           .Ease(EaseType.Linear));
				#endregion
				#region Change mouth
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * (MOUTH_MID_SIZE_RATIO - currentRatio);
				}
				// The scale stops at the midpoint; the rest of the opening is done by moving the
				// mouth.
				HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localScale", 
				      new Vector3(_bribelixHeadMouth.localScale.x,
				            MOUTH_MID_SIZE_RATIO,
				            _bribelixHeadMouth.localScale.z))
				           .Ease(EaseType.Linear)
				           );
				#endregion
				#region Change mouth position
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * (targetRatio - MOUTH_MID_SIZE_RATIO);
					tweenDelay = durationPerRatio * (MOUTH_MID_SIZE_RATIO - currentRatio);
				} 

				// Shares the lower lip's delay and duration so both move together after the scale
				// phase.
				HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition",
				      new Vector3(_bribelixHeadMouth.localPosition.x,
				            autoDetectedTransformInfo.MinMouthY + autoDetectedTransformInfo.MouthHeight * (targetRatio - MOUTH_MID_SIZE_RATIO),
				            _bribelixHeadMouth.localPosition.z))
				           .Delay(tweenDelay)
				           .Ease(EaseType.Linear)
				           );
				#endregion
			}
		} else {
			if(targetRatio < MOUTH_MID_SIZE_RATIO){
				#region Change lower lips
				if(!isChangeImmediately){
					// Closing across the midpoint runs in reverse: the lip and mouth first return
					// to their rest positions, then the scale shrinks after a delay equal to that
					// phase.
					tweenDuration = durationPerRatio * (currentRatio - MOUTH_MID_SIZE_RATIO);
				}
				HOTween.To(_bribelixHeadLipsDown, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition", 
				      new Vector3(_bribelixHeadLipsDown.transform.localPosition.x,
				            autoDetectedTransformInfo.MinLowerLipsY,
				            _bribelixHeadLipsDown.transform.localPosition.z))
				           .Ease(EaseType.Linear)
				           );
				#endregion
				#region Change mouth position
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * (currentRatio - MOUTH_MID_SIZE_RATIO);
				}
				HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition",
				      new Vector3(_bribelixHeadMouth.localPosition.x,
				            autoDetectedTransformInfo.MinMouthY,
				            _bribelixHeadMouth.localPosition.z))
				           
				           .Ease(EaseType.Linear)
				           );
				#endregion
				#region Change mouth
				// From 0.8 to 0.2 at 2 s per ratio: positions return in 0.6 s, then the scale
				// shrinks to 0.2 over 0.6 s after a 0.6 s delay, 1.2 s in total like the face.
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * (MOUTH_MID_SIZE_RATIO - targetRatio);
					tweenDelay = durationPerRatio * (currentRatio - MOUTH_MID_SIZE_RATIO);
				} 
				HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localScale", 
				      new Vector3(_bribelixHeadMouth.localScale.x,
				            targetRatio,
				            _bribelixHeadMouth.localScale.z))
				           .Delay(tweenDelay)
				           .Ease(EaseType.Linear)
				           );
				#endregion
			} else {
				#region Change lower lip
				// Both ratios at or above the midpoint: only positions change, over the same
				// duration as the face.
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * diffRatio;
				}
				HOTween.To(_bribelixHeadLipsDown, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition", 
				      new Vector3(_bribelixHeadLipsDown.transform.localPosition.x,
				            autoDetectedTransformInfo.MinLowerLipsY + autoDetectedTransformInfo.MouthHeight * (targetRatio - MOUTH_MID_SIZE_RATIO),
				            _bribelixHeadLipsDown.transform.localPosition.z))
				           .Ease(EaseType.Linear)
				           );
				#endregion
				#region Change mouth posision
				if(!isChangeImmediately){
					tweenDuration = durationPerRatio * diffRatio;
				}
				HOTween.To(_bribelixHeadMouth, 
				           tweenDuration, 
				           new TweenParms()
				           .Prop("localPosition",
				      new Vector3(_bribelixHeadMouth.localPosition.x,
				            autoDetectedTransformInfo.MinMouthY + autoDetectedTransformInfo.MouthHeight * (targetRatio - MOUTH_MID_SIZE_RATIO),
				            _bribelixHeadMouth.localPosition.z))				           
				           .Ease(EaseType.Linear)
				           );

				#endregion
			}
		}

		// Records the clamped target and the real time at which it was requested.
		_lastMouthRatio = targetRatio;
		_lastChangeMouthRatioTime = Time.realtimeSinceStartup;

		return true;
	}

	public void OnChangeComplete()
	{
		// Target of the face tween's OnComplete.
		moveState = EMoveState.NONE;
	}

	public bool OpenMouth()
	{
		// CanOpenMouth can also show a warning as it refuses.
		if(!CanOpenMouth()){
			return false;
		}
		
		AudioManager.Instance.Play(AudioManager.ESFXType.OpenMouth);
		_animator.SetBool(EAnimatorParam.eat.ToString(), true);

		CancelInvoke("EnterRestingCD");
		// Restarts the open-duration timer; if the mouth stays open past maxOpenDuration,
		// EnterRestingCD closes it and starts the cooldown.
		Invoke("EnterRestingCD", GameDataCenter.Instance.BribelixData.bribelixData.maxOpenDuration);

		// Requests 1, which is clamped to MAX_MOUTH_RATIO.
		return ChangeMouthOpenRatio(1);
	}

	public bool CloseMouth()
	{
		// The close sound plays only when opening would be allowed, and this check can also show a
		// warning.
		if(CanOpenMouth()){
			AudioManager.Instance.Play(AudioManager.ESFXType.CloseMouth);
		}

		// Closing in time stops the pending cooldown.
		CancelInvoke("EnterRestingCD");
		return ChangeMouthOpenRatio(0); 
	}
	#endregion


	#region Eat
	public bool Eat(GameObject targetFood)
	{
		// Food reaching a blocked or closed mouth is left alone and the call returns false.
		if(!CanEatFeed()){
			return false;
		}

		AudioManager.Instance.Play(AudioManager.ESFXType.EatFood);

		// The food must carry a FoodFly component, since its feed data supplies the ID.
		FoodFly targetFoodFlyScript = targetFood.GetComponent<FoodFly>();

		//Stop current food's tween
		HOTween.Kill(targetFood);

		//Remove food collider
		targetFoodFlyScript.Hide();


		#region Increase eaten count for the specific feed
		//Add to the specific feed
		if(!FeedEatenCountDict.ContainsKey(targetFoodFlyScript.feedData.staticData.ID)){
			// Adds a missing ID so the increment below starts from 0.
			FeedEatenCountDict[targetFoodFlyScript.feedData.staticData.ID] = 0;
		}
		// Pre-increment, so a count of 2 becomes 3 and 3 is sent to the HUD with GrowUpCount.
		int currentEatenCount = ++FeedEatenCountDict[targetFoodFlyScript.feedData.staticData.ID];
		HudController.Instance.SetEatenCount(targetFoodFlyScript.feedData, currentEatenCount, targetFoodFlyScript.feedData.staticData.GrowUpCount);
		#endregion

		#region Report the feed is eaten to feed controller
		// FeedController is told before onFoodEaten listeners run.
		FeedController.Instance.OnFeedEaten (targetFood);
		#endregion

		if(onFoodEaten != null){
			onFoodEaten(targetFood);
		}
		return true;
	}


	/// <summary>
	/// Plays the swallow effects.
	/// </summary>
	public void PlaySwallowEffects()
	{
		// Only sets the swallow flag; nothing here clears it.
		_animator.SetBool(EAnimatorParam.swallow.ToString(), true);
	}
	#endregion

	#region GrowingEffect
	public void PlayGrowingEffects(List<Transform> bodyTransformList, bool forcePlayLongAnimation = false)
	{
		// Input stays locked until a new-collection page unlocks it or FinishGrowingEffect relocks
		// it for one second.
		InputController.Instance.LockInput();
		// Remembers the NEED_NEW_FOOD hint so FinishGrowingEffect can restore it after hiding it
		// here.
		_isBetterFoodHintEnabled = HeadHint.Instance.isHintEnabled(HeadHint.EHintType.NEED_NEW_FOOD);
		HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD, false);
		
		AudioManager.Instance.Play(AudioManager.ESFXType.LevelUpTwist);

        // Blocks eating and defers IsEatGaugeFull's animator changes until FinishGrowingEffect.
        _isPlayingTailEffects = true;

		#region Pause game logic
		// Pauses all HOTween tweens, including any mouth tween, until FinishGrowingEffect calls
		// HOTween.Play.
		HOTween.Pause();
		FeedSpawnController.Instance.Pause();
		TouchDetect.Instance.gameObject.collider.enabled = false;
		TouchDetect.Instance.DisableIdleHint();
		#endregion

		// The list is kept by reference, and EndEffect removes bodies from its front one at a
		// time.
		_targetBodyTransformList = bodyTransformList;

		// Arms the FixedUpdate polling that waits for the growing state to start and then end.
		isCheckingAnimEnd = true;
		isTargetAnimStarted = false;
		_animator.SetBool(EAnimatorParam.swallow.ToString(), true);
		Debug.Log("PlayGrowingEffects: " + bodyTransformList.Count + "@" + Time.realtimeSinceStartup);
		// More than one body, or the force flag, selects the growing flag; a single body selects
		// growingNormal.
		if (bodyTransformList.Count > 1 || forcePlayLongAnimation) {
			_animator.SetBool (EAnimatorParam.growing.ToString (), true);
		} else {
			_animator.SetBool (EAnimatorParam.growingNormal.ToString (), true);
		}

		HudController.Instance.growBarGauge.FlashBar ();

		for (int i = 0; i < _targetBodyTransformList.Count; i++) {
			_targetBodyTransformList[i].gameObject.GetComponent<Body>().Freeze();
			_targetBodyTransformList[i].gameObject.GetComponent<Body>().bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
			// Bodies are squashed to zero height and restored to full size in PlayBodyPopEffect.
			_targetBodyTransformList[i].localScale = new Vector3(1, 0, 1);
		}
	}

	private int growingStateHash;
	private int longGrowingStateHash;
	private const string GROWING_ANIMATOR_STATE_NAME = "Base Layer.Anim_Bribelix_Growing";
    private const string GROWING_LONG_ANIMATOR_STATE_NAME = "Base Layer.Anim_Bribelix_GrowingNormal";
	/// <summary>
	/// While true, FixedUpdate watches the animator for the growing states.
	/// </summary>
	private bool isCheckingAnimEnd = false;
	private bool isSetBackGrowing = false;
	/// <summary>
	/// Marks that a growing state has been entered, so leaving it ends the effect.
	/// </summary>
	private bool isTargetAnimStarted = false;
	#region Var For Tail Special Effects
	private List<Transform> _targetBodyTransformList;
    /// <summary>
    /// Seconds before OnBombEffectEnds is called after PlayBombEffects.
    /// </summary>
    public const float EXPLOSION_ANIM_DURATION = 2.833f;

    #region New Body Joined
	private bool _isPlayingTailEffects = false;
    /// <summary>
    /// Seconds between one body's reveal and the next GrowingEffectEnd when no collection page is
    /// shown.
    /// </summary>
    public const float DELAY_BETWEEN_CONTINUOUS_GROW = 0.5f;

	private bool _isBetterFoodHintEnabled = false;
	#endregion
	#endregion
	
	/// <summary>
	/// Two phases: wait for either growing state to appear, then wait for the animator to leave
	/// both and call GrowingEffectEnd.
	/// </summary>
	void FixedUpdate () {
		if(isCheckingAnimEnd){
			if(!isTargetAnimStarted){
				// The trigger flags are cleared once the state is entered so the animator does not
				// enter it again after leaving.
				if (_animator.GetCurrentAnimatorStateInfo (0).nameHash == growingStateHash
	           	    || _animator.GetCurrentAnimatorStateInfo (0).nameHash == longGrowingStateHash) {
					isTargetAnimStarted = true;
					_animator.SetBool (EAnimatorParam.growing.ToString (), false);
					_animator.SetBool (EAnimatorParam.growingNormal.ToString (), false);
					// Returning skips the exit check in the same tick in which the state was
					// detected.
					return;
				}
			}

			if(isTargetAnimStarted){
				if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != growingStateHash
				   && _animator.GetCurrentAnimatorStateInfo(0).nameHash != longGrowingStateHash){
					// Reset first so the exit is handled only once.
					isTargetAnimStarted = false;
					GrowingEffectEnd();
				}
			}
		}
	}
	#endregion

	#region TailEffect

	/// <summary>
	/// Entered from FixedUpdate for the first body and, for later bodies, by Invoke or by the
	/// new-body page's hidden event.
	/// </summary>
	public void GrowingEffectEnd()
	{
        Debug.Log("GrowingEffectEnd: " + Time.realtimeSinceStartup);
		// Stops polling; later bodies arrive here by Invoke or by the page event, not from the
		// animator.
		isCheckingAnimEnd = false;

		_animator.SetBool(EAnimatorParam.growing.ToString(), false);
        _animator.SetBool(EAnimatorParam.growingNormal.ToString(), false);
		_animator.SetBool(EAnimatorParam.normal.ToString(), true);



		// With no bodies left, only the animator is reset.
		if(_targetBodyTransformList == null || _targetBodyTransformList.Count == 0){
			return;
		}

		
		#region Scroll camera to the new body
        PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().enabled = true;
        PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().PlayForward();
		
		CameraMover.Instance.ScrollToSoilPosition(_targetBodyTransformList[0]);
		
		// The body's own tweener is stopped during the pop and re-enabled for non-animated bodies
		// in ContinueBodyGrowingEffect.
		_targetBodyTransformList[0].gameObject.GetComponent<Body>()._tweener.enabled = false;
        // Lifts the body by half its sprite height and the tail root by the full height;
        // PlayBodyPopEffect subtracts the same amounts to find the resting positions.
        _targetBodyTransformList[0].localPosition += new Vector3(0, _targetBodyTransformList[0].gameObject.GetComponent<Body>().sprite.sprite.bounds.size.y / 2, 0);
        BodyController.Instance._tailRoot.transform.localPosition += new Vector3(0, _targetBodyTransformList[0].gameObject.GetComponent<Body>().sprite.sprite.bounds.size.y, 0);
		// The pop waits until the camera scroll has finished.
		Invoke("PlayBodyPopEffect", CameraMover.Instance.CAMERA_SCROLL_DURATION);
		#endregion
	}
    public void PlayBodyPopEffect()
    {
		// Fast scrolling stays off until FinishGrowingEffect unlocks it.
		if(FastScrollPanel.Instance != null){
			FastScrollPanel.Instance.isEnabled = false;
			FastScrollPanel.Instance.isLocked = true;
		}
		HudController.Instance.growBarGauge.StopFlash();
        TotalBodyScore.Instance.TweenOut();
		HudController.Instance.growBarGauge.SetBar(0, 1);

        // Undoes the lift from GrowingEffectEnd: with a sprite height of 2 the body was raised 1
        // and the root 2, so these are the positions before the lift.
        Vector3 targetBodyPosBeforeTween = _targetBodyTransformList[0].localPosition - new Vector3(0, _targetBodyTransformList[0].gameObject.GetComponent<Body>().sprite.sprite.bounds.size.y / 2, 0);
        Vector3 bodyRootPosBeforeTween = BodyController.Instance._tailRoot.transform.localPosition - new Vector3(0, _targetBodyTransformList[0].gameObject.GetComponent<Body>().sprite.sprite.bounds.size.y, 0);

		float delayToNextTween = 0;

		Body targetBodyScript = _targetBodyTransformList[0].gameObject.GetComponent<Body>();
		// Animated bodies snap to size and play a stretch animation; others bounce into place over
		// 2 seconds.
		if(targetBodyScript.isAnimatedBody){
			_targetBodyTransformList[0].localScale = Vector3.one;
			_targetBodyTransformList[0].localPosition = targetBodyPosBeforeTween;
			BodyController.Instance._tailRoot.transform.localPosition = bodyRootPosBeforeTween;

			// Removing before adding keeps one subscription; OnStretchAnimEnd removes it again.
			targetBodyScript.bodyAnimatorController.onAnimationEnd -= OnStretchAnimEnd ;
			targetBodyScript.bodyAnimatorController.onAnimationEnd += OnStretchAnimEnd ;
			targetBodyScript.bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.stretch);
		} else {
            HOTween.To(_targetBodyTransformList[0], 2.0f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce));
            HOTween.To(_targetBodyTransformList[0], 2.0f, new TweenParms().Prop("localPosition", targetBodyPosBeforeTween).Ease(EaseType.EaseOutBounce));
            HOTween.To(BodyController.Instance._tailRoot.transform, 2.0f, new TweenParms().Prop("localPosition", bodyRootPosBeforeTween).Ease(EaseType.EaseOutBounce));

            // Matches the bounce tweens, so the next step starts when they finish.
            delayToNextTween = 2.0f;
			Invoke("ContinueBodyGrowingEffect", delayToNextTween);
		}
    }

    public void OnStretchAnimEnd(AnimatedBodyController.EBodyAnimationState state)
    {
		Body script = _targetBodyTransformList[0].gameObject.GetComponent<Body>();

		TotalBodyScore.Instance.PlayTailBodyScore (_targetBodyTransformList[0].gameObject);
		// Unsubscribed so later animations of this body do not restart the sequence.
		script.bodyAnimatorController.onAnimationEnd -= OnStretchAnimEnd ;
		script.PlayBillboardPop();
		ContinueBodyGrowingEffect();
    }
    
	public void ContinueBodyGrowingEffect()
	{
		AudioManager.Instance.Play(AudioManager.ESFXType.GrowBody);
        Debug.Log("ContinueBodyGrowingEffect");
        Body targetBodyScript = _targetBodyTransformList[0].gameObject.GetComponent<Body>();
		// Animated bodies keep their tweener disabled.
		if(!targetBodyScript.isAnimatedBody){
			_targetBodyTransformList[0].gameObject.GetComponent<Body>()._tweener.enabled = true; 
			_targetBodyTransformList[0].gameObject.GetComponent<Body>()._tweener.PlayForward();
		}
		// Continues the chain for the next body or ends it.
		EndEffect();
	}

	public void EndEffect()
	{
		// Captured before RemoveAt so the collection check below uses the body just revealed.
		Body targetBodyScript = _targetBodyTransformList[0].gameObject.GetComponent<Body>();

		// Clears a subscription left from the previous body so one page close does not start
		// GrowingEffectEnd twice.
		NewBodyPage.Instance.onPageHidden -= GrowingEffectEnd;

		_targetBodyTransformList[0].gameObject.GetComponent<Body>().enabled = true;
		_targetBodyTransformList[0].gameObject.GetComponent<Body>().Resume(.2f);

		// The list shrinks by one per body; its count decides whether to loop or finish.
		_targetBodyTransformList.RemoveAt(0);

        if (_targetBodyTransformList.Count != 0)
        {
            // A new collection entry shows the info page and waits for it to close before the next
            // body; input is unlocked so the page can be dismissed.
            if (CollectionController.Instance.CheckIsNewCollection(targetBodyScript))
            {
				NewBodyPage.Instance.SetMask(1.0f);
                NewBodyPage.Instance.onPageHidden -= GrowingEffectEnd;
                NewBodyPage.Instance.onPageHidden += GrowingEffectEnd;
				NewBodyPage.Instance.isNewInSoil = true;
				NewBodyPage.Instance.ShowNewTag(true);
                NewBodyPage.Instance.ShowInfo(targetBodyScript.bodyData, 1f);
				InputController.Instance.UnlockInput();
            }
            else
            {
                // Without a page, the next body follows after a short pause.
                Invoke("GrowingEffectEnd", DELAY_BETWEEN_CONTINUOUS_GROW);
            }
        } else {
			// Last body: the same page flow, but closing it finishes the whole effect.
			if (CollectionController.Instance.CheckIsNewCollection(targetBodyScript)) {
				NewBodyPage.Instance.SetMask(1.0f);
				NewBodyPage.Instance.onPageHidden -= FinishGrowingEffect;
				NewBodyPage.Instance.onPageHidden += FinishGrowingEffect;
				NewBodyPage.Instance.isNewInSoil = true;
				NewBodyPage.Instance.ShowNewTag(true);
				NewBodyPage.Instance.ShowInfo(targetBodyScript.bodyData, 1f);
				InputController.Instance.UnlockInput();
			} else {
				FinishGrowingEffect();
			}
		}
	}


	public void FinishGrowingEffect()
	{
		// May be entered from the page event or directly, and the unsubscribe covers both.
		NewBodyPage.Instance.onPageHidden -= FinishGrowingEffect;

		#region Resume logic
		// Undoes the pauses from PlayGrowingEffects.
		FeedSpawnController.Instance.Resume();
		HOTween.Play();
		CloseMouth();
		TouchDetect.Instance.gameObject.collider.enabled = true;
		TouchDetect.Instance.IdleHint.SetActive(true);
		// Cleared before the reassignment below so the eat gauge setter updates the animator
		// again.
		_isPlayingTailEffects = false;
		#endregion
				// Reapplies the animator state for the gauge that was held back during the effect.
				IsEatGaugeFull = _isEatGaugeFull;

		
		#region Report Current Bribelix's Length
		// The tutorial receives bodyCount, while the analytics event below reports bodyCount + 1.
		Dictionary<string,string> customParamDict = new Dictionary<string,string>();
		customParamDict["Length"] = BodyController.Instance.bodyCount .ToString();
		TutorialController.Instance.Trigger(TutorialController.ETutorialTriggerTiming.GROWING_EFFECT_FINISHED, customParamDict);

		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Animation_Levelup.ToString(), FlurryController.Instance.paramDict);
		#endregion

		// Restores the hint state saved in PlayGrowingEffects.
		HeadHint.Instance.EnableHint(HeadHint.EHintType.NEED_NEW_FOOD, _isBetterFoodHintEnabled);
		
		if(FastScrollPanel.Instance != null){
			FastScrollPanel.Instance.isLocked = false;
			FastScrollPanel.Instance.isEnabled = true;
		}

		// Saves when bodyCount + 1 is a multiple of 5: a count of 4 saves, 5 does not.
		if((BodyController.Instance.bodyCount + 1) % 5 == 0){
			SaveDataCenter.Instance.CheckAndSave();
		}

		// Input stays locked for one more second after the effect.
		InputController.Instance.LockInput(1.0f);
	}
	#endregion


	#region Shrinking Effect
	public void MinusGrowUpCount(FoodFly feed)
	{
		// The dictionary indexer throws KeyNotFoundException if this feed's ID was never added.
		int currentEatenCount = Instance.FeedEatenCountDict[feed.feedData.staticData.ID];
		// A count of 7 with a GrowUpCount of 5 leaves 2, and the HUD gets the same value.
		FeedEatenCountDict[feed.feedData.staticData.ID] = currentEatenCount - feed.feedData.staticData.GrowUpCount;			
		HudController.Instance.SetEatenCount(feed.feedData, currentEatenCount - feed.feedData.staticData.GrowUpCount, feed.feedData.staticData.GrowUpCount);
	}
	#endregion


	#region Detect Mouth
	/// <summary>
	/// Gets the mouth collider.
	/// </summary>
	public GameObject mouthCollider { get { return _bribelixHeadMouthCollisionArea.gameObject; } }

	/// <summary>
	/// Canes the head open mouth.
	/// </summary>
	/// <returns><c>true</c>, if head open mouth was caned, <c>false</c> otherwise.</returns>
	public bool CanOpenMouth()
	{
		// Checks run in order and the first failure returns, so at most one warning is shown.
		if(!_isInitialized){
			return false;
		}
		
		// Only the cooldown check shows the tired message; the stomach and cap checks refresh the
		// current message instead.
		if(_isInRestingCD) {
			WarningController.Instance.ShowWarningMsg(WarningController.Instance.TIRED_MSG, Color.red);
			return false;
		}
		
		if(_isStomachFull) {
			WarningController.Instance.RefreshMsg();
			return false;
		}

		if(_isCapReached){
			WarningController.Instance.RefreshMsg();
			return false;
		}

		// A full gauge, a camera outside Eating mode or the tutorial lock refuses without a
		// message.
		if(_isEatGaugeFull){
			return false;
		}

		if(CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Eating){
			return false;
		}

		if(tutorialLockInput){
			return false;
		}

		return true;
	}

	public bool CanEatFeed()
	{
		// Unlike CanOpenMouth, this also refuses during the bomb and tail effects and while the
		// mouth is nearly closed, and it does not check the cap, the tutorial lock or
		// initialization.
		if(_isPlayingBombEffect || _isStomachFull || _isInRestingCD || _isEatGaugeFull || CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Eating || Mathf.Approximately(0, GetCurrentRatio()) || _isPlayingTailEffects){
			return false;
		}
		return true;
	}

	#region Waiting Stomach
	void WaitingStomach()
	{
		// The mouth closed here is not sent into the tiredness cooldown later.
		CancelInvoke("EnterRestingCD");
		// Closes through ChangeMouthOpenRatio directly, so no close sound plays.
		ChangeMouthOpenRatio(0);
	}

	void StopWaitingStomach()
	{
	}
	#endregion

	#endregion

	#region Resting CD

	/// <summary>
	/// Called by name from OpenMouth's Invoke when the mouth has stayed open for maxOpenDuration.
	/// </summary>
	void EnterRestingCD()
	{
		// Runs before the flag is set, so CloseMouth's CanOpenMouth check does not hit the
		// cooldown branch.
		CloseMouth();
		_isInRestingCD = true;
		
		WarningController.Instance.ShowWarningMsg(WarningController.Instance.TIRED_MSG, Color.red);

		// The cooldown lasts restingTimeForOpeningOverMax seconds.
		Invoke("FinishRestingCD", GameDataCenter.Instance.BribelixData.bribelixData.restingTimeForOpeningOverMax);
	}

	void FinishRestingCD()
	{
		WarningController.Instance.ShowWarningMsg(WarningController.Instance.TIRED_RECOVER_MSG, Color.green);
		// Clearing the flag lets CanOpenMouth and CanEatFeed pass again.
		_isInRestingCD = false;
	}
	#endregion
	#region Bomb Effect
	/// <summary>
	/// Plays the bomb effect.
	/// </summary>
	public void PlayBombEffects(int damage)
	{
        TouchDetect.Instance.DisableIdleHint();
		// Blocks eating until OnBombEffectEnds runs.
		_isPlayingBombEffect = true;
        _animator.SetBool(EAnimatorParam.explosion.ToString(), true);

		int explodeIndex = 0;

		// Damage of 0, or damage that covers the whole body, places the effect at index 0;
		// otherwise length 10 and damage 3 give index 7.
		if(damage == 0 || damage >= BodyController.Instance.bodyLength){
			explodeIndex = 0;
		} else {
			explodeIndex = BodyController.Instance.bodyLength - damage;
		}

		// Only the Y position changes, matching the soil at that index.
		_bombEffectOnBody.transform.position = new Vector3(_bombEffectOnBody.transform.position.x, GroundController.Instance.GetSoilFromLength(explodeIndex).transform.position.y,  _bombEffectOnBody.transform.position.z);

		Invoke("OnBombEffectEnds", EXPLOSION_ANIM_DURATION);
	}

	public void OnBombEffectEnds()
	{
		// Eating is allowed again before listeners run; the explosion animator flag stays until
		// EndBombBribelixAnimation.
		_isPlayingBombEffect = false;
		
		if(onBombEffectEnd != null){
			onBombEffectEnd();
		}
	}
	
	public void EndBombBribelixAnimation()
	{
		_animator.SetBool(EAnimatorParam.explosion.ToString(), false);
		_animator.SetBool(EAnimatorParam.normal.ToString(), true);
	}

	#region Bomb Shake
    /// <summary>
    /// Distance the damage text rises, in the text's local units.
    /// </summary>
    public const float NUMBER_FLYING_Y_DISTANCE = 200;
	public UILabel bombFlyingText;
	/// <summary>
	/// Bombs the shake.
	/// </summary>
	public void BombShake(int damage)
	{
		// Positions come from PlayBombEffects, which moved the effect to the damaged soil.
		_bombEffectOnBody.gameObject.SetActive(true);
		_bombEffectOnBody.gameObject.GetComponent<ParticleSystem>().Play();
        HeadAnimationTriggers.Instance.OnBombShake();

		bombFlyingText.gameObject.SetActive(true);
		// With a damage of 3 the text is "-3" followed by the configured length measure.
		bombFlyingText.text = "-" + damage + GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure;
		bombFlyingText.transform.localPosition = new Vector3(bombFlyingText.transform.localPosition.x, _bombEffectOnBody.transform.localPosition.y, 0);
		// The tween starts at the effect's height and ends 200 units above it.
		bombFlyingText.gameObject.GetComponent<TweenPosition>().from = bombFlyingText.transform.localPosition;
		bombFlyingText.gameObject.GetComponent<TweenPosition>().to = bombFlyingText.transform.localPosition + new Vector3(0, NUMBER_FLYING_Y_DISTANCE, 0);
		// Rewinding first lets the tween play again from its start on each bomb.
		bombFlyingText.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		bombFlyingText.gameObject.GetComponent<TweenPosition>().PlayForward();
	}

	public void OnBombTextFinished()
	{
		// Clears the text when the flying animation ends.
		bombFlyingText.text = string.Empty;
	}
	#endregion
	#endregion
}
