using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

/// <summary>
/// This script is attached on the prefabs under Resources/Ground/Prefab
/// </summary>
public class Soil : MonoBehaviour, IPauseable{
		
	public SoilData data;
	
	private Body _body;
	
	public float moldInterval = 0;
	public MoldData moldData;
	
	private bool _isMolding = false;
	
	private float _startMoldingTimeStamp = 0;
	private float _rottenTimeStamp = 0;
	/// <summary>
	/// Time.realtimeSinceStartup keeps running while game time is paused, which Resume relies on.
	/// </summary>
	public float _lastTickTime = 0;

	// About the monster	
	private const string MONSTER_PATH = "Art/Other/MonsterTemp";
	private GameObject _monsterObj;
	private int _punchCount = 0;

	private float _pauseTime = 0;

	private float _timeToNextTick = 0;
	
	// * Properties
	public Body body {
		get {
			return _body;
		}
		set {
			
			// OnBodySet runs before the field changes so it can compare the old body with the new
			// one.
			OnBodySet(value);
			
			_body = value;
		}
	}
	
	private void OnBodySet(Body newBody) {
		
		// If a body is en-stoned earlier, cancel the invoke before it moldes
		if (_body != null && newBody == null) {	

			// Cancels every pending Invoke on this soil, including both mold and rot timers.
			CancelInvoke();
		}
		// If a body is perfomed flying animation, then start to invoke the moldes
		else if (_body == null && newBody != null) {

		}
		
		if (newBody != null) {
			// A non-null body restarts the mold timers, even when replacing another body, unless
			// molding is already on.
			StartToCalculateMold_FixedTime();
		}
		
	}
	
	public bool isMolding {
		get {
			return _isMolding;
		}
		set {
			_isMolding = value;
			
			if (_isMolding) {
				StartMoldEffect();
			}
			else {
				StopMoldEffect();
				
			}
		}
	}
	
	public float startMoldTimeStamp {
		get {
			return _startMoldingTimeStamp;
		}
		set {
			_startMoldingTimeStamp = value;
			
			// Setting the stamp always reschedules Mold; a stamp in the past or 0 schedules
			// nothing.
			CancelInvoke("Mold");
			
			if (_startMoldingTimeStamp > Time.realtimeSinceStartup) {
				Invoke("Mold", _startMoldingTimeStamp - Time.realtimeSinceStartup);
			}
		}
	}
	
	public float rottenTimeStamp {
		get {
			return _rottenTimeStamp;
		}
		set {
			_rottenTimeStamp = value;
			
			CancelInvoke("RotBody");
			
			if (_rottenTimeStamp > Time.realtimeSinceStartup) {
				Invoke("RotBody", _rottenTimeStamp - Time.realtimeSinceStartup);
			}

		}
	}
	
	// * System Methods
	void Awake() {
		
		
	}
	
		
	void OnDestroy() {
		if (PauseManager.Instance.targetList.Contains(this.gameObject)) {
			PauseManager.Instance.targetList.Remove(this.gameObject);	
		}
	}

	// ================== Functions ==================
	
	/// <summary>
	/// The soil data attached on the soil
	/// </summary>
	/// <param name="soilData">Soil data.</param>
	public void SetSoilData(SoilData soilData) {
		this.data = soilData;
	}
	
	/// <summary>
	/// Starts to calculate mold by a given time interval
	/// </summary>
	public void StartToCalculateMold_FixedTime() {
		
		if (isMolding) {
			return;
		}
		
		// Cancel all invokation, will create new invoking stream
		CancelInvoke();
		
		int moldValue = data.moldValue;
		if (ItemEffectManager.Instance != null && ItemEffectManager.Instance.dynamicData != null) {
			moldValue += ItemEffectManager.Instance.dynamicData.moldValuePlus; 
		}
		moldData = GameDataCenter.Instance.MoldData.GetMoldDataFromMoldValue(moldValue);
		
		// The int overload of Random.Range excludes its max, so the +1 makes MaxMoldStartTime
		// reachable, e.g. 5..10 yields 5 to 10 seconds.
		float delay = Random.Range(moldData.MinMoldStartTime, moldData.MaxMoldStartTime + 1);

		// A max start time of 0 disables mold for this value, after all invokes were already
		// cancelled.
		if (moldData.MaxMoldStartTime == 0) {
			return;
		}
		
		// Set the time range for starting to cast mold
		// The timestamp when the monsterObj is awake	
		startMoldTimeStamp = Time.realtimeSinceStartup + delay;
		
		// The timestamp when the mold on the body is comould (killed)
		rottenTimeStamp = startMoldTimeStamp + moldData.RottenTime;
		
		// Registering with the pause manager lets Pause/Resume reconcile the real-time stamps.
		if (!PauseManager.Instance.targetList.Contains(this.gameObject)) {
			PauseManager.Instance.targetList.Add(this.gameObject);
		}
		
		// Mold is scheduled here and again by the startMoldTimeStamp setter, so it can run twice;
		// the isMolding check makes the second call return early.
		Invoke("Mold", delay);
	}
		
	/// <summary>
	/// On a toached signal
	/// </summary>
	/// <param name="isPress">If set to <c>true</c> is press.</param>
	public void OnPress(bool isPress) {
		
		// A tap counts on release only, and the press is still forwarded so dragging the camera
		// keeps working.
		if (isMolding && !isPress) {
			
			TryToCleanMolding();
		}
		
		if (body != null) {
			body.SendMessage("OnPress", isPress, SendMessageOptions.DontRequireReceiver);
		}
		else {
			TouchDetect.Instance.SendMessage("OnPress", isPress, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Molding soil overwrite UIButton.OnDrag method.
	/// </summary>
	/// <param name="delta">Moving vector.</param>
	public void OnDrag(Vector2 delta) {
		TouchDetect.Instance.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	public void TryToCleanMolding() {
		
		// Everytime a soil is touched, the monster object beats itself as if being hurt
		PunchMonster();
		
		// Reduce the punch count by 1
		_punchCount--;
		
		// When the monster is beat until 0, it disappears
		if (_punchCount <= 0) {
			CleanMolding();
		}
	}	
	
	public void CleanMolding() {

		// Cancel rot invocation
		CancelInvoke("RotBody");
		
		isMolding = false;
		
		// Calculate the next mold time only body is attached on this soil
		if (body != null) {
			StartToCalculateMold_FixedTime();
		}
		
	}


	public void Mold() {
		
		if (isMolding) {
			return;
		}
		
		// A soil left without a body drops all pending timers.
		if (body == null) {
			CancelInvoke();
			return;
		}

		isMolding = true;
			
		Debug.LogWarning("Mold: " + this.name);
		
		// The collider is pushed forward in z and doubled in height so taps reach the soil over
		// the monster.
		if (this.collider == null) {
			Debug.Log("no collider");
			
			NGUITools.AddWidgetCollider(this.gameObject);
			
			BoxCollider boxCollider = (BoxCollider) this.collider;
			
			boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -50);
			boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y * 2, boxCollider.size.z);
		}
		
	}
	
	public void RotBody() {		
		
		// Cancels all timers and clears the stamps, so a resume does not rot it again; the next
		// mold cycle starts only when a body is set again.
		CancelInvoke();
		startMoldTimeStamp = 0;
		rottenTimeStamp = 0;
		
		// if a body exists still
		if (body != null) {
			body.Rotten();
		}
		
		isMolding = false;
		
	}	
	
	public void StartMoldEffect() {
		
		// If the monsterObj is not yet created, create it.
		if (_monsterObj == null) {
			_monsterObj = Instantiate(Resources.Load(MONSTER_PATH)) as GameObject;
			
			_monsterObj.layer = this.gameObject.layer;
			NGUITools.SetChildLayer(_monsterObj.transform, this.gameObject.layer);
			
			_monsterObj.transform.parent = transform.FindChild("MonsterDock");
			_monsterObj.transform.localPosition = Vector3.zero;
			_monsterObj.transform.localScale = Vector3.one;
			
			Debug.Log("Create a monster");
		
			_monsterObj.SetActive(true);
			
			// If there is no collider attached on the soil, add the collider on it
			if (this.collider == null) {
				Debug.Log("no collider");
			
				NGUITools.AddWidgetCollider(this.gameObject);
			
				BoxCollider boxCollider = (BoxCollider) this.collider;
			
				boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y - boxCollider.size.y/2, -50);
				boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y * 2, boxCollider.size.z);
			}			
			
		}
		else {
			_monsterObj.SetActive(true);
		}
		
		// The punch count resets on every mold; KillMold taps clear it.
		_punchCount = moldData.KillMold;
		
		Debug.Log(_punchCount + " hit to kill the monster");
	}
	
	public void StopMoldEffect() {
		
		if (_monsterObj == null) {
			return;
		}
		
		PunchMonster();
		
		// The monster slides out after the punch plays, then OnMonsterMoveOut hides it and resets
		// its position for reuse.
		TweenParms parm = new TweenParms()
						.Prop("localPosition", new Vector3(-500, 0, 0))
						.OnComplete(OnMonsterMoveOut)
						.Delay(1.5f);
						
		HOTween.To(_monsterObj.transform, 1, parm);
	}
	
	public void PunchMonster() {
				
		if (_monsterObj == null) {
			return;
		}
		
		// Make the monster beats itself.
		iTween.Stop(_monsterObj);
		
		// Scale is reset before the punch so interrupted punches do not accumulate scale.
		_monsterObj.transform.localScale = Vector3.one;
		
		Hashtable args = new Hashtable();
		args["name"] = this.name + "_monsterPunch";
		args["amount"] = new Vector3(1.5f, 1.5f, 1.5f);
		args["time"] = 2.0f;
		args["oncomplete"] = "OnPunchMonsterStop";
		args["oncompletetarget"] = this.gameObject;
		
		iTween.PunchScale(_monsterObj, args);
	}
	
	public void OnMonsterMoveOut() {
		
		_monsterObj.transform.localPosition = Vector3.zero;
		_monsterObj.SetActive(false);
	}
	
	public void Pause () {
		
		_pauseTime = Time.realtimeSinceStartup;
	}
	
	public void Resume(float pauseDuration) {
		
		// A zero stamp means no mold cycle is pending, so there is nothing to reconcile.
		if (startMoldTimeStamp <= 0) {
			return;
		}
		
		if (Time.realtimeSinceStartup >= rottenTimeStamp) {
			RotBody();
		}
		else if (Time.realtimeSinceStartup >= startMoldTimeStamp) {
			
			// The stamp is zeroed before Mold so the setter cancels the scheduled Mold instead of
			// rescheduling it.
			startMoldTimeStamp = 0;
			
			Mold();			
		}
		else {
			
		}
		
	}
}
