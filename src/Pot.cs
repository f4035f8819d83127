/*
 * Drives the cauldron on the result screen, from the moment the dropped body stack touches it
 * until play resumes. Its trigger starts the per-body shake loop in ResultScreenController, which
 * calls PotShake and IncrementLengthDisplay once per body and later Lift. Lift saves the counted
 * tokens and raises the pot with a position tween. From there the player can slide on to the
 * collection and social panels, or spend tokens through FastGrow, which counts the tokens down,
 * fades the mask and calls Finish. Reset must run before each sequence, because it re-arms the
 * trigger collider and reloads the token and coin baselines.
 */
using UnityEngine;

public class Pot : MonoBehaviour {
	private const float LIFT_TO_FINISH_DELAY = 2f;
	/// <summary>
	/// Used twice: as the wait between snapping the pot down and raising it in Lift, and as the
	/// wait between the reverse lift ending and Finish.
	/// </summary>
	private const float MOVEDOWN_TO_FINISH_DELAY = 0.3f;
	public FrontMostMask mask;
	public LengthBoosterController lengthBoosterController;

	/// <summary>
	/// Reloaded from saved data in Reset and raised by one per body shake; Lift reads it back
	/// through the label text.
	/// </summary>
	int _currentWormToken = 0;
	/// <summary>
	/// Coins at Reset and coins landed since; OnCoinAnimationEnd combines the two.
	/// </summary>
	int _moneyAtStart = 0;
	int _currentProfit = 0;
	/// <summary>
	/// Length bought through FastGrow. A nonzero value makes Finish schedule the growth, and only
	/// Reset clears it.
	/// </summary>
	int _fastGrowAmount = 0;

	void Awake () {
		BuildObjReference();
	}

	void Start () {
		lengthBoosterController.pot = this;
	}

	// result panels
	UIPanel 	_scorePanel;
	UIPanel		_collectionPanel;
	UIPanel 	_socialPanel;

	// score
	UILabel 	_wormTokenNumberLabel;
	BiDirectionAnimationNumber _tokenTweener;
	UILabel		_moneyNumberLabel;
	GameObject	_lengthRecordNotifier;
	GameObject 	_moneyRecordNotifier;
	GameObject 	_newBodyNotifier;
	Animator 	_animator;
	TweenPosition _liftTweener;

	[HideInInspector]
	public MoneyRewardPanel _rewardPanel;

	/// <summary>
	/// Children are found by fixed names, so a renamed child makes FindChild return null and the
	/// following access throw.
	/// </summary>
	void BuildObjReference () {
		_scorePanel 			= transform.FindChild("ScorePanel").gameObject.GetComponent<UIPanel>();
		_wormTokenNumberLabel	= _scorePanel.transform.FindChild("LengthLabel").FindChild("Number").gameObject.GetComponent<UILabel>();
		_tokenTweener			= _wormTokenNumberLabel.gameObject.GetComponent<BiDirectionAnimationNumber>();
		_moneyNumberLabel 		= _scorePanel.transform.FindChild("Money").FindChild("Number").gameObject.GetComponent<UILabel>();
		_lengthRecordNotifier 	= _scorePanel.transform.FindChild("LengthLabel").FindChild("NewRecord").gameObject;
		_moneyRecordNotifier 	= _scorePanel.transform.FindChild("Money").FindChild("NewRecord").gameObject;
		_newBodyNotifier		= _scorePanel.transform.FindChild("NewBody").FindChild("NewBody").gameObject;

		_collectionPanel		= transform.FindChild("CollectionPanel").gameObject.GetComponent<UIPanel>();
		_socialPanel			= transform.FindChild("SocialPanel").gameObject.GetComponent<UIPanel>();

		_animator				= transform.FindChild("Bg_Cauldron").FindChild("RootAnimator").gameObject.GetComponent<Animator>();
		_liftTweener			= gameObject.GetComponent<TweenPosition>();

		_rewardPanel			= transform.FindChild("MoneyRewardPanel").gameObject.GetComponent<MoneyRewardPanel>();
		// Removing the handler before adding it keeps a single subscription if this runs more than
		// once.
		_rewardPanel.onCoinAnimationEnd -= OnCoinAnimationEnd;
		_rewardPanel.onCoinAnimationEnd += OnCoinAnimationEnd;
	}

	public void Reset () {
		transform.localPosition = _liftTweener.from;
		_liftTweener.enabled = false;
		_currentWormToken = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens;
		_fastGrowAmount = 0;
		_moneyAtStart = GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin;
		_currentProfit = 0;
		_wormTokenNumberLabel.text = _currentWormToken.ToString();
		_moneyNumberLabel.text = string.Empty;
		_lengthRecordNotifier.SetActive(false);
		_moneyRecordNotifier.SetActive(false);
		_newBodyNotifier.SetActive(false);

		ResetPanelPosition();
		// Re-enables the trigger that OnTriggerEnter switches off, so the next drop can start the
		// shake loop.
		gameObject.collider.enabled = true;
	}

	float _shakeDuration = 0;

	/// <summary>
	/// A nonzero _shakeDuration stops PotShake from scheduling its own short stop. Any pending
	/// StopShake is replaced, so only the latest duration counts.
	/// </summary>
	public void PotShakeRepeat (float duration) {
		_animator.speed = 3f;
		_shakeDuration = duration;
		PotShake();
		CancelInvoke("StopShake");
		Invoke("StopShake", _shakeDuration);
	}

	public void PotShake () {
		_animator.enabled = true;

		// A single shake, with no repeat running, ends after 0.167 seconds. During PotShakeRepeat
		// the timed StopShake ends it instead.
		if (Mathf.Approximately(_shakeDuration, 0)) {
			Invoke("StopShake", 0.167f);
		}
	}

	public void IncrementLengthDisplay () {
		_currentWormToken ++;
		_wormTokenNumberLabel.text = string.Empty + _currentWormToken;
	}

	public void StopShake () {
		_animator.speed = 1f;
		// Clearing the duration returns later PotShake calls to single short shakes.
		_shakeDuration = 0;
		_animator.enabled = false;
	}


	////////////////////////////////////////////////////////////
	// collider trigger
	// after body collider (the big one) enter the pot
	void OnTriggerEnter (Collider other) {
		Debug.Log("OnTriggerEnter: " + other.gameObject.name + "@" + Time.realtimeSinceStartup);
		// Switched off on first contact so each drop starts the shake loop once; Reset turns it
		// back on.
		gameObject.collider.enabled = false;
		ResultScreenController.Instance.StartToShake();
	}


	////////////////////////////////////////////////////////////
	// Lift ACTION
	// 	- Execute after all bodies are dropped into pot
	// 	- execute Invoke("DelayedLift", MOVEDOWN_TO_FINISH_DELAY)
	public void Lift () {
		Debug.Log("Lift");
		// The label always holds an integer here, since Reset and IncrementLengthDisplay only ever
		// write the field's value into it.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens = int.Parse(_wormTokenNumberLabel.text);
		lengthBoosterController.Refresh();

		_lengthRecordNotifier.SetActive(false);
		_newBodyNotifier.SetActive(false);
		// Snapping to the tween's start before the delayed play makes every lift begin from the
		// same spot.
		transform.localPosition = _liftTweener.from;
		Invoke("DelayedLift", MOVEDOWN_TO_FINISH_DELAY);
	}

	public void DelayedLift () {
		_liftTweener.enabled = true;
		_liftTweener.ResetToBeginning();
		_liftTweener.PlayForward();
	}

	public void OnCoinAnimationEnd (string coinName) {
		_currentProfit ++;
		// Shows starting coins plus coins landed times COIN_TO_EFFECT_RATIO. For example, a start
		// of 100, 3 coins and a ratio of 5 show 115.
		ResultScreenController.Instance.moneyLabel.text = string.Empty + (_moneyAtStart + _currentProfit * PopupCutBody.COIN_TO_EFFECT_RATIO).ToString();
	}


	/// <summary>
	/// Runs when the lift tween ends. The forward run from DelayedLift does nothing, while the
	/// reverse run started by MoveDown schedules Finish.
	/// </summary>
	public void OnLiftOver () {
		if (_liftTweener.direction == AnimationOrTween.Direction.Forward) {

		}
		else {
			Invoke("Finish", MOVEDOWN_TO_FINISH_DELAY);
		}
	}

	public void ResetPanelPosition () {
		_scorePanel.transform.localPosition = Vector3.zero;
		// The collection panel waits at the end point of the score panel's slide.
		_collectionPanel.transform.localPosition = _scorePanel.gameObject.GetComponent<TweenPosition>().to;
	}

	public void ToCollectionPanel () {
		ResultScreenBackButton.Instance.onPressed = null;
		_collectionPanel.gameObject.GetComponent<CollectionPanel>().RefreshStatus();
		_scorePanel.gameObject.GetComponent<TweenPosition>().PlayForward();
		_collectionPanel.gameObject.GetComponent<UIPlayTween>().tweenGroup = 1;
		_collectionPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
		// The social panel follows half a second after the collection panel starts.
		Invoke("ToSocialPanel", 0.5f);
	}

	public void ToSocialPanel () {
		_socialPanel.gameObject.GetComponent<UIPlayTween>().tweenGroup = 1;
		_socialPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
		_collectionPanel.gameObject.GetComponent<UIPlayTween>().tweenGroup = 0;
		_collectionPanel.gameObject.GetComponent<UIPlayTween>().Play(true);
	}

	public void MoveDown () {
		_liftTweener.PlayReverse();
	}

	/// <summary>
	/// The price comes off the saved total at once, and the label is set toward the new total; for
	/// example, 50 tokens and a price of 20 leave 30. A tick sound repeats every 0.1 seconds until
	/// the token tweener raises onSetFinished, which leads to FadeOut. Input stays locked until
	/// Finish.
	/// </summary>
	public void FastGrow (LengthBoosterData growData) {
		InputController.Instance.LockInput();
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens -= growData.price;
		_tokenTweener.SetNumber(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalWormTokens);
		_fastGrowAmount = growData.length;

		InvokeRepeating("PlayTokenMinusSFX", 0, 0.1f);

		// Removing first keeps FadeOut subscribed once, even if FastGrow runs again before the
		// count finishes.
		_tokenTweener.onSetFinished -= FadeOut;
		_tokenTweener.onSetFinished += FadeOut;
	}

	public void PlayTokenMinusSFX () {
		AudioManager.Instance.Play(AudioManager.ESFXType.GemCollect);
	}

	public void FadeOut () {
		// The spend sound plays only if the tick is still repeating, so a second call does not
		// replay it.
		if (IsInvoking("PlayTokenMinusSFX")) {
			CancelInvoke("PlayTokenMinusSFX");
			AudioManager.Instance.Play(AudioManager.ESFXType.GemSpend);
		}

		_tokenTweener.onSetFinished -= FadeOut;

		InputController.Instance.LockInput();
		// flurry
		FlurryController.Instance.paramDict.Clear();
		FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
		FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Result_Retry.ToString(), FlurryController.Instance.paramDict, false);
		
		// The mask fade and Finish share the lift tween's duration plus delay, so the screen
		// changes as the fade ends.
		mask.FadeOut(_liftTweener.duration + _liftTweener.delay);
		Invoke("Finish", _liftTweener.duration + _liftTweener.delay);
	}

	/// <summary>
	/// When a fast grow is pending, this holds off the level-up label tween and hides the food
	/// pool, then runs the growth after 0.5 seconds. FastGrowAnimationFinished restores both 5
	/// seconds later.
	/// </summary>
	public void Finish () {
		InputController.Instance.UnlockInput();
		ResultScreenBackButton.Instance.onPressed = null;
		ResultScreenController.Instance.Hide();
		BodyController.Instance.SetTailPosition();
		CameraMover.Instance.ScrollToTop();

		if (_fastGrowAmount > 0) {
			LengthLabelLevelUpTween.Instance.RefreshLength();
			LengthLabelLevelUpTween.Instance.isEnabled = false;
			FoodPoolController.Instance.gameObject.SetActive(false);
			Invoke("FastGrowAfterFinish", 0.5f);
		}
	}
	public void FastGrowAfterFinish () {
		Debug.Log("FastGrowAfterFinish");
		FoodFunctionController.Instance.FastGrowByTokens(_fastGrowAmount);

		Invoke("FastGrowAnimationFinished", 5f);
	}

	public void FastGrowAnimationFinished () {
		LengthLabelLevelUpTween.Instance.isEnabled = true;
		FoodPoolController.Instance.gameObject.SetActive(true);
	}



}
