/*
 * Loads an animated body prefab as the only child of this object, then drives its Animator by
 * setting one bool parameter per state and reports finished states. Set must run before
 * SetAnimationState or BoostOneShot, because it finds the Animator and the body, tail and head
 * transforms inside the prefab; Clear destroys the children and drops the Animator again.
 * FixedUpdate compares the layer 0 state hash on each step. When the hash changes, it passes the
 * state just left to onAnimationEnd, using the hash table that Awake builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedBodyController : MonoBehaviour
{
	public const string PREFAB_PATH = "Art/BodySet/";
	public SpriteRenderer sprite;

    /// <summary>
    /// The order matters. SetAnimationState loops over the integer values from growing1 up to NONE,
    /// and uses each name, through ToString, as an Animator bool parameter. NONE must stay last,
    /// and renaming a member renames the parameter it touches.
    /// </summary>
    public enum EBodyAnimationState {
        growing1,
        growing2,    
        growing3,
        birth,
        stretch, 
        discover,
        discover_bad,
        normal,
        underground,
        NONE
    }
    
    public const string BODY_STRETCH_STATE_NAME = "Base Layer.Body_stretch";
    
    /// <summary>
    /// BuildAnimHashDict appends 1, 2 and 3 to this prefix to get the three growing state paths.
    /// </summary>
    public const string BODY_GROWING_STATE_NAME_PREFIX = "Base Layer.Body_00_Empty_Growing_";
    
    public const string BODY_BIRTH_STATE_NAME = "Base Layer.Body_00_Empty_Birth";
    
    public const string BODY_DISCOVER_STATE_NAME = "Base Layer.Body_00_Empty_Discover";
    
    public const string BODY_DISCOVER_BAD_STATE_NAME = "Base Layer.Body_00_Empty_DiscoverBad";
    
    public const string BODY_NORMAL_STATE_NAME = "Base Layer.Body_00_Empty_Normal";

    public const string BODY_UNDERGROUND_STATE_NAME = "Base Layer.Anim_Body_Underground";

    /// <summary>
    /// With BOOST_ANIM_DURATION, a boost plays about 10 × 0.3 = 3 seconds of clip time in 0.3 real
    /// seconds.
    /// </summary>
    private const float BOOST_ANIM_SPEED = 10;
    
    private const float BOOST_ANIM_DURATION = 0.3f;
    
    GameObject _animatedObj;
	public Animator _animator;
    public EBodyAnimationState currentState = EBodyAnimationState.NONE;
    
	public Transform tailDock;
    public Transform headDock;
    
    /// <summary>
    /// Maps the Animator.StringToHash value of each full state path to its enum value, so
    /// FixedUpdate can turn a layer hash back into a state.
    /// </summary>
    private Dictionary<int, EBodyAnimationState> _hashToStateDict;
    /// <summary>
    /// Layer 0 state hash seen on the previous FixedUpdate. It starts at 0, and FixedUpdate reports
    /// that starting value as NONE.
    /// </summary>
    private int _lastFrameAnimNameHash;
    
    public delegate void OnAnimationEnd(EBodyAnimationState endState);
    
    public OnAnimationEnd onAnimationEnd;
	
	private SpriteRenderer[] _renderArray;
    private int _currentOrder;
    
    /// <summary>
    /// The table must exist before FixedUpdate looks hashes up in it.
    /// </summary>
    void Awake() {
        BuildAnimHashDict();
    }

    private void BuildAnimHashDict() {
        _hashToStateDict = new Dictionary<int, EBodyAnimationState>();
        _hashToStateDict[Animator.StringToHash(BODY_STRETCH_STATE_NAME)] 
            = EBodyAnimationState.stretch;
        _hashToStateDict[Animator.StringToHash(BODY_GROWING_STATE_NAME_PREFIX + 1)] 
            = EBodyAnimationState.growing1;
        _hashToStateDict[Animator.StringToHash(BODY_GROWING_STATE_NAME_PREFIX + 2)] 
            = EBodyAnimationState.growing2;
        _hashToStateDict[Animator.StringToHash(BODY_GROWING_STATE_NAME_PREFIX + 3)] 
            = EBodyAnimationState.growing3;
        _hashToStateDict[Animator.StringToHash(BODY_BIRTH_STATE_NAME)] 
            = EBodyAnimationState.birth;
        _hashToStateDict[Animator.StringToHash(BODY_DISCOVER_STATE_NAME)] 
            = EBodyAnimationState.discover;
        _hashToStateDict[Animator.StringToHash(BODY_DISCOVER_BAD_STATE_NAME)] 
            = EBodyAnimationState.discover_bad;
        _hashToStateDict[Animator.StringToHash(BODY_NORMAL_STATE_NAME)] 
            = EBodyAnimationState.normal;
        _hashToStateDict[Animator.StringToHash(BODY_UNDERGROUND_STATE_NAME)] 
            = EBodyAnimationState.underground;
    }

    /// <summary>
    /// Runs only while an enabled Animator exists, so state changes that happen while the Animator
    /// is disabled by NONE are not seen. On a change, the old hash is reported: a mapped hash gives
    /// its state, the starting 0 gives NONE, and any other hash is logged as an error with no
    /// callback. The stored hash updates whether or not a listener is set.
    /// </summary>
    private void FixedUpdate() {
        if(_animator == null || !(_animator.enabled)) {
            return;
        }
        
        if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != _lastFrameAnimNameHash) {
            if(onAnimationEnd != null) {
                if(_hashToStateDict.ContainsKey(_lastFrameAnimNameHash)) {
                    Debug.Log("NormalEnd");
                    onAnimationEnd(_hashToStateDict[_lastFrameAnimNameHash]);
                }
                else if(_lastFrameAnimNameHash == 0) {
                    onAnimationEnd(EBodyAnimationState.NONE);
                }
                else {
                    Debug.LogError("Unknown hash: " + _lastFrameAnimNameHash);
                }
            }
            _lastFrameAnimNameHash = _animator.GetCurrentAnimatorStateInfo(0).nameHash;
        }
    }

    /// <summary>
    /// Clear runs first, so only one prefab is ever a child. Assigning transform.parent keeps the
    /// world scale, so the prefab's own local scale is saved and put back. The prefab must contain
    /// RootAnimator/RootScale with Body, Tail and Head children, since each FindChild result is
    /// used without a null check.
    /// </summary>
    public void Set(string prefabName) {
        Clear();
		GameObject obj = Instantiate(Resources.Load(PREFAB_PATH + prefabName)) as GameObject;
		Vector3 oldScale = obj.transform.localScale;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = oldScale;
        
        obj.layer = this.gameObject.layer;
        NGUITools.SetChildLayer(obj.transform, this.gameObject.layer);
		
		_animatedObj = obj;
		_animator = _animatedObj.transform.FindChild("RootAnimator").gameObject.GetComponent<Animator>();
        
        // Leaves the new Animator disabled until a caller picks a state.
        SetAnimationState(EBodyAnimationState.NONE);
        
        // initialize fields
        sprite = _animatedObj.transform.FindChild("RootAnimator").FindChild("RootScale").FindChild("Body").gameObject.GetComponent<SpriteRenderer>();
		tailDock = _animatedObj.transform.FindChild("RootAnimator").FindChild("RootScale").FindChild("Tail");
        headDock = _animatedObj.transform.FindChild("RootAnimator").FindChild("RootScale").FindChild("Head");
        
        // Only the first ParticleSystem found in the prefab gets the layer changer.
        ParticleSystem sys = obj.GetComponentInChildren<ParticleSystem>();
        if(sys != null) {
            ParticleLayerChanger changer = sys.gameObject.AddComponent<ParticleLayerChanger>();
            changer.particleLayer = "World";
            changer.particleOrder = 1000;
            changer.Reset();
        }
    }

    /// <summary>
    /// Collects the renderers again on every call, inactive ones included, so renderers from a
    /// later Set are covered. Each renderer is enabled while its order is written, and its earlier
    /// enabled flag is then put back.
    /// </summary>
    public void SetDrawingOrder(int order)
    {
        _currentOrder = order;
        _renderArray = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        
        for(int i=0;i<_renderArray.Length;i++)
        {
            bool wasEnabled = _renderArray[i].enabled;
            _renderArray[i].enabled = true;
            _renderArray[i].sortingOrder = order;
            _renderArray[i].enabled = wasEnabled;
        }
    }
    
	public void BuildObjReference()
	{
	}
	
	/// <summary>
	/// Walks from the last child down, because DestroyImmediate shrinks childCount at once and a
	/// forward loop would skip children. Once _animator is null, SetAnimationState only logs an
	/// error until the next Set.
	/// </summary>
	public void Clear()
	{
		for (int i = transform.childCount - 1; i >= 0; i--) 
        {
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
        _animator = null;
		_renderArray = null;
	}

    /// <summary>
    /// Records the state. NONE disables the Animator and resets its transform scale to one. Any
    /// other state sets its own bool true and every other bool false. The later growing stages also
    /// keep the earlier ones on: growing3 leaves growing1, growing2 and growing3 true and the rest
    /// false.
    /// </summary>
    public void SetAnimationState(EBodyAnimationState state) {
        if(_animator == null) {
            Debug.LogError("Animator not assigned!");
            return;   
        }
        
        currentState = state;
        
        if(state == EBodyAnimationState.NONE) {
			_animator.enabled = false;
		    _animator.transform.localScale = Vector3.one;
            return;
        } 
        
        _animator.enabled = true;
        _animator.SetBool(state.ToString(), true);
        
        // NONE is excluded, and the requested state is skipped so that its flag, just set, stays
        // true.
        for(int i = (int)EBodyAnimationState.growing1; i < (int)EBodyAnimationState.NONE; i++){
            if(i != (int)state) {
                _animator.SetBool(((EBodyAnimationState)i).ToString(), false);
            }
        }
        
        switch(state) {
        case EBodyAnimationState.growing2:
             _animator.SetBool(EBodyAnimationState.growing1.ToString(), true);
             break;
          
        case EBodyAnimationState.growing3:
            _animator.SetBool(EBodyAnimationState.growing2.ToString(), true);
            _animator.SetBool(EBodyAnimationState.growing1.ToString(), true);
            break;
            
        default:
            break;
        }
    }
    
    /// <summary>
    /// Needs a loaded Animator. Each call schedules its own StopBoost, and the first one to fire
    /// restores normal speed.
    /// </summary>
    public void BoostOneShot() {
        _animator.speed = BOOST_ANIM_SPEED;
        this.Invoke("StopBoost", BOOST_ANIM_DURATION);
    }
    
    public void StopBoost() {
        _animator.speed = 1f;
    }
}
