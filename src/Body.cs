/*
 * Grows one body on a soil slot. StartGrowing links the body to its soil, shows either a still
 * image or an animated set, and starts a once-per-second countdown. The countdown updates the
 * label and gauge and moves the animation through its growing stages. FinishGrowing then stops
 * every timer and tween and reports the body's name to BodyController. The name holds the slot
 * index as text and is parsed back later. Presses shorten the countdown, and a gem purchase ends
 * it at once. Pause and Resume re-time the countdown. GetDynamicData and LoadDynamicData save and
 * restore the growing and mold times as times relative to realtimeSinceStartup.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Body : MonoBehaviour , IPauseable
{
    private const string GROWING_BODY_BILLBOARD_PATH = "Art/Other/UIUnder_GrowingTip";
    private const float BOOST_TWEEN_DURATION = 0.1f;
    private const string ROTTEN_BODY_SPRITE = "Bribelix/BribelixBodyRotten";
    /// <summary>
    /// UpdateGrowingTime subtracts exactly one per call, so this interval must stay one second for
    /// _growingTimeLeft to count seconds.
    /// </summary>
    private const float UPDATE_GROWING_TIME_INTERVAL = 1.0f;
    private Vector3 GROWING_BODY_BILLBOARD_POSITION = new Vector3(0, -186, -80);
    
    // Animated body field
    public bool _isAnimatedBody;
    public AnimatedBodyController bodyAnimatorController;
    
    /// <summary>
    /// Setting this also enables or disables the controller component, which turns its FixedUpdate
    /// state watching on or off. The sprite and SpriteOrder members branch on this flag.
    /// </summary>
    public bool isAnimatedBody {
        get { return _isAnimatedBody;}
        set {
            _isAnimatedBody = value;
            bodyAnimatorController.enabled = value;
        }
    }
    
    private SpriteRenderer _spriteRenderer;
    
    /// <summary>
    /// In animated mode this is the Body renderer found by the controller's Set, so it stays null
    /// until a set has been loaded.
    /// </summary>
    public SpriteRenderer sprite {
        get {
            if(!isAnimatedBody) {
                return _spriteRenderer;
            } 
            return bodyAnimatorController.sprite;
        }
    }
    
    /// <summary>
    /// In animated mode, the setter writes the order to every renderer under the controller, not
    /// just the body sprite.
    /// </summary>
    public int SpriteOrder{
        get
        {
            return sprite.renderer.sortingOrder;
        }
        set
        {
            Debug.Log("SpriteOrder is set: " + value + " is animated? " + isAnimatedBody);
            if(!isAnimatedBody) {
                _spriteRenderer.sortingOrder = value;
            } else {
                bodyAnimatorController.SetDrawingOrder(value);
            }
        }
    }

    public BodyData bodyData;
    public BodyDynamicData bodyDynamicData;

    public bool IsGrowing = false;
    public bool IsRotten = false;

    public TimeFormatText cdLabel;
    public GameObject cdGauge;
    public BodyCutBonus comboBonus;

    public Vector2 screenPos;
    public Soil soil;
	public string BUY_MATURE_NOW = string.Empty;
	
    private GameObject _matureNowRoot;
    
    private GameObject _cutLineRoot;
    public TweenScale _tweener;
    
    private BodyMatureNowButton _matureNowButton;
    private UILabel _cutLineDepthLabel;

    private bool _isInitialized = false;

    /// <summary>
    /// Stays -1 until StartGrowing assigns the slot index.
    /// </summary>
    public int Index = -1;
    
    public int _fullGrowingTime;
    /// <summary>
    /// Kept as a float because Resume and LoadDynamicData subtract fractional seconds from it.
    /// </summary>
    public float _growingTimeLeft;
    
    private GameObject _growingBillBoard;

    private Vector3 _originalScale = Vector3.one;
    
    /// <summary>
    /// Returns false when the button root is missing. It reads activeInHierarchy, so a hidden
    /// parent also gives false. The setter does nothing when the root is missing.
    /// </summary>
    public bool isMatureNowVisible {
        get {
            if (_matureNowRoot == null)
			{
                return false;
			}
            
            return _matureNowRoot.activeInHierarchy;
        }
        set {
            if (_matureNowRoot != null)
			{
			    _matureNowRoot.SetActive(value);
			}
        }
    }

    /// <summary>
    /// OnDrag sets this and a press-down clears it, so a release that ends a drag does not boost.
    /// </summary>
    private bool _isPressInterrupted = false;
    private float _lastClickTime = 0;
    
    /// <summary>
    /// Returns false and removes any bonus component if either body is growing, if the ids differ,
    /// or if there are no ratios. Otherwise the combo number is the other body's number plus one,
    /// or 1. With four ratios: combo 1 uses ratio[0]; combo 3 uses ratio[2] and is the maximum (3
    /// == 4 - 1); combo 4 and above use ratio[3] and are also the maximum. The bonus is
    /// sellingPrice × ratio, truncated to an int.
    /// </summary>
    public bool CheckCombo(Body anotherBody)
    {
        if(IsGrowing || 
            anotherBody.IsGrowing || 
            anotherBody.bodyData.id != this.bodyData.id ||
            this.bodyData.ComboBonusRatio == null || 
            this.bodyData.ComboBonusRatio.Count == 0) {
            if (comboBonus != null)
                Destroy(comboBonus);
            return false;
        }
            
        if(comboBonus == null) {
            comboBonus = this.gameObject.AddComponent<BodyCutBonus>();
        }
        if(anotherBody.comboBonus != null)
        {
            comboBonus.ComboNumber = anotherBody.comboBonus.ComboNumber + 1;        
        }
        else
        {
            comboBonus.ComboNumber = 1;
        }
        
        if(comboBonus.ComboNumber < bodyData.ComboBonusRatio.Count) {
            comboBonus.ExtraBonus = (int)(bodyData.sellingPrice * bodyData.ComboBonusRatio[comboBonus.ComboNumber - 1]);
            
            if(comboBonus.ComboNumber == bodyData.ComboBonusRatio.Count - 1) {
                comboBonus.IsMaxCombo = true;
            } else {
                comboBonus.IsMaxCombo = false;
            }
        }
        else
        {
            comboBonus.ExtraBonus = (int)(bodyData.sellingPrice * bodyData.ComboBonusRatio[bodyData.ComboBonusRatio.Count - 1]);
            comboBonus.IsMaxCombo = true;
        }

        return true;
    }

    #region life-cycle funcs
    /// <summary>
    /// Expects a child named Sprite that carries a SpriteRenderer, an AnimatedBodyController and a
    /// TweenScale, plus GrowUpNOWButton/Button. cdGauge must already be assigned, because it is
    /// hidden here before any growing starts.
    /// </summary>
    void Awake()
    {        
        _spriteRenderer = transform.FindChild("Sprite").gameObject.GetComponent<SpriteRenderer>();
        bodyAnimatorController = transform.FindChild("Sprite").gameObject.GetComponent<AnimatedBodyController>();
        
        _matureNowRoot = transform.FindChild("GrowUpNOWButton").gameObject;
        _matureNowButton = _matureNowRoot.transform.FindChild("Button").gameObject.GetComponent<BodyMatureNowButton>();
        cdGauge.SetActive(false);
        
        _tweener = _spriteRenderer.gameObject.GetComponent<TweenScale> ();
    }

    void Start()
    {
        // OnDestroy removes this same entry, and also unlinks the soil and clears its molding.
        PauseManager.Instance.targetList.Add(gameObject);
        
        DetectScreenPos();
        SetMatureNowPrice();
    }
    
    void OnDestroy()
    {
        PauseManager.Instance.targetList.Remove(gameObject);
        if(soil != null) {
            soil.body = null;
            if(soil.isMolding) {
                soil.CleanMolding();
            }
        }
    }
    #endregion

    /// <summary>
    /// If no camera renders this layer, _isInitialized stays false and OnSlash tries again later.
    /// The camera's local y is added to the projected y.
    /// </summary>
    private void DetectScreenPos()
    {
        Camera cam = NGUITools.FindCameraForLayer(this.gameObject.layer);
        if(cam == null)
        {
            return;
        }
        
        screenPos = cam.WorldToScreenPoint(this.transform.position);
	    screenPos.y += cam.transform.localPosition.y;
        _isInitialized = true;
    }
    
    private void SetMatureNowPrice()
    {
        _matureNowButton.SetPrice(GameDataCenter.Instance.BribelixData.bribelixData.defaultMatureNowGemPrice);
    }
    
    /// <summary>
    /// The name is set to the index as text, because FinishGrowing and EndAnimation parse it back
    /// with Int32.Parse. _originalScale is read from whichever renderer sprite points to before the
    /// mode is switched. A restart replaces the countdown, because CancelInvoke runs before
    /// InvokeRepeating.
    /// </summary>
    public void StartGrowing(int index, BodyData data)
    {
        this.name = String.Empty + index;
        
        this.transform.localScale = Vector3.one;
        
        // Link to the soil below
        Index = index;
        bodyData = data;
        soil = GroundController.Instance.GetSoilFromLength(Index);
        soil.body = this;
        
        GroundController.Instance.SetKnifeVisible(Index, false);
		
        _originalScale = sprite.transform.localScale;
        
		IsGrowing = true;
		
		if(this.bodyData.Image != null) {
            // Switched first, so sprite is the still renderer; an animated set left from before goes.
            isAnimatedBody = false;
            bodyAnimatorController.Clear();
            this.sprite.renderer.enabled = true;
    		this.sprite.sprite = bodyData.Image;
		} else {
            this.sprite.renderer.enabled = false;
            this.bodyAnimatorController.Set(data.img);
            bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
            isAnimatedBody = true;
        }
		
        // The countdown length comes from the current level data, not from bodyData.
        _fullGrowingTime = BodyController.Instance.GetCurrentBribelixLevelData().GrowingTime;
        cdLabel.SetTimeInSecond(_fullGrowingTime);
        _growingTimeLeft = _fullGrowingTime;
        
        cdGauge.SetActive(true);
        
        cdGauge.GetComponent<UI2DSprite>().fillAmount = 0;
        
        CancelInvoke("UpdateGrowingTime");
        InvokeRepeating("UpdateGrowingTime", UPDATE_GROWING_TIME_INTERVAL, UPDATE_GROWING_TIME_INTERVAL);
        
        isMatureNowVisible = true;

		_tweener.enabled = true;
		_tweener.PlayForward ();
    }
    
    public void PlayBillboardPop()
    {
    }

    /// <summary>
    /// Each tick subtracts one second. While time is left, the label updates and the gauge tweens
    /// over one second to the elapsed fraction. With a full time of 90: a remaining time under 30
    /// sets growing3, a remaining time under 60 sets growing2, and from 60 up the state from
    /// StartGrowing (NONE) stays. The stage is set again on every tick. Reaching 0 calls
    /// FinishGrowing.
    /// </summary>
    public void UpdateGrowingTime()
    {
        _growingTimeLeft--;

        if (_growingTimeLeft > 0)
        {
            cdLabel.SetTimeInSecond((int)_growingTimeLeft);
			
			HOTween.To(cdGauge.GetComponent<UI2DSprite>(), 1.0f, new TweenParms().Prop("fillAmount",(_fullGrowingTime-_growingTimeLeft)/_fullGrowingTime));
            if(isAnimatedBody) {
                if(_growingTimeLeft < _fullGrowingTime/3f) {
                    bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.growing3);
                } else if(_growingTimeLeft < _fullGrowingTime*2d/3d) {
                    bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.growing2);
                } 
            }
        }
        else
        {
            FinishGrowing();
        }
    }

    /// <summary>
    /// An animated body in the last slot (index == bodyCount - 1) drops to NONE and shows its tail.
    /// Any other animated body plays underground, and EndAnimation resets it 0.2 s later. Both
    /// pending invokes are cancelled, including the FinishGrowing that Resume schedules, so a
    /// second call does no timer work. The tint is applied before BodyController is told.
    /// </summary>
    public void FinishGrowing()
    {
        if(isAnimatedBody) {
            if(Int32.Parse(name) == BodyController.Instance.bodyCount - 1) {
                bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
				bodyAnimatorController.tailDock.gameObject.SetActive(true);
            } else {
                bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.underground);
            } 
            
            this.Invoke("EndAnimation", 0.2f);
        }
		_tweener.enabled = false;
		HOTween.Kill(_tweener.transform);
        CancelInvoke("FinishGrowing");
        CancelInvoke("UpdateGrowingTime");
        isMatureNowVisible = false;
        cdLabel.Clear();
        cdGauge.SetActive(false);
        IsGrowing = false;
        sprite.color = bodyData.Tint;
        
        BodyController.Instance.BodyGrowingFinish(name);
    }
    
    /// <summary>
    /// Runs 0.2 s after FinishGrowing for animated bodies: it disables the Animator, resets the
    /// sprite scale and shows the tail again for the last slot.
    /// </summary>
    public void EndAnimation() {
        bodyAnimatorController.SetAnimationState(AnimatedBodyController.EBodyAnimationState.NONE);
        sprite.transform.localScale = Vector3.one;
        
        if(Int32.Parse(name) == BodyController.Instance.bodyCount - 1) {
            bodyAnimatorController.tailDock.gameObject.SetActive(true);
        }
    }

    #region input
    /// <summary>
    /// Only a horizontal swipe that crosses the body's screen x passes. For example, with
    /// screenPos.x at 200, a start at 150 and a current position of 260 lie on opposite sides, so
    /// the swipe is forwarded.
    /// </summary>
    public void OnSlash(SwipeGesture gesture) 
    {
	if(!_isInitialized)
	{
            DetectScreenPos();
	}
        if ((gesture.StartPosition.x > screenPos.x ) == (gesture.Position.x > screenPos.x) ||
            (gesture.Direction & FingerGestures.SwipeDirection.Horizontal) == 0)
        {
                return;
        }
        if (TouchDetect.Instance.canSwipe)
        {
            BribelixActController.Instance.OnSlashSwipe(gesture, name);
        }
    }

    /// <summary>
    /// Does nothing while the TouchDetect collider is off. A press-down clears the drag flag and
    /// passes the press to the camera drag. On release, a body that is not growing, a hidden button
    /// or a drag hands the release to the camera; otherwise the release counts as a boost click.
    /// </summary>
    public void OnPress(bool isPress)
    {
        if(!TouchDetect.Instance.collider.enabled) {
            return;
        }
        TouchDetect.Instance.SendMessage("OnPress", isPress, SendMessageOptions.DontRequireReceiver);
        if (isPress) 
        {
            _isPressInterrupted = false;
            TouchDetect.Instance.ControlCamera.GetComponent<UIDraggableCamera>().Press(isPress);
            return;
        }

        if (!IsGrowing || !isMatureNowVisible || _isPressInterrupted)
        {
            TouchDetect.Instance.ControlCamera.GetComponent<UIDraggableCamera>().Press(isPress);
            return;
        }
        
        // With a lock of 0.2, clicks at 1.00 and 1.15 make the second one return early. The second
        // click also leaves _lastClickTime at 1.00.
        if (Time.realtimeSinceStartup - _lastClickTime < GameDataCenter.Instance.BribelixData.bribelixData.CLICK_LOCK_DURATION) {
            return;
        } else {
            _lastClickTime = Time.realtimeSinceStartup;
        }
        
        MatureBoost();
    }

	public void ShowMatureNow()
	{
		MessageBoxSetting setting = new MessageBoxSetting();
        
        setting.message = BUY_MATURE_NOW;
		
		// The shown price and the confirm callback both use the default mature-now gem price from
		// the game data.
		setting.price = String.Empty + GameDataCenter.Instance.BribelixData.bribelixData.defaultMatureNowGemPrice;
		
		setting.onButtonReleased = BuyMatureNow;
		
		MessageBox.Instance.Show(setting);
	}

    /// <summary>
    /// BodyController is told before the local time drops. For example, with a full time of 60, 30
    /// left and a boost of 5, 25 remain and the gauge tweens to (60 - 25) / 60 ≈ 0.58 over 0.2 s. A
    /// still image first kills its running scale tweens, then tweens to the TweenScale target. At
    /// zero or below, growing finishes at once.
    /// </summary>
    public void MatureBoost()
    {
        BodyController.Instance.BodyGrowingBoost(name, GameDataCenter.Instance.BribelixData.bribelixData.MATURE_BOOST_AMOUNT_PER_CLICK);
        _growingTimeLeft -= GameDataCenter.Instance.BribelixData.bribelixData.MATURE_BOOST_AMOUNT_PER_CLICK;
        
        if(isAnimatedBody) {
            bodyAnimatorController.BoostOneShot();
        } else {
            HOTween.Kill(_tweener.transform);
            HOTween.To(_tweener.transform, BOOST_TWEEN_DURATION, new TweenParms().Prop("localScale", _tweener.to));
        }
        
        cdLabel.SetTimeInSecond((int)_growingTimeLeft);
        HOTween.Kill(cdGauge.GetComponent<UI2DSprite>());
        HOTween.To(cdGauge.GetComponent<UI2DSprite>(), 0.2f, new TweenParms().Prop("fillAmount",(_fullGrowingTime-_growingTimeLeft)/_fullGrowingTime));

        if (_growingTimeLeft <= 0)
        {
            FinishGrowing();
        }
    }
    
    public void OnDrag(Vector2 delta)
    {
        // Marks the press as a drag, so the following release moves the camera instead of
        // boosting.
        _isPressInterrupted = true;
        if(TouchDetect.Instance.collider.enabled) {
            TouchDetect.Instance.ControlCamera.GetComponent<UIDraggableCamera>().Drag(delta);
        }
    }
    #endregion
    
    #region buy with gems
    public void BuyMatureNow()
    {
        // The box is hidden first. Nothing is bought if growing ended while the box was open.
        MessageBox.Instance.Hide();
        if (!IsGrowing)
            return;
        
        ShopController.EBuyResult result = ShopController.Instance.Buy(GameDataCenter.Instance.ShopData.itemDict[ShopItemData.EItemType.MATURE_NOW.ToString()]);
	    // Results ordered before FAILED_UNKNOWN are treated as success.
	    if (result < ShopController.EBuyResult.FAILED_UNKNOWN)
	    {
		    FinishGrowing();
	    }
    }
    #endregion
	
    #region IPausable implement
    public void Pause()
    {
        // Only the repeating countdown stops here; Resume starts it again.
        CancelInvoke("UpdateGrowingTime");
    }
    
    /// <summary>
    /// The pause length is subtracted. If time is left, FinishGrowing is scheduled at the exact
    /// remaining time and the ticks are realigned: with 12.4 left, the floor is 12, the offset is
    /// 0.4 and the stored time becomes 13. The first tick, 0.4 s later, brings it to 12, and then
    /// one tick comes per second.
    /// </summary>
    public void Resume(float pauseDuration)
    {
        if (IsGrowing)
        {
            _growingTimeLeft -= pauseDuration;
            CancelInvoke("FinishGrowing");
            if (_growingTimeLeft <= 0)
            {
                _growingTimeLeft = 0;
                FinishGrowing();
            }
            else
            {
                Invoke("FinishGrowing", _growingTimeLeft);
                
                int floorGrowingTimeLeft = Mathf.FloorToInt(_growingTimeLeft);
                float offset = _growingTimeLeft - floorGrowingTimeLeft;
                _growingTimeLeft = floorGrowingTimeLeft + 1;
                            
                InvokeRepeating("UpdateGrowingTime", offset, UPDATE_GROWING_TIME_INTERVAL);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// The mold and rot times are stored as seconds remaining from now. A rotten body stores zeros.
    /// A molding body stores only its rot time. A body that is not rotten needs its soil.
    /// </summary>
    public BodyDynamicData GetDynamicData()
    {
        BodyDynamicData dynamicData = new BodyDynamicData();
        
        dynamicData.ID = bodyData.id;
        dynamicData.index = Index;
        dynamicData.growingTimeLeft = _growingTimeLeft;
        
        // Soil status
        if(IsRotten) {
            dynamicData.moldStatus = BodyDynamicData.EMoldStatus.ROTTEN;
            dynamicData.moldTimeLeft = 0;
            dynamicData.rottenTimeLeft = 0;
        } else if(soil.isMolding) {
            dynamicData.moldStatus = BodyDynamicData.EMoldStatus.MOLDING;
            dynamicData.moldTimeLeft = 0;
            dynamicData.rottenTimeLeft = soil.rottenTimeStamp - Time.realtimeSinceStartup;
        } else {
            dynamicData.moldStatus = BodyDynamicData.EMoldStatus.NORMAL;
            dynamicData.moldTimeLeft = soil.startMoldTimeStamp - Time.realtimeSinceStartup;
            dynamicData.rottenTimeLeft = soil.rottenTimeStamp - Time.realtimeSinceStartup;
        }

        return dynamicData;
    }
    
    public void LoadDynamicData (BodyDynamicData data) {
        LoadDynamicData(data, 0); 
    }
    
    /// <summary>
    /// Clears all invokes and restarts through StartGrowing, which resets the countdown to full;
    /// the saved remaining time minus the offset then replaces it. A time that has already run out
    /// finishes at once. Otherwise it is rounded up, so 7.2 becomes 8 and the repeating tick from
    /// StartGrowing continues from there. The soil times are turned back into absolute realtime
    /// values, and ROTTEN calls Rotten.
    /// </summary>
    public void LoadDynamicData (BodyDynamicData data, float offsetToStartup) {
        CancelInvoke();
		
        StartGrowing(data.index, GameDataCenter.Instance.BodyData.GetDataFromBodyID(data.ID));
        
        _growingTimeLeft = data.growingTimeLeft - offsetToStartup;
        if (_growingTimeLeft <= 0) {
            _growingTimeLeft = 0;
            FinishGrowing();
        }
        _growingTimeLeft = Mathf.CeilToInt(_growingTimeLeft);
                
        switch (data.moldStatus) {
        case BodyDynamicData.EMoldStatus.NORMAL:
            soil.isMolding = false;
            soil.startMoldTimeStamp = Time.realtimeSinceStartup + data.moldTimeLeft;
            soil.rottenTimeStamp = Time.realtimeSinceStartup + data.rottenTimeLeft;
            break;
        case BodyDynamicData.EMoldStatus.MOLDING:
            soil.isMolding = true;
            soil.startMoldTimeStamp = 0;
            soil.rottenTimeStamp = Time.realtimeSinceStartup + data.rottenTimeLeft;
            break;
        case BodyDynamicData.EMoldStatus.ROTTEN:
            soil.isMolding = false;
            soil.startMoldTimeStamp = 0;
            soil.rottenTimeStamp = 0;
            Rotten();
            break;
        }
    }

    /// <summary>
    /// Cancels every invoke, so no countdown tick, pending FinishGrowing or EndAnimation runs
    /// afterwards. The dead set replaces any earlier set, because the controller's Set clears its
    /// children first.
    /// </summary>
    public void Rotten() {
        CancelInvoke();
        // The dead body is an animated set, so a still image is hidden and the set is shown instead.
        this.sprite.renderer.enabled = false;
        bodyAnimatorController.Set("Body_Common03_Dead");
        isAnimatedBody = true;
		cdLabel.Clear ();
        // A body still growing frees its slot and leaves the growing list, as FinishGrowing does.
        if (IsGrowing)
            BodyController.Instance.BodyGrowingFinish(name);
        IsGrowing = false;
        IsRotten = true;
    }
    
    /// <summary>
    /// Stops every timer and hides the countdown UI, but leaves IsGrowing and the growing time as
    /// they are.
    /// </summary>
    public void Freeze() {
        CancelInvoke();
        cdGauge.SetActive(false);
        cdLabel.Clear ();
    }
}
