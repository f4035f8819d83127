/*
 * Carries out the effects of eaten function food. EatFunctionFood sends the feed's function name
 * as a Unity message to this GameObject, so names such as Bomb, HeadSpeed, FoodSpeed, GrowBody,
 * ChangeFoodPack and ChangeFoodProg run the method of that name with a FeedFunctionParam. A second
 * function follows after a short delay. Timed effects schedule their own end with Invoke and
 * cancel any pending end first. A bomb locks input and spawning and keeps its damage in
 * _bombDamageLength for the delayed steps. It ends by cutting the body and restoring input in
 * ResumeBombPause.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class FoodFunctionController : MonoBehaviour {
    private static FoodFunctionController _instance = null;
    public static FoodFunctionController Instance {
        get { return _instance; }
    }

    private FeedData _cachedFeedData;
    private System.Collections.Generic.Queue<FeedData> _cachedFeedQueue = new System.Collections.Generic.Queue<FeedData>();
    /// <summary>
    /// Damage of the bomb in progress. Bomb sets it, and the delayed revive, scroll, shake and cut
    /// steps read it.
    /// </summary>
    private int _bombDamageLength;

    /// <summary>
    /// Seconds between a feed's first function and its second.
    /// </summary>
    float FUNCTION2_EFFECT_DELAY = 0.1f;
    
    string _originalFoodPack = string.Empty;
    
    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }

    void Start() {
        SaveDataCenter.Instance.onLoadComplete += CheckBombStateAfterRestart;
    }
    
    /// <summary>
    /// Bomb stores a regular bomb's param and feed id in saved data. When a load finds them set,
    /// the same bomb is replayed through BombAfterRestart.
    /// </summary>
    private void CheckBombStateAfterRestart() {
        if (!string.IsNullOrEmpty(GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam))
        {
            BombAfterRestart(
                GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam,
                GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfID);
        }
    }

    public void EatFunctionFood(FoodFly fly) {
        
        Debug.Log("EatFunctionFood: "+fly.feedData.function+", "+fly.feedData.parameter+", "+fly.feedData.FunctionDuration);

        FeedFunctionParam data = new FeedFunctionParam();
        data.feedId = fly.feedData.id;
        data.functionName = fly.feedData.function;
        data.duration = fly.feedData.FunctionDuration;
        data.param = fly.feedData.parameter;
        // The function name is the method name. With DontRequireReceiver, a name no component here
        // handles does nothing.
        gameObject.SendMessage(fly.feedData.function, data, SendMessageOptions.DontRequireReceiver);
        
        // A second function runs only if it is named and does not start with a slash; "/Bomb", for
        // example, is skipped.
        if (string.IsNullOrEmpty(fly.feedData.function2) || fly.feedData.function2.StartsWith("/")) //strike through function2
            return;
        // Each food waits in the queue, so two eaten within the delay each run their own second
        // function.
        _cachedFeedQueue.Enqueue(fly.feedData);
        Invoke("EatFunction2", FUNCTION2_EFFECT_DELAY);
    }

    /// <summary>
    /// Takes the oldest queued feed, so it must only run after EatFunctionFood has queued it.
    /// </summary>
    public void EatFunction2() {
        _cachedFeedData = _cachedFeedQueue.Dequeue();
        FeedFunctionParam data = new FeedFunctionParam();
        data.feedId = _cachedFeedData.id;
        data.functionName = _cachedFeedData.function2;
        data.duration = _cachedFeedData.FunctionDuration2;
        data.param = _cachedFeedData.parameter2;
        Debug.Log("EatFunctionFood2: " + _cachedFeedData.function2 + ", " +
                  _cachedFeedData.parameter2 + ", " + _cachedFeedData.FunctionDuration2);
        gameObject.SendMessage(_cachedFeedData.function2, data, SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Fills only the param and feed id, the two fields Bomb reads.
    /// </summary>
    public void BombAfterRestart(string param, string id) {
        Debug.Log("BombAfterRestart");
        FeedFunctionParam data = new FeedFunctionParam();
        data.param = param;
        data.feedId = id;
        Bomb(data);
    }
    
    public void Bomb(FeedFunctionParam data) {
        // Logs an analytics event named after the feed id, with the body count plus one and the
        // current subpattern name.
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Length, Pattern"] = (BodyController.Instance.bodyCount + 1).ToString() + ", " + FeedSpawnController.Instance.currentSubpatternName;
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Playfield_Eat_Bomb.ToString() + "_" + data.feedId, FlurryController.Instance.paramDict, false);
        
        Debug.Log("Eat Bomb: " + data.param);
        if(BodyController.Instance.bodyCount == 0)
            return;  //won't get damage
        // Input stays off until ResumeBombPause turns it back on.
        TouchDetect.Instance.gameObject.collider.enabled = false;
        TouchDetect.Instance.canPress = false;
        HeadController.Instance.CloseMouth();
        // Both handlers are removed before one is added, so repeated bombs leave a single handler.
        HeadController.Instance.onBombEffectEnd -= BombScrollCamera;
        HeadController.Instance.onBombEffectEnd -= RevivePopup;
        bool isKarmaBomb = false;
        // A K prefix marks a karma bomb: "K5" deals 5 and clears any stored bomb. A plain "3"
        // deals 3 and is stored so that a restart replays it. The rest of param must parse as an
        // integer.
        if(data.param.StartsWith("K")) {
            // Bomb from karma
            isKarmaBomb = true;
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam = string.Empty;
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfID = string.Empty;
            _bombDamageLength = int.Parse(data.param.Substring(1));
        } else {
            // Regular Bomb
            isKarmaBomb = false;
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfParam = data.param;
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.isWaitingBombDecisionOfID = data.feedId;
            _bombDamageLength = int.Parse(data.param);
        }
        // Persists the stored or cleared bomb before the effects start.
        SaveDataCenter.Instance.Save();
        Debug.Log("Karma?"+isKarmaBomb+"; damage: "+_bombDamageLength);
        // A regular bomb ends in the revive offer, while a karma bomb goes straight to scrolling
        // and cutting.
        if(!isKarmaBomb) {
            HeadController.Instance.onBombEffectEnd += RevivePopup;
        } else {
            HeadController.Instance.onBombEffectEnd += BombScrollCamera;
        }
        
        FeedSpawnController.Instance.Pause();
        HeadController.Instance.PlayBombEffects(_bombDamageLength);
    }
    /// <summary>
    /// Handles the end of a regular bomb's effect: it unsubscribes itself and offers a revive sized
    /// to the damage.
    /// </summary>
    public void RevivePopup() {
        Debug.Log("RevivePopup");
        HeadController.Instance.onBombEffectEnd -= RevivePopup;
        ReviveController.Instance.Show(_bombDamageLength);
        HeadHint.Instance.EnableHint(HeadHint.EHintType.DIALOGUE, true, LocalizationManager.Instance.GetText("Revive_SaveMe"));
    }

    /// <summary>
    /// Handles the end of a karma bomb's effect. BombShake follows at 0.2 s and OnBombEffectFinish
    /// at 1.4 s.
    /// </summary>
    public void BombScrollCamera() {
        HeadController.Instance.onBombEffectEnd -= BombScrollCamera;
        HeadController.Instance.EndBombBribelixAnimation();
        TouchDetect.Instance.ControlCamera.GetComponent<CameraStopDetector>().enabled = false;
        PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().enabled = true;
        PressMenuController.Instance.gameObject.GetComponent<TweenPosition>().PlayForward();
        
        int scrollTargetLength = 0;
        // The camera goes to where the body will end. Length 10 with 3 damage scrolls to 7, while
        // 0 or 12 damage scrolls to 0.
        if(_bombDamageLength == 0 ||_bombDamageLength >= BodyController.Instance.bodyLength)
        {
            scrollTargetLength = 0;
        }
        else
        {
            scrollTargetLength = BodyController.Instance.bodyLength - _bombDamageLength;
        }
        // NOTE: snatched from scrollback
        CameraMover.Instance.ScrollToSoilPosition(GroundController.Instance.GetSoilFromLength(scrollTargetLength).transform);
        
        Invoke("BombShake", 0.2f);
        Invoke("OnBombEffectFinish", 1.4000001f);
    }

    public void BombShake() {
        HeadController.Instance.BombShake(_bombDamageLength);
    }

    public void OnBombEffectFinish() {
        AudioManager.Instance.Play(AudioManager.ESFXType.BombBody, false);
        // Uses the same cases as the scroll. Damage 0 or at least the length cuts to "0";
        // otherwise length 10 and damage 3 cuts to "7".
        if(_bombDamageLength == 0 ||_bombDamageLength >= BodyController.Instance.bodyLength) {
            _bombDamageLength = BodyController.Instance.bodyLength; //because of 'revive', so that the patch after-MISSION-clear will be accurate
            Debug.Log("Bomb: Cut all");
            BodyController.Instance.CutBody("0");
        } else {
            Debug.Log("Bomb: Cut to "+(BodyController.Instance.bodyLength - _bombDamageLength) );
            BodyController.Instance.CutBody((BodyController.Instance.bodyLength - _bombDamageLength).ToString());
        }
       
        ResumeBombPause();
    }
    
    /// <summary>
    /// Undoes Bomb's lock: touch, all HOTween tweens, spawning, the touch collider and the camera
    /// stop detector.
    /// </summary>
    public void ResumeBombPause() {
        TouchDetect.Instance.canPress = true;
        Holoville.HOTween.HOTween.Play();
        FeedSpawnController.Instance.Resume();
        TouchDetect.Instance.gameObject.collider.enabled = true;
        TouchDetect.Instance.ControlCamera.GetComponent<CameraStopDetector>().enabled = true;
    }

    /// <summary>
    /// Runs the same restore that ends the karma path.
    /// </summary>
    public void OnRevive() {
        ResumeBombPause();
    }

    public void HeadSpeed(FeedFunctionParam data) { // config
        Debug.Log("HeadSpeed: "+data.param+", "+data.duration);
        // Cancelling first makes a new speed food restart the timer, so one eaten mid-effect lasts
        // its full duration.
        CancelInvoke("OnHeadSpeedEffectFinish");
        Invoke("OnHeadSpeedEffectFinish", data.duration);
        
        // Invariant culture makes "0.5" parse the same under any device locale.
        float speedFactor = float.Parse(data.param, System.Globalization.CultureInfo.InvariantCulture);
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentHeadSpeedFactor = speedFactor;
        
        // A factor below 1 shows ice with its own timed end. A factor of 1 or more shows the party
        // effect, with no end scheduled here.
        if(speedFactor < 1.0f) {
            CastIceEffect();
            CancelInvoke("EndIceEffect");
            Invoke("EndIceEffect", data.duration);
        } else { // if we ever have multiple fast-growers....
            CastPartyTime();
        }
    }
    
    /// <summary>
    /// Only the factor resets here; ice ends on its own timer.
    /// </summary>
    public void OnHeadSpeedEffectFinish() {
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentHeadSpeedFactor = 1.0f;
    }

    public void CastIceEffect() {
        Debug.Log("CastIceEffect");
        
        Hashtable args = new Hashtable();
        args["Y"] = HeadController.Instance.MouthPosition.y;
        BribelixHeadSFX.Instance.SetSFX(BribelixHeadSFX.EHeadSFX.ICE, args);
        HeadAnimationTriggers.Instance.OnBombShake();
    }
    public void EndIceEffect() {
        BribelixHeadSFX.Instance.FinishSFX(BribelixHeadSFX.EHeadSFX.ICE, null);
    }
    
    public void CastPartyTime() {
        BribelixHeadSFX.Instance.SetSFX(BribelixHeadSFX.EHeadSFX.MUSHROOM, null);
    }

    public void FoodSpeed(FeedFunctionParam data) {
        Debug.Log("FoodSpeed: "+data.param+", "+data.duration);
        // As with HeadSpeed, a new food speed restarts the reset timer.
        CancelInvoke("OnFoodSpeedEffectFinish");
        Invoke("OnFoodSpeedEffectFinish", data.duration);
        
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodSpeedFactor = 
            float.Parse(data.param, System.Globalization.CultureInfo.InvariantCulture);
    }
    
    public void OnFoodSpeedEffectFinish() {
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodSpeedFactor = 1.0f;
    }
    
    //for ad token
    public void FastGrowByTokens(int fastGrowAmount) {
        AudioManager.Instance.Play(AudioManager.ESFXType.PowerAte, false);
        BribelixHeadSFX.Instance.SetSFX(BribelixHeadSFX.EHeadSFX.FASTGROW, null);
        // Differs from GrowBody only in the effect shown and the false flag passed to
        // GrowBodySequence.
        BodyController.Instance.GrowBodySequence(fastGrowAmount, false);

    }
    
    public void GrowBody(FeedFunctionParam data) {
       Debug.Log("Growbody: "+data.param);
        AudioManager.Instance.Play(AudioManager.ESFXType.PowerAte, false);
        BribelixHeadSFX.Instance.SetSFX(BribelixHeadSFX.EHeadSFX.RUBY, null);
        // param is the amount to grow and must parse as an integer.
        BodyController.Instance.GrowBodySequence(int.Parse(data.param), true);
    }

    public void ChangeFoodPack(FeedFunctionParam data) {
       Debug.LogWarning("ChangeFoodpack: "+data.param);
       
        FeedPackData feedPack = GameDataCenter.Instance.FeedPackData.GetFeedPackByID(data.param);
        // An unknown id logs an error and leaves the current pack and any pending revert as they
        // are.
        if(feedPack == null) {
            Debug.LogError("ChangeFoodPack failed: unknown foodpack -> "+data.param);
            return;
        }
        
        FeedSpawnController.Instance.FetchFeedPack(feedPack);
        // Reverts after the duration; a later pack change replaces the earlier one's revert.
        CancelInvoke("ChangeFoodpackFinish");
        Invoke("ChangeFoodpackFinish", data.duration);
    }


    public void ChangeFoodpackFinish() {
       Debug.Log("ChangeBackFoodpack");
       // Returns to the pack of the current level.
       FeedSpawnController.Instance.FetchCurrentLevelFeedPack();
    }

    public void ChangeFoodProg(FeedFunctionParam data) {
        Debug.LogWarning("ChangeFoodProg: "+data.param);
        AudioManager.Instance.Play(AudioManager.ESFXType.StarAte, false);
        // param names the special pattern to fetch.
        FeedSpawnController.Instance.FetchSpecialPattern(data.param);
        // Reverts to the level pattern after the duration; a later call replaces the earlier
        // one's revert.
        CancelInvoke("ChangeFoodprogFinish");
        Invoke("ChangeFoodprogFinish", data.duration);
    }
    
    public void ChangeFoodprogFinish() {
        Debug.LogWarning("ChangeFoodprogFinish");
        FeedSpawnController.Instance.FetchCurrentLevelPattern();
    }

}

/// <summary>
/// Holds the arguments of one feed function as sent through SendMessage; duration is in seconds,
/// for Invoke.
/// </summary>
public class FeedFunctionParam {
    public string feedId;
    public string functionName;
    public string param;
    public float duration;
}
