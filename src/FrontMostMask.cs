/*
 * Shows a full-screen flash by tweening the alpha of the UI2DSprite on a child named "Mask". The
 * sprite stays disabled between flashes, and onFlashComplete fires once the mask fades back to
 * zero.
 */
using UnityEngine;
using Holoville.HOTween;

public class FrontMostMask : MonoBehaviour {
    
    public delegate void OnFlashComplete();
    
    public OnFlashComplete onFlashComplete;
    
    private UI2DSprite _maskSprite;
    private float _totalDuration;

    void Awake() {
        BuildObjReference();
    }

    public void BuildObjReference() {
        _maskSprite = transform.FindChild("Mask").gameObject.GetComponent<UI2DSprite>();
        _maskSprite.enabled = false;
    }

    public void Flash(float duration) {
        // Killing the running tween first lets a new flash restart cleanly from zero alpha.
        HOTween.Kill(_maskSprite);
        _totalDuration = duration;
        _maskSprite.enabled = true;
        _maskSprite.alpha = 0;
        // The mask fades up to 0.5 over a third of the duration, then FadeInComplete fades it to 0
        // over the rest; 0.3 s splits into 0.1 s and 0.2 s.
        HOTween.To(_maskSprite, _totalDuration / 3f, new TweenParms().Prop("alpha", 0.5f).OnComplete(FadeInComplete));
    }
    
    public void FadeInComplete()
    {
        HOTween.To(_maskSprite, _totalDuration * 2 / 3f, new TweenParms().Prop("alpha", 0).OnComplete(OnComplete));
    }
    
    public void FadeOut(float duration) {
        HOTween.Kill(_maskSprite);
        _maskSprite.enabled = true;
        _maskSprite.alpha = 0;
        // The fade back reuses _totalDuration from the last Flash, which is zero if Flash has
        // never run.
        HOTween.To(_maskSprite, duration, new TweenParms().Prop("alpha", 1f).OnComplete(FadeInComplete));
    }

    public void OnComplete() {
        _maskSprite.alpha = 0;
        _maskSprite.enabled = false;
        if (onFlashComplete != null) {
            onFlashComplete();
        }
    }
}
