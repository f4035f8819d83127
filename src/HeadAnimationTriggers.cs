using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Shakes the camera when a bomb hits the head.
/// </summary>
public class HeadAnimationTriggers : MonoBehaviour {

    public float YAmount = 5f;
    public float bombDuration = 0.4f;
    public int loopTimes = 6;

    public EaseType easeType = EaseType.EaseInElastic;

    private static HeadAnimationTriggers _instance = null;
    private float _shakeBaseY;
    private float _shakeEndTime;

    public static HeadAnimationTriggers Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void OnBombShake()
    {
        AudioManager.Instance.Play(AudioManager.ESFXType.BombHead, false);
        float _totalY = TouchDetect.Instance.ControlCamera.transform.localPosition.y;
        // A shake still running keeps its base, so the camera comes back to where the first began.
        if (Time.time < _shakeEndTime) _totalY = _shakeBaseY;
        _shakeBaseY = _totalY;
        _shakeEndTime = Time.time + bombDuration * loopTimes;
        Debug.Log("_totalY: " + _totalY);
        // Kills any running tween on the camera first so overlapping shakes do not fight over
        // localPosition.
        HOTween.Kill(TouchDetect.Instance.ControlCamera.transform);
        TouchDetect.Instance.ControlCamera.transform.localPosition = new Vector3(0, _totalY, 0);
        // Yoyo loops move between the base y and y plus YAmount; x and z are set to zero.
        HOTween.To(TouchDetect.Instance.ControlCamera.transform, bombDuration,
            new TweenParms().Prop("localPosition", new Vector3(0, _totalY + YAmount, 0)).Loops(loopTimes, LoopType.Yoyo).Ease(easeType));
    }
}
