/*
 * Singleton holding the head, body and cutter. A screen press is reported to the tutorial and
 * opens the mouth, a release closes it, and a slash swipe has the cutter show a slash on the named
 * body.
 */
using UnityEngine;

public class BribelixActController : MonoBehaviour {

    private static BribelixActController _instance = null;
    public static BribelixActController Instance { get { return _instance; } }

    public HeadController Head;
    public BodyController Body;
    public CutController Cutter;

    void Awake()
    {
        if (_instance == null)
            _instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        
	}

    #region events

    public void OnScreenPress()
    {
        TutorialController.Instance.OnProbedButtonClicked(TutorialController.ETutorialClickTiming.BRIBELIX_CLICKED);
        Head.OpenMouth();
    }

    public void OnScreenRelease()
    {
        Head.CloseMouth();
    }

    public void OnSlashSwipe(Gesture gesture, string bodyName)
    {
        Cutter.ShowSlash(gesture, bodyName);
    }

    #endregion
}
