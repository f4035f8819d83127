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
        Debug.Log("_totalY: " + _totalY);
        // Kills any running tween on the camera first so overlapping shakes do not fight over
        // localPosition.
        HOTween.Kill(TouchDetect.Instance.ControlCamera.transform);
        // Yoyo loops move between the current y and y plus YAmount; x and z are set to zero.
        HOTween.To(TouchDetect.Instance.ControlCamera.transform, bombDuration,
            new TweenParms().Prop("localPosition", new Vector3(0, _totalY + YAmount, 0)).Loops(loopTimes, LoopType.Yoyo).Ease(easeType));
    }
}
